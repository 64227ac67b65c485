using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Input;
using Shotcrete_Acquisition.Localisation;
using Shotcrete_Acquisition.Service;
using Shotcrete_Acquisition.Services;
using Shotcrete_Acquisition.ViewModels.SystemSettings;
using PointsLib.Rendering;
using Shotcrete;
using Shotcrete.Settings;
using UserInterfaceLibrary.ColourMaps.Controls;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.WindowServices;
using UtilitiesLib;
using UtilitiesLib.Extensions;
using UtilitiesLib.Logs;
using UtilitiesLib.UserManagement;

namespace Shotcrete_Acquisition.ViewModels
{
    /// <summary>
    /// Drives the project settings window. With no settings passed it creates a new project from a
    /// copy of the default project, and otherwise it edits the settings it was given.
    /// </summary>
    public class ParameterViewModel : ViewModel, IDisposable
    {
        #region private variables
        private const string s_LogSource = "ParameterVM";
        /// <summary>
        /// Free space, in megabytes, that the chosen root folder must have before a new project can
        /// be created there.
        /// </summary>
        private const long s_MinAvailableStorageSpaceMegaBytes = 500;

        private ParameterViewWindowService m_ParameterViewWindowService;
        private UserControl m_ColourMapControl;
        private VMTFolderListener m_VMTFolderListener;
        #endregion

        #region public methods
        /// <summary>
        /// Used to hold the colour map control
        /// </summary>
        public UserControl CMapControl
        {
            get
            {
                return m_ColourMapControl;
            }
            set
            {
                if (m_ColourMapControl != value)
                {
                    m_ColourMapControl = value;
                    notifyPropertyChanged("CMapControl");
                }

            }
        }

        /// <summary>
        /// A reference to the current project settings.
        /// </summary>
        public ShotcreteProjectSettings Settings { get; }

        /// <summary>
        /// A bool indicating of user accounts exist and the current user has the rights to modify the current project's settings.
        /// </summary>
        public bool ProjectSettingsEnabled
        {
            get
            {
                return UserManager.CheckCurrentRights(UserRights.CanModifyProjectSetting);
            }
        }

        public bool IsVMTEnabled
        {
            get
            {
                // VMT input is only offered when creating a project, never when editing an
                // existing one.
                return App.CanUseAlignVMT && IsNewProject;
            }
        }

        /// <summary>
        /// the colour map with the user selected remappings
        /// </summary>
        public ColourMap CurrentColourMap
        {
            get
            {
                return m_SelectColourMapViewModel.ChangeColourMap;
            }
        }

        private SelectConfigurableColourMapViewModel m_SelectColourMapViewModel
        {
            get
            {
                // Null when there is no colour map control or when its DataContext is of another
                // type.
                return CMapControl?.DataContext as SelectConfigurableColourMapViewModel;
            }
        }

        public ViewModel VMTAlertDataContext { get; private set; }

