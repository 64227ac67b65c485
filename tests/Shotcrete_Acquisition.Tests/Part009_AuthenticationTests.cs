using System.IO;
using System.Security;
using Utilities;
using UtilitiesLib.Authentication;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part009
{
    [Collection("ProductTerminologies")]
    public class AuthenticationTests
    {
        [Fact]
        public void SessionsAreValidUntilTheyExpireAndAreThenDropped()
        {
            var sessions = UserSessionManager.Instance;
            var user = Guid.NewGuid();
            var live = sessions.AddNewSession(user, 10);
            var expired = sessions.AddNewSession(user, -1);

            Assert.Matches("^[0-9a-f]{64}$", live);
            Assert.True(sessions.ValidateSessionId(live));
            Assert.False(sessions.ValidateSessionId(expired));
            Assert.False(sessions.ValidateSessionId("unknown"));

            sessions.RefreshSessionList();
            Assert.True(sessions.ActiveUserSessions().ContainsKey(live));
            Assert.False(sessions.ActiveUserSessions().ContainsKey(expired));

            Assert.True(sessions.RemoveSession(live));
            Assert.False(sessions.ValidateSessionId(live));
            Assert.Throws<ArgumentException>(() => sessions.AddNewSession(Guid.Empty, 10));
        }

        [Fact]
        public void UserLevelsAreReadAndWrittenInTheAssignmentFile()
        {
            ProductTerminologies.CompanyShortName = "Part009Test" + Guid.NewGuid().ToString("N");
            ProductTerminologies.SoftwareName = "Levels";
            UserLevelManager.CompanyFolderName = ProductTerminologies.CompanyShortName;
            UserLevelManager.SettingsFolder = ProductTerminologies.SoftwareName;
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ProductTerminologies.CompanyShortName);
            var file = Path.Combine(folder, "Levels", "UserLevelAssignment.csv");
            try
            {
                var known = Guid.NewGuid();
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllLines(file, new[] { known + " Supervisor", "" });
                Assert.Equal(UserLevels.Supervisor, UserLevelManager.GetUserLevelByGuid(known));
                Assert.Equal(UserLevels.Invalid, UserLevelManager.GetUserLevelByGuid(Guid.NewGuid()));

                var added = Guid.NewGuid();
                Assert.True(UserLevelManager.AddUser(added, UserLevels.User));
                Assert.False(UserLevelManager.AddUser(added, UserLevels.Administrator));
                Assert.True(UserLevelManager.ModifyUserLevel(added, UserLevels.Administrator));
                Assert.False(UserLevelManager.ModifyUserLevel(Guid.NewGuid(), UserLevels.User));
                Assert.Contains(added + " Administrator", File.ReadAllLines(file));

                Assert.True(UserLevelManager.RemoveUser(known));
                Assert.Equal(UserLevels.Invalid, UserLevelManager.GetUserLevelByGuid(known));
                Assert.Equal(UserLevels.Administrator, UserLevelManager.GetUserLevelByGuid(added));
            }
            finally
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void DomainLookupWithoutDomainFails()
        {
            var password = new SecureString();
            if (OperatingSystem.IsWindows())
            {
                Assert.False(UserLoginManager.FindUserByName("nobody", out var user, out var error));
                Assert.Null(user);
                Assert.NotEmpty(error);
                Assert.Equal(Guid.Empty, UserLoginManager.FindGuidByUsername("nobody"));
                Assert.False(UserLoginManager.ValidateCredentials("nobody", password, out var entry, out var code));
                Assert.NotEqual(0, code);
            }
            else
            {
                // Active Directory is reached through Windows only: elsewhere the library refuses every call.
                Assert.Throws<PlatformNotSupportedException>(() => UserLoginManager.FindUserByName("nobody", out _, out _));
                Assert.Throws<PlatformNotSupportedException>(() => UserLoginManager.ValidateCredentials("nobody", password, out _, out _));
            }
        }
    }
}
