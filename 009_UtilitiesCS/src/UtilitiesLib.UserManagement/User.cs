using System;
using System.Linq;
using System.Security;
using UtilitiesLib.DatabaseManager;
using UtilitiesLib.Extensions;

namespace UtilitiesLib.UserManagement
{
    /// <summary>
    /// A local user, stored in the default database. The password is kept only as its hash:
    /// StringExtensions.GetHashedString(password, username).
    /// </summary>
    public class User : DatabaseObject<User>
    {
        private string m_Username;
        private string m_DisplayName;
        private string m_Password;
        private UserTypes m_UserType;
        private SecureString m_SecuredPassword;

        /// <summary>
        /// Raised when a property of the user changes.
        /// </summary>
        public event EventHandler UserChanged;

        protected User()
        {
        }

        [DatabaseField, UniqueField]
        public virtual string Username
        {
            get { return m_Username; }
            set { m_Username = value; OnUserChanged(); }
        }

        [DatabaseField]
        public virtual string DisplayName
        {
            get { return m_DisplayName; }
            set { m_DisplayName = value; OnUserChanged(); }
        }

        /// <summary>
        /// The hash of the password (set a hash, not the password).
        /// </summary>
        [DatabaseField]
        public virtual string Password
        {
            get { return m_Password; }
            set { m_Password = value; OnUserChanged(); }
        }

        [DatabaseField]
        public virtual UserTypes UserType
        {
            get { return m_UserType; }
            set { m_UserType = value; OnUserChanged(); }
        }

        /// <summary>
        /// The password being typed for this user (not stored).
        /// </summary>
        public virtual SecureString SecuredPassword
        {
            get { return m_SecuredPassword; }
            set { m_SecuredPassword = value; OnUserChanged(); }
        }

        /// <summary>
        /// The user type's translated name.
        /// </summary>
        public virtual string UserTypeAsString
        {
            get { return UserType.TranslatedDescription(); }
            set
            {
                var type = UserType;
                if (value.EnumValueFromTranslatedDescription(ref type))
                    UserType = type;
            }
        }

        /// <summary>
        /// True for the blank entry of a user being added (until it is confirmed).
        /// </summary>
        public virtual bool IsNewEntry { get; set; }

        /// <summary>
        /// True once the user has logged in with the right password.
        /// </summary>
        public virtual bool IsAuthenticated { get; internal set; }

        /// <summary>
        /// The current user may change this user's password: it is their own, or they may edit users of its type.
        /// </summary>
        public virtual bool CanChangePassword => IsCurrentUser || CanEditUser;

        /// <summary>
        /// The current user may edit users of this user's type.
        /// </summary>
        public virtual bool CanEditUser => UserManager.CheckCurrentRights(UserRights.EditUsers, UserType);

        private bool IsCurrentUser => UserManager.CurrentUser != null && UserManager.CurrentUsername() == Username;

        /// <summary>
        /// A new user (not yet saved), marked as the new entry.
        /// </summary>
        /// <param name="password">The password itself; it is stored as its hash.</param>
        public static User CreateNew(string username, string displayName, string password, UserTypes userType)
        {
            return new User
            {
                m_Username = username,
                m_DisplayName = displayName,
                m_Password = StringExtensions.GetHashedString(password, username),
                m_UserType = userType,
                m_SecuredPassword = new SecureString(),
                IsNewEntry = true
            };
        }

        /// <summary>
        /// The stored user with exactly this username, or null.
        /// </summary>
        public static User LoadExact(string username)
        {
            return Load(x => x.Username == username).FirstOrDefault();
        }

        private void OnUserChanged()
        {
            UserChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
