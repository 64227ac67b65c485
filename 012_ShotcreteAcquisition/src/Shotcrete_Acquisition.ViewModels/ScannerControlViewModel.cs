/*
 * Drives the scanning screen. It owns the SR50 scan head, the optional Livox align scanner, two
 * schedulers and a 3D viewer, and turns each captured point cloud into raw scans and change maps
 * held by a ShotcreteDataProvider. A scan starts from a command or the scheduler through
 * StartScanTask, which runs StartScan on a task. StartScan may georeference, then captures,
 * range-filters, stores and processes the scan, and then writes georeferenced and VMT outputs.
 * IsWorking and the provider's loading flag together form IsLocked, which blocks scanning,
 * selection and settings changes. Dispose releases the scanners, viewer, provider and the project
 * itself.
 */
using DataModel;
using DataModel.Scans;
using MathsLib;
using PointsLib;
using PointsLib.ColourMaps;
using PointsLib.Extensions;
using PointsLib.FileTypes;
using PointsLib.Images;
using PointsLib.Images.ImageProcessing;
using PointsLib.Monitoring;
using PointsLib.Rendering;
using Shotcrete;
using Shotcrete.Reports.ShotcreteReport;
using Shotcrete.ScannerControllers;
using Shotcrete.Settings;
using Shotcrete.Align;
using Shotcrete.ViewModels;
using Shotcrete_Acquisition.Localisation;
using Shotcrete_Acquisition.Services;
using Shotcrete_Acquisition.Views;
using Utilities.Directories;
using UserInterfaceLibrary;
using UserInterfaceLibrary.ColourMaps.Controls;
using UserInterfaceLibrary.Dialog;
using UserInterfaceLibrary.Graphics;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.WindowServices;
using UserInterfaceLibrary._3DViewer;
using UtilitiesLib;
using UtilitiesLib.Extensions;
using UtilitiesLib.Files;
using UtilitiesLib.Threading;
using UtilitiesLib.Logs;
using UtilitiesLib.UserManagement;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;

using Image = System.Drawing.Image;
using MessageBox = System.Windows.MessageBox;
using Window = System.Windows.Window;
using UtilitiesLib.Concurrency;
using System.Windows;

namespace Shotcrete_Acquisition.ViewModels
{
    /// <summary>
    /// View model behind the scanner screen. Close empties the VMT input folder and then disposes
    /// the view model, and disposing also disposes the ShotcreteProject handed to the constructor,
    /// so the caller must not use that project afterwards.
    /// </summary>
    class ScannerControlViewModel : ViewModel, IDisposable
    {
        //Specific log source for debugging
        const string s_LogSource = "ScannerControlVM";

        // File format for scan data
        const string s_ThreeDPExtension = "3dp";
        const string s_LAZExtension = ".laz";

        // Names of align scans - We keep track of both the raw scan from the VIA or Sick scanner, and the
        // new SmartScanAlign compatible georeferenced scan
        const string s_DefaultRawAlignScanName = "Raw Align Scan";
        const string s_GeoreferencedAlignScanName = "Georeferenced Align Scan";

        // Filename for the VMT Transfer files
        const string s_BaseEulerTransformationFileNameAndExtension = "EulerTransformationMatrix.csv";

        /// <summary>
        /// Passed to ZoomToExtent both when the viewer is created and by ResetViewer, so a reset
        /// returns to the same framing the screen opened with.
        /// </summary>
        const double s_DefaultZoomLevel = 0.5;
        /// <summary>
        /// Number of decimal places PointFileWriter uses for each coordinate in the VMT align CSV
        /// written by WriteVMTAlignScan.
        /// </summary>
        const int s_OutputPointDecimalPlaces = 3;

        /// <summary>
        /// File dialog filters in the standard "label|patterns" form, with semicolon-separated
        /// patterns after the bar; the label text comes from UIStrings.
        /// </summary>
        private readonly string s_FilterString =
            $"{UIStrings.POINT_CLOUD_DATA} (.txt, .csv, .las, .laz, .3dp)|*.txt;*.csv;*.las;*.laz;*.3dp";
        private readonly string s_LasFilterString = $"{UIStrings.POINT_CLOUD_DATA} (.las, .laz)|*.las;*.laz;";
        /// <summary>
        /// Indicator brushes: AlignScannerConnectionColour and TargetDetectionSuccessColour choose
        /// between red and green, and goldenrod appears only when the align scanner is connected
        /// but reports dirt.
        /// </summary>
        private readonly Brush s_UnsuccessfulColour = Brushes.Red;
        private readonly Brush s_SuccessfulColour = Brushes.Green;
        private readonly Brush s_AlignScannerDirtyColour = Brushes.Goldenrod;

        /// <summary>
        /// m_TimeUpdater ticks every second only to refresh the countdown text in
        /// SchedulerButtonLabel, while m_Scheduler calls StartScanTask(false) from the project's
        /// start time and interval; ToggleScheduler and EditSettings start and stop the two
        /// together.
        /// </summary>
        private readonly Scheduler m_TimeUpdater;
        private readonly Scheduler m_Scheduler;

        /// <summary>
        /// Main-window callback from the constructor. IsWorking and IsGeneratingReport pass their
        /// negated flag as the first argument, and StartScan passes true, true after an align
        /// override. Dispose sets it to null, which the ?. calls tolerate.
        /// </summary>
        private Action<bool, bool> m_SetMainWindowButtonStates;
        /// <summary>
        /// Invoked by Save when writing the project fails with an IOException, to leave this
        /// screen.
        /// </summary>
        private Action m_GoHome;
        private ShotcreteProject m_ShotcreteProject;
        private ShotcreteDataProvider m_ShotcreteDataProvider;
        private SR50Manager m_SR50Scanner;
        private string m_ScannerStatus;
        private ScanTypeViewModel m_SelectedChangeMap;
        private ScanTypeViewModel m_SelectedRawData;
        private ScanTypeViewModel m_ReferenceScanTypeModel;
        /// <summary>
        /// True from the start of StartScanTask until ResetScanStatus; combined with the provider's
        /// loading flag it makes IsLocked.
        /// </summary>
        private bool m_IsWorking;
        private bool m_Loading;
        private bool m_SelectionModeEnabled;
        private double m_scanProgress;
        private bool m_IsGeneratingReport;
        private bool m_AlignScannerConnected;
        private bool m_AlignScannerIsDirty;
        private bool m_TargetDetectionSuccess;
        /// <summary>
        /// Stays null when VMT is disabled or the configured input folder is blank or absent;
        /// StartScanTask, VMTAlignScanChecks and Dispose each test for null before using it.
        /// </summary>
        private VMTFolderListener m_VMTFolderListener = null;
        private ParameterViewWindowService m_ParameterViewWindowService;
        /// <summary>
        /// Percentage reported by the SR50 manager; TransparencyLevel shows it only in the OK,
        /// Amber and Red states.
        /// </summary>
        private int m_TransparencyLevel;
        /// <summary>
        /// Set by AddScanToProjectAndProcess and cleared by StartScan at both ends; Stop reads it
        /// to ask for confirmation before cancelling processing, whereas a plain scan is cancelled
        /// without asking.
        /// </summary>
        private bool m_IsProcessing;
        private string m_LoadingText;
        private ShotcreteReportGenerator m_ReportGenerator;
        /// <summary>
        /// Backing lists for ChangeMaps and RawData, where null reads as an empty list. UpdateView
        /// fills one and clears the other, chosen by PerformChangeDetection.
        /// </summary>
        private ICollection<ScanTypeViewModel> m_activeChangeMaps;
        private ICollection<ScanTypeViewModel> m_activeRawData;
        private LivoxManager m_LivoxScanner;
        private TransparencyStates m_TransparencyState;
        /// <summary>
        /// Replaced on each StartScanTask call after the old source is cancelled. Stop cancels the
        /// current source, which reaches the SR50 capture, the Livox capture and change detection
        /// that received its token.
        /// </summary>
        private CancellationTokenSource m_CancellationTokenSource = new CancellationTokenSource();

        public ICommand LoadReferenceScanCommand { get; private set; }
        public ICommand StartScanCommand { get; private set; }
        public ICommand StopCommand { get; private set; }
        public ICommand ToggleSchedulerCommand { get; private set; }
        public ICommand EditSettingsCommand { get; private set; }
        public ICommand SelectionModeToggleCommand { get; private set; }
        public ICommand GenerateReportCommand { get; private set; }
        public ICommand ResetViewerCommand { get; private set; }
        public ICommand ColourMapModeToggleCommand { get; set; }
        public ICommand LoadTestFileCommand { get; private set; }
        public ColourMapRendererViewModel CMapDataViewerContext { get; private set; }

        public bool IsTestModeEnabled => ShotcreteAcquisitonSettings.Current.TestModeEnabled;
        public bool IsVMTEnabled => App.CanUseAlignVMT;
        public ViewModel VMTAlertDataContext { get; private set; }
        public IViewPortControl Viewer { get; private set; }
        private IViewable<IPoint3DViewModel> View { get; set; }

        public string LoadingText
        {
            get { return this.m_LoadingText; }
            set
            {
                this.m_LoadingText = value;
                notifyPropertyChanged("LoadingText");
            }
        }

        public bool Loading
        {
            get { return this.m_Loading; }
            set
            {
                this.m_Loading = value;
                notifyPropertyChanged("Loading");
            }
        }

        /// <summary>
        /// IsLocked has no setter, so this setter raises notifications for it and for every
        /// property derived from it. It also tells the main window to disable its buttons while
        /// work runs, by passing !value.
        /// </summary>
        public bool IsWorking
        {
            get { return this.m_IsWorking; }
            set
            {
                this.m_IsWorking = value;
                this.m_SetMainWindowButtonStates?.Invoke(!value, true);

                notifyPropertyChanged("IsWorking");
                notifyPropertyChanged("IsLocked");
                notifyPropertyChanged("CanScan");
                notifyPropertyChanged("SchedulerToggleEnabled");
                notifyPropertyChanged("CanEditSettings");
                notifyPropertyChanged("IsReportingButtonEnabled");
            }
        }

        public bool PerformChangeDetection => Shotcrete.ShotcreteAcquisitonSettings.Current.PerformChangeDetection;
        public bool IsReportingEnabled =>
            Shotcrete.ShotcreteAcquisitonSettings.Current.IsReportingEnabled && PerformChangeDetection;

        /// <summary>
        /// Needs both the application-wide flag and the project setting. StartScan clears the
        /// project setting after an align override, so this becomes false for the rest of that
        /// scan.
        /// </summary>
        public bool IsGeoreferencingEnabled =>
            App.CanUseGeoreferencing && m_ShotcreteProject.Settings.Project.IsGeoreferencedProject;

