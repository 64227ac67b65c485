/*
 * Runs the dialog that picks and opens an existing Shotcrete project. Candidate project folders
 * come from one of three places: the default project's directory when storage is manual, the root
 * of a chosen drive, or a folder picked in a directory dialog. Each source replaces
 * m_AvailableProjects, and AvailableProjects exposes only their folder names. LoadProject maps the
 * selected name back to its folder and refuses if free space is under 300 MB. It then loads the
 * project, stores LoadedProject and closes the window. Cancel instead marks the window service as
 * cancelled and closes it.
 */
using Shotcrete;
using Shotcrete.Settings;
using Shotcrete_Acquisition.Localisation;
using Shotcrete_Acquisition.Service;
using Shotcrete_Acquisition.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.WindowServices;
using UtilitiesLib;
using UtilitiesLib.Logs;
using UtilitiesLib.Extensions;

namespace Shotcrete_Acquisition.ViewModels
{
    public class ExistingProjectViewModel : ViewModel
    {
        #region Class Private Fields

        /// <summary>
        /// Source tag passed with every log entry from this view model.
        /// </summary>
        const String s_LogSource = "ExistingProjectVM";

        private ExistingProjectViewWindowService m_WindowService;

        private DriveSelectionViewModel m_SelectedDrive;
        IWindowDialogService m_FileDialog;
        /// <summary>
        /// Folders found in the current source; stays null in drive mode until a drive is chosen,
        /// which makes AvailableProjects null too.
        /// </summary>
        List<DirectoryInfo> m_AvailableProjects;
        private string m_SelectedProject = string.Empty;
        private string m_DefaultFolder = string.Empty;
        /// <summary>
        /// Empty until the directory dialog reports a path through SetNewPath; BrowseFolders reads
        /// it to tell whether a folder was chosen.
        /// </summary>
        private string m_SelectedPath = String.Empty;
        /// <summary>
        /// Threshold in megabytes handed to IsAvailableFreeDriveSpaceBelow before a project is
        /// loaded.
        /// </summary>
        private const long s_MinAvailableStorageSpaceMegaBytes = 300;
        private readonly GenericCommand m_loadProjectCommand;

        /// <summary>
        /// Set once in the constructor: false in manual storage mode, where projects come from the
        /// default folder, true otherwise.
        /// </summary>
        public bool ShowAvailableDrives { get; private set; }

        #endregion

        #region Public members 

        public ICommand LoadProjectCommand => m_loadProjectCommand;
        public ICommand BrowseCommand { get; private set; }
        public ICommand CancelProjectCommand { get; private set; }

        public ObservableCollection<string> AvailableProjects
        {
            // Builds a new collection on every read and keeps only folder names; LoadProject later
            // matches the chosen name back to its DirectoryInfo.
            get => m_AvailableProjects?.Select(x => x.Name).ToObservableCollection();
        }

