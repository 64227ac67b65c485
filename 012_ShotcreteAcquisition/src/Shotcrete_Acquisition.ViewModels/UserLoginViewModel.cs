/*
 * Drives a login form: the view fills Username and SecuredPassword, then ConfirmLogin hands them
 * to UserManager.LoginUser and judges the outcome from UserManager.CurrentUser. On success it
 * raises LoginChanged with true; otherwise it sets PasswordErrorMsg. CancelLogin raises the same
 * event, carrying whether cancelling is allowed.
 */
using System;
using UtilitiesLib;
using UserInterfaceLibrary;
using System.Windows.Input;
using System.Security;
using UtilitiesLib.UserManagement;

using UtilitiesLib.Logs;
using UtilitiesLib.Extensions;
using Shotcrete.DatabaseObjects;
using Shotcrete;
using Localisation = Shotcrete_Acquisition.Localisation;

namespace Shotcrete_Acquisition.ViewModels
{
    /// <summary>
    /// Login screen accesed by the user when they want to login, or when they are forced to login after violation of auto-logoff.
    /// User is presented with screen which includes a username and password field, a confirm login button, and cancel login button.
    /// </summary>
    public class UserLoginViewModel : UserInterfaceLibrary.MVVMComponents.ViewModel
    {
        /// <summary>
        /// The bool is true after a successful login or an allowed cancel, and false on a cancel
        /// while ForceLogin is set; a failed login raises nothing.
        /// </summary>
        public event EventHandler<bool> LoginChanged;

        private const string s_LogSource = "UserLoginVM";

        private SecureString m_SecuredPassword;

        private string m_Username;

        private string m_PasswordErrorMsg;

        /// <summary>
        /// Neither this setter nor that of SecuredPassword calls notifyPropertyChanged, so values
        /// set from code are not announced to the view.
        /// </summary>
        public string Username
        {
            get { return m_Username; }
            set { m_Username = value; }
        }
        public SecureString SecuredPassword
        {
            get { return m_SecuredPassword; }
            set { m_SecuredPassword = value; }
        }

        public string PasswordErrorMsg { get { return m_PasswordErrorMsg; }
            set
            {
                m_PasswordErrorMsg = value;
                notifyPropertyChanged("PasswordErrorMsg");
            }
        }

        /// <summary>
        /// Read afresh from the current settings on each get; no change notice is raised if
        /// ForceLogin changes.
        /// </summary>
        public bool CanCancelLogin
        {
            get { return ! ShotcreteAcquisitonSettings.Current.ForceLogin; }
        }

        /// <summary>
        /// Initialise properties and commands of the User Login View Model.
        /// </summary>
        public UserLoginViewModel()
            : base(false)
        {
            // Initialise properties
            m_Username = string.Empty;

            // Starting with an empty SecureString gives ConfirmLogin a non-null value to convert,
            // unless the setter later assigns null.
            m_SecuredPassword = new SecureString();

            InitialiseCommands();
        }

        private void InitialiseCommands()
        {
            ConfirmLoginCommand = new GenericCommand(() => ConfirmLogin());
            CancelLoginCommand = new GenericCommand(() => CancelLogin());
        }

        private void ConfirmLogin()
        {
            // The password is turned into a plain string for this call. Success is not taken from
            // a return value but from UserManager.CurrentUser afterwards.
            UserManager.LoginUser(m_Username, m_SecuredPassword.SecureStringToString());
            if ( UserManager.CurrentUser != null && UserManager.CurrentUser.IsAuthenticated)
            {
                Logger.Log("User successfully logged in: " + UserManager.CurrentUser.DisplayName + ".", s_LogSource,
                           ApplicationLogType.Info);
                LoginChanged?.Invoke(this, true);
            }
            else
            {
                // Only the typed username is logged here, not the password.
                Logger.Log("User not logged in due to incorrect credentials: " + Username + ".", s_LogSource,
                         ApplicationLogType.Info);
                PasswordErrorMsg = Localisation.ErrorStrings.USERNAME_OR_PASSWORD_INCORRECT;
            }

        }

        private void CancelLogin()
        {
            Logger.Log("Login cancelled.", s_LogSource, ApplicationLogType.Info);
            // Example: with ForceLogin true, CanCancelLogin is false, so handlers receive false
            // rather than true.
            LoginChanged?.Invoke(this, CanCancelLogin);
        }

        public ICommand ConfirmLoginCommand { get; private set; }

        public ICommand CancelLoginCommand { get; private set; }
    }
}