        public bool IsSettingsEnabled => UserManager.CheckCurrentRights(UserRights.CanEditSettings);
        /// <summary>
        /// A manual scan is refused while the scheduler is on, so a button press cannot overlap
        /// automatic scanning. ToggleScheduler also reads this to decide whether to test the SR50
        /// connection before switching on.
        /// </summary>
        public bool CanScan => !IsLocked && !m_Scheduler.SchedulerOn;
        public bool SchedulerToggleEnabled => m_Scheduler.SchedulerExists && !IsLocked;
        public bool SchedulerButtonVisible => m_Scheduler.SchedulerExists;
        public bool CanEditSettings => !IsLocked;
        public bool GradientModeEnabled => m_ShotcreteDataProvider.CurrentColourMap is IGradientColourMap;

        /// <summary>
        /// UIStrings.AUTO_SCAN is a format string with a single slot, which receives either the
        /// time left or the OFF text. For example, 1 hour, 5 minutes and 3 seconds left formats as
        /// 01:05:03 through the "00" padding.
        /// </summary>
        public string SchedulerButtonLabel
        {
            get
            {
                string label = UIStrings.AUTO_SCAN;
                if (m_Scheduler.SchedulerOn)
                {
                    var timeLabel = string.Format("{0:00}:{1:00}:{2:00}", m_Scheduler.TimeLeft.Hours, m_Scheduler.TimeLeft.Minutes, m_Scheduler.TimeLeft.Seconds);
                    label = string.Format(label, timeLabel);
                }
                else
                {
                    label = string.Format(label, UIStrings.OFF);
                }

                return label;
            }
        }

        public double ScanProgress
        {
            get
            {
                return m_scanProgress;
            }

            private set
            {
                m_scanProgress = value;
                notifyPropertyChanged("ScanProgress");
            }
        }

        public bool SelectionModeEnabled
        {
            get { return m_SelectionModeEnabled; }
            set
            {
                m_SelectionModeEnabled = value;
                notifyPropertyChanged("SelectionModeEnabled");
            }
        }

        public ShotcreteDataProvider DataProvider
        {
            get { return m_ShotcreteDataProvider; }
        }

        public ViewModel SelectedDataInfoDataContext { get; private set; }

        public string ScannerStatus
        {
            get { return m_ScannerStatus; }
            set
            {
                m_ScannerStatus = value;
                notifyPropertyChanged("ScannerStatus");
            }
        }

        /// <summary>
        /// Builds a fresh collection from the backing list on every read, so the view only sees new
        /// entries after a ChangeMaps notification makes it read again; a null list yields an empty
        /// collection.
        /// </summary>
        public AsyncObservableCollection<ScanTypeViewModel> ChangeMaps
        {
            get => new AsyncObservableCollection<ScanTypeViewModel>(m_activeChangeMaps??new List<ScanTypeViewModel>());
        }

        public AsyncObservableCollection<ScanTypeViewModel> RawData
        {
            get => new AsyncObservableCollection<ScanTypeViewModel>(m_activeRawData??new List<ScanTypeViewModel>());
        }

        public ScanTypeViewModel ReferenceScanTypeModel
        {
            get { return m_ReferenceScanTypeModel; }
            set
            {
                m_ReferenceScanTypeModel = value;
                notifyPropertyChanged("ReferenceScanTypeModel");
            }
        }

        /// <summary>
        /// True only when no scan is running, the provider is not loading and a change map is
        /// selected; the SelectedChangeMap setter raises this notification.
        /// </summary>
        public bool IsReportingButtonEnabled
        {
            get => !IsWorking && !m_ShotcreteDataProvider.IsLoading &&
                   (SelectedChangeMap != null);
        }

        public int ReportsGenerated { get; internal set; }

        /// <summary>
        /// Ignored while IsLocked is true, so the selection cannot move during a scan or load. Only
        /// a ChangeDetection entry is matched to provider change data, by comparing DisplayName
        /// with ScanName and taking the first match. Setting null leaves the provider's selected
        /// change data as it was.
        /// </summary>
        public ScanTypeViewModel SelectedChangeMap
        {
            get { return m_SelectedChangeMap; }
            set
            {
                if (IsLocked)
                    return;
                m_SelectedChangeMap = value;
                if (value != null)
                    DebugAndLog($"Change map selected: {m_SelectedChangeMap.ScanName}", ApplicationLogType.Info);
                if (SelectedChangeMap?.ScanType == ScanTypes.ChangeDetection)
                    m_ShotcreteDataProvider.SelectedChangeData = m_ShotcreteDataProvider.ChangeData.FirstOrDefault(c => c.DisplayName == SelectedChangeMap.ScanName);
                notifyPropertyChanged("SelectedChangeMap");
                notifyPropertyChanged("IsReportingButtonEnabled");
            }
        }

        /// <summary>
        /// Mirrors SelectedChangeMap for raw scans. Only a Comparison entry is looked up in
        /// RawDataScans by display name, and a Reference entry is stored but not passed to the
        /// provider.
        /// </summary>
        public ScanTypeViewModel SelectedRawScan
        {
            get { return m_SelectedRawData; }
            set
            {
                if (IsLocked)
                    return;
                m_SelectedRawData = value;
                if (value != null)
                    DebugAndLog($"Raw scan selected: {m_SelectedRawData.ScanName}", ApplicationLogType.Info);
                if (SelectedRawScan?.ScanType == ScanTypes.Comparison)
                    m_ShotcreteDataProvider.SelectedRawData = m_ShotcreteDataProvider.RawDataScans.FirstOrDefault(c => c.DisplayName == SelectedRawScan.ScanName);
                notifyPropertyChanged("SelectedRawScan");
            }
        }

        /// <summary>
        /// Shared lock for scanning, selection, settings and reference loading; OnLoadingChanged
        /// and the IsWorking setter raise its notification because neither input belongs to this
        /// property.
        /// </summary>
        public bool IsLocked
        {
            get { return m_IsWorking
                    || DataProvider.IsLoading; }
        }

        /// <summary>
        /// Write-only: the display getters read m_TransparencyState directly, and setting it raises
        /// the notifications for the three values derived from it.
        /// </summary>
        private TransparencyStates TransparencyState
        {
            set
            {
                m_TransparencyState = value;
                notifyPropertyChanged("TransparencyLevel");
                notifyPropertyChanged("TransparencyForeground");
                notifyPropertyChanged("TransparencyBackground");
            }
        }

