/*
 * Backs the system settings window. It builds one child view model per tab from
 * ShotcreteAcquisitonSettings.Current and the default project's settings. It wires change events
 * from the advanced and Align tabs to show or hide sections of the project defaults tab. Save
 * validates the tabs in order and writes the Align, project and acquisition settings and local
 * users; Cancel reloads the current settings; both end in Close. Import and reset must unhook the
 * events, rebuild the child view models and hook the events again, because the handlers act
 * through the child view model fields that the rebuild replaces.
 */
using MotorControl;
using Shotcrete;
using Shotcrete.Align;
using Shotcrete.Settings;
using Shotcrete_Acquisition;
using Shotcrete_Acquisition.Localisation;
using UserInterfaceLibrary.ColourMaps;
using UserInterfaceLibrary.ColourMaps.Controls;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.WindowServices;
using Utilities;
using UtilitiesLib;
using UtilitiesLib.Extensions;
using UtilitiesLib.Logs;
using UtilitiesLib.UserManagement;
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Xml;
using System.Xml.Linq;

namespace Shotcrete_Acquisition.ViewModels.SystemSettings
{
    /// <summary>
    /// ViewModel to handle all the changes made to different settings.
    /// </summary>
    public class SystemSettingsViewModel : ViewModel
    {
        private const string s_LogSource = "SystemSettingsVM";

        /// <summary>
        /// Closes the hosting window; Close sets its IsCancelled flag before closing it.
        /// </summary>
        private GeneralWindowService m_WindowService;
        /// <summary>
        /// This instance field can use s_XMLFileFilter even though that is declared further down,
        /// because a const is fixed at compile time; the import and export dialogs share this
        /// filter.
        /// </summary>
        private readonly string s_XMLFileDialogFilter = string.Format(UIStrings.XML_DOCUMENTS_FILTER, s_XMLFileFilter);

        /// <summary>
        /// Root element name of an exported file; an XML element name cannot contain spaces, which
        /// is why the variant without them is used.
        /// </summary>
        private string m_SettingsXMLElement = ProductTerminologies.SoftwareNameWithoutSpaces;

        /// <summary>
        /// Both names serve as element names in a settings file. TryReadSettingsFile expects a
        /// ProjectSettings child holding Project and Scanner, and an AcquisitionSettings child
        /// holding a further AcquisitionSettings element.
        /// </summary>
        private const string s_SettingsFileName = "AcquisitionSettings";
        private const string s_ProjectSettingsFileName = "ProjectSettings";

        #region Settings ViewModels

        private const string s_XMLFileFilter = "(.xml) | *.xml";

        private ScannerSetUpViewModel m_ProjectDefaultsViewModel;
        private NetworkSettingsViewModel m_NetworkSettingsViewModel;
        private AdvancedSettingsViewModel m_AdvancedSettingsViewModel;
        private LocalUserManagementViewModel m_LocalUserManagementVM;
        private AlignSettingsViewModel m_AlignSettingsVM;
        private AlignVMTSettingsViewModel m_AlignVMTSettingsVM;
        private MasterSettingsViewModel m_MasterSettingsVM;

        private ShotcreteProject m_DefaultProject;

        /// <summary> The settings the tabs edit: Current when they were made (a save, here or by an offset import, reloads Current as a new instance). </summary>
        private ShotcreteAcquisitonSettings m_EditedSettings;

        /// <summary>
        /// An alias for m_EditedSettings, which InitialiseSettingsViewModels sets to the same
        /// Current instance the tabs receive.
        /// </summary>
        private ShotcreteAcquisitonSettings m_AdvancedSettings
        {
            get
            {
                return m_EditedSettings;
            }
        }

        #endregion Settings ViewModels

        #region Commands

        public System.Windows.Input.ICommand CancelCommand { get; private set; }
        public System.Windows.Input.ICommand SaveSettings { get; private set; }
        public System.Windows.Input.ICommand ExportSettingsCommand { get; private set; }
        public System.Windows.Input.ICommand ImportSettingsCommand { get; private set; }
        public System.Windows.Input.ICommand ResetSettingsCommand { get; private set; }

        #endregion Commands

        #region Properties

