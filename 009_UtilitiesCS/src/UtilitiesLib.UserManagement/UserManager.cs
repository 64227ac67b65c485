using System.Collections.Generic;
using System.Linq;
using UtilitiesLib.Extensions;
using UtilitiesLib.Logs;

namespace UtilitiesLib.UserManagement
{
    /// <summary>
    /// The logged-in local user and the rights of each user type.
    /// A plain user may edit the settings of projects; an administrator has every right.
    /// </summary>
    public static class UserManager
    {
        private const string s_LogSource = "UserManager";

        /// <summary>The administrator made when the database has none (change its password after the first login).</summary>
        internal const string DefaultAdministratorUsername = "admin";
        internal const string DefaultAdministratorPassword = "admin";

        private static readonly Dictionary<UserTypes, UserRights[]> s_Rights = new Dictionary<UserTypes, UserRights[]>
        {
            { UserTypes.User, new[] { UserRights.CanEditSettings, UserRights.CanModifyProjectSetting } },
            { UserTypes.Administrator, (UserRights[])System.Enum.GetValues(typeof(UserRights)) }
        };

        /// <summary>
        /// The logged-in user, or null.
        /// </summary>
        public static User CurrentUser { get; private set; }

        /// <summary>
        /// Logs the user in if the password is theirs; otherwise nobody is logged in.
        /// </summary>
        /// <param name="password">The password itself.</param>
        public static bool LoginUser(string username, string password)
        {
            LogoutUser();
            var user = string.IsNullOrEmpty(username) ? null : User.LoadExact(username);
            if (user == null || user.Password != StringExtensions.GetHashedString(password, username))
            {
                Logger.Log("Login refused for user: " + username, s_LogSource, ApplicationLogType.Warning);
                return false;
            }

            user.IsAuthenticated = true;
            CurrentUser = user;
            return true;
        }

        public static void LogoutUser()
        {
            if (CurrentUser != null)
                CurrentUser.IsAuthenticated = false;
            CurrentUser = null;
        }

        public static bool IsUserLoggedIn()
        {
            return CurrentUser != null && CurrentUser.IsAuthenticated;
        }

        public static string CurrentUsername()
        {
            return IsUserLoggedIn() ? CurrentUser.Username : string.Empty;
        }

        public static string CurrentUserDisplayName()
        {
            return IsUserLoggedIn() ? CurrentUser.DisplayName : string.Empty;
        }

        /// <summary>
        /// The logged-in user's type, or null if nobody is logged in.
        /// </summary>
        public static UserTypes? CurrentUserType()
        {
            return IsUserLoggedIn() ? CurrentUser.UserType : (UserTypes?)null;
        }

        /// <summary>
        /// True if a user is logged in and their type has the right.
        /// </summary>
        public static bool CheckCurrentRights(UserRights right)
        {
            return IsUserLoggedIn() && s_Rights[CurrentUser.UserType].Contains(right);
        }

        /// <summary>
        /// True if the logged-in user has the right over users of the given type: they have the right, and the type is not above their own.
        /// </summary>
        public static bool CheckCurrentRights(UserRights right, UserTypes userType)
        {
            return CheckCurrentRights(right) && userType <= CurrentUser.UserType;
        }

        /// <summary>
        /// Makes sure the database holds an administrator: without one, the user "admin" (password "admin") is made, or made an administrator again.
        /// </summary>
        public static void InitialiseDefaultUsers()
        {
            if (User.Load(x => x.UserType == UserTypes.Administrator).Any())
                return;

            var administrator = User.LoadExact(DefaultAdministratorUsername)
                ?? User.CreateNew(DefaultAdministratorUsername, "Administrator", DefaultAdministratorPassword, UserTypes.Administrator);
            administrator.UserType = UserTypes.Administrator;
            administrator.IsNewEntry = false;
            administrator.Save();
            Logger.Log("Default administrator set up: " + DefaultAdministratorUsername, s_LogSource, ApplicationLogType.Info);
        }
    }
}
