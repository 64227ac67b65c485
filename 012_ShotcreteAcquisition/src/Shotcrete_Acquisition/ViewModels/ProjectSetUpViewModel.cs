using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Shotcrete;
using Shotcrete.Settings;
using Shotcrete_Acquisition.Service;
using UserInterfaceLibrary.MVVMComponents;
using UtilitiesLib;
using UtilitiesLib.Extensions;
using UtilitiesLib.UserManagement;

namespace Shotcrete_Acquisition.ViewModels
{
    /// <summary>
    /// Builds the new project's folder name and holds the drive chosen for it.
    /// </summary>
    public class ProjectSetUpViewModel : ViewModel
    {
        #region private constants
        private const string s_LogSource = "ProjectSetupVM";
        /// <summary>
        /// Appended only when projects are named automatically.
        /// </summary>
        private const string s_ProjectSuffix = "_SCAN";
        #endregion

        #region private member
        private string m_ProjectName;
        private DriveSelectionViewModel m_SelectedDrive;
        private DateTime m_ProjectDateTime;

        #endregion

        #region public commands
        /// <summary>
        /// Refresh the list of drives
        /// </summary>
        public ICommand SearchRemovableDriveCommand { get; private set; }
        #endregion

        #region public properties
        /// <summary>
        /// bool indicating to select the project directory. The bool is not used in this class.
        /// <see cref="MainViewModel"/> will select the first item from the list of available project directories.
        /// </summary>
        public bool AutomaticallySelectDirectory { get; private set; }

        /// <summary>
        /// A bool indicating of Projects are automatically named by the system.
        /// </summary>
        public bool AutoNameProjects
        {
            get
            {
                return ShotcreteAcquisitonSettings.Current.AutoNameProjects;
            }
        }

        public string LabelProjectName
        {
            get
            {
                // WPF labels treat one underscore as an access-key marker, so each underscore is
                // doubled to show it literally.
                return FullProjectName.Replace("_", "__");
            }
        }

        /// <summary>
        /// <see cref="string"/> new project name.
        /// </summary>
        public string FullProjectName
        {
            // Example with automatic naming: name "P1", site "North", user "op" gives
            // "P1_North_op_SCAN". With manual naming and no user it gives the timestamp followed
            // by "_North_P1".
            get
            {
                string siteName = m_ProjectSettings.Scanner.SiteName;

                if (siteName.NotNullOrEmpty())
                {
                    siteName = "_" + siteName;
                }

                string projectName = m_ProjectName;

                if (projectName.NotNullOrEmpty())
                {
                    projectName = "_" + m_ProjectName;
                }

                ShotcreteAcquisitonSettings settings = ShotcreteAcquisitonSettings.Current;
                string userName = string.Empty;

                if (settings.AppendUserNameToProject && UserManager.CurrentUsername().NotNullOrEmpty())
                {
                    userName = "_" + UserManager.CurrentUsername();
                }

                // Automatic naming uses m_ProjectName without a leading underscore and leaves out
                // the timestamp.
                if (settings.AutoNameProjects)
                {
                    // Set new project name
                    return $"{m_ProjectName}{siteName}{userName}{s_ProjectSuffix}";
                }

                return $"{m_ProjectDateTime:yyyy-MM-dd_HH-mm-ss}{siteName}{projectName}{userName}";
            }
        }

        [LoggableProperty("ProjectSetupVM")]
        public string ProjectName
        {
            get
            {
                return m_ProjectName;
            }
            set
            {
                m_ProjectName = value;
                notifyPropertyChanged("ProjectName");
                notifyPropertyChanged("FullProjectName");
            }
        }

        /// <summary>
        /// GUI Drive selection list
        /// </summary>
        public ObservableCollection<DriveSelectionViewModel> AvailableDrives
        {
            get
            {
                return m_AvailableDrives;
            }
        }

        /// <summary>
        /// Home drive selected by the user
        /// </summary>
        [LoggableProperty("ProjectSetupVM")]
        public DriveSelectionViewModel SelectedDrive
        {
            get
            {
                return m_SelectedDrive;
            }
            set
            {
                m_SelectedDrive = value;
                notifyPropertyChanged("SelectedDrive");
            }
        }
        #endregion

        private ObservableCollection<DriveSelectionViewModel> m_AvailableDrives;
        private ShotcreteProjectSettings m_ProjectSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectSetUpViewModel" /> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public ProjectSetUpViewModel(ShotcreteProjectSettings settings) : base(true)
        {
            // Taken once, so the timestamp in the name stays fixed while the window is open.
            m_ProjectDateTime = DateTime.Now;
            m_ProjectSettings = settings;
            AutomaticallySelectDirectory = ShotcreteAcquisitonSettings.Current.DataStorageMethod == DataStorageMethods.Automatic;
            RefreshAvailableDrives();
            // The first drive is preselected. The value is null when no drive is found.
            SelectedDrive = AvailableDrives.FirstOrDefault();
            
            SearchRemovableDriveCommand
                = new GenericCommand(() =>
                {
                    SearchRemovableDrive();
                });
        }

        /// <summary>
        /// Re-detects available drives, Updates the GUI, The available drive list menu and selects the first available drive.
        /// </summary>
        private void SearchRemovableDrive()
        {
            RefreshAvailableDrives();
            SelectedDrive = AvailableDrives.FirstOrDefault();
        }

        /// <summary>
        /// Re-detects available drives and Updates the Available Drives list and its UI.
        /// </summary>
        private void RefreshAvailableDrives()
        {
            // The collection is replaced rather than updated, so the binding must be told about
            // the new instance.
            m_AvailableDrives = DriveInfoService.GetDrivesForDisplay().ToObservableCollection();
            notifyPropertyChanged("AvailableDrives");
        }

        /// <summary>
        /// FullProjectName reads the site name from settings and does not raise a notification of
        /// its own, so a site-name change is passed on through this method.
        /// </summary>
        internal void UpdateProjectName()
        {
            notifyPropertyChanged("FullProjectName");
            notifyPropertyChanged("LabelProjectName");
        }
    }
}