        /// <summary>
        /// Replaced on every rebuild, with the old view model disposed first, and disposed again on
        /// Close; ProjectDefaultsData shares its view model.
        /// </summary>
        private SelectConfigurableColourMapView m_ColourMapControl;
        public SelectConfigurableColourMapView CMapControl
        {
            get { return m_ColourMapControl; }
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
        /// Gets or sets the projectDefaultsData.
        /// </summary>
        public ScannerSetUpViewModel ProjectDefaultsData
        {
            get { return m_ProjectDefaultsViewModel; }
            private set
            {
                m_ProjectDefaultsViewModel = value;
                notifyPropertyChanged("ProjectDefaultsData");
            }
        }

        /// <summary>
        /// Gets or sets the networkSettingsData.
        /// </summary>
        public NetworkSettingsViewModel NetworkSettingsData
        {
            get { return m_NetworkSettingsViewModel; }
            private set
            {
                m_NetworkSettingsViewModel = value;
                notifyPropertyChanged("NetworkSettingsData");
            }
        }

        /// <summary>
        /// Gets or sets the advancedSettingsData.
        /// </summary>
        public AdvancedSettingsViewModel AdvancedSettingsData
        {
            get { return m_AdvancedSettingsViewModel; }
            private set
            {
                m_AdvancedSettingsViewModel = value;
                notifyPropertyChanged("AdvancedSettingsData");
            }
        }

        /// <summary>
        /// Gets or sets the LocalUserMamagementVM
        /// </summary>
        public LocalUserManagementViewModel LocalUserManagementVM
        {
            get { return m_LocalUserManagementVM; }
            private set
            {
                m_LocalUserManagementVM = value;
                notifyPropertyChanged("LocalUserManagementVM");
            }
        }

        /// <summary>
        /// Gets or sets the viewmodel for the AlignSettings
        /// </summary>
        public AlignSettingsViewModel AlignSettingsVM
        {
            get { return m_AlignSettingsVM; }
            private set
            {
                m_AlignSettingsVM = value;
                notifyPropertyChanged("AlignSettingsVM");
            }
        }
        /// <summary>
        /// Gets or sets the viewmodel for the AlignVMTSettings
        /// </summary>
        public AlignVMTSettingsViewModel AlignVMTSettingsVM
        {
            get { return m_AlignVMTSettingsVM; }
            private set
            {
                m_AlignVMTSettingsVM = value;
                notifyPropertyChanged("AlignVMTSettingsVM");
            }
        }


        /// <summary>
        /// Gets or sets the viewmodel for the master settings
        /// </summary>
        public MasterSettingsViewModel MasterSettingsVM
        {
            get { return m_MasterSettingsVM; }
            private set
            {
                m_MasterSettingsVM = value;
                notifyPropertyChanged("MasterSettingsVM");
            }
        }

        /// <summary>
        /// Gets a value which indicates whether or not the basic system settings can be changed
        /// </summary>
        public bool BasicSettingsEnabled
        {
            get
            {
                // Basic settings need AccessLevel2. The Align and Align VMT tabs need that right
                // plus their licence, advanced settings need AccessLevel3, and network and master
                // settings need an administrator user regardless of access level.
                return UserManager.CheckCurrentRights(UserRights.AccessLevel2);
            }
        }

        /// <summary>
        /// Gets a value which indicates whether or not the Align settings can be changed
        /// </summary>
        public bool AlignSettingsEnabled
        {
            get
            {
                return UserManager.CheckCurrentRights(UserRights.AccessLevel2) && App.IsAlignLicenceActive;
            }
        }

        /// <summary>
        /// Gets a value which indicates whether or not the Align VMT settings can be changed
        /// </summary>
        public bool AlignVMTSettingsEnabled
        {
            get
            {
                return UserManager.CheckCurrentRights(UserRights.AccessLevel2) && App.IsAlignVMTLicenceActive;
            }
        }

        /// <summary>
        /// Gets a value which indicates whether or not the advanced system settings can be changed
        /// </summary>
        public bool AdvancedSettingsEnabled
        {
            get
            {
                return UserManager.CheckCurrentRights(UserRights.AccessLevel3);
            }
        }

        /// <summary>
        /// Gets a value which indcations whether or not the Network settings can be changed
        /// </summary>
        public bool NetworkSettingsEnabled
        {
            get
            {
                return UserManager.CurrentUserType() == UserTypes.Administrator;
            }
        }

        /// <summary>
        /// Gets a value which indcations whether or not the Master settings can be accessed
        /// </summary>
        public bool MasterSettingsEnabled
        {
            get
            {
                return UserManager.CurrentUserType() == UserTypes.Administrator;
            }
        }

        #endregion Properties

        #region Constructors & Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemSettingsViewModel"/> class.
        /// </summary>
        /// <param name="windowService">The window service.</param>
        public SystemSettingsViewModel(GeneralWindowService windowService) : base(false)
        {
            m_WindowService = windowService;

            //hookup commands
            this.CancelCommand = new GenericCommand(() => this.Cancel());
            this.SaveSettings = new GenericCommand(() => this.Save(true));
            this.ExportSettingsCommand = new GenericCommand(() => this.ExportSettings());
            this.ImportSettingsCommand = new GenericCommand(() => this.ImportSettings());
            this.ResetSettingsCommand = new GenericCommand(() => this.ResetSettings());

            // The default project is loaded before the tabs are built, because
            // InitialiseSettingsViewModels reads its settings and colour map.
            ShotcreteProject.LoadDefaultProject(out m_DefaultProject, out _);

            // Created once here and not rebuilt by import or reset, unlike the other tabs.
            m_LocalUserManagementVM = new LocalUserManagementViewModel();

            InitialiseSettingsViewModels();
            // Events are hooked only after the tabs exist, since AddEvents subscribes through
            // their fields.
            AddEvents();
            // Calling three handlers by hand with null arguments sets the initial visibility of
            // the folder selector, scheduler and alignment sections; these handlers read only the
            // tab fields, not their arguments.
            OnStorageTypeChanged(null, null);
            OnSchedulerStatusChanged(null, null);
            OnChangeDetectionStatusChanged(null, null);
        }

        #endregion Constructors & Destructor

        #region Backup Method(s)

        private void ImportSettings()
        {
            var openFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                DefaultExt = ".xml",
                Filter = s_XMLFileDialogFilter
            };

            bool? result = openFileDialog.ShowDialog();
            // Only a confirmed dialog (true) goes on; a cancelled one gives false and nothing is
            // read.
            if (result == true)
            {
                Logger.Log($"Importing settings from {openFileDialog.FileName}.", s_LogSource, ApplicationLogType.Info);

                // The file is read and checked in full before anything changes, so a bad file
                // leaves the settings as they were.
                if (!TryReadSettingsFile(openFileDialog.FileName, out var projectSettings, out var appSettings, out string error))
                {
                    Logger.Log($"Settings not imported: {error}", s_LogSource, ApplicationLogType.Error);
                    InformationDialogBox.Show(error, ErrorStrings.ERROR, MessageType.Error);
                    return;
                }

                // RemoveEvents unsubscribes through the fields, so it must run while they still
                // point at the old tabs, before the rebuild replaces them.
                RemoveEvents();

                // The project settings go into the in-memory default project, while the
                // acquisition settings are written out at once; the project settings are stored by
                // the next Save, which calls m_DefaultProject.Save.
                m_DefaultProject.Settings.Load(projectSettings);
                appSettings.Save();

                InitialiseSettingsViewModels();
                AddEvents();
                // Called after AddEvents, so any events it raises reach the handlers on the new
                // tabs.
                AdvancedSettingsData.InvokeEvents();
            }
        }