        /// <summary>
        /// Initializes an instance of the <see cref="ParameterViewModel"/>.
        /// </summary>
        /// <param name="windowService"></param>
        /// <param name="projectSettings"></param>
        public ParameterViewModel(ParameterViewWindowService windowService, ShotcreteProjectSettings projectSettings = null) : base(false)
        {
            Logger.Log("Initialising ParameterVM.", s_LogSource);
            m_ParameterViewWindowService = windowService;
            // Must be set before IsVMTEnabled is read below, because IsVMTEnabled depends on it.
            IsNewProject = projectSettings == null;

            if (projectSettings != null)
            {
                Settings = projectSettings;
            }
            else
            {
                ShotcreteProject.LoadDefaultProject(out ShotcreteProject defaultProject, out string _);
                // Edits made in this window go to the result of Copy(), not to
                // defaultProject.Settings itself.
                Settings = defaultProject.Settings.Copy();
            }

            if (IsVMTEnabled)
            {
                string vmtFolder = ShotcreteAcquisitonSettings.Current.VMTInputFileLocation;

                // A missing or blank folder is only logged. The listener then stays null, and the
                // alert view model below is still created with that null listener.
                if (String.IsNullOrWhiteSpace(vmtFolder) || !Directory.Exists(vmtFolder))
                {
                    Logger.Log("Valid VMT Input folder expected but not found" + (string.IsNullOrWhiteSpace(vmtFolder) ? ""  : ": " + vmtFolder), s_LogSource, ApplicationLogType.Error);
                }
                else
                {
                    m_VMTFolderListener = new VMTFolderListener(vmtFolder);
                    m_VMTFolderListener.Start();
                }

                VMTAlertDataContext = new VMTAlertViewModel(m_VMTFolderListener);
            }

            CreateNewProjectCommand = new GenericCommand(() =>
            {
                ValidateAndConfirm();
            });

            CancelProjectCommand = new GenericCommand(() =>
            {
                Cancel();
            });

            SaveSettings = new GenericCommand(() =>
            {
                SaveAndClose();
            });

            ShotcreteAcquisitonSettings settings = ShotcreteAcquisitonSettings.Current;

            // Used to fetch the project colour-map selected by the user
            if (CMapControl != null)
            {
                SelectConfigurableColourMapViewModel selectColourMapVMOld = (SelectConfigurableColourMapViewModel)CMapControl.DataContext;
                selectColourMapVMOld.Dispose();
            }

            // Must exist before SetupScannerSetupVM, which takes the selector view model from this
            // control's DataContext.
            CMapControl = new SelectConfigurableColourMapView
            {
                DataContext = new SelectConfigurableColourMapViewModel(Settings.Project.GetColourMap(),
                settings.ColourMapRangePresets),
            };

            if (IsNewProject)
            {
                // New projects take their target detection thresholds from the application
                // settings. Existing projects keep their stored values.
                Settings.Project.AlignMinimumNumberOfPixelsPerTarget = settings.LivoxDetectedTargetAreaFilterThreshold;
                Settings.Project.AlignTargetIntensityLowerLimit = settings.TargetDetectionIntensityThreshold;
                Settings.Project.AlignTargetIntensityUpperLimit = settings.TargetDetectionIntensityUpperThreshold;

                //Setup DataContext for Peoject and Scanner setup User Controls
                ProjectSetUpModel = new ProjectSetUpViewModel(Settings);

                if (settings.AutoNameProjects)
                {
                    ProjectSetUpModel.ProjectName = ShotcreteProject.GetNewDefaultProjectName();
                }
            }

            // Runs after ProjectSetUpModel is created, because the site-name handler subscribed
            // inside calls into ProjectSetUpModel.
            SetupScannerSetupVM();

            // Show advanced settings based on settings read from config file.
            if (settings.UseScheduler)
            {
                ScannerSetUpModel.RevealSchedulerSettings();
            }

            // Reporting settings are only revealed when change detection is also on.
            if (settings.PerformChangeDetection)
            {
                ScannerSetUpModel.RevealAlignmentSettings();

                if (settings.IsReportingEnabled)
                {
                    ScannerSetUpModel.RevealReportingSettings();
                }
            }

            // ProjectSettingsEnabled is worked out from the current user's rights on each read, so
            // bindings are told to read it again.
            notifyPropertyChanged("ProjectSettingsEnabled");
        }
        #endregion

        #region public properties

        /// <summary>
        /// <see cref="ICommand"/> called when user clicks the Confirm setting button.
        /// </summary>
        public ICommand CreateNewProjectCommand { get; private set; }

        /// <summary>
        /// Command to exit the Project settings window
        /// </summary>
        public ICommand CancelProjectCommand { get; private set; }

        /// <summary>
        /// <see cref="ICommand"/> called when the user clicks the save settings button from the advanced settings.
        /// </summary>
        public ICommand SaveSettings { get; private set; }

