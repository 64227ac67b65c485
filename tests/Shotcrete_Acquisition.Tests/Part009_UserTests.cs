using UtilitiesLib.DatabaseManager;
using UtilitiesLib.UserManagement;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part009
{
    [CollectionDefinition("Part009 database", DisableParallelization = true)]
    public class DatabaseCollection
    {
    }

    [Collection("Part009 database")]
    public class UserTests : IDisposable
    {
        private readonly string m_Folder = Directory.CreateTempSubdirectory("Part009_").FullName;

        public void Dispose()
        {
            UserManager.LogoutUser();
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void DefaultAdministratorLogsInAndRightsFollowTheUserType()
        {
            DatabaseManager.SetupDefaultDatabase(Path.Combine(m_Folder, "SmartScanDatabase"), typeof(User).Assembly);
            UserManager.InitialiseDefaultUsers();
            UserManager.InitialiseDefaultUsers();
            Assert.Single(DatabaseObject<User>.LoadAll());

            Assert.False(UserManager.LoginUser("admin", "wrong"));
            Assert.False(UserManager.IsUserLoggedIn());
            Assert.False(UserManager.CheckCurrentRights(UserRights.CanEditSettings));
            Assert.Null(UserManager.CurrentUserType());

            Assert.True(UserManager.LoginUser("admin", "admin"));
            Assert.True(UserManager.CurrentUser.IsAuthenticated);
            Assert.Equal(UserTypes.Administrator, UserManager.CurrentUserType());
            Assert.True(UserManager.CheckCurrentRights(UserRights.AccessLevel3));
            Assert.True(UserManager.CheckCurrentRights(UserRights.EditUsers, UserTypes.User));

            var operatorUser = User.CreateNew("operator", "Operator", "secret", UserTypes.User);
            Assert.True(operatorUser.CanEditUser);
            operatorUser.Save();
            Assert.False(UserManager.LoginUser("Operator", "secret"));
            Assert.True(UserManager.LoginUser("operator", "secret"));
            Assert.Equal("Operator", UserManager.CurrentUserDisplayName());
            Assert.True(UserManager.CheckCurrentRights(UserRights.CanEditSettings));
            Assert.False(UserManager.CheckCurrentRights(UserRights.AccessLevel2));
            Assert.False(UserManager.CheckCurrentRights(UserRights.EditUsers, UserTypes.User));
            Assert.True(User.LoadExact("operator").CanChangePassword);
            Assert.False(User.LoadExact("admin").CanChangePassword);

            UserManager.LogoutUser();
            Assert.False(UserManager.IsUserLoggedIn());
            Assert.Equal(string.Empty, UserManager.CurrentUsername());

            // Users are deleted through a session; an administrator is made again if none is left.
            using (var session = new DatabaseSession())
            {
                session.Delete(User.LoadExact("admin"));
            }
            Assert.Null(User.LoadExact("admin"));
            UserManager.InitialiseDefaultUsers();
            Assert.True(UserManager.LoginUser("admin", "admin"));
        }
    }
}