        /// <summary>
        /// Reads a settings file written by <see cref="ExportSettings"/>: the default project's settings element and the acquisition settings.
        /// False, with the reason, if an element is missing or a value does not load (nothing is changed then).
        /// </summary>
        internal static bool TryReadSettingsFile(string path, out XElement projectSettings, out ShotcreteAcquisitonSettings appSettings, out string error)
        {
            // The outs are cleared first so that every early return leaves them set. On failure,
            // projectSettings can still hold the element found, so callers should use the outs
            // only when true is returned.
            projectSettings = null;
            appSettings = null;
            try
            {
                var root = XDocument.Load(path).Root;
                projectSettings = root.Element(s_ProjectSettingsFileName);
                var appSettingsElement = root.Element(s_SettingsFileName);
                // The null-conditional covers a missing ProjectSettings element, and
                // short-circuiting keeps the Scanner check from running on null. For example, a
                // file without AcquisitionSettings fails here, and the error lists every required
                // path.
                if (projectSettings?.Element("Project") == null || projectSettings.Element("Scanner") == null || appSettingsElement?.Element(s_SettingsFileName) == null)
                {
                    error = string.Format(ErrorStrings.FILE_FORMAT_IS_INCORRECT_REASON, $"{s_ProjectSettingsFileName}/Project, {s_ProjectSettingsFileName}/Scanner, {s_SettingsFileName}/{s_SettingsFileName}");
                    return false;
                }

                // the project settings are read once aside, so that a value that does not load leaves the default project as it is
                new ShotcreteProjectSettings().Load(projectSettings);
                appSettings = ShotcreteAcquisitonSettings.Default.LoadFromXml(appSettingsElement);
            }
            catch (Exception e) when (e is XmlException || e is FormatException || e is OverflowException || e is ArgumentException)
            {
                // Only XML, format, overflow and argument exceptions become a format error; any
                // other exception propagates to the caller.
                error = string.Format(ErrorStrings.FILE_FORMAT_IS_INCORRECT_REASON, e.Message);
                return false;
            }

            error = string.Empty;
            return true;
        }