        /// <summary>
        /// Used to specify whether new project is to be created or existing project settings to be edited.
        /// </summary>
        public bool IsNewProject { get; private set; }

        public bool IsExistingProject
        {
            get
            {
                return !IsNewProject;
            }
        }

        /// <summary>
        /// Project set-up portion on the main setting window
        /// </summary>
        public ProjectSetUpViewModel ProjectSetUpModel { get; set; }

        /// <summary>
        /// Scanner set-up portion on the main setting window
        /// </summary>
        public ScannerSetUpViewModel ScannerSetUpModel { get; set; }
        #endregion
        #region private methods

        private void SetupScannerSetupVM()
        {
            ScannerSetUpModel = new ScannerSetUpViewModel(Settings, 
                m_SelectColourMapViewModel, 
                IsNewProject);

            if (IsNewProject)
            {
                // Subscribed only for new projects, because the handler uses ProjectSetUpModel,
                // which exists only then. RemoveEventBindings undoes this.
                ScannerSetUpModel.SiteNameUpdated += OnSiteNameUpdated;
            }
        }

        /// <summary>
        /// Cancels and exits the parameter view window.
        /// </summary>
        private void Cancel()
        {
            // Set before closing so the owner of the window service can see the result after the
            // window closes.
            m_ParameterViewWindowService.IsCancelled = true;
            RemoveEventBindings();
            m_VMTFolderListener?.Stop();
            m_ParameterViewWindowService.CloseWindow();
        }

