using System;
using System.Windows.Input;
using System.Windows;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Diagnostics;

using Shotcrete;

using UserInterfaceLibrary;
using UserInterfaceLibrary.WindowServices;

using UtilitiesLib;
using UtilitiesLib.Extensions;
using UtilitiesLib.Logs;

using Shotcrete_Acquisition.Services;
using UtilitiesLib.UserManagement;
using System.Drawing;
using DataModel.Licences;
using Shotcrete_Acquisition.Localisation;

namespace Shotcrete_Acquisition.ViewModels
{
    public class StartupScreenViewModel : UserInterfaceLibrary.MVVMComponents.ViewModel
    {
        #region Constants
        private const string s_LogSource = "StartupScreenVM";
        #endregion

        #region Fields

        private Action m_GoHome;

        // Reference to the HomeViewModel.
        private readonly HomeViewModel m_HomeViewModel;

        // Delegate method for setting main window buttons, used to go into mapping screen.
        private Action<bool, bool> m_SetMainWindowButtonStates;

        #endregion

        #region Constructors

        public StartupScreenViewModel(HomeViewModel homeViewModel, 
                                      Action<bool, bool> setMainWindowButtonStates, 
                                      Action goHome)
            : base(false)
        {
            CheckDefaultProjectIsCompatible();
            m_GoHome = goHome;
            m_HomeViewModel = homeViewModel;

            CreateNewProjectCommand = new GenericCommand(() => CreateNewProject());
            LoadExistingProjectCommand = new GenericCommand(() => LoadExistingProject());
            ShowAboutScreenCommand = new GenericCommand(() => ShowAboutScreen());

            m_SetMainWindowButtonStates = setMainWindowButtonStates;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Checks that the project defaults are compatible with this version of the software. 
        /// If not an error message is displayed and the application closes.
        /// </summary>
        private void CheckDefaultProjectIsCompatible()
        {
            ShotcreteProject defaultProject;
            string loadingErrorMsg;
            if (ShotcreteProject.LoadDefaultProject(out defaultProject, out loadingErrorMsg) == false)
            {
                Logger.Log("The project defaults are not compatible with this version of the software. The application must close.", s_LogSource, ApplicationLogType.Fatal);
                InformationDialogBox.Show(Localisation.ErrorStrings.THE_PROJECT_DEFAULTS_ARE_NOT_COMPATIBLE, Localisation.UIStrings.ERROR, MessageType.Error);
                App.Licence.LicenceManagerApplication.Close();
                System.Windows.Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Static enumerable base holding supported software languages.
        /// </summary>
        public static ObservableCollection<LanguageDefinition> SupportedLanguages
        {
            get { return App.SupportedLanguages.OrderBy(l => l.Name).ToObservableCollection(); }
        }

        /// <summary>
        /// The currently indicated language in the settings file.
        /// </summary>
        public LanguageDefinition SelectedLanguage
        {
            get { return this.App.CurrentLanguage; }
            set { this.App.CurrentLanguage = value; }
        }

        /// <summary>
        /// Returns the current application version.
        /// </summary>
        public string SoftwareVersion
        {
            get
            {
                string softwareVersion = FileVersionInfo.GetVersionInfo(m_Assembly.Location).ProductVersion;
                return "v" + softwareVersion;
            }
        }

        /// <summary>
        /// Returns the current application copyright.
        /// </summary>
        public string SoftwareCopyright
        {
            get
            {
                AssemblyCopyrightAttribute copyrights = (AssemblyCopyrightAttribute)m_Assembly.GetCustomAttribute(typeof(AssemblyCopyrightAttribute));
                return copyrights.Copyright;
            }
        }

        /// <summary>
        /// Private static accessor, used for reading the software application executing version.
        /// </summary>
        private static readonly Assembly m_Assembly = Assembly.GetEntryAssembly();

        /// <summary>
        /// Private property of the current application reference.
        /// </summary>
        private App App
        {
            get { return Application.Current as App; }
        }

        #endregion

        #region Commands

        public ICommand CreateNewProjectCommand { get; private set; }

        public ICommand LoadExistingProjectCommand { get; private set; }

        public ICommand ShowAboutScreenCommand { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// Event handler for the "Create New Project" button.
        /// Set the IsLoading property to true and creates a new parameter screen.
        /// </summary>
        private void CreateNewProject()
        {
            if (!SystemSettingsValid())
            {
                return;
            }

            Logger.Log("Creating new project. Showing parameter screen.", s_LogSource, ApplicationLogType.Info);
            m_HomeViewModel.SetIsLoading(true);

            ParameterViewWindowService parameterViewScreen = new ParameterViewWindowService();
            using (ParameterViewModel parameterViewModel = new ParameterViewModel(parameterViewScreen))
            {

                parameterViewScreen.ShowWindow(parameterViewModel, "Settings");
                if (parameterViewScreen.IsCancelled == true)
                {

                    Logger.Log("New project creation cancelled by the user.", s_LogSource, ApplicationLogType.Info);
                    // Re-allow using controls.
                    m_HomeViewModel.SetIsLoading(false);
                    return; 
                }

                // Copy the data from the parameter VM into an instance of ShotcreteProject that can be used by the application
                ShotcreteProject newProject;
                string errorMsg;

                if (!ShotcreteProject.CreateFromSettings(parameterViewModel.Settings, out newProject, out errorMsg))
                {
                    InformationDialogBox.Show(errorMsg, ErrorStrings.ERROR, MessageType.Error);
                    m_HomeViewModel.SetIsLoading(false);
                    return;
                }

                Task.Factory.StartNew(() => UseProject(this, newProject));
            }
        }

        /// <summary>
        /// Sends the users to the mapping view to work on the given project (provides point provider)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="shotcreteProject">The project that the user will be working on</param>
        private void UseProject(object sender, ShotcreteProject shotcreteProject)
        {
            // check we can use the project
            string validationErrorMessage;
            if (App.CanUseGeoreferencing && shotcreteProject.Settings.Project.IsGeoreferencedProject && !shotcreteProject.ValidateGeoreferencing(out validationErrorMessage))
            {
                InformationDialogBox.Show(validationErrorMessage, ErrorStrings.ERROR, MessageType.Error);
                m_HomeViewModel.SetIsLoading(false);
                return;
            }

            try
            {
                Logger.Log("Loading scanner control screen.", s_LogSource, ApplicationLogType.Info);
                ScannerControlViewModel scannerControlVM = new ScannerControlViewModel(shotcreteProject, m_SetMainWindowButtonStates, m_GoHome);
                m_HomeViewModel.SetProjectName(shotcreteProject.Name);
                OnViewLoaded(scannerControlVM);
            }
            catch (Exception e)
            {
                ExceptionLogger.ReportAndLogException(e);
                InformationDialogBox.Show(e.Message, UIStrings.ERROR, MessageType.Error);
                m_HomeViewModel.SetIsLoading(false);
            }
        }

        /// <summary>
        /// Event handler for when a new scanner control is loaded. 
        /// Sets the isLoading property to false.
        /// </summary>
        /// <param name="scannerControlVM">The instance of ScannerControlViewModel to display.</param>
        private void OnViewLoaded(ScannerControlViewModel scannerControlVM)
        {
            if (m_HomeViewModel.CurrentViewModel is ScannerControlViewModel)
            {
                ((ScannerControlViewModel)m_HomeViewModel.CurrentViewModel)?.Close();
            }
            m_HomeViewModel.CurrentViewModel = scannerControlVM;
            m_HomeViewModel.SetIsLoading(false);
        }

        /// <summary>
        ///  Event handler for the "Load Existing Project" button.
        ///  Displays the existing project window screen. 
        /// </summary>
        private void LoadExistingProject()
        {
            Logger.Log("Load existing project button pressed.", s_LogSource, ApplicationLogType.Info);
            if (!SystemSettingsValid())
            {
                return;
            }

            Logger.Log("Showing existing project selection screen.", s_LogSource, ApplicationLogType.Info);
            m_HomeViewModel.SetIsLoading(true);

            var existingProjectViewWindowService = new ExistingProjectViewWindowService();
            var existingProjectViewModel = new ExistingProjectViewModel(existingProjectViewWindowService);
            existingProjectViewWindowService.ShowWindow(existingProjectViewModel, "Projects");

            if (existingProjectViewWindowService.IsCancelled)
            {
                Logger.Log("Cancelled loading existing project.", s_LogSource, ApplicationLogType.Info);
                // Re-allow using controls.
                m_HomeViewModel.SetIsLoading(false);
                return;
            }

            Task.Factory.StartNew(() => UseProject(this, existingProjectViewWindowService.LoadedProject));
        }

        /// <summary>
        /// Shows the about screen to the current user
        /// </summary>
        private void ShowAboutScreen()
        {
            Logger.Log("Showing about screen.", s_LogSource);

            string assetsPath = System.Environment.CurrentDirectory;
            string eulaPath = System.IO.Path.Combine(assetsPath, "SmartScan Live EULA.pdf");

            Bitmap image = Properties.Resources.splashscreenLive_0_6;
            IPerpetualLicenceLineItem[] licences = App.Licence.LicenceInfo;

            var service = WindowsServiceFactory.CreateAboutScreenService(image, licences, SoftwareVersion, eulaPath, "EULA",
                                                                         App.GetLicenceFeatureFriendlyName);
            service.ShowDialog();
            Logger.Log("About screen closed.", s_LogSource);
        }

        #endregion

        #region Private Helpers

        /// <summary>
        /// Validates that the current system settings are initialised.
        /// </summary>
        /// <returns>True if the system settings are initialised. False otherwise.</returns>
        private bool SystemSettingsValid()
        {
            Logger.Log("Validating system settings.", s_LogSource, ApplicationLogType.Info);

            if (!ShotcreteAcquisitonSettings.Current.Defined)
            {
                Logger.Log("System settings invalid.", s_LogSource, ApplicationLogType.Info);
                InformationDialogBox.Show(ErrorStrings.SYSTEM_SETTINGS_NOT_CONFIGURED, UIStrings.WARNING, MessageType.Warning);
                return false;
            }
            Logger.Log("System settings valid.", s_LogSource, ApplicationLogType.Info);
            return true;
        }
        #endregion
    }

}