        private void ResetSettings()
        {
            // Nothing changes unless the user confirms.
            if (!YesNoConfirmationDialogBox.Show(MessageStrings.ARE_YOU_SURE_YOU_WANT_TO_RESET_SETTINGS, UIStrings.RESET_SETTINGS))
                return;

            Logger.Log("System settings reset.", s_LogSource, ApplicationLogType.Info);

            m_DefaultProject.ResetSettingsToDefaults();

            RemoveEvents();

            // The new acquisition settings start from the defaults but keep the UI language, host
            // IP, scanner IP and scanner port from Current; the motor IP and port are not carried
            // over.
            var defaultSettings = ShotcreteAcquisitonSettings.Default;
            defaultSettings.UILanguage = ShotcreteAcquisitonSettings.Current.UILanguage;
            defaultSettings.NetworkSettings.HostIP = ShotcreteAcquisitonSettings.Current.NetworkSettings.HostIP;
            defaultSettings.NetworkSettings.ScannerIP = ShotcreteAcquisitonSettings.Current.NetworkSettings.ScannerIP;
            defaultSettings.NetworkSettings.ScannerPort = ShotcreteAcquisitonSettings.Current.NetworkSettings.ScannerPort;
            // Saved before the rebuild, so the tabs built from Current show the reset values.
            defaultSettings.Save();

            InitialiseSettingsViewModels();
            AddEvents();
        }

        #endregion Backup Method(s)

        /// <summary>
        /// Initialises the settings view models.
        /// </summary>
        private void InitialiseSettingsViewModels()
        {
            // Must be set before the colour-map control is built, because that control reads its
            // range presets through m_AdvancedSettings.
            m_EditedSettings = ShotcreteAcquisitonSettings.Current;
            // Each tab is given Current itself, so its edits sit in the shared settings until Save
            // writes them or Cancel reloads them.
            NetworkSettingsData = new NetworkSettingsViewModel(ShotcreteAcquisitonSettings.Current);

            AdvancedSettingsData = new AdvancedSettingsViewModel(ShotcreteAcquisitonSettings.Current, m_DefaultProject.Settings);
            AlignSettingsVM = new AlignSettingsViewModel(ShotcreteAcquisitonSettings.Current);
            AlignVMTSettingsVM = new AlignVMTSettingsViewModel(ShotcreteAcquisitonSettings.Current);
            MasterSettingsVM = new MasterSettingsViewModel(ShotcreteAcquisitonSettings.Current);

            // Disposes the previous colour-map view model before the control is replaced; on the
            // first call there is none.
            if (CMapControl != null)
            {
                CMapControl.ViewModel.Dispose();
            }

            CMapControl = new SelectConfigurableColourMapView()
            {
                DataContext = new SelectConfigurableColourMapViewModel(
                    m_DefaultProject.Settings.Project.GetColourMap(), 
                    m_AdvancedSettings.ColourMapRangePresets,
                    true, true, true, false)
            };

            // Built last because it shares the colour-map control's view model.
            ProjectDefaultsData = new ScannerSetUpViewModel(m_DefaultProject.Settings, CMapControl.ViewModel, false);
        }