        /// <summary>
        /// The backslash escapes the percent sign, so .NET prints it literally instead of
        /// multiplying by 100; a level of 42 shows as 42%. Error and Connecting replace the number
        /// with text, and any other state shows nothing.
        /// </summary>
        public string TransparencyLevel
        {
            get
            {
                switch (m_TransparencyState)
                {
                    case TransparencyStates.OK:
                    case TransparencyStates.Amber:
                    case TransparencyStates.Red:
                        return m_TransparencyLevel.ToString("0\\%");

                    case TransparencyStates.Error:
                        return ErrorStrings.ERROR;
                    
                    case TransparencyStates.Connecting:
                        return "...";

                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Locks all camera movement while the flag is set and unlocks it when the flag clears.
        /// Unlike IsWorking, this passes false as the second argument of the main-window callback.
        /// </summary>
        public bool IsGeneratingReport
        {
            get => m_IsGeneratingReport;
            set
            {
                m_IsGeneratingReport = value;
                if (value)
                    View.Camera.Lock(CameraLocks.All);
                else
                    View.Camera.Unlock(CameraLocks.All);

                this.m_SetMainWindowButtonStates?.Invoke(!value, false);
                notifyPropertyChanged("IsGeneratingReport");
            }
        }

        public bool AlignScannerConnected
        {
            get => m_AlignScannerConnected;
            set
            {
                m_AlignScannerConnected = value;
                notifyPropertyChanged(nameof(AlignScannerConnected));
                notifyPropertyChanged(nameof(AlignScannerConnectionColour));
            }
        }

        /// <summary>
        /// Returns early when the value does not change, so the log and notifications record only
        /// switches between dirty and clean.
        /// </summary>
        public bool AlignScannerIsDirty
        {
            get => m_AlignScannerIsDirty;
            set
            {
                if (AlignScannerIsDirty == value)
                {
                    return;
                }

                m_AlignScannerIsDirty = value;
                Logger.Log(
                    value
                        ? "Align scanner dirt warning is active."
                        : "Align scanner is clean.", s_LogSource);
                notifyPropertyChanged(nameof(AlignScannerIsDirty));
                notifyPropertyChanged(nameof(AlignScannerConnectionColour));
            }
        }

        public bool TargetDetectionSuccess
        {
            get => m_TargetDetectionSuccess;
            set
            {
                m_TargetDetectionSuccess = value;
                notifyPropertyChanged(nameof(TargetDetectionSuccess));
                notifyPropertyChanged(nameof(TargetDetectionSuccessColour));
            }
        }

        public Brush TransparencyForeground
        {
            get
            {
                return m_TransparencyState == TransparencyStates.Connecting
                    ? Brushes.Gray
                    : Brushes.White;
            }
        }

        public Brush TransparencyBackground
        {
            get
            {
                switch (m_TransparencyState)
                {
                    case TransparencyStates.Amber:
                    case TransparencyStates.Error:
                    case TransparencyStates.Connecting:
                        return Brushes.Orange;

                    case TransparencyStates.Red:
                        return Brushes.Red;

                    default:
                        return Brushes.Transparent;
                }
            }
        }

        /// <summary>
        /// Red whenever the scanner is disconnected, whatever the dirt flag says. When it is
        /// connected, the colour is green if clean and goldenrod if dirty.
        /// </summary>
        public Brush AlignScannerConnectionColour
        {
            get
            {
                if (!AlignScannerConnected)
                {
                    return s_UnsuccessfulColour;
                }

                return
                    !AlignScannerIsDirty
                    ? s_SuccessfulColour
                    : s_AlignScannerDirtyColour;
            }
        }

        public Brush TargetDetectionSuccessColour
        {
            get
            {
                return
                    !TargetDetectionSuccess
                    ? s_UnsuccessfulColour
                    : s_SuccessfulColour;
            }
        }

        /// <summary>
        /// Public hook for re-checking the settings button, for instance after the current user
        /// changes. IsSettingsEnabled asks UserManager again on every read, so raising the
        /// notification is enough.
        /// </summary>
        public void UpdateProperties()
        {
            notifyPropertyChanged("IsSettingsEnabled");
        }

        // Fine registration is only used when the scan to scan method asks for it
        private void ApplySettings()
        {
            // Any scan-to-scan method other than Coarse or Fine leaves IsFineRegistration
            // unchanged. Called from the constructor and after a confirmed settings edit.
            var scanToScanMethod = m_ShotcreteProject.Settings.Scanner.ScanToScanMethod;
            if (scanToScanMethod == DataModel.Settings.ScannerProcessingMethod.Coarse)
                m_ShotcreteProject.Settings.IsFineRegistration = false;
            else if (scanToScanMethod == DataModel.Settings.ScannerProcessingMethod.Fine)
                m_ShotcreteProject.Settings.IsFineRegistration = true;
        }

        /// <summary>
        /// Order matters. The data provider must exist before the viewer layer reads its
        /// PrimaryPointProvider, and the viewer must exist before SetColourMapMode, which paints
        /// View. The window service and viewer are created through Dispatcher.Invoke, which blocks
        /// until the UI thread has built them. viewModelLoaded runs last, after the lists have been
        /// filled.
        /// </summary>
        public ScannerControlViewModel(ShotcreteProject project, Action<bool, bool> setMainWindowButtonStates, Action goHome, Action<ScannerControlViewModel> viewModelLoaded = null)
            : base(false)
        {
            var advancedSettings = ShotcreteAcquisitonSettings.Current;
            if (IsVMTEnabled)
            {
                // A blank or absent VMT input folder is only logged: the listener stays null,
                // VMTAlertViewModel receives null, and StartScanTask will ask the user before each
                // scan.
                var directoryPath = ShotcreteAcquisitonSettings.Current.VMTInputFileLocation;
                if (string.IsNullOrWhiteSpace(directoryPath) || !Directory.Exists(directoryPath))
                {
                    Logger.Log("Valid VMT Input folder expected but not found" + (string.IsNullOrWhiteSpace(directoryPath) ? "" : ": " + directoryPath),
                        s_LogSource, ApplicationLogType.Error);
                }
                else
                {
                    m_VMTFolderListener = new VMTFolderListener(directoryPath);
                    m_VMTFolderListener.Start();
                }
                VMTAlertDataContext = new VMTAlertViewModel(m_VMTFolderListener);
            }
            var settings = ShotcreteAcquisitonSettings.Current;
            m_ShotcreteProject = project;

            // The SR50 manager reports progress through OnScanProgress and is limited to the
            // project's resolution and horizontal start and stop angles before any scan is taken.
            m_SR50Scanner = new SR50Manager(settings.ScannerOrientation, settings.MotorType, MotorControl.ScannerMotorMountings.Normal,
                settings.ParkPosition, settings.CleaningPosition, settings.NetworkSettings, ShotcreteProject.ProgramDataFolder, OnScanProgress);
            m_SR50Scanner.SetScannerLimits(m_ShotcreteProject.Settings.Scanner.Resolution, m_ShotcreteProject.Settings.Scanner.HorizontalStartAngle, m_ShotcreteProject.Settings.Scanner.HorizontalStopAngle);
            m_SR50Scanner.OnStatusChanged += OnScannerStatusChanged;
            m_SR50Scanner.OnTransparencyStateChanged += OnSR50ReaderTransparencyChanged;
            m_ReportGenerator = null;
            m_LoadingText = null;

            m_GoHome = goHome;
            DebugAndLog("Initialising ScannerControlVM.", ApplicationLogType.Info);
            InitialiseCommands();
            ReportsGenerated = 0;
            m_IsProcessing = false;

            //Parameter view model to allow for user defined parameters to be set.
            Application.Current.Dispatcher.Invoke(() => m_ParameterViewWindowService = new ParameterViewWindowService());

            m_IsGeneratingReport = false;
            // The scheduler's callback is StartScanTask(false), so automatic scans go through the
            // same VMT prompt and busy check as the Scan button.
            m_Scheduler = new Scheduler(m_ShotcreteProject.Settings.Scanner.SchedulerStartTime, TimeSpan.FromMinutes(m_ShotcreteProject.Settings.Scanner.SchedulerInterval), () => StartScanTask(false));
            m_TimeUpdater = new Scheduler(TimeSpan.FromSeconds(1), TimeUpdate);

            notifyPropertyChanged("SchedulerButtonLabel");
            notifyPropertyChanged("SchedulerButtonVisible");

            m_ShotcreteDataProvider = new ShotcreteDataProvider(OnErrorTriggered);
            m_ShotcreteDataProvider.RawDataDisplaysUsingIntensity = true;
            m_ShotcreteDataProvider.LoadingChanged += OnLoadingChanged;

            // With change detection off and a positive ScansToShow, the provider shows only that
            // many of the most recent raw scans; the change map limit takes ScansToShow in either
            // case.
            if (!advancedSettings.PerformChangeDetection && advancedSettings.ScansToShow > 0)
            {
                m_ShotcreteDataProvider.DataFilteringMode = DataFilterMode.ByMostRecent;
                m_ShotcreteDataProvider.MostRecentScansValue = advancedSettings.ScansToShow;
            }
            m_ShotcreteDataProvider.MostRecentChangeMapsValue = advancedSettings.ScansToShow;
            m_SetMainWindowButtonStates = setMainWindowButtonStates;
            m_ShotcreteProject = project;
            m_ShotcreteDataProvider.SetCurrentProject(m_ShotcreteProject);

            Application.Current.Dispatcher.Invoke(() =>
            {
                var viewplane = new IViewLayer<IMonitorable>[]
                {
                    ViewLayerFactory.CreateViewLayerForPoints<IMonitorable>("", m_ShotcreteDataProvider.PrimaryPointProvider)
                };

                ICamera camera = GenericCamera.Factory.CreateCameraWithTarget(Vector3d.Zero, new Vector3d(-3, 0, 0));
                // Any camera change repaints the viewer through this callback.
                camera.OnCameraChange = () => this.Viewer.RefreshView();
                var viewerFactory = new Viewer3DViewer.Factory().WithCamera(camera);

                // Create a point viewer
                this.Viewer = new ViewPortFactory(GraphicsEngines.OpenTK)
                    .Create(viewerFactory);

                var viewModel = Viewer3DViewModel.Create(viewplane);
                this.Viewer.ViewModel = viewModel;
                viewModel.SetPanSensitivity(0.01);

                //Set the view context
                this.View = this.Viewer.Viewer<IPoint3DViewModel>();
                // The point size setting's Description text is parsed with the invariant culture,
                // so a decimal point parses the same under any system locale.
                this.View.Model.PointSize = float.Parse(advancedSettings.PointSize.Description(), CultureInfo.InvariantCulture);
                this.View.ZoomToExtent(s_DefaultZoomLevel);

                this.DataProvider.Viewer = this.Viewer;
            });

            //Get the current colour map from the settings
            var cMapType = m_ShotcreteProject.Settings.Project.ColourMapType;
            // Banded is replaced by Gradient before the first SetColourMapMode, and that method
            // saves the project, so the stored colour map type changes as well.
            if (cMapType == ColourMapTypes.Banded)
                cMapType = ColourMapTypes.Gradient;

            SetColourMapMode(cMapType);

            SelectedDataInfoDataContext = new SelectedDataInfoViewModel(m_ShotcreteDataProvider);
            ApplySettings();

            // Add a reference scan type if there is a reference scan.
            if (m_ShotcreteDataProvider.RawDataScans.Count() > 0)
            {
                // The first raw scan is flagged as the reference just before the label is built,
                // so the ternary below yields ScanTypes.Reference.
                var reference = m_ShotcreteDataProvider.RawDataScans.FirstOrDefault();
                reference.IsReference = true;

                ReferenceScanTypeModel = new ScanTypeViewModel
                {
                    ScanName = string.Format(UIStrings.REFERENCE_SCAN_NAME, reference.DisplayName),
                    ScanType = reference.IsReference ? ScanTypes.Reference : ScanTypes.Comparison,
                    ScanData = RawDataInfoViewModel.CreateUnselectedContainer(reference.Metadata)
                };
            }

            // Starts periodic lens transparency readings, which arrive through
            // OnSR50ReaderTransparencyChanged.
            m_SR50Scanner.EnableScheduledTransparencyReading();

            if (IsGeoreferencingEnabled)
            {
                // The Livox align scanner exists only for georeferenced projects. Its events drive
                // the connection colour, and it is initialised with no cancellation. The matrix
                // loaded below and its outputs are discarded here.
                m_LivoxScanner = LivoxManager.QuickStartMethods.CreateLivoxScanner(Properties.Settings.Default.AlignScanTime);
                m_LivoxScanner.OnConnectionStatusChanged += OnAlignScannerConnectionStatusChange;
                m_LivoxScanner.OnDirtyStatusChanged += OnAlignScannerDirtinessChange;
                m_LivoxScanner.Initialise(CancellationToken.None);

                m_ShotcreteProject.LoadLatestGeoreferencingTransformationMatrix(out _, out _, out _);
            }

            // Fills the change map or raw scan list and selects its newest entry before the owner
            // is told the view model is ready.
            UpdateView();
            viewModelLoaded?.Invoke(this);
        }

        public void Close()
        {
            if (IsVMTEnabled)
            {
                // Clean out the VMT folder, so that no old stale VMT data is written to the repository.
                Directories.DeleteAllFilesInDirectory(ShotcreteAcquisitonSettings.Current.VMTInputFileLocation);
            }
            // Dispose also disposes the project passed to the constructor, so the caller must not
            // use that project after Close.
            Dispose();
        }

        void OnAlignScannerConnectionStatusChange(object sender, bool state)
        {
            AlignScannerConnected = state;
        }

        void OnAlignScannerDirtinessChange(object sender, bool isDirty)
        {
            AlignScannerIsDirty = isDirty;
        }

        /// <summary>
        /// Handed to the data provider and the report generator. Every error they raise also stops
        /// the scheduler, so automatic scans do not keep running into the same failure.
        /// </summary>
        void OnErrorTriggered(string message, string caption)
        {
            this.ShowInformationDialogAndStopScheduler(message, caption, MessageType.Error);
        }

        /// <summary>
        /// Raised when the provider's loading state changes. IsLocked reads DataProvider.IsLoading,
        /// so each property that depends on it is announced again.
        /// </summary>
        void OnLoadingChanged(object sender, EventArgs e)
        {
            notifyPropertyChanged("IsLocked");
            notifyPropertyChanged("CanScan");
            notifyPropertyChanged("IsReportingButtonEnabled");
            notifyPropertyChanged("CanEditSettings");
        }

        /// <summary>
        /// Each command calls its method on the calling thread, except ToggleScheduler, which
        /// starts as a task on TaskScheduler.Current. The Scan and Load Test File commands differ
        /// only in the testMode flag passed to StartScanTask.
        /// </summary>
        private void InitialiseCommands()
        {
            this.StartScanCommand = new GenericCommand(() => StartScanTask(false));
            this.StopCommand = new GenericCommand(Stop);
            this.ToggleSchedulerCommand = new GenericCommand(() =>
                Task.Factory.StartNew(ToggleScheduler, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Current));
            this.EditSettingsCommand = new GenericCommand(() => EditSettings());
            this.LoadReferenceScanCommand = new GenericCommand(() => LoadReferenceScan());
            this.SelectionModeToggleCommand = new GenericCommand(() => ToggleSelectionMode());
            this.ResetViewerCommand = new GenericCommand(() => ResetViewer());
            this.ColourMapModeToggleCommand = new GenericCommand(() => ToggleColourMapMode());
            this.GenerateReportCommand = new GenericCommand(() => GenerateAutomaticReport());
            this.LoadTestFileCommand = new GenericCommand(() => StartScanTask(true));
        }

        // Scan using the SR50
        private I3DCalibratedPointSet<ISICKScannerPoint3D> GetScanData(bool testMode, CancellationToken cancellationToken)
        {
            // Returns null when the capture fails, after showing the manager's extended error if
            // it produced one; a successful capture is wrapped as a calibrated point set.
            // StartScan treats a null and an empty result alike.
            if (m_SR50Scanner.TryTakeScan(cancellationToken, m_ShotcreteProject.GetSR50FieldOfView(),
                out I3DPointSet<ISICKScannerPoint3D> scan, testMode, out ExtendedErrorMessage extendedError))
            {
                return CalibratedPointSet.CreateCalibratedPointSet(scan);
            }
            if (extendedError != null)
            {
                InformationDialogBox.Show(extendedError.Message, extendedError.Caption, extendedError.Category);
            }
            return null;
        }

        // If the ColourMapMode is set to Manual, then we will be using a ManualColourMap. 
        // If the Colour map mode is set to Gradient, then we should use a GradientColourMap based upon a manual selection of Gradient
        private void ToggleColourMapMode()
        {
            // the manual map is PointsLib's banded shotcrete-thickness map (it has no Manual map)
            var newColourMapType = ColourMapTypes.ShotcreteThicknessColourMap;
            // Chooses the other of two modes from the live colour map: a gradient map switches to
            // the thickness map, and anything else switches to Gradient. SetColourMapMode carries
            // the existing thresholds over.
            if (!GradientModeEnabled)
                newColourMapType = ColourMapTypes.Gradient;
            SetColourMapMode(newColourMapType);
        }

        // Changes the settings but keeps properties like threshold and such the same
        private void SetColourMapMode(ColourMapTypes colourMapType)
        {
            // Disposes the old legend view model before it is replaced. The required thickness is
            // the new map's nominal range times 1000, truncated by the uint cast; for example,
            // 0.1234 gives 123. The project is then saved and View repainted, so this method needs
            // the viewer to exist.
            CMapDataViewerContext?.Dispose();

            var oldColourMap = m_ShotcreteProject.Settings.Project.GetColourMap();
            var newColourMap = ColourMapFactory.CreateColourMapWithExistingProperties(colourMapType, oldColourMap);

            m_ShotcreteProject.Settings.Project.SetColourMap(newColourMap);
            m_ShotcreteProject.Settings.Scanner.RequiredThickness = (uint)(newColourMap.NominalRange * 1000);
            m_ShotcreteDataProvider.CurrentColourMap = newColourMap;
            m_ShotcreteDataProvider.RefreshChangeDataColour();
            CMapDataViewerContext = new ColourMapRendererViewModel(m_ShotcreteDataProvider.CurrentColourMap);
            Save();

            this.View.Paint(false);
            UpdateInterface();
        }

        // Whenever we save - make sure that we still exist:
        private void Save()
        {
            // An IOException while saving is taken to mean the project folder is gone: the user is
            // told and sent home through m_GoHome. Other exception types propagate to the caller.
            try
            {
                m_ShotcreteProject.Save();
            }
            catch (IOException exception)
            {
                DebugAndLog(exception.Message, ApplicationLogType.Error);
                InformationDialogBox.Show($"{string.Format(ErrorStrings.PROJECT_COULD_NOT_BE_FOUND, m_ShotcreteProject.ProjectPath)}",
                    ErrorStrings.FAILED_TO_SAVE_PROJECT, MessageType.Error);
                m_GoHome.Invoke();
            }
        }

        private void ResetViewer()
        {
            this.View.ZoomToExtent(s_DefaultZoomLevel);
            this.View.Paint(false);
        }

        /// <summary>
        /// Runs after the binding has flipped SelectionModeEnabled. When on, the viewer switches to
        /// rectangle selection; when off, it restores the default selection method and clears any
        /// selected points.
        /// </summary>
        private void ToggleSelectionMode()
        {
            if (SelectionModeEnabled)
                this.View.Model.RectangularSelectionModeOn();
            else
            {
                this.View.Model.RestoreDefaultSelectionMethod();
                this.m_ShotcreteDataProvider.PrimaryPointProvider.ClearSelection();
            }
        }

        /// <summary>
        /// The settings window edits a copy, so cancelling leaves the project untouched. Both
        /// schedulers are stopped while the modal window is open and are restarted afterwards only
        /// if the scheduler was running before. A confirmed edit also takes the new interval and
        /// start time before that restart.
        /// </summary>
        private void EditSettings()
        {
            DebugAndLog("Edit settings button pressed.", ApplicationLogType.Info);
            bool schedulerOnBeforeEdits = m_Scheduler.SchedulerOn;
            if (m_Scheduler.SchedulerExists)
            {
                m_Scheduler.Stop();
                m_TimeUpdater.Stop();
            }
            var settingsBeforeEdit = m_ShotcreteProject.Settings.Copy();
            using (var parameterViewModel = new ParameterViewModel(m_ParameterViewWindowService, settingsBeforeEdit))
            {
                m_ParameterViewWindowService.ShowWindow(parameterViewModel, "Settings");

                if (!m_ParameterViewWindowService.IsCancelled)
                {
                    m_Scheduler.UpdateInterval(TimeSpan.FromMinutes(parameterViewModel.Settings.Scanner.SchedulerInterval));
                    m_Scheduler.UpdateStartTime(parameterViewModel.Settings.Scanner.SchedulerStartTime);
                }
                if (schedulerOnBeforeEdits)
                {
                    m_Scheduler.Start();
                    m_TimeUpdater.Start();
                }
                else
                {
                    m_Scheduler.Stop();
                    m_TimeUpdater.Stop();
                }

                // Reached only after the scheduler state is restored, so a cancelled edit still
                // resumes automatic scanning.
                if (m_ParameterViewWindowService.IsCancelled)
                    return;

                m_ShotcreteProject.Settings = parameterViewModel.Settings;
                m_ShotcreteProject.Settings.Project.SetColourMap(parameterViewModel.CurrentColourMap);
                m_ShotcreteDataProvider.CurrentColourMap = parameterViewModel.CurrentColourMap;
            }
            // ApplySettings must follow the installation of the new settings object, because it
            // writes IsFineRegistration into m_ShotcreteProject.Settings. The legend, change data
            // and view are then rebuilt before saving.
            ApplySettings();
            CMapDataViewerContext?.Dispose();
            CMapDataViewerContext = new ColourMapRendererViewModel(m_ShotcreteDataProvider.CurrentColourMap);
            // Update our arbitrary data
            m_ShotcreteDataProvider.ReloadChangeData();

            this.View.Paint(false);
            UpdateInterface();
            Save();
        }

        /// <summary>
        /// CanScan is true only while the scheduler is off and nothing is locked, so the SR50
        /// connection test runs only when switching on from an unlocked state. If the scanner
        /// cannot be reached, the dialog is shown and neither scheduler changes. Both schedulers
        /// toggle together, so the countdown follows the scan timer.
        /// </summary>
        private void ToggleScheduler()
        {
            ExtendedErrorMessage checkError;
            if (CanScan && !m_SR50Scanner.TestCanConnect(out checkError))
            {
                InformationDialogBox.Show(checkError.Message, checkError.Caption, checkError.Category);
                return;
            }

            m_Scheduler.ToggleScheduler();
            m_TimeUpdater.ToggleScheduler();
            this.notifyPropertyChanged("CanScan");
            this.notifyPropertyChanged("SchedulerButtonLabel");
            this.notifyPropertyChanged("SchedulerToggleEnabled");
        }

        /// <summary>
        /// Used for scan and provider errors. Stopping the scheduler first means a failure halts
        /// automatic scans until the user turns the scheduler on again.
        /// </summary>
        private void ShowInformationDialogAndStopScheduler(string message, string caption, MessageType messageType)
        {
            m_Scheduler?.Stop();
            InformationDialogBox.Show(message, caption, messageType);
        }

        /// <summary>
        /// When VMT is enabled and no transfer file has arrived, the user must agree to continue. A
        /// call that comes while the scheduler is on and a scan is still running is dropped.
        /// IsWorking is set before the task starts, so the UI locks at once. The scan itself runs
        /// StartScan on a task.
        /// </summary>
        private void StartScanTask(bool testMode)
        {
            #region VMT prechecks

            if (IsVMTEnabled)
            {
                if (m_VMTFolderListener == null || !m_VMTFolderListener.FileFound)
                {
                    if (!YesNoConfirmationDialogBox.Show(MessageStrings.NO_POSITION_SET_CONTINUE, UIStrings.SMARTSCAN_LIVE_ALIGN_VMT))
                    {
                        Logger.Log("VMT transfer file was not found on scan start, scanning was cancelled.", s_LogSource, ApplicationLogType.Warning);
                        return;
                    }
                    Logger.Log("VMT transfer file was not found on scan start, user selected to continue with the scan.", s_LogSource, ApplicationLogType.Warning);
                }
            }
            #endregion

            // If we're already scheduled 
            if (m_Scheduler.SchedulerOn && IsWorking)
                return;

            // Cancelling the previous source before replacing it means an earlier scan still in
            // progress sees cancellation, and its fault handler stays quiet.
            m_CancellationTokenSource.Cancel();
            m_CancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = m_CancellationTokenSource.Token;

            IsWorking = true;
            var task = Task.Factory.StartNew(() => StartScan(cancellationToken, testMode),
                cancellationToken, TaskCreationOptions.None, TaskScheduler.Current);
            // Runs after every outcome, including faults and cancellation, to unlock the UI, clear
            // the progress and disconnect the SR50.
            task.ContinueWith(t => ResetScanStatus());
            // Faults are reported only when cancellation was not requested, so a scan the user
            // stopped just resets. The inner exception's message is preferred because Task wraps
            // failures in an AggregateException.
            task.ContinueWith(t =>
            {
                AggregateException ex = t.Exception;
                if (!cancellationToken.IsCancellationRequested)
                {
                    string message = string.Format(ErrorStrings.CANNOT_CONTINUE_ERROR_MESSAGE,
                        ex.InnerException == null ? ex.Message : ex.InnerException.Message);
                    ExceptionLogger.ReportAndLogException(t.Exception);
                    DebugAndLog(message, ApplicationLogType.Error);
                    ShowInformationDialogAndStopScheduler(message, ErrorStrings.SCAN_WARNING, MessageType.Warning);
                    ResetScanStatus();
                }
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// IsWorking is cleared first so the lock-dependent properties update. The SR50 connection
        /// is closed after each scan attempt.
        /// </summary>
        private void ResetScanStatus()
        {
            IsWorking = false;
            ScanProgress = 0;
            ScannerStatus = string.Empty;
            m_SR50Scanner?.Disconnect();
        }

        // Ability to trigger the loading of the reference scan from code
        private void LoadReferenceScan(bool forceLoad = false)
        {
            // Does nothing while locked. Clearing SelectedChangeMap deselects the change map list.
            // The | operator evaluates both operands, and with forceLoad set the first raw scan
            // flagged IsReference is selected, or null if none is flagged.
            if (IsLocked)
                return;

            SelectedChangeMap = null;
            DebugAndLog("Loading reference scan.", ApplicationLogType.Info);
            if (m_ShotcreteDataProvider.RawDataScans.Count>0 | forceLoad)
            {
                m_ShotcreteDataProvider.SelectedRawData = m_ShotcreteDataProvider.RawDataScans.FirstOrDefault(c => c.IsReference);
            }
        }

        /// <summary>
        /// Outcome of a georeferencing attempt. Retry makes StartScan end this scan, Override lets
        /// it continue without georeferencing, and Success lets it continue with the computed
        /// matrix.
        /// </summary>
        private enum AlignResult
        {
            Retry,
            Override,
            Success
        }

        /// <summary>
        /// Overload with no tip line; passes null as the tip.
        /// </summary>
        private AlignResult ShowAlignError(string message, bool enableResultsButton)
        {
            return ShowAlignError(message, null, enableResultsButton);
        }

        /// <summary>
        /// Shows a modal dialog through the UI dispatcher and blocks the scan task until it closes.
        /// The result starts as Retry, so closing the window in any way other than the override
        /// button yields Retry. Override needs a second confirmation. The results button hides the
        /// dialog, shows the raster window and then shows the dialog again.
        /// </summary>
        private AlignResult ShowAlignError(string message, string tip, bool enableResultsButton)
        {
            AlignResult result = AlignResult.Retry;
            Application.Current.Dispatcher.Invoke(
                () =>
                {
                    Window window = (Window)new MessagesAndButtonsDialog();
                    var resultsButton = new MessagesAndButtonsDialogViewModel.DialogButton(
                        Properties.Resources.monitoringArea,
                        new GenericCommand<Window>((w) =>
                        {
                            w.Hide();
                            ShowRasterWindow();
                            w.ShowDialog();
                        }),
                        UIStrings.ALIGN_RESULTS,
                        MessagesAndButtonsDialogViewModel.DialogButton.ButtonColours.Neutral,
                        enableResultsButton);
                    var retryAlignButton = new MessagesAndButtonsDialogViewModel.DialogButton(
                        Properties.Resources.redo,
                        new GenericCommand<Window>((w) =>
                        {
                            result = AlignResult.Retry;
                            w.Close();
                        }),
                        UIStrings.RETRY_ALIGN,
                        MessagesAndButtonsDialogViewModel.DialogButton.ButtonColours.Positive,
                        true);
                    var overrideAlignButton = new MessagesAndButtonsDialogViewModel.DialogButton(
                        Properties.Resources.exit, new GenericCommand<Window>((w) =>
                        {
                            if (YesNoConfirmationDialogBox.Show(MessageStrings.OVERRIDING_ALIGN_WILL_PREVENT_FURTHER_ALIGN_DATA_FROM_BEING_CAPTURED))
                            {
                                result = AlignResult.Override;
                                w.Close();
                            }
                        }),
                        UIStrings.OVERRIDE_ALIGN,
                        MessagesAndButtonsDialogViewModel.DialogButton.ButtonColours.Negative,
                        true);
                    List<MessagesAndButtonsDialogViewModel.DialogMessage> dialogMessages = new List<MessagesAndButtonsDialogViewModel.DialogMessage>();
                    dialogMessages.Add(new MessagesAndButtonsDialogViewModel.DialogMessage(Properties.Resources.exit, message));
                    // The tip appears as a second message only when one is given.
                    if (tip != null)
                        dialogMessages.Add(new MessagesAndButtonsDialogViewModel.DialogMessage(Properties.Resources.exclam, tip));
                    window.DataContext =
                        new MessagesAndButtonsDialogViewModel(
                            UIStrings.ALIGN_OVERRIDE,
                             new List<MessagesAndButtonsDialogViewModel.DialogButton>()
                            {
                                resultsButton,
                                retryAlignButton,
                                overrideAlignButton
                            },
                            dialogMessages
                             );
                    window.ShowDialog();
                }
            );

            return result;
        }
        /// <summary>
        /// Creates a new window service and align results view model for the current project on
        /// every call.
        /// </summary>
        private void ShowRasterWindow()
        {
            GeneralWindowService rasterWindowService = new GeneralWindowService(new RasterView());
            AlignResultsViewModel alignResultsViewModel = new AlignResultsViewModel(m_ShotcreteProject, rasterWindowService);
            Logger.Log("Loaded raster screen.", s_LogSource, ApplicationLogType.Info);
            rasterWindowService.ShowWindow(alignResultsViewModel, "Raster", false);
            Logger.Log("Left Raster screen.", s_LogSource, ApplicationLogType.Info);
        }

        #region Georeferincing

        /// <summary>
        /// Chains three stages, and each can end the attempt with the AlignResult picked in its
        /// error dialog: loading control points and the offset matrix, capturing the Livox scan,
        /// and detecting targets with the project's intensity limits and minimum pixel count. On
        /// success the detected transformation is combined with the offset matrix. reportError
        /// carries the failure text that StartScan stores when the user overrides.
        /// </summary>
        private AlignResult TakeGeoreferencedScan(CancellationToken cancellationToken, bool testMode,
            out RealMatrix transformationMatrix, out string reportError)
        {
            transformationMatrix = null;
            reportError = string.Empty;

            if (!GeoreferencingPreChecks(out RealMatrix calibrationMatrix, out AlignResult result))
            {
                return result;
            }

            if (!CaptureLivoxData(cancellationToken, testMode, out ISelectableScan selectableScan, out result, out reportError))
            {
                return result;
            }

            ScannerStatus = MessageStrings.PROCESSING_ALIGN_SCAN;
            DebugAndLog("Setting target detection options.", ApplicationLogType.Info);

            TargetDetectionOptions AlignOptions = new TargetDetectionOptions
            {
                UpperIntensityThreshold = m_ShotcreteProject.Settings.Project.AlignTargetIntensityUpperLimit,
                LowerIntensityThreshold = m_ShotcreteProject.Settings.Project.AlignTargetIntensityLowerLimit,
                MinimumNumberOfPixelsPerTarget = m_ShotcreteProject.Settings.Project.AlignMinimumNumberOfPixelsPerTarget
            };

            // Georeference the align scan
            if (!m_ShotcreteDataProvider.GeoreferenceAlignScan(selectableScan, AlignOptions, out GeoreferencingResults georeferencingResults, out string error, out string tip, cancellationToken, testMode))
            {
                // A non-null georeferencingResults is read as targets having been found, which
                // enables the results button. An empty tip picks the single-message dialog.
                bool isTargetDetected = georeferencingResults != null;
                reportError = error;
                return tip == string.Empty ? ShowAlignError(error, isTargetDetected)
                                           : ShowAlignError(error, tip, isTargetDetected);
            }
            else
            {
                // Apply the calibration offset matrix to the transformation matrix
                transformationMatrix = AlignSharedMethods.ApplyCalibrationMatrix(georeferencingResults.TransformationMatrix, calibrationMatrix);
            }
            return AlignResult.Success;
        }

        /// <summary>
        /// The control points are loaded only to confirm that the file can be read; their values
        /// are not used here. The offset matrix comes back as calibrationMatrix. Either failure
        /// shows an align dialog, and the user's choice becomes alignResult.
        /// </summary>
        bool GeoreferencingPreChecks(out RealMatrix calibrationMatrix,
            out AlignResult alignResult)
        {
            DebugAndLog("Performing georeferencing pre checks.", ApplicationLogType.Info);

            if (!m_ShotcreteDataProvider.Project.LoadTargetControlPoints(out I3DPointSet<I3DNamedMonitoringPoint> controlPoints, out string error))
            {
                DebugAndLog("Loading control points failed.", ApplicationLogType.Error);
                error = string.Format(ErrorStrings.COULD_NOT_LOAD_TARGET_CONTROL_FILE_REASON, error);
                alignResult = ShowAlignError(error, false);
                calibrationMatrix = null;
                return false;
            }

            if (!m_ShotcreteProject.Settings.Project.GetProjectOffsetMatrix(out calibrationMatrix, out error))
            {
                // The error text from GetProjectOffsetMatrix is replaced by a fixed localised
                // message before it is shown.
                error = ErrorStrings.CANNOT_LOAD_OFFSET_FILE;
                DebugAndLog($"Loading system offset matrix failed.", ApplicationLogType.Error);
                alignResult = ShowAlignError(error, false);
                return false;
            }

            alignResult = AlignResult.Success;
            return true;
        }

        // Check if livox is connected and take align scan
        private bool CaptureLivoxData(CancellationToken cancellationToken, bool testMode,
            out ISelectableScan scan, out AlignResult alignResult, out string reportError)
        {
            // The dirty-lens prompt appears only for real scans on a connected scanner. Answering
            // No returns Retry without a further dialog, so StartScan ends the attempt silently.
            // Livox progress is written straight to ScanProgress.
            reportError = string.Empty;
            if (!testMode && m_LivoxScanner.ScannerConnected && m_LivoxScanner.ScannerIsDirty)
            {
                DebugAndLog("Align scanner dirt warning is active. Checking that the user still wants to scan.", ApplicationLogType.Info);
                if (!YesNoConfirmationDialogBox.Show($"{ErrorStrings.ALIGN_SCANNER_LENS_TRANSPARENCY_IS_TOO_LOW} " +
                                         ErrorStrings.PLEASE_CLEAN_THE_LENS + " " +
                                         $"{MessageStrings.DO_YOU_STILL_WANT_TO_SCAN}", UIStrings.SMARTSCAN_ALIGN))
                {
                    DebugAndLog("User clicked No on scanner dirt warning dialog.", ApplicationLogType.Info);
                    scan = null;
                    alignResult = AlignResult.Retry;
                    return false;
                }

                DebugAndLog("User clicked Yes on scanner dirt warning dialog.", ApplicationLogType.Info);
            }

            I3DPointSet<I3DIntenseTaggedPoint> scanData = null;
            var livoxErrorReason = default(LivoxManager.LivoxErrorReason);
            if (!m_LivoxScanner.TryTakeScan(cancellationToken, x => { ScanProgress = x; },
                out scanData, out reportError, out livoxErrorReason, testMode))
            {
                DebugAndLog($"Livox scan failed. Translated error: {reportError}", ApplicationLogType.Error);
                // Not-connected and dirty-lens failures get specific messages with tips; any other
                // failure shows the scanner's translated error.
                if (livoxErrorReason == LivoxManager.LivoxErrorReason.NotConnected)
                {
                    scan = null;
                    alignResult = ShowAlignError(
                        $"{ErrorStrings.ALIGN_SCANNER_IS_NOT_CONNECTED}",
                        $"{MessageStrings.PLEASE_CHECK_THAT_THE_ALIGN_SCANNER_IS_POWERED}",
                        false);
                    return false;
                }

                if (livoxErrorReason == LivoxManager.LivoxErrorReason.Dirty)
                {
                    scan = null;
                    alignResult = ShowAlignError(
                        $"{ErrorStrings.ALIGN_SCANNER_LENS_TRANSPARENCY_IS_TOO_LOW}",
                        ErrorStrings.PLEASE_CLEAN_THE_LENS,
                        false);

                    return false;
                }

                scan = null;
                alignResult = ShowAlignError(reportError, false);
                return false;
            }

            // Uses the same min and max range limits as the SR50 data. An empty set after
            // filtering ends the attempt with NO_SCAN_DATA_IN_RANGE.
            scanData = FilterPointsByRange(scanData);

            if (scanData != null && scanData.Count() == 0)
            {
                DebugAndLog($"Not enough points captured after filtering", ApplicationLogType.Error);
                scan = null;
                alignResult = ShowAlignError(ErrorStrings.NO_SCAN_DATA_IN_RANGE, false);
                return false;
            }

            try
            {
                // The raw align scan is stored under the fixed raw align name; a write failure
                // arrives here as an IOException and becomes an align dialog.
                scan = m_ShotcreteDataProvider.AddNewAlignData(s_DefaultRawAlignScanName, scanData);
            }
            catch (IOException e)
            {
                DebugAndLogException("Writing align scan failed.", ApplicationLogType.Error, e);
                scan = null;
                {
                    reportError = ErrorStrings.FAILED_TO_WRITE_ALIGN_SCAN_FILE;
                    alignResult = ShowAlignError(reportError, false);
                }
                return false;
            }

            alignResult = AlignResult.Success;
            return true;
        }

        /// <summary>
        /// Generic over the point type, so Livox and SR50 sets share one range rule taken from the
        /// project's scanner settings.
        /// </summary>
        private I3DPointSet<T> FilterPointsByRange<T>(I3DPointSet<T> points) where T : I3DCoordinate
        {
            return points.FilterByRange(m_ShotcreteProject.Settings.Scanner.MinRange, m_ShotcreteProject.Settings.Scanner.MaxRange);
        }

        #endregion Georeferincing

        /// <summary>
        /// Runs on a worker task. For a georeferenced project the first scan takes an align scan,
        /// and later scans reuse the latest stored transformation. The SR50 scan is then
        /// range-filtered, stored and processed. Georeferenced projects also get a 3dp copy in the
        /// global frame, and the VMT output comes after that. Any early return leaves the cleanup
        /// to the continuation set in StartScanTask.
        /// </summary>
        private void StartScan(CancellationToken cancellationToken, bool testMode)
        {
            // Identity for projects without georeferencing; the align and load paths below
            // overwrite it.
            RealMatrix calibratedFrameTransformationToGlobalFrame = RealMatrix.CreateIdentity(4);

            if (IsGeoreferencingEnabled)
            {
                // The align scan is taken only while the project has no raw data, so only a
                // project's first scan is georeferenced directly; later scans load the latest
                // stored matrix.
                if (m_ShotcreteProject.RawData.Count == 0)
                {
                    ScannerStatus = UIStrings.TAKING_ALIGN_SCAN;
                    Logger.Log("Starting georeferencing.", s_LogSource);
                    AlignResult alignResult = TakeGeoreferencedScan(cancellationToken, testMode, out calibratedFrameTransformationToGlobalFrame, out string reportError);

                    if (alignResult == AlignResult.Retry)
                    {
                        Logger.Log("Georeferencing failed, user did not override.", s_LogSource);
                        return;
                    }

                    // Override switches georeferencing off for the project and records why.
                    // IsGeoreferencingEnabled is therefore false for the rest of this scan, which
                    // skips the georeferenced output below, and the main window buttons are
                    // enabled again.
                    if (alignResult == AlignResult.Override)
                    {
                        m_ShotcreteProject.Settings.Project.IsGeoreferencedProject = false;
                        m_ShotcreteProject.Settings.Project.GeoreferencingOverridden = true;
                        m_ShotcreteProject.Settings.Project.AlignFailureReason = reportError;
                        m_ShotcreteProject.Settings.Project.LatestAlignResult = false;
                        m_ShotcreteProject.Save();
                        m_SetMainWindowButtonStates?.Invoke(true, true);
                        notifyPropertyChanged(nameof(IsGeoreferencingEnabled));
                        Logger.Log("Georeferencing failed, user clicked override.", s_LogSource);
                    }
                    else if (alignResult == AlignResult.Success)
                    {
                        m_ShotcreteProject.Settings.Project.LatestAlignResult = true;
                        m_ShotcreteProject.Save();
                        Logger.Log("Georeferencing successful.", s_LogSource);
                    }
                }
                else
                {
                    if (!m_ShotcreteProject.LoadLatestGeoreferencingTransformationMatrix(out calibratedFrameTransformationToGlobalFrame, out _, out string reportError))
                    {
                        ShowInformationDialogAndStopScheduler(reportError, ErrorStrings.SCAN_WARNING, MessageType.Error);
                        return;
                    }
                }
                // Reached after Success, Override or a loaded matrix. Progress is reset because
                // the Livox capture used the same bar.
                TargetDetectionSuccess = true;
                ScanProgress = 0;
            }

            m_IsProcessing = false;
            // Take new scan of current data and return it
            Logger.Log("Taking SR50 scan.", s_LogSource);
            I3DCalibratedPointSet<ISICKScannerPoint3D> newCalibratedData = GetScanData(testMode, cancellationToken);

            // A null set means the SR50 capture failed and its error has already been shown; in
            // test mode it means no file was loaded.
            if (newCalibratedData == null || newCalibratedData.Count == 0)
            {
                DebugAndLog(testMode ? "No file loaded." : "Processing failed due to no points being captured.", ApplicationLogType.Error);
                return;
            }
            // Filtering returns a plain point set, so the result is wrapped as calibrated data
            // again. The second emptiness test catches scans in which every point lies outside the
            // range.
            newCalibratedData = CalibratedPointSet.CreateCalibratedPointSet(FilterPointsByRange(newCalibratedData));

            if (newCalibratedData == null || newCalibratedData.Count() == 0)
            {
                DebugAndLog($"Scan data received but none was in range. Abandoning scan.", ApplicationLogType.Error);
                ShowInformationDialogAndStopScheduler(ErrorStrings.NO_SCAN_DATA_IN_RANGE, ErrorStrings.SCAN_WARNING, MessageType.Warning);
                return;
            }

            // Stays identity unless change detection runs and produces an alignment.
            RealMatrix transformationMatrixFromRawFrameToCalibratedFrame = RealMatrix.CreateIdentity(4);

            // The same base name is used for the raw scan file and for the georeferenced 3dp copy
            // below.
            var scanNameToUse = GetValidRawScanFileName();
            if (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    AddScanToProjectAndProcess(scanNameToUse, newCalibratedData, cancellationToken, out transformationMatrixFromRawFrameToCalibratedFrame);
                }
                catch (IOException exception)
                {
                    DebugAndLogException("Scan data failed to write exception: " + exception.Message, ApplicationLogType.Error, exception);
                    ShowInformationDialogAndStopScheduler(ErrorStrings.RAW_SCAN_FAILED_TO_WRITE, ErrorStrings.ERROR, MessageType.Error);
                    return;
                }
            }

            if (IsGeoreferencingEnabled)
            {
                // The scan's own matrix maps it into the global frame: the pseudoinverse undoes
                // the alignment to the reference scan, and the georeferencing matrix is then
                // applied. Without change detection the pseudoinverse of identity is identity, so
                // only the georeferencing matrix remains.
                newCalibratedData.TransformationMatrix = calibratedFrameTransformationToGlobalFrame * transformationMatrixFromRawFrameToCalibratedFrame.Pseudoinverse();

                // A calibrated set keeps its points as measured: they are moved into the global frame by its matrix
                var LivoxScan = new List<LivoxPoint>(newCalibratedData.TransformBy(newCalibratedData.TransformationMatrix).Select(x => new LivoxPoint(x.X, x.Y, x.Z, x.Intensity)));
                // Path.ChangeExtension adds the dot itself, so the 3dp constant needs none. A
                // write failure is shown but does not stop the rest of the scan.
                if (!WriteGeoreferencedScan(Path.Combine(
                                                 m_ShotcreteProject.GeoreferencedScanDirectory.FullName,
                                                 Path.ChangeExtension(scanNameToUse, s_ThreeDPExtension)),
                                                 LivoxScan.AsI3DPointSet(),
                                            out string error))
                {
                    InformationDialogBox.Show(error, ErrorStrings.ERROR, MessageType.Error);
                }
            }

            // Called for every scan that gets this far, georeferenced or not; it returns at once
            // when VMT is disabled.
            VMTAlignScanChecks(newCalibratedData);

            // Once the view is released, the comparison selections are cleared and progress reset.
            // m_IsProcessing is cleared again because AddScanToProjectAndProcess set it.
            View.Model.ReleaseView();
            // Disable the selection (Since current selection boxes need to be removed)
            this.m_ShotcreteDataProvider.ClearSelectedComparisons();
            ScanProgress = 0;
            if (cancellationToken.IsCancellationRequested)
                ScannerStatus = MessageStrings.PROCESSING_STOPPED;
            m_IsProcessing = false;
        }

        /// <summary>
        /// When no transfer file has arrived, a warning dialog waits. The listener's event closes
        /// it if a file appears; otherwise the user dismisses it. The handler is detached as soon
        /// as the dialog returns. A file that is found and read is archived in the project, and
        /// otherwise a dummy file supplies the IDs. The uncalibrated points are what is written.
        /// </summary>
        private void VMTAlignScanChecks(I3DCalibratedPointSet<ISICKScannerPoint3D> calibratedData)
        {
            if (IsVMTEnabled)
            {
                if (m_VMTFolderListener != null)
                {
                    //Make sure that we need to read a file (if the vmt file has been read already then do not use it again)
                    if (!m_VMTFolderListener.FileFound)
                    {
                        m_VMTFolderListener.OnNewVMTTransferFileFound += CloseVMTInformationDialogBox;
                        InformationDialogBox.Show(MessageStrings.AWAITING_VALID_VMT_POSITION_FILE, UIStrings.WARNING, MessageType.Warning, UIStrings.CONTINUE_WITHOUT);
                        m_VMTFolderListener.OnNewVMTTransferFileFound -= CloseVMTInformationDialogBox;
                    }
                    VMTTransferFile vMTTransferFile;
                    //There must be at least one file.  We will select the first one available
                    if (m_VMTFolderListener.FileFound && m_VMTFolderListener.GetVMTTransferFile(out vMTTransferFile))
                    {
                        m_ShotcreteProject.ArchiveVMTTransferFile(vMTTransferFile);
                    }
                    else
                    {
                        vMTTransferFile = VMTTransferFile.CreateDummyFile();
                    }
                    if (!WriteVMTAlignScan(vMTTransferFile, calibratedData.UncalibratedSet, out string fileName, out string error))
                    {
                        InformationDialogBox.Show(error, ErrorStrings.ERROR, MessageType.Error);
                    }
                    else
                    {
                        InformationDialogBox.Show(string.Format(MessageStrings.DATA_HAS_BEEN_WRITTEN_TO_FILE_FILE, fileName),
                            UIStrings.SMARTSCAN_LIVE_ALIGN_VMT, MessageType.Info);
                    }
                    //If the user has set the settings to force each VMT Transfer file to be paired with a different scan, make sure that once the scan is complete the buffer is cleared.
                    if (ShotcreteAcquisitonSettings.Current.ForceVMTEveryScan)
                    {
                        m_VMTFolderListener.ClearBuffer();
                    }
                }
            }
        }

        /// <summary>
        /// The file name suffix is the current UTC time as year-month-day_hour-minute-second with a
        /// trailing Z, then the transfer file's position ID and machine ID, ending in .csv. The
        /// file is written through a temp folder first. On failure the detailed error is logged and
        /// then replaced by a fixed message.
        /// </summary>
        private bool WriteVMTAlignScan(VMTTransferFile vMTTransferFile, I3DPointSet<I3DIntensityPoint> points, out string fileName, out string error)
        {
            string postFix =
            $"{DateTime.Now.ToUniversalTime():yyyy-MM-dd_HH-mm-ssZ}" +
            $"_{vMTTransferFile.PositionID}" +
            $"_{vMTTransferFile.MachineID}.csv";
            var tempAlignPath = ShotcreteAcquisitonSettings.Current.VMTOutputFileLocation;
            if (tempAlignPath == null || !Directory.Exists(tempAlignPath))
            {
                DebugAndLog($"Writing the align VMT scan failed. The output directory does not exist. {tempAlignPath}", ApplicationLogType.Error);
                error = ErrorStrings.WRITING_OF_THE_VMT_OUTPUT_SCAN_FAILED;
                fileName = string.Empty;
                return false;
            }
            else
            {
                PointFileWriter writer =
                    new PointFileWriter(ShotcreteAcquisitonSettings.Current.VMTOutputFileLocation, false)
                    {
                        WriteToTempFolderFirst = true,
                        PointDecimalPlaces = s_OutputPointDecimalPlaces
                    };
                if (!writer.TryToCSV(points, postFix, out fileName, out error))
                {
                    DebugAndLog($"Writing the align VMT scan failed. Translated error: {error}", ApplicationLogType.Error);
                    error = ErrorStrings.WRITING_OF_THE_VMT_OUTPUT_SCAN_FAILED;
                    return false;
                }
            }
            error = string.Empty;
            return true;
        }

        /// <summary>
        /// Writes a 3dp file with fullFileName's name into its directory, through a temp folder
        /// first. On failure the translated error is logged and a fixed message is returned.
        /// </summary>
        private bool WriteGeoreferencedScan(string fullFileName, I3DPointSet<I3DIntenseTaggedPoint> points, out string error)
        {
            PointFileWriter writer = new PointFileWriter(Path.GetDirectoryName(fullFileName), false) { WriteToTempFolderFirst = true };
            if (!writer.TryTo3dp(points, Path.GetFileName(fullFileName), out error))
            {
                DebugAndLog($"Writing georeferenced scan failed. Translated error: {error}", ApplicationLogType.Error);
                error = ErrorStrings.WRITING_OF_ALIGNED_SCAN_FILE_FAILED;
                return false;
            }
            error = string.Empty;
            return true;
        }

        /// <summary>
        /// Starts from the provider's proposed raw scan name and checks it against existing .3dp
        /// files in the unprocessed data folder, where the ModifyTimestamp action governs the
        /// result on a clash. Only the base name is returned, without folder or extension.
        /// </summary>
        private string GetValidRawScanFileName()
        {
            var scanNameToUse = m_ShotcreteDataProvider.GetValidRawScanName();
            Files.TryBuildFileName(Path.Combine(m_ShotcreteProject.ProjectDirectory,
                                   m_ShotcreteProject.UnprocessedDataDirectory),
                                   scanNameToUse, s_ThreeDPExtension,
                                   FileAlreadyExistsWriteAction.ModifyTimestamp,
                                   out var filename, out _);
            return System.IO.Path.GetFileNameWithoutExtension(filename);
        }

        /// <summary>
        /// Adds the scan to the provider, then flags the first raw scan as reference and the newest
        /// as comparison. For a project's first scan both flags fall on the same scan, so the
        /// reference label is rebuilt from it. Change detection runs only when it is enabled and
        /// there are at least two raw scans; otherwise alignmentMatrix stays identity.
        /// </summary>
        private void AddScanToProjectAndProcess<T>(string fileName, I3DPointSet<T> points, CancellationToken cancellationToken, out RealMatrix alignmentMatrix) where T : I3DCoordinate
        {
            // Processing to get changes
            m_IsProcessing = true;
            alignmentMatrix = RealMatrix.CreateIdentity(4);

            m_ShotcreteDataProvider.AddNewRawData(fileName, points);
            // Set this so the first scan is always a reference scan 
            m_ShotcreteDataProvider.RawDataScans.First().IsReference = true;
            // Set this so new raw scan is always a comparison scan
            m_ShotcreteDataProvider.RawDataScans.Last().IsComparison = true;

            // The last scan should get made the reference and comparison scans, so we should update that information here
            if (m_ShotcreteDataProvider.RawDataScans.Last().IsReference)
            {
                var lastScan = m_ShotcreteDataProvider.RawDataScans.Last();
                ReferenceScanTypeModel = new ScanTypeViewModel
                {
                    ScanName = string.Format(UIStrings.REFERENCE_SCAN_NAME, lastScan.DisplayName),
                    ScanType = ScanTypes.Reference,
                    ScanData = RawDataInfoViewModel.CreateUnselectedContainer(lastScan.Metadata)
                };
            }

            notifyPropertyChanged("DataProvider");

            if (PerformChangeDetection && m_ShotcreteDataProvider.RawDataScans.Count() > 1)
            {
                m_ShotcreteDataProvider.RawDataScans.Last().IsComparison = true;

                ScannerStatus = MessageStrings.RUNNING_CHANGE_DETECTION;
                ProcessChangeDetection(cancellationToken, out alignmentMatrix);
            }
            else
            {
                DebugAndLog("First scan in project. No change detection necessary.", ApplicationLogType.Info);
            }
            UpdateView();
        }

        /// <summary>
        /// In change detection mode the raw list is cleared and the change list is rebuilt with its
        /// newest entry selected. If that list exists but is empty, the reference scan is
        /// force-loaded, while a null list skips this step. Without change detection the same
        /// happens the other way round, with raw scans.
        /// </summary>
        private void UpdateView()
        {
            if (PerformChangeDetection)
            {
                ClearRawData();
                UpdateChangeMaps();

                if (m_activeChangeMaps?.Count == 0)
                {
                    LoadReferenceScan(true);
                }
            }
            else
            {
                ClearChangeMaps();
                UpdateRawData();
            }
        }

        private void ClearChangeMaps()
        {
            //Unbind the view datacontext prior to update (Large slowdown if we do not)
            SelectedChangeMap = null;
            // With the backing list set to null, ChangeMaps returns an empty collection until
            // UpdateChangeMaps fills it again.
            m_activeChangeMaps = null;
            notifyPropertyChanged(() => ChangeMaps);
        }

        private void UpdateChangeMaps()
        {
            // Keeps the provider's ChangeData order and treats the last entry as the newest.
            // SetSelected marks that entry itself, and the SelectedChangeMap setter also updates
            // the provider unless IsLocked is true.
            m_activeChangeMaps = m_ShotcreteDataProvider.ChangeData?.Select(x => new ScanTypeViewModel
            {
                ScanName = x.DisplayName,
                ScanType = ScanTypes.ChangeDetection
            }).ToList();

            notifyPropertyChanged(() => ChangeMaps);
            var latest = m_activeChangeMaps?.LastOrDefault();
            latest?.SetSelected();
            SelectedChangeMap = latest;
        }

        private void ClearRawData()
        {
            //Unbind the UIView reference to the Scans - this is to speed up the updating of the items
            SelectedRawScan = null;
            m_activeRawData = null;

            notifyPropertyChanged(() => RawData);
        }

        /// <summary>
        /// Every raw scan is listed as Comparison, the reference included; the newest is selected
        /// by the same rule as in UpdateChangeMaps.
        /// </summary>
        private void UpdateRawData()
        {
            //Update the viewport
            m_activeRawData = m_ShotcreteDataProvider.RawDataScans.Select(x => new ScanTypeViewModel
            {
                ScanName = x.DisplayName,
                ScanType = ScanTypes.Comparison
            }).ToList();

            notifyPropertyChanged(() => RawData);
            var latest = m_activeRawData?.LastOrDefault();
            latest?.SetSelected();
            SelectedRawScan = latest;
        }

        /// <summary>
        /// The scheduler is stopped first, whatever the user answers. While processing,
        /// cancellation needs confirmation; a plain scan is cancelled at once. Cancelling the token
        /// reaches the running scan or change detection. An SR50 that is still scanning is also
        /// told to stop directly, and its error is shown if that fails.
        /// </summary>
        private void Stop()
        {
            string processType = "Scan";
            m_Scheduler?.Stop();
            if (m_IsProcessing)
            {
                processType = "Processing";
                ScannerStatus = UIStrings.PROCESSING_CANCELLED;
            }
            if (!m_IsProcessing || YesNoConfirmationDialogBox.Show(MessageStrings.CANCEL_PROCESSING_QUESTION, UIStrings.CHANGE_DETECTION))
            {
                DebugAndLog($"{processType} was stopped at the request of the user.", ApplicationLogType.Info);
                m_CancellationTokenSource.Cancel();

                if (m_SR50Scanner.IsScanning)
                {
                    if (!m_SR50Scanner.Stop(out ExtendedErrorMessage error))
                    {
                        InformationDialogBox.Show(error.Message, error.Caption, error.Category);
                    }
                }
            }
        }

        //For scheduler updates to notify UI
        private void TimeUpdate()
        {
            // Called every second by m_TimeUpdater; the label works out the countdown again on
            // each read.
            notifyPropertyChanged("SchedulerButtonLabel");
        }

        /// <summary>
        /// The text rounds progress to a whole number, so 42.6 shows as 43%, while ScanProgress
        /// keeps the exact value for the bar.
        /// </summary>
        private void OnScanProgress(double progress)
        {
            ScannerStatus = string.Format(UIStrings.SCANNING_PROGRESS, Environment.NewLine + progress.ToString("0") + "%");
            ScanProgress = progress;
        }
        
        /// <summary>
        /// Computes a new change map under a fresh name when the provider reports it can.
        /// ComputeChangeMap fills the list with alignment matrices, and the first one becomes
        /// alignmentMatrix. Cancellation, an empty list or CanProcess being false each leave
        /// identity and show the cancelled status.
        /// </summary>
        private void ProcessChangeDetection(CancellationToken cancellationToken, out RealMatrix alignmentMatrix)
        {
            DebugAndLog(string.Format("Running change detection."), ApplicationLogType.Info);
            alignmentMatrix = RealMatrix.CreateIdentity(4);

            string change = m_ShotcreteDataProvider.GetValidChangeMapName();
            if (m_ShotcreteDataProvider.CanProcess)
            {
                List<RealMatrix> transformationMatrixList = new List<RealMatrix>();

                m_ShotcreteDataProvider.ComputeChangeMap(change, cancellationToken, transformationMatrixList);

                if (cancellationToken.IsCancellationRequested)
                {
                    ScannerStatus = UIStrings.PROCESSING_CANCELLED;
                    DebugAndLog($"Processing cancelled.", ApplicationLogType.Info);
                }
                //If it doesn't have at least one align matrix then there was a problem during processing
                else if (transformationMatrixList.Count() < 1)
                {
                    ScannerStatus = UIStrings.PROCESSING_CANCELLED;
                    DebugAndLog($"Processing failed.", ApplicationLogType.Info);
                }
                else
                {
                    alignmentMatrix = transformationMatrixList.First();
                    ScannerStatus = UIStrings.PROCESSING_COMPLETE;
                    DebugAndLog($"Processing complete.", ApplicationLogType.Info);
                }

            }
            else
            {
                ScannerStatus = UIStrings.PROCESSING_CANCELLED;
                DebugAndLog($"Processing could not take place.", ApplicationLogType.Info);
            }

            notifyPropertyChanged("DataProvider");
        }

        /// <summary>
        /// Needs selected change data and a yes from the user. The report's colour map is limited
        /// to Gradient or the thickness map, falling back to Gradient, and copies the project map's
        /// properties. Any previous generator is unhooked and disposed first, and the new one
        /// reports progress and completion through events.
        /// </summary>
        private void GenerateAutomaticReport()
        {
            if (this.DataProvider.SelectedChangeData == null)
            {
                InformationDialogBox.Show(ErrorStrings.CANNOT_GENERATE_REPORT, UIStrings.WARNING_EXCLAIMATION, MessageType.Warning);
                return;
            }

            //Check that the user wants to generate a report
            if (!YesNoConfirmationDialogBox.Show(MessageStrings.GENERATE_REPORT_QUESTION, UIStrings.AUTOMATIC_REPORTING))
            {
                return;
            }

            var defaultColourMapType = ShotcreteAcquisitonSettings.Current.ReportColourMapType;
            if (defaultColourMapType != ColourMapTypes.Gradient && defaultColourMapType != ColourMapTypes.ShotcreteThicknessColourMap)
                defaultColourMapType = ColourMapTypes.Gradient;

            DebugAndLog("Setup report generation properties.", ApplicationLogType.Info);
            
            DisposeReportGenerator();
            m_ReportGenerator = new ShotcreteReportGenerator(this.DataProvider, OnErrorTriggered)
            {
                ReportType = m_ShotcreteProject.Settings.Scanner.ReportType,
                DownsampleOption = DownSamplingOptions.Yes,
                IsSaveReportPathAutomatic = true,
                CurrentColourMap = ColourMapFactory.CreateColourMapWithExistingProperties(defaultColourMapType, m_ShotcreteProject.Settings.Project.GetColourMap()),
                IsCalculateVolume = ShotcreteAcquisitonSettings.Current.IsVolumeCalculationEnabled,
                IncludeAlignPage = m_ShotcreteProject.Settings.Project.IsGeoreferencedProject ||
                                   m_ShotcreteProject.Settings.Project.GeoreferencingOverridden,
                MineSite = m_ShotcreteProject.Settings.Scanner.SiteName,
                Location = m_ShotcreteProject.Settings.Scanner.Location
            };

            m_ReportGenerator.GenerationStatusChanged += OnGenerationStatusChanged;
            m_ReportGenerator.ReportCompleted += OnReportCompleted;
            m_ReportGenerator.GenerateReport();
        }

        private void DisposeReportGenerator()
        {
            if (m_ReportGenerator != null)
            {
                m_ReportGenerator.GenerationStatusChanged -= OnGenerationStatusChanged;
                m_ReportGenerator.ReportCompleted -= OnReportCompleted;
                m_ReportGenerator.Dispose();
                m_ReportGenerator = null;
            }
        }

        /// <summary>
        /// Counts completed reports. ReportsGenerated can be read publicly but set only from within
        /// the assembly.
        /// </summary>
        void OnReportCompleted(object sender, string message)
        {
            InformationDialogBox.Show(message, UIStrings.REPORT, MessageType.Info);
            ReportsGenerated++;
        }

        /// <summary>
        /// Copies the generator's status text and working flag into the bound properties; setting
        /// IsGeneratingReport locks or unlocks the camera and the main window buttons.
        /// </summary>
        void OnGenerationStatusChanged(object sender, EventArgs e)
        {
            this.LoadingText = m_ReportGenerator?.ReportGeneratorStatus;
            this.IsGeneratingReport = m_ReportGenerator.IsWorking;
        }

        /// <summary>
        /// Attached only while the VMT waiting dialog is open in VMTAlignScanChecks, so a newly
        /// arrived transfer file dismisses that dialog.
        /// </summary>
        private void CloseVMTInformationDialogBox(object sender, EventArgs e)
        {
            InformationDialogBox.Close();
        }

        /// <summary>
        /// Method to call from code after changes are made to the backend project. This will
        /// refresh the data context of the UI elements
        /// </summary>
        private void UpdateInterface()
        {
            // GradientModeEnabled is included because SetColourMapMode and EditSettings can change
            // the colour map type.
            notifyPropertyChanged("SchedulerButtonLabel");
            notifyPropertyChanged("DataProvider");
            notifyPropertyChanged("CMapDataViewerContext");
            notifyPropertyChanged("CanScan");
            notifyPropertyChanged("SchedulerButtonVisible");
            notifyPropertyChanged("SchedulerToggleEnabled");
            notifyPropertyChanged("CanEditSettings");
            notifyPropertyChanged("GradientModeEnabled");
        }

        /// <summary>
        /// Reads both values from the SR50 manager rather than from the event argument. The level
        /// is stored before the state is assigned, so the notifications report the new level.
        /// </summary>
        void OnSR50ReaderTransparencyChanged(object sender, TransparencyStates e)
        {
            this.m_TransparencyLevel = m_SR50Scanner.TransparencyLevel;
            this.TransparencyState = m_SR50Scanner.TransparencyState;

            notifyPropertyChanged("TransparencyLevel");
            notifyPropertyChanged("TransparencyForeground");
            notifyPropertyChanged("TransparencyBackground");
        }

        /// <summary>
        /// Maps each scanner state to a localised status line; Rest and any unlisted state clear
        /// the line.
        /// </summary>
        private void OnScannerStatusChanged(object sender, ScannerStatusEnum scannerStatus)
        {
            switch (scannerStatus)
            {
                case ScannerStatusEnum.Connecting:
                    ScannerStatus = UIStrings.CONNECTING_ELLIPSES;
                    break;

                case ScannerStatusEnum.Rest:
                    ScannerStatus = string.Empty;
                    break;

                case ScannerStatusEnum.Parking:
                    ScannerStatus = UIStrings.PARKING_SCANNER;
                    break;

                case ScannerStatusEnum.PreparingToScan:
                    ScannerStatus = UIStrings.SCANNING_ELLIPSES;
                    break;

                case ScannerStatusEnum.Scanning:
                    ScannerStatus = UIStrings.SCANNING;
                    break;

                case ScannerStatusEnum.ScanComplete:
                    ScannerStatus = UIStrings.SCAN_COMPLETE;
                    break;

                case ScannerStatusEnum.ScanFailed:
                    ScannerStatus = UIStrings.SCAN_FAILED;
                    break;

                case ScannerStatusEnum.ScanCancelled:
                    ScannerStatus = UIStrings.SCAN_CANCELLED;
                    break;

                case ScannerStatusEnum.Stopping:
                    ScannerStatus = UIStrings.SCAN_STOPPING;
                    break;

                case ScannerStatusEnum.Stopped:
                    ScannerStatus = UIStrings.SCAN_STOPPED;
                    break;

                case ScannerStatusEnum.StopFailed:
                    ScannerStatus = UIStrings.SCAN_COULD_NOT_BE_STOPPED;
                    break;

                default:
                    ScannerStatus = string.Empty;
                    break;
            }
        }

        private void DebugAndLog(string message, ApplicationLogType type)
        {
            Logger.Log(message, s_LogSource, type);
        }

        private void DebugAndLogException(string message, ApplicationLogType type, Exception ex)
        {
            Logger.Log(message, s_LogSource, type, ex);
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// disposedValue makes repeated calls harmless. Event handlers are detached before each
        /// source is disposed, so no callback reaches a half-disposed view model. The project
        /// passed to the constructor is disposed here too. Notifications for Viewer and the data
        /// contexts tell bindings those objects are gone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (VMTAlertDataContext != null)
                    {
                        ((VMTAlertViewModel)VMTAlertDataContext).Dispose();
                        VMTAlertDataContext = null;
                    }

                    // Remove scanner control Listener
                    if (m_VMTFolderListener != null)
                    {
                        m_VMTFolderListener.OnNewVMTTransferFileFound -= CloseVMTInformationDialogBox;
                        m_VMTFolderListener.Stop();
                        m_VMTFolderListener.Dispose();
                        m_VMTFolderListener = null;
                    }

                    if (m_LivoxScanner != null)
                    {
                        m_LivoxScanner.OnConnectionStatusChanged -= OnAlignScannerConnectionStatusChange;
                        m_LivoxScanner.OnDirtyStatusChanged -= OnAlignScannerDirtinessChange;
                        m_LivoxScanner.Dispose();
                        m_LivoxScanner = null;
                    }

                    m_Scheduler?.Stop();
                    m_TimeUpdater?.Stop();

                    if (m_SR50Scanner != null)
                    {
                        m_SR50Scanner.OnStatusChanged -= OnScannerStatusChanged;
                        m_SR50Scanner.OnTransparencyStateChanged -= OnSR50ReaderTransparencyChanged;

                        m_SR50Scanner.Dispose();
                        m_SR50Scanner = null;
                    }

                    ((SelectedDataInfoViewModel)SelectedDataInfoDataContext)?.Dispose();
                    SelectedDataInfoDataContext = null;
                    notifyPropertyChanged(nameof(SelectedDataInfoDataContext));

                    Viewer?.Dispose();
                    Viewer = null;
                    notifyPropertyChanged(nameof(Viewer));

                    View?.Dispose();
                    View = null;

                    CMapDataViewerContext?.Dispose();
                    CMapDataViewerContext = null;
                    notifyPropertyChanged("CMapDataViewerContext");

                    if (m_ShotcreteDataProvider != null)
                    {
                        m_ShotcreteDataProvider.LoadingChanged -= OnLoadingChanged;
                        m_ShotcreteDataProvider.Dispose();
                        m_ShotcreteDataProvider = null;
                    }

                    m_ShotcreteProject?.Dispose();
                    m_ShotcreteProject = null;
                    DisposeReportGenerator();
                    this.m_Scheduler?.Stop();
                    this.m_TimeUpdater?.Stop();

                    m_SetMainWindowButtonStates = null;
                    m_GoHome = null;
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Runs the full disposal, then GC.SuppressFinalize keeps any finalizer from running for
        /// this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