        /// <summary>
        /// Validates the values entered by the user and applies them to the project settings if no errors.
        /// </summary>
        private void ValidateAndConfirm()
        {
            // Cleared first, so a confirm attempt that fails validation and leaves the window open
            // no longer counts as a cancel.
            m_ParameterViewWindowService.IsCancelled = false;

            string projectDirectory = "";
            string appendRootDir = "";
            ShotcreteAcquisitonSettings settings = ShotcreteAcquisitonSettings.Current;

            if (settings.DataStorageMethod == DataStorageMethods.Automatic)
            {
                // No drive: the project directory is refused below with the other errors.
                if (ProjectSetUpModel.SelectedDrive != null)
                {
                    // Reduces the drive name to its root, for example "E:\\".
                    appendRootDir = Path.GetPathRoot(ProjectSetUpModel.SelectedDrive.Drive.Name);
                }
            }
            else
            {
                // If we are not in container directory mode the directory is part of the settings.
                appendRootDir = ScannerSetUpModel.ProjectFolder;
            }

            // Keep the root drive name for later so that if for some reason
            // it becomes disconnected we can get user to reconnect
            projectDirectory = ProjectSetUpModel.FullProjectName;

            string error = "";
            string logError = "";
            bool nameOk = false;

            if (string.IsNullOrEmpty(projectDirectory))
            {
                if (!settings.AutoNameProjects)
                {
                    Logger.Log("No project name entered. Using default name.", s_LogSource);
                    InformationDialogBox.Show(MessageStrings.NO_PROJECT_NAME_ENTERED_USING_DEFAULT_NAME, UIStrings.PROJECT_NAME);
                    projectDirectory = ShotcreteProject.GetNewDefaultProjectName();
                    nameOk = true;
                }
                else
                {
                    error = error.AppendNewLine(ErrorStrings.BLANK_PROJECT_PATH);
                    logError = logError.AppendNewLine("Project name cannot be blank.");
                }
            }
            else
            {
                char[] invalidPathChars = Path.GetInvalidPathChars();
                char[] invalidFileNameChars = Path.GetInvalidFileNameChars();

                // The name becomes a single folder name, so both path and file name characters are
                // refused.
                if (projectDirectory.Any(x => invalidPathChars.Contains(x) || invalidFileNameChars.Contains(x)))
                {
                    // Control characters are left out of the list shown to the user, since they
                    // cannot be displayed.
                    var invalidCharacters = (from c in invalidFileNameChars.Union(invalidPathChars)
                                             where !(Char.IsControl(c))
                                             select c).ToArray();

                    string invalidCharacterString = string.Join(" ", invalidCharacters);

                    error = error.AppendNewLine(ErrorStrings.PROJECT_NAME_CONTAINS_INVALID_CHARACTERS 
                                                + Environment.NewLine + invalidCharacterString);
                    logError = logError.AppendNewLine("Project name contains invalid characters.");
                }
                else
                {
                    nameOk = true;
                }
            }

            // The duplicate-name and free-space checks only run when the root folder exists.
            if (string.IsNullOrEmpty(appendRootDir) || !Directory.Exists(appendRootDir))
            {
                error = error.AppendNewLine(ErrorStrings.THE_PROJECT_DIRECTORY_SPECIFIED_IS_INVALID);
                logError = logError.AppendNewLine("The project directory specified is invalid.");
            }

            else if (nameOk && !CheckIfProjectExists(appendRootDir, projectDirectory, ref error, ref logError)
                && DriveInfoService.IsAvailableFreeDriveSpaceBelow(appendRootDir, s_MinAvailableStorageSpaceMegaBytes))
            {
                // Another folder is only suggested when the user can actually choose one: manual
                // storage, or more than one drive.
                if (settings.DataStorageMethod == DataStorageMethods.Manual
                    || ProjectSetUpModel.AvailableDrives.Count() > 1)
                {
                    InformationDialogBox.Show(MessageStrings.INSUFFICIENT_STORAGE_SPACE_AVAILABLE
                                                + Environment.NewLine
                                                + MessageStrings.PLEASE_FREE_UP_SPACE_OR_SELECT_ANOTHER_DIRECTORY,
                        UIStrings.WARNING, MessageType.Warning, UIStrings.RETURN);
                    return;
                }
                else
                {
                    InformationDialogBox.Show(MessageStrings.INSUFFICIENT_STORAGE_SPACE_AVAILABLE
                                                + Environment.NewLine
                                                + MessageStrings.PLEASE_FREE_UP_SPACE_AND_TRY_AGAIN,
                        UIStrings.WARNING, MessageType.Warning, UIStrings.RETURN);
                    return;
                }
            }

            // Scanner set-up errors are added to the same text, so all problems are shown in one
            // dialog.
            ValidateParameters(ref error);

            if (App.CanUseGeoreferencing)
            {
                string errorMessage = String.Empty;

                var calibFile = new AlignSystemCalibrationFile();

                // The offset matrix is written before the error check below. It therefore stays on
                // Settings even when confirmation fails.
                if (calibFile.LoadCurrentSystemCalibrationFile(out errorMessage))
                {
                    // The MRSE is passed only when the calibration tool generated the matrix.
                    // Otherwise 0 is passed.
                    Settings.Project.SetProjectOffsetMatrix(calibFile.SystemCalibrationMatrix, 
                                                            calibFile.CurrentSystemCalibrationFileName,
                                                            ShotcreteAcquisitonSettings.Current.AlignCalbrationMatrixGeneratedByCalibrationTool 
                                                            ? ShotcreteAcquisitonSettings.Current.AlignCalibrationMatrixMRSE 
                                                            : 0);
                }
                else
                {
                    error = error.AppendNewLine(errorMessage);
                }

                TargetControlFileViewModel targetControlFile = ScannerSetUpModel.SelectedTargetControlFile;

                if (targetControlFile != null)
                {
                    Settings.Project.TargetControlFileName = targetControlFile.FileName;
                }
            }

            if (error != "")
            {
                Logger.Log("New project could not be created. Error: " + logError, s_LogSource, ApplicationLogType.Error);
                InformationDialogBox.Show(error, UIStrings.PROJECT_SETTINGS_VALIDATION, MessageType.Error);
                return;
            }

            // Project fields are only written once every check has passed.
            Settings.Project.SetColourMap(m_SelectColourMapViewModel.ChangeColourMap);
            Settings.Project.ProjectFolder = appendRootDir;
            Settings.Project.ProjectName = projectDirectory;
            Settings.Project.UseDefaultName = false;
            Settings.Project.IsGeoreferencedProject = App.CanUseGeoreferencing;
            Settings.Project.AlignVMTEnabled = App.CanUseAlignVMT;

            // Under manual naming the location is the name the user typed, not the full
            // timestamped folder name.
            if (!settings.AutoNameProjects)
            {
                Settings.Scanner.Location = ProjectSetUpModel.ProjectName;
            }

            // Unsubscribe before closing so this instance no longer reacts to site-name changes.
            RemoveEventBindings();

            m_ParameterViewWindowService.CloseWindow();

            Logger.Log("New project " + projectDirectory + " created at " + appendRootDir + ".", s_LogSource);
        }