        /// <summary>
        /// Add event handlers to respond to changes in the UI
        /// </summary>
        private void AddEvents()
        {
            // Every subscription here has a matching removal in RemoveEvents; both act on the
            // current fields, so the pair must bracket each rebuild.
            m_AdvancedSettingsViewModel.StorageMethodChanged += OnStorageTypeChanged;
            m_AdvancedSettingsViewModel.UseSchedulerStatusChanged += OnSchedulerStatusChanged;
            m_AdvancedSettingsViewModel.UseChangeDetectionStatusChanged += OnChangeDetectionStatusChanged;
            m_AdvancedSettingsViewModel.ReportingEnabledStatusChanged += OnReportingEnabledStatusChanged;
            m_AdvancedSettingsViewModel.MotorTypeChanged += OnMotorTypeChanged;
            m_AdvancedSettingsViewModel.ScannerOrientationChanged += OnScannerOrientationChanged;
            m_AdvancedSettingsViewModel.ICPTypeChanged += OnICPTypeChanged;

            m_AlignSettingsVM.EnableProcessingChanged += OnAlignEnableProcessingChanged;
            m_AlignVMTSettingsVM.EnableProcessingChanged += OnAlignVMTEnableProcessingChanged;
        }

        /// <summary>
        /// Removes event handlers 
        /// </summary>
        private void RemoveEvents()
        {
            m_AdvancedSettingsViewModel.StorageMethodChanged -= OnStorageTypeChanged;
            m_AdvancedSettingsViewModel.UseSchedulerStatusChanged -= OnSchedulerStatusChanged;
            m_AdvancedSettingsViewModel.UseChangeDetectionStatusChanged -= OnChangeDetectionStatusChanged;
            m_AdvancedSettingsViewModel.ReportingEnabledStatusChanged -= OnReportingEnabledStatusChanged;
            m_AdvancedSettingsViewModel.MotorTypeChanged -= OnMotorTypeChanged;
            m_AdvancedSettingsViewModel.ScannerOrientationChanged -= OnScannerOrientationChanged;
            m_AdvancedSettingsViewModel.ICPTypeChanged -= OnICPTypeChanged;
            m_AlignSettingsVM.EnableProcessingChanged -= OnAlignEnableProcessingChanged;
            m_AlignVMTSettingsVM.EnableProcessingChanged -= OnAlignVMTEnableProcessingChanged;
        }

        #region Command Implementation

        private void ExportSettings()
        {
            if (!m_AdvancedSettingsViewModel.Validate())
            {
                return;
            }

            var s = ShotcreteAcquisitonSettings.Current;

            // The checks stop at the first false. They receive Current, while Save uses
            // m_EditedSettings.
            if (m_DefaultProject.Settings.SetVerticalAngleRanges(s) &&
                m_ProjectDefaultsViewModel.Validate() &&
                m_NetworkSettingsViewModel.Validate())
            {
                var saveFileDialog = new Microsoft.Win32.SaveFileDialog
                {
                    DefaultExt = ".xml",
                    Filter = s_XMLFileDialogFilter
                };

                bool? result = saveFileDialog.ShowDialog();
                // Only a confirmed dialog writes the file; false or no result does nothing.
                if (result.HasValue)
                {
                    if (result == true)
                    {
                        // The settings are saved first, without closing the window, before the
                        // file is built.
                        Save(false);

                        var v = m_DefaultProject.Settings.ToXML();

                        var q = m_AdvancedSettings.ToXML();

                        // The file's root holds the root elements of the project and acquisition
                        // settings documents, the layout TryReadSettingsFile reads back.
                        var settingsDoc = new XElement(m_SettingsXMLElement);
                        settingsDoc.Add(v.Root, q.Root);
                        var doc = new XDocument();
                        doc.Add(new XElement(settingsDoc));
                        doc.Save(saveFileDialog.FileName);

                        Logger.Log($"Exported settings to {saveFileDialog.FileName}.", s_LogSource, ApplicationLogType.Info);
                    }
                }
            }
        }

