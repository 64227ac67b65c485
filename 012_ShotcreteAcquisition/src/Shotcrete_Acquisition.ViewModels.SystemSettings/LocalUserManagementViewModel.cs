/*
 * Drives the local user-management screens: it loads the users the current login may see, keeps a
 * blank entry at the head of the list for adding a user, and lets users be edited, removed and
 * given new passwords. Password dialogs take this object as their DataContext and pass box
 * contents through the Set...Password methods, which store hashes. The confirm commands compare
 * those hashes and close the dialog with DialogResult true. m_TargetUser ties each dialog to the
 * user it acts on and also salts the hashes. Edits and removals stay in memory until Save writes
 * the users, deletes the queued ones and reloads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security;
using System.Windows;
using System.Windows.Input;
using Shotcrete_Acquisition.Views;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.WindowServices;
using UtilitiesLib.Extensions;
using UserManagement = UtilitiesLib.UserManagement;
using DatabaseManagement = UtilitiesLib.DatabaseManager;

using Localisation = Shotcrete_Acquisition.Localisation;

namespace Shotcrete_Acquisition.ViewModels.SystemSettings
{
    // Inside the namespace, so that it is found before the Utilities namespace.
    using Utilities = UtilitiesLib;

    /// <summary>
    /// This class handles the user management UI.
    /// </summary>
    public class LocalUserManagementViewModel : ViewModel
    {
        #region Ctor
        /// <summary>
        /// Creates a new instance of <see cref="LocalUserManagementViewModel"/>.
        /// </summary>
        public LocalUserManagementViewModel() : base(validate: false)
        {
            Utilities.Logs.Logger.Log("Initialising LocalUserManagementVM.", s_LogSource);

            m_TargetUser = null;
            m_PasswordErrorMsg = String.Empty;
            m_UsersForDeletion = new List<UserViewModel>();
            // Loads the visible users and, when the login may add and remove users, puts a blank
            // entry at index 0; it also recreates m_UsersForDeletion.
            RefreshUsers();

            // Populate usertype options
            UserTypeOptions = Enum.GetValues(typeof(UserManagement.UserTypes))
                                  .Cast<UserManagement.UserTypes>()
                                  .Where(x => UserManagement.UserManager.CheckCurrentRights(UserManagement.UserRights.EditUsers, x))
                                  .Select(o => o.TranslatedDescription()).ToObservableCollection();

            InitialiseCommands();
        }

        /// <summary>
        /// Detaches the UserChanged handlers from every UserViewModel still in Users.
        /// </summary>
        ~LocalUserManagementViewModel() { RemoveUsersEventHandlers(); }

        /// <summary>
        /// Remove User event handlers to properly get rid of this object.
        /// </summary>
        private void RemoveUsersEventHandlers()
        {
            // Remove existing event handlers otherwise this causes a memory leak.
            Users?.ForEach(x => x.UserChanged -= OnUserPropertyChanged);
        }

        /// <summary>
        /// Sets up the system settings commands.
        /// </summary>
        private void InitialiseCommands()
        {
            RefreshUsersCommand = new Utilities.GenericCommand(() => RefreshUsers());
            AddUserCommand = new Utilities.GenericCommand(() => AddUser());
            RemoveUsersCommand = new Utilities.GenericCommand(() => RemoveUsers());
            ConfirmPasswordCommand = new Utilities.GenericCommand<Window>((win) => ConfirmPassword(win));
            ChangePasswordCommand = new Utilities.GenericCommand<UserViewModel>((user) => ChangePassword(user));
            PasswordChangedCommand = new Utilities.GenericCommand<Window>((win) => ConfirmChangedPassword(win));
        }

        /// <summary>
        /// Confirms the password changed for the selected user.
        /// </summary>
        private void ConfirmChangedPassword(Window win)
        {
            // The current password is checked only when the logged-in user is changing their own
            // password; both sides are hashes, with m_CurrentPassword coming from
            // SetCurrentPassword.
            if (!RequiresCurrentPassword || m_TargetUser.Password == m_CurrentPassword)
            {
                // An empty value means a box was left blank, because HashPassword turns an empty
                // SecureString into an empty string.
                if (string.IsNullOrEmpty(m_ConfirmedPassword) || string.IsNullOrEmpty(m_UnconfirmedPassword))
                {
                    PasswordErrorMsg = s_MissingPassword;
                    return;
                }
                else
                {
                    if (!m_ConfirmedPassword.Equals(m_UnconfirmedPassword))
                    {
                        PasswordErrorMsg = s_PasswordMismatch;
                        return;
                    }
                    else
                    {
                        // The new hash is stored only on the UserViewModel; it reaches the
                        // database when Save runs.
                        m_TargetUser.Password = m_ConfirmedPassword;
                        // With a null window the password is still set, but no dialog is closed.
                        if (win != null)
                        {
                            win.DialogResult = true;
                            win.Close();
                        }
                    }
                }
            }
            else
            {
                PasswordErrorMsg = s_PasswordIncorrect;
            }
        }

        /// <summary>
        /// Changes password for the selected user.
        /// </summary>
        private void ChangePassword(UserViewModel user)
        {
            Utilities.Logs.Logger.Log(string.Concat("Opening password change window to change password for ", user.DisplayName, "."), s_LogSource);

            // Clearing the error and the three hashes means values left over from an earlier
            // dialog cannot pass the empty or match checks.
            m_TargetUser = user;
            PasswordErrorMsg = String.Empty;
            m_CurrentPassword = String.Empty;
            m_UnconfirmedPassword = String.Empty;
            m_ConfirmedPassword = String.Empty;

            // ShowDialog blocks until the window closes; the window's password boxes and commands
            // call back into this instance while it is open.
            var changePasswordWindow = new ChangePasswordView { DataContext = this };
            changePasswordWindow.ShowDialog();
        }

        /// <summary>
        /// Confirms the password of the selected user.
        /// </summary>
        private void ConfirmPassword(Window win)
        {
            if (m_ConfirmedPassword.Equals(m_UnconfirmedPassword) && win != null)
            {
                win.DialogResult = true;
                win.Close();
            }
            else
            {
                // The mismatch message is also shown when the hashes match but no window was
                // passed.
                PasswordErrorMsg = s_PasswordMismatch;
            }
        }

        /// <summary>
        /// Removes the selected users.
        /// </summary>
        private void RemoveUsers()
        {
            var selection = YesNoConfirmationDialogBox.Show(Localisation.MessageStrings.ARE_YOU_SURE_YOU_WANT_TO_DELETE_THE_SELECTED_USERS, Localisation.UIStrings.DELETE_USERS);
            // Nothing is changed unless the user confirms the deletion.
            if (!selection) return;

            Utilities.Logs.Logger.Log("Removing users: " + String.Join(",", SelectedUsers.Select(x => x.DisplayName)), s_LogSource);

            //Remove new user entry from selected users
            var emptyUser = Users.FirstOrDefault(x => x.IsNewEntry);
            // The blank add entry is taken out of the selection by username, so it is never queued
            // for deletion.
            if (emptyUser != null)
            {
                SelectedUsers = SelectedUsers.Where(x => x.Username != emptyUser.Username).ToObservableCollection();
            }

            // The logged-in user is never queued; selecting alice, bob and the current user queues
            // only alice and bob, whose handlers are detached first.
            Users.Where(x => SelectedUsers.Any(y => y.Username == x.Username) && x.Username != UserManagement.UserManager.CurrentUsername())
                 .ToList()
                 .ForEach(x =>
                 {
                     x.UserChanged -= OnUserPropertyChanged;
                     m_UsersForDeletion.Add(x);
                 });

            IEnumerable<String> usernameForDeletion = m_UsersForDeletion.Select(x => x.Username); 
            // Users is rebuilt without any queued username; the queue keeps growing across calls
            // until RefreshUsers or Save resets it.
            Users = m_Users.Where(x => !usernameForDeletion.Contains(x.Username)).ToObservableCollection(); //Remove all users marked for removal
        }

        private void OnUserPropertyChanged(object sender, EventArgs e)
        {
            // Any edit to a user re-evaluates CanAddUser, which reads the entry at index 0.
            notifyPropertyChanged("CanAddUser");
        }

        /// <summary>
        /// Adds a new user.
        /// </summary>
        private void AddUser()
        {
            PasswordErrorMsg = string.Empty;
            // The entry being added is the blank one, found by IsNewEntry.
            m_TargetUser = Users.FirstOrDefault(x => x.IsNewEntry);

            if (m_TargetUser == null)
            {
                Utilities.Logs.Logger.Log("Could not find a user to add.", s_LogSource);
                return;
            }

            // check if username already exists in the database
            String targetUsername = m_TargetUser.Username.ToLower();
            Utilities.Logs.Logger.Log("Attempting to add user: " + m_TargetUser.DisplayName + ".", s_LogSource);

            // Skip(1) passes over the blank entry, which InitialiseNewUserEntry always puts first;
            // lower-casing both names makes "Bob" clash with "bob".
            if (Users.Skip(1).ToList().Exists(x => x.Username.ToLower() == targetUsername)) // skip new user
            {

                InformationDialogBox.Show(Localisation.ErrorStrings.USERNAME_ALREADY_EXISTS_CANNOT_ADD_USER,
                                          Localisation.UIStrings.ADD_USER,
                                          MessageType.Error);

                Utilities.Logs.Logger.Log("Username already exists. Cannot add user.", s_LogSource, Utilities.Logs.ApplicationLogType.Error);
                return;
            }
            // Hashes the password typed into the new entry, salted with its username; the
            // confirmation dialog then supplies the retyped hash for ConfirmPassword to compare.
            SetUnconfirmedPassword();
            m_ConfirmedPassword = string.Empty;

            var passwordConfirmationView = new PasswordConfirmationView { DataContext = this };
            passwordConfirmationView.ShowDialog();

            // DialogResult is true only when ConfirmPassword closed the window after a match.
            if (passwordConfirmationView.DialogResult != true)
            {
                Utilities.Logs.Logger.Log("Password confirmation unsuccessful. Abandoning new user creation.", s_LogSource, Utilities.Logs.ApplicationLogType.Error);
                m_ConfirmedPassword = string.Empty;
                return;
            }
            else
            {
                String addedUserDisplayName = m_TargetUser.DisplayName;
                // The entry turns into an ordinary user that stays in Users and is written to the
                // database only on Save.
                m_TargetUser.Password = m_ConfirmedPassword;
                m_TargetUser.IsNewEntry = false;
                // Its handler is detached because only the blank entry at index 0 feeds
                // CanAddUser.
                m_TargetUser.UserChanged -= OnUserPropertyChanged;
                m_TargetUser = null;

                notifyPropertyChanged("Users");
                notifyPropertyChanged("CanAddUser");

                // Pushes a fresh blank entry in front of the list for the next addition.
                InitialiseNewUserEntry();

                m_UnconfirmedPassword = string.Empty;
                m_ConfirmedPassword = string.Empty;

                Utilities.Logs.Logger.Log("Added user: " + addedUserDisplayName + ".", s_LogSource);
            }
        }

        /// <summary>
        /// Creates a new user entry.
        /// </summary>
        private void InitialiseNewUserEntry()
        {
            //Create a new user
            var newUsers = new List<UserManagement.User> { UserManagement.User.CreateNew(String.Empty, String.Empty, String.Empty, UserManagement.UserTypes.User) };

            // add empty new entry to the list
            Users = newUsers.Select(x => new UserViewModel(x))
                            .Concat(m_Users)
                            .ToObservableCollection();
            // Only the blank entry is subscribed, since its fields decide whether a user can be
            // added.
            Users.First().UserChanged += OnUserPropertyChanged;

            notifyPropertyChanged("CanAddUser");
        }
        #endregion Ctor

        #region Fields
        private const String s_LogSource = "LocalUserManagementVM";

        private ObservableCollection<UserViewModel> m_Users;
        /// <summary>
        /// Users removed from the list but not yet deleted from the database; Save deletes them and
        /// RefreshUsers clears the list.
        /// </summary>
        private List<UserViewModel> m_UsersForDeletion;

        /// <summary>
        /// The password fields hold hashes, never plain text; an empty string means the box was
        /// empty.
        /// </summary>
        private String m_UnconfirmedPassword;
        private String m_ConfirmedPassword;

        private String m_PasswordErrorMsg;
        private String m_CurrentPassword;
        /// <summary>
        /// The user the open dialog acts on; its username also salts every hash made by
        /// HashPassword.
        /// </summary>
        private UserViewModel m_TargetUser;

        private readonly String s_PasswordIncorrect = Localisation.ErrorStrings.CURRENT_PASSWORD_IS_INCORRECT;
        private readonly String s_PasswordMismatch = Localisation.ErrorStrings.NEW_PASSWORDS_DO_NOT_MATCH;
        private readonly String s_MissingPassword = Localisation.ErrorStrings.ALL_PASSWORD_BOXES_MUST_BE_FILLED_IN;
        #endregion Fields

        #region Properties & Commands
        /// <summary>
        /// Refreshes the list of users.
        /// </summary>
        private void RefreshUsers()
        {
            Utilities.Logs.Logger.Log("Refreshing user list.", s_LogSource);
            // Handlers are detached before the collection is replaced, so old view models are no
            // longer subscribed.
            RemoveUsersEventHandlers();
            // A user is listed only when someone is logged in and that login may edit the user's
            // type, may edit current users of that type, or is that user; the list is sorted by
            // username.
            UtilitiesLib.UserManagement.UserManager.InitialiseDefaultUsers();

            // Grab current users from database
            Users = DatabaseManagement.DatabaseObject<UserManagement.User>.LoadAll().Where(x => UtilitiesLib.UserManagement.UserManager.CurrentUser != null ? UtilitiesLib.UserManagement.UserManager.CheckCurrentRights(UserManagement.UserRights.EditUsers, x.UserType) ||
                                                                                                                                                              UtilitiesLib.UserManagement.UserManager.CheckCurrentRights(UserManagement.UserRights.EditCurrentUsers, x.UserType) ||
                                                                                                                                                              x.Username == UtilitiesLib.UserManagement.UserManager.CurrentUsername() : false)
                                                          .OrderBy(x => x.Username)
                                                          .Select(x => new UserViewModel(x))
                                                          .ToObservableCollection();

            // Add a new entry if current user has Add/Remove User right.
            if (CanAddRemoveUsers)
            {
                InitialiseNewUserEntry();
            }

            // The queue is emptied because the reloaded list already reflects the database.
            m_UsersForDeletion = new List<UserViewModel>();
        }

        /// <summary>
        /// Sets the confirmation password.
        /// </summary>
        public void SetConfirmedPassword(SecureString confirmedPassword)
        {
            // The hash is salted with m_TargetUser's username, so the target must be set before
            // this is called.
            m_ConfirmedPassword = HashPassword(confirmedPassword);
        }

        /// <summary>
        /// The hash a password is stored as (salted with the target user's name); an empty box stays empty, so that it is seen as not filled in.
        /// </summary>
        private string HashPassword(SecureString password)
        {
            // A null or empty password gives an empty string; otherwise the plain text is hashed
            // with the username, which is null when no target is set.
            return password == null || password.Length == 0 ? String.Empty : Utilities.Extensions.StringExtensions.GetHashedString(Utilities.Extensions.SecureStringExtensions.SecureStringToString(password), m_TargetUser?.Username);
        }

        /// <summary>
        /// Sets the password of the selected user.
        /// </summary>
        public void SetUnconfirmedPassword()
        {
            // Reads the target's SecuredPassword, so m_TargetUser must not be null.
            SetUnconfirmedPassword(m_TargetUser.SecuredPassword);
        }

        /// <summary>
        /// Sets the password of the selected user.
        /// </summary>
        public void SetUnconfirmedPassword(SecureString unconfirmedPassword)
        {
            m_UnconfirmedPassword = HashPassword(unconfirmedPassword);
        }

        /// <summary>
        /// Sets the current password of the user.
        /// </summary>
        public void SetCurrentPassword(SecureString currentPassword)
        {
            // Unlike HashPassword, this appends the username to the plain text and passes an empty
            // salt; ConfirmChangedPassword compares the result with the target's stored Password.
            m_CurrentPassword = Utilities.Extensions.StringExtensions.GetHashedString(Utilities.Extensions.SecureStringExtensions.SecureStringToString(currentPassword) + m_TargetUser?.Username, "");
        }

        /// <summary>
        /// Saves the user management settings.
        /// </summary>
        public void Save()
        {
            Utilities.Logs.Logger.Log("Saving users.", s_LogSource);

            // Some users were modified or removed so we need to commit to DB and refresh to remove them from the users collection.
            using (var session = new DatabaseManagement.DatabaseSession())
            {
                // The blank entry is skipped, so an unfinished addition is not saved; each
                // remaining view model saves itself.
                Users.Where(x => !x.IsNewEntry)
                     .ToList()
                     .ForEach(x => x.Save()); // Save modified users

                // Queued users are deleted through the shared session.
                m_UsersForDeletion.ForEach(x => session.Delete(x.UserDbObject)); // Delete users marked for removal
            }

            // Reloading rebuilds the list and the blank entry and empties the deletion queue.
            RefreshUsers();
            Utilities.Logs.Logger.Log("Saved users.", s_LogSource);
        }

        public ObservableCollection<UserViewModel> Users
        {
            get => m_Users;
            set
            {
                m_Users = value;
                notifyPropertyChanged("Users");
            }
        }

        public bool CanAddUser
        {
            get
            {
                // An empty list cannot hold a blank entry, so no user can be added.
                if (Users.Count < 1)
                    return false;

                UserViewModel vm = Users.First();
                // True only when the first entry's username is not already in the database, the
                // username and display name are filled in, and a password has been typed.
                return UtilitiesLib.UserManagement.User.LoadExact(vm.Username) == null && vm.Username.NotNullOrEmpty() && vm.DisplayName.NotNullOrEmpty() && vm.SecuredPassword != null && vm.SecuredPassword.Length > 0;
            }
        }

        /// <summary>
        /// Adding and removing are offered together, so both rights are required.
        /// </summary>
        public bool CanAddRemoveUsers => UserManagement.UserManager.CheckCurrentRights(UserManagement.UserRights.AddUser) && UserManagement.UserManager.CheckCurrentRights(UserManagement.UserRights.DeleteUser);
        public bool CanEditUsers => UserManagement.UserManager.CheckCurrentRights(UserManagement.UserRights.EditUsers);

        public ObservableCollection<String> UserTypeOptions { get; private set; }
        public ICommand RefreshUsersCommand { get; private set; }
        public ICommand AddUserCommand { get; private set; }
        public ICommand RemoveUsersCommand { get; private set; }
        public ICommand ConfirmPasswordCommand { get; private set; }
        public ICommand ChangePasswordCommand { get; private set; }
        public ICommand PasswordChangedCommand { get; private set; }
        public String PasswordErrorMsg
        {
            get => m_PasswordErrorMsg;
            private set
            {
                m_PasswordErrorMsg = value;
                notifyPropertyChanged("PasswordErrorMsg");
            }
        }

        /// <summary>
        /// RemoveUsers reads this selection and replaces it when the blank entry is filtered out.
        /// </summary>
        public ObservableCollection<UserViewModel> SelectedUsers { get; internal set; }
        /// <summary>
        /// Reads m_TargetUser.Username, so it is meaningful only while a dialog has a target user.
        /// </summary>
        public bool RequiresCurrentPassword
        {
            get
            {
                // Only a user changing his/her own password must know the current one
                return (UserManagement.UserManager.CurrentUser != null && UserManagement.UserManager.CurrentUser.Username == m_TargetUser.Username);
            }
        }
        public bool LoggedIn => UserManagement.UserManager.IsUserLoggedIn();
        #endregion Properties & Commands
    }
}
