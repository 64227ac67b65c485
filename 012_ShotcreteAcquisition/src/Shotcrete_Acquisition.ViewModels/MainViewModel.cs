/*
 * Main window view model: it prepares the database and default users, runs application startup,
 * then exposes the current screen, button states and commands that the window binds to. The home
 * view model and the login view model take turns as CurrentViewModel. The home view model is given
 * callbacks into this class to toggle buttons and to go home, and its property changes are
 * mirrored into ProjectName. Most bound flags are computed on each read, so every method that
 * changes their inputs raises change notifications for the dependent names by hand.
 */
using Shotcrete.ViewModels;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Utilities.Directories;
using UtilitiesLib;
using UtilitiesLib.DatabaseManager;
using UtilitiesLib.Files;
using UtilitiesLib.Logs;
using UtilitiesLib.UserManagement;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.WindowServices;
using Utilities;
using Shotcrete;
using Shotcrete.Settings;

namespace Shotcrete_Acquisition.ViewModels
{
    public class MainViewModel : ViewModel
    {
        #region Private Constants
        private const string s_LogSource = "MainVM";
        private const string s_DatabaseName = "SmartScanDatabase";
        private const double s_MinimumNeutralZone = 0.005;
        #endregion

        #region Private Data Members
        /// <summary>
        /// Holds the home screen between login switches, so a successful login returns to the same
        /// instance; it is replaced only by CreateNewHomeViewModel.
        /// </summary>
        private HomeViewModel m_HomeViewModel;
        /// <summary>
        /// Non-null only while a login screen is in use; DisposeUserLoginViewModel unhooks its
        /// event before it is dropped.
        /// </summary>
        private UserLoginViewModel m_UserViewModel;

        private bool m_IsLoading;

        private bool m_IsHomeViewModelSetToStartUp;
        /// <summary>
        /// Set by the home flow through SetCurrentProject; the raster button checks and
        /// AreThereRasterFiles all read it and treat null as no project.
        /// </summary>
        private ShotcreteProject m_CurrentProject;
        #endregion

        #region Constructor
        public MainViewModel() : base(false)
        {
            // Runs before ApplicationStartup, so the database and default users exist before any
            // startup code or login check needs them.
            SetupDatabase();

            // Run startup applicaiton code; stop here when the program closes.
            if (!(Application.Current as App).ApplicationStartup())
            {
                // When startup returns false, nothing below runs: no commands, no home view and no
                // login check are set up.
                return;
            }

            if (App.CanUseAlignVMT)
            {
                // Empties the configured input folder once at start, before any project is open.
                Directories.DeleteAllFilesInDirectory(ShotcreteAcquisitonSettings.Current.VMTInputFileLocation);
            }


            IsLoading = false;

            IsHomeViewModelSetToStartUp = true;

            GoHomeCommand = new GenericCommand(GoHome);
            ExitCommand = new GenericCommand(CloseApplication);
            ProjectDefaultsCommand = new GenericCommand(ShowProjectDefaults);
            MaintenanceCommand = new GenericCommand(ShowMaintenancePanel);
            // Enables both the home and exit buttons at start; the home view model can later
            // switch them off through this same method, which it receives as a callback.
            SetButtonEnabledStates(true, true);
            LicensingCommand = new GenericCommand(ShowLicenceManager);
            LoginLogoutToggleCommand = new GenericCommand(ToggleLogin);
            OpenRasterCommand = new GenericCommand(ShowRasterWindow);

            // Sets a static value shared by every project node, before any project can be opened
            // from the home view.
            ShotcreteProjectNode.MinimumNeutralZone = s_MinimumNeutralZone;

            CurrentViewModel = CreateNewHomeViewModel();
            // Must follow the CurrentViewModel assignment: when login is forced, LoginUser
            // replaces the home view with the login screen.
            CheckLoginRequired();
        }
        #endregion


        #region Public Properties
        public ViewModel CurrentViewModel { get; private set; }

        public bool CanGoHome { get; private set; }

        public bool CanExitApplication { get; private set; }
        public string ProjectName { get; private set; }
        #endregion


