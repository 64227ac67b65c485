using System.Collections;
using System.Resources;
using Shotcrete;
using Shotcrete_Acquisition.ViewModels;
using Shotcrete_Acquisition.Tests.Part004;
using UtilitiesLib.DatabaseManager;
using UtilitiesLib.UserManagement;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part012
{
    /// <summary>
    /// 012's start without WPF (App, MainWindow and MainViewModel are WPF types): what Program.Main loads, and the login screen's
    /// view model over the database and users MainViewModel sets up (the language App reads from the acquisition settings is
    /// saved and read back with them in Part004_SettingsTests). They read the program's settings, so they run in the collection
    /// that gives its folder (Part004Setup).
    /// </summary>
    [Collection(Part004Setup.Collection)]
    public class StartTests : IDisposable
    {
        public void Dispose()
        {
            UserManager.LogoutUser();
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        }

        // Program.Main shows new SplashScreen("resources/splashscreenlive_0.6.png"), which reads the program's WPF resources;
        // MainWindow and the views of the first screens are loaded from them by InitializeComponent.
        [Fact]
        public void TheProgramHoldsTheSplashScreenAndTheViewsOfItsStart()
        {
            var assembly = typeof(MainViewModel).Assembly;
            using var stream = assembly.GetManifestResourceStream("Shotcrete_Acquisition.g.resources");
            Assert.NotNull(stream);
            using var reader = new ResourceReader(stream);
            var names = reader.Cast<DictionaryEntry>().Select(x => (string)x.Key).ToList();

            Assert.Contains("resources/splashscreenlive_0.6.png", names);
            foreach (var view in new[] { "mainwindow", "homeview", "startupscreenview", "userloginview", "panels" })
            {
                Assert.Contains(names, x => x.EndsWith("/" + view + ".baml", StringComparison.Ordinal));
            }
        }

        // MainViewModel.SetupDatabase, then the login screen (UserLoginView's confirm and cancel) and the rights the shell's gates read:
        // SettingsEnabled = logged in, LicenceSettingsEnabled = ManageLicences; logging out (MainViewModel.LogoutUser) closes both.
        [Fact]
        public void TheLoginScreenLogsInTheDefaultAdministratorAndTheShellFollowsTheUsersRights()
        {
            DatabaseManager.SetupDefaultDatabase(Path.Combine(ShotcreteProject.ProgramDataFolder, "SmartScanDatabase"), typeof(MainViewModel).Assembly);
            UserManager.InitialiseDefaultUsers();
            if (User.LoadExact("operator") == null)
            {
                User.CreateNew("operator", "Operator", "secret", UserTypes.User).Save();
            }

            var login = new UserLoginViewModel();
            var raised = new List<bool>();
            login.LoginChanged += (sender, loggedIn) => raised.Add(loggedIn);

            LogIn(login, "admin", "wrong");
            Assert.Empty(raised);
            Assert.Equal(Localisation.ErrorStrings.USERNAME_OR_PASSWORD_INCORRECT, login.PasswordErrorMsg);
            Assert.False(UserManager.IsUserLoggedIn());
            Assert.False(UserManager.CheckCurrentRights(UserRights.ManageLicences));

            LogIn(login, "admin", "admin");
            Assert.Equal(new[] { true }, raised);
            Assert.True(UserManager.IsUserLoggedIn());
            Assert.Equal("Administrator", UserManager.CurrentUserDisplayName());
            Assert.True(UserManager.CheckCurrentRights(UserRights.ManageLicences));

            UserManager.LogoutUser();
            LogIn(login, "operator", "secret");
            Assert.Equal(new[] { true, true }, raised);
            Assert.True(UserManager.IsUserLoggedIn());
            Assert.False(UserManager.CheckCurrentRights(UserRights.ManageLicences));

            UserManager.LogoutUser();
            Assert.False(UserManager.IsUserLoggedIn());
            Assert.Equal(string.Empty, UserManager.CurrentUserDisplayName());

            // Cancel goes back home (true) unless the settings force a login.
            var settings = ShotcreteAcquisitonSettings.Current;
            try
            {
                settings.ForceLogin = false;
                login.CancelLoginCommand.Execute(null);
                settings.ForceLogin = true;
                Assert.False(login.CanCancelLogin);
                login.CancelLoginCommand.Execute(null);
                Assert.Equal(new[] { true, true, true, false }, raised);
            }
            finally
            {
                settings.ForceLogin = false;
            }
        }

        // As UserLoginView does: the password box's secure string, then the confirm command.
        private static void LogIn(UserLoginViewModel login, string username, string password)
        {
            login.Username = username;
            login.SecuredPassword = SystemSettingsTests.Secure(password);
            login.ConfirmLoginCommand.Execute(null);
        }
    }
}