        private void OnICPTypeChanged(object o, EventArgs e)
        {
            m_ProjectDefaultsViewModel.RefreshScanEnvironmentVisibilitySetting();
        }

        private void OnReportingEnabledStatusChanged(object o, EventArgs e)
        {
            // Reporting settings show only when both reporting and change detection are on.
            if (m_AdvancedSettingsViewModel.IsReportingEnabled && m_AdvancedSettingsViewModel.UseChangeDetection)
            {
                m_ProjectDefaultsViewModel.RevealReportingSettings();
            }
            else
            {
                m_ProjectDefaultsViewModel.HideReportingSettings();
            }
        }

        private void OnAlignVMTEnableProcessingChanged(object sender, bool value)
        {
            // Align and Align VMT processing exclude each other. Turning one on switches the
            // other's flag off, and turning one off changes nothing.
            if (value)
            {
                m_AlignSettingsVM.GeoreferencingEnabled = false;
            }
        }

        private void OnAlignEnableProcessingChanged(object sender, bool value)
        {
            if (value)
            {
                m_AlignVMTSettingsVM.AlignVMTEnabled = false;
            }
        }

        private void OnStorageTypeChanged(object o, EventArgs e)
        {
            // The selection is compared with the Manual method's translated text, so the match is
            // made in the current UI language.
            if (m_AdvancedSettingsViewModel.SelectedDataStorageMethod.Equals(Shotcrete.Settings.DataStorageMethods.Manual.TranslatedDescription()))
            {
                m_ProjectDefaultsViewModel.RevealFolderSelector();
            }
            else
            {
                m_ProjectDefaultsViewModel.HideFolderSelector();
            }
        }

        private void OnSchedulerStatusChanged(object o, EventArgs e)
        {
            if (m_AdvancedSettingsViewModel.UseScheduler)
            {
                m_ProjectDefaultsViewModel.RevealSchedulerSettings();
            }
            else
            {
                m_ProjectDefaultsViewModel.HideSchedulerSettings();
            }
        }

        private void OnChangeDetectionStatusChanged(object o, EventArgs e)
        {
            if (m_AdvancedSettingsViewModel.UseChangeDetection)
            {
                m_ProjectDefaultsViewModel.RevealAlignmentSettings();
            }
            else
            {
                m_ProjectDefaultsViewModel.HideAlignmentSettings();
            }
        }

        /// <summary>
        /// Check if a change in the default motor type requires network settings to be updated.
        /// </summary>
        /// <param name="o">Event source</param>
        /// <param name="e">Arguments</param>
        private void OnMotorTypeChanged(object o, System.EventArgs e)
        {
            // Acts only for a motor type that has a default endpoint; other types leave the
            // network settings alone.
            if (m_AdvancedSettings != null
                && m_AdvancedSettings.NetworkSettings != null
                && Motor.TryGetDefaultEndpoint(m_AdvancedSettings.MotorType, out var defaultEndpoint))
            {
                CheckIfNetworkSettingsMatchMotorType(defaultEndpoint);
            }
        }

        /// <summary>
        /// Check if a change in the scanner orientation requires the scan angles to be modified
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Arguments</param>
        private void OnScannerOrientationChanged(object sender, System.EventArgs e)
        {
            // NotSet returns before any prompt is shown.
            if (m_AdvancedSettings.ScannerOrientation == ScannerOrientations.NotSet)
            {
                return;
            }

            // The user is asked before the defaults are looked up. The defaults assume a normal
            // motor mounting, and if none exist for the orientation, the angles stay as they were.
            if (YesNoConfirmationDialogBox.Show(MessageStrings.SET_VERTICAL_SCAN_ANGLES_TO_DEFAULT_VALUES, UIStrings.SCANNER_ORIENTATION_SELECTION) == true && 
                AbsolutePositionMotor.GetVerticalAngleDefaults(m_AdvancedSettings.ScannerOrientation, ScannerMotorMountings.Normal, out var acceptableVerticalAngleMin, out var acceptableVerticalAngleMax) == true)
            {
                m_ProjectDefaultsViewModel.VerticalStartAngle = acceptableVerticalAngleMin;
                m_ProjectDefaultsViewModel.VerticalStopAngle = acceptableVerticalAngleMax;
            }
        }