        #region Public Text Properties
        public string LoadingText { get { return Localisation.UIStrings.LOADING_ELLIPSES; } }

        public string ProgramName { get { return ProductTerminologies.SoftwareName; } }

        #endregion

        public Visibility InternalOnlyVisibility => App.IsAnInternalBuild ? Visibility.Visible : Visibility.Collapsed;

        public Visibility VisibleHomeButton => IsHomeViewModelSetToStartUp ? Visibility.Collapsed : Visibility.Visible;

        public Visibility VisibleProjectDefaultsButton => IsHomeViewModelSetToStartUp ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Needs all four conditions: an open project, the georeferencing capability, a
        /// georeferenced project, and a screen other than the startup home view.
        /// </summary>
        public Visibility VisibleIntensityRasterButton =>
            (m_CurrentProject != null) &&
            App.CanUseGeoreferencing &&
            m_CurrentProject.Settings.Project.IsGeoreferencedProject &&
            !IsHomeViewModelSetToStartUp
            ? Visibility.Visible : Visibility.Collapsed;
        /// <summary>
        /// The setter notifies only the three visibility properties that depend on this flag.
        /// </summary>
        public bool IsHomeViewModelSetToStartUp
        {
            get
            {
                return m_IsHomeViewModelSetToStartUp;
            }

            set
            {
                m_IsHomeViewModelSetToStartUp = value;
                notifyPropertyChanged(nameof(VisibleIntensityRasterButton));
                notifyPropertyChanged(nameof(VisibleProjectDefaultsButton));
                notifyPropertyChanged(nameof(VisibleHomeButton));
            }
        }

        #region Databinding

        /// <summary>
        /// Each dependent enabled flag is notified, since all of them include !IsLoading in their
        /// expressions.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return m_IsLoading;
            }

