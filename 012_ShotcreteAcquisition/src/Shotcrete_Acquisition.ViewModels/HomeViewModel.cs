using System;
using System.Linq;
using System.Windows.Controls;
using UtilitiesLib.Logs;

namespace Shotcrete_Acquisition.ViewModels
{
    // Contains functions that are common to the various sub screens available from the home screen. 
    // If viewing the home screen, if holds the startup screen VM as the current view.
    // If viewing the scanner monitor, it contains the scanner control VM instead.
    // HomeView uses this VM to dynamically show one of the two screens, without recreating the whole home view.

	public class HomeViewModel : UserInterfaceLibrary.MVVMComponents.ViewModel
	{
		private const string s_LogSource = "HomeViewModel";

		private readonly MainViewModel m_MainViewModel;
		private UserInterfaceLibrary.MVVMComponents.ViewModel m_CurrentViewModel;
        private UserControl m_CurrentView;


		public HomeViewModel(MainViewModel mainViewModel, Action<bool, bool> setMainWindowButtonStates, Action goHome)
            : base (false)
        {
			m_MainViewModel = mainViewModel;
			// Constructs the startup screen so the home view opens on it. m_MainViewModel must
			// already be assigned, because the CurrentViewModel setter uses it.
			CurrentViewModel = new StartupScreenViewModel(this, setMainWindowButtonStates, goHome);
		}



        public UserInterfaceLibrary.MVVMComponents.ViewModel CurrentViewModel
        {
            get 
            { 
                return m_CurrentViewModel; 
            }

            set
            {
                // Runs on the UI dispatcher because new WPF views are created here. Invoke is
                // synchronous, so a background caller waits until the switch and its notification
                // are done.
                System.Windows.Application.Current.Dispatcher.Invoke(() => {

                    // ViewModels are still garbage collected as no references are kept
                    if (m_CurrentViewModel is ScannerControlViewModel scannerControlVM)
                    { 
                        // Needed for when the scanner control screen is closed abruptly to prevent resource lockups 
                        scannerControlVM.Close();
						// Leaving the scanner control screen also clears the main view model's
						// current project, so no project stays selected on the startup screen.
						m_MainViewModel.ClearCurrentProject();
                    }

                    m_CurrentViewModel = value;

                    // Only three states are accepted: startup screen, scanner control, or null.
                    // Any other type throws.
                    if (m_CurrentViewModel is StartupScreenViewModel startupVM) 
                    {
                        Logger.Log("Loading startup screen.", s_LogSource, ApplicationLogType.Info);
                        // Main view model tracks this flag. Only the startup branch sets it true;
                        // scanner control and null both set it false.
                        m_MainViewModel.IsHomeViewModelSetToStartUp = true;

                        var taskListView = new Views.StartupScreenView();
                        taskListView.DataContext = m_CurrentViewModel;
                        CurrentView = taskListView;
                    }
                    else if (m_CurrentViewModel is ScannerControlViewModel newScannerControlVM)
                    {
                        Logger.Log("Loading scanner control screen.", s_LogSource, ApplicationLogType.Info);
                        m_MainViewModel.IsHomeViewModelSetToStartUp = false;

                        var screenView = new Views.ScannerControlView();
                        screenView.DataContext = m_CurrentViewModel;

                        // The project is set before the new view is published, so anything that
                        // reacts to CurrentView already sees the scanner's project.
                        m_MainViewModel.SetCurrentProject(newScannerControlVM.DataProvider.Project);
                        CurrentView = screenView;
                    }
                    else if (m_CurrentViewModel == null)
                    {
                        Logger.Log("Home view screen is null.", s_LogSource, ApplicationLogType.Info);
                        m_MainViewModel.IsHomeViewModelSetToStartUp = false;
                        CurrentView = null;
                    }
                    else
                    {
                        throw new ArgumentException("Current view model attempted to use an incorrect type");
                    }

                    notifyPropertyChanged("CurrentViewModel");
                });
            }
        }

        public UserControl CurrentView
        {
            get { return m_CurrentView; }
            // Private, so the view only changes through CurrentViewModel, which keeps the view and
            // its view model paired.
            private set
            {
                m_CurrentView = value;
                notifyPropertyChanged("CurrentView");
            }
        }

        #region Loading Functions

        /// <summary>
        /// The loading state is stored on the main view model. This raises the change here so
        /// bindings to this view model's IsLoading refresh.
        /// </summary>
        public void SetIsLoading(bool isLoading)
        {
            m_MainViewModel.IsLoading = isLoading;
            notifyPropertyChanged("IsLoading");
        }

        public bool IsLoading { get { return m_MainViewModel.IsLoading; } }

        #endregion

        #region Commands -> Scanner Control

        public string ProjectName { get; private set; }
        internal void SetProjectName(string projectName)
        {
            ProjectName = projectName;
            notifyPropertyChanged("ProjectName");
        }

        /// <summary>
        /// Does nothing when the startup screen or null is current.
        /// </summary>
        public void UpdateScannerControlProperties()
        {
            (CurrentViewModel as ScannerControlViewModel)?.UpdateProperties();
        }

        #endregion
    }
}