        /// <summary>
        /// Checks if the Project directory does not exist on the Directory or valid sub-drives.
        /// </summary>
        /// <param name="projectDirectory">Root directory the user wishes to create a project folder in.</param>
        /// <param name="projectName">Name of the project folder.</param>
        /// <param name="error"></param>
        /// <param name="logError"></param>
        /// <returns>If a project with the same name already exists.</returns>
        static bool CheckIfProjectExists(string projectDirectory, string projectName, ref string error, ref string logError)
        {
            if (ShotcreteProject.ProjectExists(projectDirectory, projectName))
            {
                error = error.AppendNewLine(ErrorStrings.A_PROJECT_WITH_THIS_NAME_ALREADY_EXISTS_PLEASE_CHOOSE_ANOTHER_NAME);
                logError = logError.AppendNewLine("A project with this name already exists.");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates the project name when the site name changes.
        /// </summary>
        private void OnSiteNameUpdated(object sender, EventArgs e)
        {
            ProjectSetUpModel.UpdateProjectName();
        }

        /// <summary>
        /// Validates the entries in the user data input setting. 
        /// </summary>
        private void ValidateParameters(ref string error)
        {
            ScannerSetUpModel.Validate(ref error);
        }

        /// <summary>
        /// Stores the data displayed to the user within the stored Parameters file.
        /// </summary>
        private void SaveAndClose()
        {
            string error = "";
            m_ParameterViewWindowService.IsCancelled = false;
            ValidateParameters(ref error);

            if (error != "")
            {
                Logger.Log("Error saving parameters. ", s_LogSource, ApplicationLogType.Error);
                InformationDialogBox.Show(error, UIStrings.ERROR, MessageType.Error);
                return;
            }

            RemoveEventBindings();
            
            m_ParameterViewWindowService.CloseWindow();

            Logger.Log("Parameters saved successfully.", s_LogSource);
        }

        private void RemoveEventBindings()
        {
            if (ScannerSetUpModel != null)
            {
                ScannerSetUpModel.SiteNameUpdated -= OnSiteNameUpdated;
            }
        }
        #endregion

        #region IDisposable Support
        private bool m_DisposedValue = false; // To detect redundant calls

        /// <summary>
        /// The alert view model is disposed before the listener it was built with.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_DisposedValue)
            {
                if (disposing)
                {
                    if (VMTAlertDataContext != null)
                    {
                        ((VMTAlertViewModel)VMTAlertDataContext).Dispose();
                        VMTAlertDataContext = null;
                    }

                    if (m_VMTFolderListener != null)
                    {
                        m_VMTFolderListener.Stop();
                        m_VMTFolderListener.Dispose();
                    }

                    // The colour map selector is disposed once its map has been read (ScannerControlViewModel.EditSettings reads CurrentColourMap before disposing this)
                    m_SelectColourMapViewModel?.Dispose();

                    m_ParameterViewWindowService = null;
                    m_VMTFolderListener = null;
                    m_ColourMapControl = null;
                }

                // Later calls do nothing.
                m_DisposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