        /// <summary>
        /// SelectedProject property
        /// </summary>
        /// <value>The selected project.</value>
        public String SelectedProject
        {
            get { return m_SelectedProject; }
            set
            {
                m_SelectedProject = value;
                notifyPropertyChanged(nameof(SelectedProject));
                // Re-evaluates LoadProjectEnabled so the load command's enabled state follows the
                // selection.
                m_loadProjectCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets or sets the selected drive.
        /// </summary>
        /// <value>The selected drive.</value>
        public DriveSelectionViewModel SelectedDrive
        {
            get { return m_SelectedDrive;  }
            set
            {
                m_SelectedDrive = value;
                // Rescans at the root of the chosen drive's path, so a drive named "E:\" is
                // searched from "E:\"; a null drive clears the list.
                m_AvailableProjects = m_SelectedDrive == null ? null : ShotcreteProject.DiscoverProjects(Path.GetPathRoot(m_SelectedDrive.Drive.Name)).ToList();
                notifyPropertyChanged(nameof(SelectedDrive));
                notifyPropertyChanged(nameof(AvailableProjects));
            }
        }

        public Boolean FileDialogCancelled { get; private set; }

        /// <summary>
        /// Gets the project that was loaded.
        /// </summary>
        /// <value>The project.</value>
        public ShotcreteProject LoadedProject { get; private set; }

        public ObservableCollection<DriveSelectionViewModel> AvailableDrives
        {
            get
            {
                // The drive list is queried again on each read rather than cached.
                var drives = DriveInfoService.GetDrivesForDisplay();
                return drives.ToObservableCollection();
            }
        }
        #endregion

        #region Constructor




        public ExistingProjectViewModel(ExistingProjectViewWindowService windowService): base(false)
        {
            Logger.Log("Initialising ExistingProjectVM", s_LogSource, ApplicationLogType.Info);

            m_WindowService = windowService;

            FileDialogCancelled = false;

            // The load command is enabled only while LoadProjectEnabled holds.
            m_loadProjectCommand = new GenericCommand(new Action(()=> { LoadProject(); }), x => LoadProjectEnabled);

            BrowseCommand = new GenericCommand(new Action(() => { BrowseFolders(); }));

            CancelProjectCommand = new GenericCommand(new Action(() => { Cancel(); }));

            // In manual storage mode the list is filled straight away from the default project's
            // directory and drive selection is hidden; otherwise nothing is listed until a drive
            // is picked.
            if (Shotcrete.ShotcreteAcquisitonSettings.Current.DataStorageMethod == DataStorageMethods.Manual)
            {
                ShotcreteProject defaultProject;
                String defaultProjectErrorMsg;
                ShotcreteProject.LoadDefaultProject(out defaultProject, out defaultProjectErrorMsg);
                // This folder also becomes the directory dialog's starting location in
                // InitialiseFolderBrowser.
                m_DefaultFolder = defaultProject.ProjectDirectory;

                m_AvailableProjects = ShotcreteProject.DiscoverProjects(m_DefaultFolder).ToList();
                this.ShowAvailableDrives = false;
            }
            else
            {
                this.ShowAvailableDrives = true;
            }
            

        }

        #endregion


        #region Private Members
        private void InitialiseFolderBrowser()
        {
            // The dialog service is created once and reused, so its starting folder is fixed at
            // the value m_DefaultFolder had at that moment.
            if (m_FileDialog == null)
            {
                var config = UserInterfaceLibrary.WindowServices.WindowsServiceConfigFactory.CreateDirectoryDialogConfig(true, m_DefaultFolder);
                m_FileDialog = UserInterfaceLibrary.WindowServices.WindowsServiceFactory.CreateDirectoryDialogService(config, SetNewPath);
            }
        }

        /// <summary>
        /// Callback given to the directory dialog service; it rescans the chosen folder, records
        /// the path and refreshes the bound list.
        /// </summary>
        private void SetNewPath(String path)
        {
            m_AvailableProjects = ShotcreteProject.DiscoverProjects(new DirectoryInfo(path)).ToList();


            m_SelectedPath = path;

            notifyPropertyChanged(nameof(AvailableProjects));
        }
        private void BrowseFolders()
        {
            Logger.Log("Browsing folders.",
                     s_LogSource, ApplicationLogType.Info);
            InitialiseFolderBrowser();
            m_FileDialog.ShowDialog();

            // An empty path here means SetNewPath has never reported a folder, which is treated as
            // a cancelled dialog.
            if (String.IsNullOrEmpty(m_SelectedPath))
            {
                Logger.Log("No folder selected.",
                         s_LogSource, ApplicationLogType.Info);
                this.FileDialogCancelled = true;
            }
            else
            {
                // Rescans the recorded path by its string form; no change notice is raised here,
                // so the list on screen is the one SetNewPath announced.
                m_AvailableProjects = ShotcreteProject.DiscoverProjects(m_SelectedPath).ToList();
                Logger.Log("Folder selected and available projects loaded from path " + m_SelectedPath,
                           s_LogSource, ApplicationLogType.Info);
            }


        }
        private void Cancel()
        {
            // IsCancelled is set before closing so the window service already reports the cancel
            // when the window shuts.
            m_WindowService.IsCancelled = true;
            m_WindowService.CloseWindow();
            Logger.Log("Abandoned loading an existing project.",
                     s_LogSource, ApplicationLogType.Info);
        }

        /// <summary>
        /// Only checks for null; because m_SelectedProject starts as an empty string, the command
        /// begins enabled and LoadProject's whitespace guard turns it into a no-op.
        /// </summary>
        bool LoadProjectEnabled => SelectedProject != null;
        private void LoadProject()
        {
            if (String.IsNullOrWhiteSpace(m_SelectedProject))
                return;

            // Cleared before the checks, so if a later check returns early the window stays open
            // and is still not marked cancelled.
            m_WindowService.IsCancelled = false;

            // Matches by folder name and takes the first folder with that name.
            var selectedPath = m_AvailableProjects.Where(x => x.Name == m_SelectedProject).First();

            // With less than 300 MB free on the project's drive, a warning is shown and the method
            // returns with the window still open.
            if(DriveInfoService.IsAvailableFreeDriveSpaceBelow(selectedPath.FullName, s_MinAvailableStorageSpaceMegaBytes))
            {
                UserInterfaceLibrary.WindowServices.InformationDialogBox.Show(
                    MessageStrings.INSUFFICIENT_STORAGE_SPACE_AVAILABLE + Environment.NewLine + MessageStrings.PLEASE_FREE_UP_SPACE_AND_TRY_AGAIN,
                    UIStrings.WARNING,
                    MessageType.Warning,
                    UIStrings.RETURN
                    );

                return;
            }
            ShotcreteProject project;
            String errorMsg;
            var loadTest = ShotcreteProject.LoadProject(selectedPath, out project, out errorMsg);

            // On failure the error is logged and shown, and the window stays open so another
            // project can be chosen.
            if (!loadTest)
            {
                Logger.Log("Project could not be loaded: " + selectedPath.FullName + ". " + errorMsg, s_LogSource, ApplicationLogType.Error);
                UserInterfaceLibrary.WindowServices.InformationDialogBox.Show(errorMsg, ErrorStrings.ERROR, MessageType.Error);
                return;
            }

            // Stored before the window closes, so the project is available as soon as the window
            // is gone.
            LoadedProject = project;

            m_WindowService.CloseWindow();
            Logger.Log("Project loaded: " + selectedPath.FullName,
                     s_LogSource, ApplicationLogType.Info);
        }


        #endregion
    }
}