            set
            {
                m_IsLoading = value;
                notifyPropertyChanged(nameof(IsLoading));
                notifyPropertyChanged(nameof(GeneralButtonsEnabled));
                notifyPropertyChanged(nameof(DisplayIntensityRasterEnabled));
                notifyPropertyChanged(nameof(LicenceSettingsEnabled));
                notifyPropertyChanged(nameof(SettingsEnabled));
            }
        }

        /// <summary>
        /// These flags query UserManager and the current state on every read, so bindings refresh
        /// only when a method raises their names explicitly.
        /// </summary>
        public bool LoggedIn => UserManager.IsUserLoggedIn();
        public bool SettingsEnabled => LoggedIn && !IsLoading;
        public bool LicenceSettingsEnabled => UserManager.CheckCurrentRights(UserRights.ManageLicences) && !IsLoading;
        /// <summary>
        /// The `as` test makes the general buttons disabled whenever the login screen is the
        /// current view, whatever CanGoHome says.
        /// </summary>
        public bool GeneralButtonsEnabled => CurrentViewModel as UserLoginViewModel == null && CanGoHome && !IsLoading;
        /// <summary>
        /// Reading this calls AreThereRasterFiles, so each binding refresh queries the project
        /// folders on disk.
        /// </summary>
        public bool DisplayIntensityRasterEnabled => GeneralButtonsEnabled && AreThereRasterFiles();
        public string CurrentUserDisplayName => UserManager.CurrentUserDisplayName();
        #endregion

        #region Commands

        public ICommand GoHomeCommand { get; private set; }
        public ICommand ExitCommand { get; private set; }
        public ICommand ProjectDefaultsCommand { get; private set; }
        public ICommand MaintenanceCommand { get; private set; }
        public ICommand LicensingCommand { get; private set; }
        public ICommand LoginLogoutToggleCommand { get; private set; }

        public ICommand OpenRasterCommand { get; private set; }


        #endregion

        #region Setter Methods
        public void SetCurrentProject(ShotcreteProject project)
        {
            m_CurrentProject = project;
            // Re-raises the button and raster states so the raster button reflects the newly set
            // project.
            SetButtonEnabledStates(true, true);
        }

        public void ClearCurrentProject()
        {
            // Raises no notifications; the raster checks return collapsed or false the next time
            // they are read.
            m_CurrentProject = null;
        }
        #endregion

        private void SetupDatabase()
        {
            Logger.Log("Initialising database.", s_LogSource, ApplicationLogType.Info);

            // In the program's data folder beside its settings (a bare name would land in whatever folder it was started from).
            DatabaseManager.SetupDefaultDatabase(System.IO.Path.Combine(ShotcreteProject.ProgramDataFolder, s_DatabaseName), System.Reflection.Assembly.GetExecutingAssembly());

            Logger.Log("Initialising default users.", s_LogSource, ApplicationLogType.Info);
            // Must follow the database setup, since the default users are created in that
            // database.
            UserManager.InitialiseDefaultUsers();

            Logger.Log("Database config set.", s_LogSource, ApplicationLogType.Info);
            Logger.Log("Database successfully initialised.", s_LogSource, ApplicationLogType.Info);
        }

        #region Methods
        private void GoHome()
        {
            // The home view is rebuilt only if CloseAnyScannerControl returns true. With the
            // prompt flag set, even a project whose report was generated asks for confirmation;
            // declining keeps the current view.
            if (CloseAnyScannerControl(true))
            {
                ProjectName = string.Empty;
                CurrentViewModel = CreateNewHomeViewModel();
                notifyPropertyChanged(nameof(CurrentViewModel));
                notifyPropertyChanged(nameof(ProjectName));
                notifyPropertyChanged(nameof(GeneralButtonsEnabled));
                notifyPropertyChanged(nameof(DisplayIntensityRasterEnabled));
                Logger.Log("Home screen loaded.", s_LogSource, ApplicationLogType.Info);
            }

            // Runs whether or not the user declined, so forced login is checked on every Go Home.
            CheckLoginRequired();
        }

        private void ShowProjectDefaults()
        {
            var window = new GeneralWindowService(new Views.SystemSettings.SystemSettingsView());
            var projSettings = new ViewModels.SystemSettings.SystemSettingsViewModel(window);
            Logger.Log("Loaded system settings screen.", s_LogSource, ApplicationLogType.Info);
            window.ShowWindow(projSettings, "Settings", false);
            Logger.Log("Left system settings screen.", s_LogSource, ApplicationLogType.Info);
        }

        private void ShowMaintenancePanel()
        {
            var window = new GeneralWindowService(new Views.MaintenanceView());
            var projSettings = new MaintenanceViewModel(window);
            Logger.Log("Loaded maintenance screen.", s_LogSource, ApplicationLogType.Info);
            window.ShowWindow(projSettings, "Maintenance", false);
            Logger.Log("Left maintenance screen.", s_LogSource, ApplicationLogType.Info);
        }

        private void ShowRasterWindow()
        {
            var window = new GeneralWindowService(new Views.RasterView());
            var VM = new AlignResultsViewModel(m_CurrentProject, window);

            Logger.Log("Loaded raster screen.", s_LogSource, ApplicationLogType.Info);
            window.ShowWindow(VM, "Raster", false);
            Logger.Log("Left Raster screen.", s_LogSource, ApplicationLogType.Info);
        }


        private void ShowLicenceManager()
        {
            // Runs on a worker task, so the calls below happen off the UI thread and the window
            // stays responsive while the licence manager is displayed.
            System.Threading.Tasks.Task.Run(() =>
            {
                Logger.Log("Loaded licence manager screen.", s_LogSource, ApplicationLogType.Info);


                // On failure the returned message is shown to the user and no licence check is
                // done.
                if (!App.Licence.LicenceManagerApplication.DisplayLicenceManager(out string errorMessage))
                {
                    Logger.Log("Failed to open licence manager.", s_LogSource, ApplicationLogType.Info);
                    InformationDialogBox.Show(errorMessage, Localisation.MessageStrings.LICENCE_MANAGER, MessageType.Error, null);
                    return;
                }

                // The licence is rechecked only if the manager has already stopped running once
                // DisplayLicenceManager returns; if it is still running, no recheck happens here.
                if (!App.Licence.LicenceManagerApplication.IsRunning())
                {
                    Logger.Log("Left licence manager screen. Checking licence.", s_LogSource, ApplicationLogType.Info);
                    App.RevalidateLicence();
                    Logger.Log("Licence check finished.", s_LogSource);
                }
                return;

            });

        }


        private void ToggleLogin()
        {
            // LoggedIn queries UserManager directly, so the toggle follows the real login state
            // rather than any cached value.
            if (LoggedIn)
                LogoutUser();
            else
                LoginUser();
        }

        private void LogoutUser()
        {
            if (YesNoConfirmationDialogBox.Show(
                Localisation.MessageStrings.ARE_YOU_SURE_YOU_WANT_TO_LOGOUT, 
                Localisation.UIStrings.LOGOUT_USER))
            {
                Logger.Log("Logged out user " + UserManager.CurrentUser.DisplayName + ".", s_LogSource, ApplicationLogType.Info);
                UserManager.LogoutUser();
                // Passing true makes the handler drop any login view and show the home view.
                // CheckLoginRequired may then switch straight to the login screen when ForceLogin
                // is set.
                LoginStatusChanged(this, true);
                CheckLoginRequired();
            }
            else
            {
                // Passing false only refreshes the login-related bindings and leaves the current
                // view as it is.
                LoginStatusChanged(this, false);
            }
        }

        private void LoginUser()
        {
            Logger.Log("Loading login screen.", s_LogSource, ApplicationLogType.Info);

            // Unhooks any earlier login view model first, so only the new instance can raise
            // LoginChanged into this class.
            DisposeUserLoginViewModel();

            m_UserViewModel = new UserLoginViewModel();
            m_UserViewModel.LoginChanged += LoginStatusChanged;

            CurrentViewModel = m_UserViewModel;

            notifyPropertyChanged(nameof(GeneralButtonsEnabled));
            notifyPropertyChanged(nameof(DisplayIntensityRasterEnabled));
            notifyPropertyChanged(nameof(CurrentViewModel));
        }

        private void LoginStatusChanged(object sender, bool loggedIn)
        {
            notifyPropertyChanged(nameof(LoggedIn));
            notifyPropertyChanged(nameof(SettingsEnabled));
            notifyPropertyChanged(nameof(CurrentUserDisplayName));

            if (loggedIn)
            {
                DisposeUserLoginViewModel();

                // Returns to the existing home view model rather than a new one, so an open
                // project screen inside it is kept.
                CurrentViewModel = m_HomeViewModel;

                notifyPropertyChanged(nameof(GeneralButtonsEnabled));
                notifyPropertyChanged(nameof(DisplayIntensityRasterEnabled));
                notifyPropertyChanged(nameof(CurrentViewModel));
                notifyPropertyChanged(nameof(LicenceSettingsEnabled));

                // Asks the kept home view to refresh its scanner-control properties once a user
                // has logged in.
                m_HomeViewModel.UpdateScannerControlProperties();
            }
        }

        private void DisposeUserLoginViewModel()
        {
            if (m_UserViewModel != null)
            {
                m_UserViewModel.LoginChanged -= LoginStatusChanged;
                m_UserViewModel = null;
            }
        }


        /// <summary>
        /// Returns false only when the user declines a dialog; with no home view or no scanner
        /// control open it returns true without asking. For example, if changes exist, no report
        /// was generated and reporting is enabled, the warning is always shown. If a report exists
        /// and the flag is false, the control closes without a dialog.
        /// </summary>
        private bool CloseAnyScannerControl(bool promptForConfirmationIfReportWasGenerated = false)
        {
            if (m_HomeViewModel != null)
            {
                if (m_HomeViewModel.CurrentViewModel is ScannerControlViewModel VM)
                {
                    string text = string.Empty;

                    bool showConfrimationDialog = true;

                    // A null ChangeData makes the lifted comparison false, so it is handled like a
                    // project without changes.
                    if (VM.DataProvider.ChangeData?.Count > 0 &&
                        VM.ReportsGenerated < 1 && VM.IsReportingEnabled)
                    {
                        text = Localisation.MessageStrings.REPORT_NOT_GENERATED_ARE_YOU_SURE_YOU_WANT_TO_CLOSE_THE_PROJECT;
                    }
                    else
                    {
                        if (!promptForConfirmationIfReportWasGenerated)
                        {
                            showConfrimationDialog = false;
                        }
                        else
                        {
                            text = Localisation.MessageStrings.ARE_YOU_SURE_YOU_WANT_TO_CLOSE_THE_PROJECT;
                        }

                    }

                    if (showConfrimationDialog)
                    {
                        if (!YesNoConfirmationDialogBox.Show(text, Localisation.UIStrings.WARNING))
                        {
                            return false;
                        }
                    }

                    VM.Close();

                    // Clears the home view's screen so a later call finds no scanner control to
                    // close.
                    m_HomeViewModel.CurrentViewModel = null;
                }
            }

            return true;
        }

        private void CloseApplication()
        {
            if (YesNoConfirmationDialogBox.Show(Localisation.MessageStrings.ARE_YOU_SURE_YOU_WANT_TO_CLOSE_THE_SOFTWARE, ApplicationInformation.GetExecutingAssemblyTitle()))
            {
                // Passes no prompt flag, so after the exit question a second dialog appears only
                // for the missing-report warning.
                if (CloseAnyScannerControl())
                {
                    Logger.Log("Application closure successfully requested by user.", s_LogSource, ApplicationLogType.Info);

                    // Close the Licence Manager if it doesn't do that automatically.
                    App.Licence.LicenceManagerApplication.Close();

                    // Comes after the licence manager is closed, so that request is made before
                    // the application shuts down.
                    Application.Current.Shutdown();

                }
            }
        }

        private void CheckLoginRequired()
        {
            // Both conditions are required: with ForceLogin off, an anonymous user stays on the
            // current view.
            if (!UserManager.IsUserLoggedIn() && ShotcreteAcquisitonSettings.Current.ForceLogin)
                LoginUser();
        }


        private HomeViewModel CreateNewHomeViewModel()
        {
            if (m_HomeViewModel != null)
            {
                // Unhooks the old instance so its later property changes can no longer overwrite
                // ProjectName.
                m_HomeViewModel.PropertyChanged -= OpenHomeViewPropertyChanged;
            }

            // Hands over SetButtonEnabledStates and GoHome as callbacks, letting the home screen
            // disable navigation and return home without a reference to the commands.
            m_HomeViewModel = new HomeViewModel(this, SetButtonEnabledStates, GoHome);
            m_HomeViewModel.PropertyChanged += OpenHomeViewPropertyChanged;
            return m_HomeViewModel;
        }

        private void OpenHomeViewPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Copies ProjectName on every property change of the home view, whichever property was
            // raised.
            ProjectName = m_HomeViewModel.ProjectName;
            notifyPropertyChanged(nameof(ProjectName));
        }

        private void SetButtonEnabledStates(bool enabled, bool includeExit)
        {
            // The home flag is always updated; the exit flag changes only when includeExit is
            // true, so (false, false) disables home while exit stays as it was.
            CanGoHome = enabled;
            notifyPropertyChanged(nameof(CanGoHome));
            notifyPropertyChanged(nameof(GeneralButtonsEnabled));
            notifyPropertyChanged(nameof(VisibleIntensityRasterButton));
            notifyPropertyChanged(nameof(DisplayIntensityRasterEnabled));
            if (includeExit)
            {
                CanExitApplication = enabled;
                notifyPropertyChanged(nameof(CanExitApplication));
            }
        }

        private bool AreThereRasterFiles()
        {
            // A project that was never georeferenced reports no raster files without touching the
            // disk.
            if (m_CurrentProject == null || !m_CurrentProject.WasEverAGeoreferencedProject)
            {
                return false;
            }

            // Only .bmp files count. The registration folder is searched only if nothing is found
            // in the detection folder, because || stops at the first true result.
            string[] extensions = { ".bmp" };
            return
                Files.TryGetFilesInDirectory(m_CurrentProject.TargetDetectionDirectory.FullName, out _, true, extensions) ||
                Files.TryGetFilesInDirectory(m_CurrentProject.TargetRegistrationDirectory.FullName, out _, true, extensions);
        }
        #endregion
    }
}