        /// <summary>
        /// Update the network settings if necessary.
        /// </summary>
        /// <param name="defaultEndoint">Default settings</param>
        private void CheckIfNetworkSettingsMatchMotorType(IPEndPoint defaultEndoint)
        {
            // Compares the address as text and the port as a number; the user is prompted only
            // when either one differs.
            if (m_AdvancedSettings.NetworkSettings.MotorIP != defaultEndoint.Address.ToString() ||
                                m_AdvancedSettings.NetworkSettings.MotorPort != defaultEndoint.Port)
            {
                if (YesNoConfirmationDialogBox.Show(MessageStrings.SET_MOTOR_IP_SETTINGS_TO_DEFAULT_VALUES, UIStrings.MOTOR_TYPE_SELECTION) == true)
                {
                    m_NetworkSettingsViewModel.MotorControllerIPAddress = defaultEndoint.Address.ToString();
                    // IPEndPoint ports lie within 0 to 65535, so the cast to ushort keeps the
                    // value.
                    m_NetworkSettingsViewModel.MotorControllerPort = (ushort)defaultEndoint.Port;
                }
            }
        }

        /// <summary>
        /// When the cancel button is pressed.
        /// </summary>
        private void Cancel()
        {
            // The tabs edit Current directly, so Cancel reloads the current settings before
            // closing.
            ShotcreteAcquisitonSettings.ReloadCurrentSettings();

            Close();
        }

        /// <summary>
        /// Save the settings and close the window.
        /// </summary>
        private void Save(bool closeOnCompletion)
        {
            // Each check runs only if the ones before it passed, and nothing is written unless all
            // of them pass.
            if (!m_AdvancedSettingsViewModel.Validate()) return;

            if (m_DefaultProject.Settings.SetVerticalAngleRanges(m_AdvancedSettings) &&
                m_ProjectDefaultsViewModel.Validate() &&
                m_NetworkSettingsViewModel.Validate() &&
                m_AlignVMTSettingsVM.Validate())
            {
                // The Align settings are written first; if that fails, Save returns before
                // anything else is written, and the window stays open.
                if (!m_AlignSettingsVM.Save())
                {
                    return;
                }

                m_AlignVMTSettingsVM.Save();

                // The colour map and range presets are copied from the control into the project
                // and acquisition settings before each is saved.
                m_DefaultProject.Settings.Project.SetColourMap(CMapControl.ViewModel.ChangeColourMap);
                m_DefaultProject.Save();
                m_AdvancedSettings.SetColourMapRangePresets(CMapControl.ViewModel.ColourRange.ToList());

                m_AdvancedSettings.Save();
                m_LocalUserManagementVM.Save();

                Logger.Log("System settings saved.", s_LogSource, ApplicationLogType.Info);

                // Export calls Save with false so that the window stays open.
                if (closeOnCompletion)
                {
                    Close();
                }
            }
        }

        private void SetLoadedViewModelsToNull()
        {
            // Releases the tabs on Close; LocalUserManagementVM is kept.
            NetworkSettingsData = null;
            AdvancedSettingsData = null;
            AlignSettingsVM = null;
            AlignVMTSettingsVM = null;
            MasterSettingsVM = null;
            CMapControl = null;
            ProjectDefaultsData = null;
        }

        /// <summary>
        /// Close the window.
        /// </summary>
        private void Close()
        {
            if (CMapControl != null)
            {
                CMapControl.ViewModel.Dispose();
            }

            // Must run before SetLoadedViewModelsToNull, since RemoveEvents unsubscribes through
            // the fields that call clears.
            RemoveEvents();
            SetLoadedViewModelsToNull();

            Logger.Log("Closing system settings window.", s_LogSource, ApplicationLogType.Info);
            // IsCancelled is set on every close, whether Close was reached from Save or from
            // Cancel.
            m_WindowService.IsCancelled = true;
            m_WindowService.CloseWindow();
        }

        #endregion Command Implementation
    }
}
