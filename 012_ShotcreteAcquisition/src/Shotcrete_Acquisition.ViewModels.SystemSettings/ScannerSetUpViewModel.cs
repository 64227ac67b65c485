/*
 * Backs the scanner set-up screen by exposing the fields of a ShotcreteProjectSettings object as
 * bindable properties. Each editable property keeps its own backing field, writes the new value
 * into the settings object and raises a change notification. The constructor loads every value by
 * assigning it through these same setters, so their side effects also run during construction.
 * Those side effects include writing values back, recomputing the scheduler fields and choosing
 * the processing method. Panel visibility comes from the global acquisition settings. Validation
 * asks the scanner settings for each rule, gathers localised messages into one string, and logs a
 * matching English summary.
 */
using Shotcrete;
using Shotcrete.DatabaseObjects;
using Shotcrete_Acquisition.Localisation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using UserInterfaceLibrary.ColourMaps;
using UserInterfaceLibrary.ColourMaps.Controls;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.WindowServices;
using Utilities.Enumerations;
using UtilitiesLib;
using UtilitiesLib.Extensions;
using UtilitiesLib.Logs;
using UtilitiesLib.UserManagement;

namespace Shotcrete_Acquisition.ViewModels.SystemSettings
{
    /// <summary>
    /// Holds the settings object passed to the constructor and edits it directly rather than
    /// keeping a separate draft, so a value typed into the screen reaches the settings as soon as
    /// its setter runs.
    /// </summary>
    public class ScannerSetUpViewModel : ViewModel
    {
        /// <summary>
        /// Source tag shared by every Logger call and every LoggableProperty attribute in this
        /// class.
        /// </summary>
        private const string s_LogSource = "ScannerSetupVM";

        private string m_ProjectFolder;

        private double m_VerticalStartAngle;

        private double m_VerticalStopAngle;

        private double m_HorizontalStartAngle;

        private double m_HorizontalStopAngle;

        /// <summary>
        /// Key is the numeric resolution written to the scanner settings; Value is the display
        /// text, which is also what gets logged.
        /// </summary>
        private KeyValuePair<double, string> m_SelectedScanResolution;

        private bool m_SchedulerEnabled;

        /// <summary>
        /// The interval hours and minutes fields are combined into one total in minutes, and each
        /// setter reads the other field to do so.
        /// </summary>
        private int m_SchedulerIntervalHours;

        private int m_SchedulerIntervalMinutes;

        /// <summary>
        /// The start time hours and minutes are combined into a time of day on DateTime.MinValue,
        /// and each setter reads the other field.
        /// </summary>
        private int m_SchedulerStartTimeHours;

        private int m_SchedulerStartTimeMinutes;

        private double m_ScannerMinRange;

        private double m_ScannerMaxRange;

        private DataModel.Settings.ScannerProcessingMethod m_SelectedScanToScanMethod;

        private Shotcrete.Settings.ReportTypes m_ReportType;

        /// <summary>
        /// Holds one of the AutoProcessingMethods strings (YES or NO); its setter uses it to choose
        /// the scan-to-scan method.
        /// </summary>
        private string m_AutoProcessingMethod;

        private bool m_ShowFolderSelector;

        private bool m_ShowSchedulerSettings;

        private bool m_ShowAlignmentSettings;

        private bool m_ShowReportingSettings;

        /// <summary>
        /// True when the constructor was called with newProject false; it hides the target control
        /// file selector and skips that file's validation.
        /// </summary>
        bool m_IsProjectDefaultsScreen;

        private SelectConfigurableColourMapViewModel m_ColourMapVM;

        private Shotcrete.Settings.ShotcreteProjectSettings m_ProjectSettings;

        /// <summary>
        /// Pairs each report type enum value with its translated description. This is a deferred
        /// Select query, so every First call below runs it again and translates the descriptions
        /// again.
        /// </summary>
        private IEnumerable<EnumerationWithDescription> m_ReportTypeOptions;

        /// <summary>
        /// Enum-to-description pairs for scan environment types, also a deferred query that is
        /// rerun on each lookup.
        /// </summary>
        private IEnumerable<EnumerationWithDescription> m_ScanEnvironments;

        /// <summary>
        /// Raised from the SiteName setter with a null sender and null arguments. No handler can be
        /// attached yet when the constructor sets SiteName, so only later edits reach subscribers.
        /// </summary>
        public event EventHandler SiteNameUpdated;

        [LoggableProperty(s_LogSource)]
        public bool ShowFolderSelector
        {
            get => m_ShowFolderSelector;
            set
            {
                m_ShowFolderSelector = value;
                notifyPropertyChanged(nameof(ShowFolderSelector));
            }
        }

        [LoggableProperty(s_LogSource)]
        public bool ShowSchedulerSettings
        {
            get => m_ShowSchedulerSettings;
            set
            {
                m_ShowSchedulerSettings = value;
                notifyPropertyChanged(nameof(ShowSchedulerSettings));
            }
        }

        [LoggableProperty(s_LogSource)]
        public bool ShowAlignmentSettings
        {
            get => m_ShowAlignmentSettings;
            set
            {
                m_ShowAlignmentSettings = value;
                notifyPropertyChanged(nameof(ShowAlignmentSettings));
                // ShowScanEnvironmentSettings is derived from this flag, so bindings must be told
                // that it changed as well.
                notifyPropertyChanged(nameof(ShowScanEnvironmentSettings));
            }
        }

        /// <summary>
        /// Also depends on the project's ICPAlignmentType, which this class does not watch;
        /// RefreshScanEnvironmentVisibilitySetting must be called when that type changes elsewhere.
        /// </summary>
        public bool ShowScanEnvironmentSettings => ShowAlignmentSettings && m_ProjectSettings.Project.ICPAlignmentType == Shotcrete.Settings.ICPAlignmentTypeOptions.Optimised;

        [LoggableProperty(s_LogSource)]
        public bool ShowReportingSettings
        {
            get => m_ShowReportingSettings;
            set
            {
                m_ShowReportingSettings = value;
                notifyPropertyChanged(nameof(ShowReportingSettings));
            }
        }

        /// <summary>
        /// Derived value with no notification of its own, so a binding sees whatever
        /// GeoreferencingEnabled and the screen mode hold when it reads it.
        /// </summary>
        [LoggableProperty(s_LogSource)]
        public bool ShowTargetControlFileSelector => !m_IsProjectDefaultsScreen && GeoreferencingEnabled;

        [LoggableProperty(s_LogSource)]
        public string ProjectFolder
        {
            get => m_ProjectFolder;
            set
            {
                m_ProjectFolder = value;
                // The getter returns the backing field, not the settings value, so the two stay
                // equal only while every write goes through this setter. The same pattern holds
                // for the range and angle properties below.
                m_ProjectSettings.Project.ProjectFolder = value;
                notifyPropertyChanged(nameof(ProjectFolder));
            }
        }

        [LoggableProperty(s_LogSource)]
        public double ScannerMinRange
        {
            get => m_ScannerMinRange;
            set
            {
                m_ScannerMinRange = value;
                m_ProjectSettings.Scanner.MinRange = value;
                notifyPropertyChanged(nameof(ScannerMinRange));
            }
        }

        [LoggableProperty(s_LogSource)]
        public double ScannerMaxRange
        {
            get => m_ScannerMaxRange;
            set
            {
                m_ScannerMaxRange = value;
                m_ProjectSettings.Scanner.MaxRange = value;
                notifyPropertyChanged(nameof(ScannerMaxRange));
            }
        }

        [LoggableProperty(s_LogSource)]
        public double VerticalStartAngle
        {
            get => m_VerticalStartAngle;
            set
            {
                m_VerticalStartAngle = value;
                m_ProjectSettings.Scanner.VerticalStartAngle = value;
                notifyPropertyChanged(nameof(VerticalStartAngle));
            }
        }

        [LoggableProperty(s_LogSource)]
        public double VerticalStopAngle
        {
            get => m_VerticalStopAngle;
            set
            {
                m_VerticalStopAngle = value;
                m_ProjectSettings.Scanner.VerticalStopAngle = value;
                notifyPropertyChanged(nameof(VerticalStopAngle));
            }
        }

        [LoggableProperty(s_LogSource)]
        public double HorizontalStartAngle
        {
            get => m_HorizontalStartAngle;
            set
            {
                m_HorizontalStartAngle = value;
                m_ProjectSettings.Scanner.HorizontalStartAngle = value;
                notifyPropertyChanged(nameof(HorizontalStartAngle));
            }
        }

        [LoggableProperty(s_LogSource)]
        public double HorizontalStopAngle
        {
            get => m_HorizontalStopAngle;
            set
            {
                m_HorizontalStopAngle = value;
                m_ProjectSettings.Scanner.HorizontalStopAngle = value;
                notifyPropertyChanged(nameof(HorizontalStopAngle));
            }
        }

        [LoggableProperty(s_LogSource)]
        public bool SchedulerEnabled
        {
            get => m_SchedulerEnabled;
            set
            {
                m_SchedulerEnabled = value;

                // We clear scheduled scan settings if scheduler wasn't enabled
                if (!value)
                {
                    SchedulerIntervalHours = 0;
                    SchedulerIntervalMinutes = 0;
                }

                notifyPropertyChanged(nameof(SchedulerEnabled));
            }
        }

        [LoggableProperty(s_LogSource)]
        public int SchedulerIntervalHours
        {
            get => m_SchedulerIntervalHours;
            set
            {
                m_SchedulerIntervalHours = value;

                // For example, with minutes already 30, setting hours to 1 stores TimeSpan(1, 30,
                // 0).TotalMinutes = 90.
                m_ProjectSettings.Scanner.SchedulerInterval = (int)(new TimeSpan(value, m_SchedulerIntervalMinutes, 0).TotalMinutes);

                notifyPropertyChanged(nameof(SchedulerIntervalHours));
            }
        }

        [LoggableProperty(s_LogSource)]
        public int SchedulerIntervalMinutes
        {
            get => m_SchedulerIntervalMinutes;
            set
            {
                m_SchedulerIntervalMinutes = value;

                // Uses the hours field as it stands, so after only one part has been set the
                // stored total can be an intermediate value.
                m_ProjectSettings.Scanner.SchedulerInterval = (int)(new TimeSpan(m_SchedulerIntervalHours, value, 0).TotalMinutes);

                notifyPropertyChanged(nameof(SchedulerIntervalMinutes));
            }
        }

        [LoggableProperty(s_LogSource)]
        public int SchedulerStartTimeHours
        {
            get => m_SchedulerStartTimeHours;
            set
            {
                m_SchedulerStartTimeHours = value;

                // Only the time of day matters here: hours 6 and minutes 15 give DateTime.MinValue
                // at 06:15, and the constructor later reads back Hour 6 and Minute 15.
                m_ProjectSettings.Scanner.SchedulerStartTime = DateTime.MinValue + new TimeSpan(value, m_SchedulerStartTimeMinutes, 0);

                notifyPropertyChanged(nameof(SchedulerStartTimeHours));
            }
        }

        [LoggableProperty(s_LogSource)]
        public int SchedulerStartTimeMinutes
        {
            get => m_SchedulerStartTimeMinutes;
            set
            {
                m_SchedulerStartTimeMinutes = value;

                m_ProjectSettings.Scanner.SchedulerStartTime = DateTime.MinValue + new TimeSpan(m_SchedulerStartTimeHours, value, 0);

                notifyPropertyChanged(nameof(SchedulerStartTimeMinutes));
            }
        }

        [LoggableProperty(s_LogSource)]
        public DataModel.Settings.ScannerProcessingMethod SelectedScanToScanMethod
        {
            get => m_SelectedScanToScanMethod;
            set
            {
                m_SelectedScanToScanMethod = value;

                // Reads the property that was just assigned, so the same value is written to the
                // scanner settings.
                m_ProjectSettings.Scanner.ScanToScanMethod = SelectedScanToScanMethod;

                notifyPropertyChanged(nameof(SelectedScanToScanMethod));
            }
        }

        public ObservableCollection<string> ReportTypeOptions { get; private set; }

        /// <summary>
        /// Builds a new collection on every read from the colour map's ranges that are enabled, and
        /// raises no change notification of its own.
        /// </summary>
        public ObservableCollection<ColourMapRange> TargetThicknessOptions => SelectColourMapVM.ColourRange.Where(x => x.Enabled).ToObservableCollection();

        [LoggableProperty(s_LogSource)]
        public string SelectedReportType
        {
            // The getter finds the description whose enum value matches the stored report type.
            // The setter maps a description back to its enum value, and First throws if nothing
            // matches.
            get => m_ReportTypeOptions.First(x => x.EnumerationEquals(m_ProjectSettings.Scanner.ReportType)).Description;
            set
            {
                var reportType = (Shotcrete.Settings.ReportTypes)m_ReportTypeOptions.First(x => x.DescriptionEquals(value)).Enumeration;

                m_ProjectSettings.Scanner.ReportType = reportType;

                notifyPropertyChanged(nameof(SelectedReportType));
            }
        }

        #region Scan Resolution Things

        /// <summary>
        /// Filled once in the constructor from the scanner settings' ValidResolutions.
        /// </summary>
        public ObservableCollection<KeyValuePair<double, string>> ScanResolutions { get; set; }

        public SelectConfigurableColourMapViewModel SelectColourMapVM => m_ColourMapVM;

        public KeyValuePair<double, string> SelectedScanResolution
        {
            get => m_SelectedScanResolution;
            set
            {
                // This property has no LoggableProperty attribute, so it logs itself, recording
                // the display text rather than the numeric key.
                Logger.Log($"SelectedScanResolution set to {value.Value}", s_LogSource);

                m_SelectedScanResolution = value;
                
                // If the constructor finds no matching resolution, value is the default pair with
                // Key 0, and 0 is written to Resolution.
                m_ProjectSettings.Scanner.Resolution = value.Key;

                notifyPropertyChanged(nameof(SelectedScanResolution));
            }
        }

        #endregion

        [LoggableProperty(s_LogSource)]
        public string AutoProcessingMethod
        {
            get => m_AutoProcessingMethod;
            set
            {
                m_AutoProcessingMethod = value;

                // The comparison ignores case. Only NO selects Live; YES or any other text selects
                // Background. A null value would throw when ToLower is called.
                if (!value.ToLower().Equals(UIStrings.NO.ToLower())) SelectedScanToScanMethod = DataModel.Settings.ScannerProcessingMethod.Background;
                else SelectedScanToScanMethod = DataModel.Settings.ScannerProcessingMethod.Live;

                notifyPropertyChanged(nameof(AutoProcessingMethod));
            }
        }

        public ObservableCollection<string> AutoProcessingMethods { get; private set; }

        public ObservableCollection<string> ScanEnvironments { get; private set; }

        [LoggableProperty(s_LogSource)]
        public string SelectedScanEnvironmentType
        {
            // Same lookup as SelectedReportType, applied to the project's ScanEnvironmentType; a
            // description with no matching entry makes First throw.
            get => m_ScanEnvironments.First(x => x.EnumerationEquals(m_ProjectSettings.Project.ScanEnvironmentType)).Description;
            set
            {
                var envType = (Shotcrete.Settings.ScanEnvironmentTypes)m_ScanEnvironments.First(x => x.DescriptionEquals(value)).Enumeration;

                m_ProjectSettings.Project.ScanEnvironmentType = envType;

                notifyPropertyChanged(nameof(SelectedScanEnvironmentType));
            }
        }

        /// <summary>
        /// Checked against the current user's rights each time a binding reads it.
        /// </summary>
        public bool ProjectSettingsEnabled => UserManager.CheckCurrentRights(UserRights.AdvancedSettings);

        /// <summary>
        /// A new command is built on every read, and it opens the directory dialog.
        /// </summary>
        public ICommand BrowseForDir => new GenericCommand(() => SelectProjectPath());

        /// <summary>
        /// newProject decides whether this is a project being created (true) or the project
        /// defaults screen (false). base(true) is passed straight to ViewModel.
        /// </summary>
        public ScannerSetUpViewModel(Shotcrete.Settings.ShotcreteProjectSettings settings, SelectConfigurableColourMapViewModel selectColourMapVM, bool newProject = true):base(true)
        {
            Logger.Log("Initialising ScannerSetupVM.", s_LogSource);

            m_IsProjectDefaultsScreen = !newProject;

            m_ColourMapVM = selectColourMapVM;

            m_ProjectSettings = settings;

            // The option list itself stays a deferred query. ReportTypeOptions is turned into a
            // collection once, so its display strings are fixed from this point on.
            m_ReportTypeOptions = ((Shotcrete.Settings.ReportTypes[])Enum.GetValues(typeof(Shotcrete.Settings.ReportTypes))).Select(o => new EnumerationWithDescription(o, ((Enum)o).TranslatedDescription()));
            ReportTypeOptions = m_ReportTypeOptions.Select(x => x.Description).ToObservableCollection();

            ScanResolutions = m_ProjectSettings.Scanner.ValidResolutions.ToObservableCollection();

            // The order matters: the constructor maps Background to the first entry and every
            // other method to the last.
            AutoProcessingMethods = new ObservableCollection<string>() { UIStrings.YES, UIStrings.NO };

            m_ScanEnvironments = ((Shotcrete.Settings.ScanEnvironmentTypes[])Enum.GetValues(typeof(Shotcrete.Settings.ScanEnvironmentTypes))).Select(o => new EnumerationWithDescription(o, ((Enum)o).TranslatedDescription()));
            ScanEnvironments = m_ScanEnvironments.Select(x => x.Description).ToObservableCollection();

            // We have to handle all of the 'get' here:

            ProjectFolder = m_ProjectSettings.Project.ProjectFolder;

            // Assigning through the setters fills the backing fields, writes the same value back
            // to the settings and raises notifications.
            VerticalStartAngle = m_ProjectSettings.Scanner.VerticalStartAngle;

            VerticalStopAngle = m_ProjectSettings.Scanner.VerticalStopAngle;

            HorizontalStartAngle = m_ProjectSettings.Scanner.HorizontalStartAngle;

            HorizontalStopAngle = m_ProjectSettings.Scanner.HorizontalStopAngle;

            // Matched by exact double equality against the stored resolution; see
            // SelectedScanResolution for the no-match case.
            SelectedScanResolution = ScanResolutions.FirstOrDefault(x => x.Key == m_ProjectSettings.Scanner.Resolution);

            // For example, a stored interval of 90 minutes gives Hours 1 and Minutes 30.
            var schedulerInterval = TimeSpan.FromMinutes(m_ProjectSettings.Scanner.SchedulerInterval);

            // The setter recomputes SchedulerInterval while the minutes field is still 0, so it
            // briefly stores 60. The next line restores 90.
            SchedulerIntervalHours = schedulerInterval.Hours;

            SchedulerIntervalMinutes = schedulerInterval.Minutes;

            // The start time is loaded before SchedulerEnabled is set; turning the scheduler off
            // later clears only the interval, not this time.
            var schedulerStartTime = m_ProjectSettings.Scanner.SchedulerStartTime;

            SchedulerStartTimeHours = schedulerStartTime.Hour;

            SchedulerStartTimeMinutes = schedulerStartTime.Minute;

            // If there wasn't an interval, that means we're not scheduling, and we have to clear this setting
            SchedulerEnabled = m_ProjectSettings.Scanner.SchedulerInterval == 0 ? false : true;

            ScannerMinRange = m_ProjectSettings.Scanner.MinRange;

            ScannerMaxRange = m_ProjectSettings.Scanner.MaxRange;

            // Going through the AutoProcessingMethod setter writes the method back. Background
            // maps to YES and stays Background; any other stored method maps to NO and is stored
            // back as Live.
            if (m_ProjectSettings.Scanner.ScanToScanMethod == DataModel.Settings.ScannerProcessingMethod.Background) AutoProcessingMethod = AutoProcessingMethods.FirstOrDefault();
            else AutoProcessingMethod = AutoProcessingMethods.LastOrDefault();

            // The SiteName setter writes the same value back and raises SiteNameUpdated.
            SiteName = m_ProjectSettings.Scanner.SiteName;

            // Global acquisition settings that decide which panels are shown and which target
            // control files are listed.
            var settingsSection = ShotcreteAcquisitonSettings.Current;

            // The folder selector is shown only when storage is manual and a project is being
            // created.
            ShowFolderSelector = settingsSection.DataStorageMethod == Shotcrete.Settings.DataStorageMethods.Manual && newProject;

            ShowSchedulerSettings = settingsSection.UseScheduler;
            ShowAlignmentSettings = settingsSection.PerformChangeDetection;

            // Reporting is shown only when change detection is also on.
            ShowReportingSettings = settingsSection.IsReportingEnabled && settingsSection.PerformChangeDetection;

            // Must be set before the check below. When it is false, TargetControlFiles stays null.
            GeoreferencingEnabled = App.CanUseGeoreferencing;

            if (GeoreferencingEnabled)
            {
                // Wraps each target control file from the settings section in its own view model
                // for the selector list.
                var files = settingsSection.GetAllTargetControlFiles().Select(x => new TargetControlFileViewModel(x));
                TargetControlFiles = files.ToObservableCollection();
            }

            // Called after every scanner value has been loaded and written back, and given the
            // same global settings section.
            m_ProjectSettings.SetVerticalAngleRanges(settingsSection);

            Logger.Log("Finished initialising settings.", s_LogSource);
        }

        public void RevealFolderSelector() => ShowFolderSelector = true;

        public void HideFolderSelector() => ShowFolderSelector = false;

        private void SelectProjectPath()
        {
            var config = WindowsServiceConfigFactory.CreateDirectoryDialogConfig(true);
            // The callback assigns ProjectFolder through its setter, so the chosen path also
            // reaches the project settings.
            var service = WindowsServiceFactory.CreateDirectoryDialogService(config, (pth) => { ProjectFolder = pth; });
            service.ShowDialog();
        }

        /// <summary>
        /// Lets callers refresh the panel after the ICPAlignmentType changes, since that change is
        /// not observed here.
        /// </summary>
        public void RefreshScanEnvironmentVisibilitySetting() => notifyPropertyChanged(nameof(ShowScanEnvironmentSettings));

        public void RevealSchedulerSettings()
        {
            ShowSchedulerSettings = true;
            // Showing the panel also enables the scheduler; hiding it disables the scheduler,
            // which zeroes the interval.
            SchedulerEnabled = true;
        }

        public void HideSchedulerSettings()
        {
            ShowSchedulerSettings = false;
            SchedulerEnabled = false;
        }

        public void RevealAlignmentSettings() => ShowAlignmentSettings = true;

        public void HideAlignmentSettings() => ShowAlignmentSettings = false;

        public void RevealReportingSettings() => ShowReportingSettings = true;

        public void HideReportingSettings() => ShowReportingSettings = false;

        [LoggableProperty(s_LogSource)]
        public string SiteName
        {
            // Unlike the other properties, this one has no backing field and reads the scanner
            // settings directly.
            get => m_ProjectSettings.Scanner.SiteName;
            set
            {
                m_ProjectSettings.Scanner.SiteName = value;
                // The event is raised before the property notification, and handlers get null for
                // both the sender and the arguments.
                SiteNameUpdated?.Invoke(null, null);
                notifyPropertyChanged(nameof(SiteName));
            }
        }

        /// <summary>
        /// Set by the view without a change notification; Validate requires a value when
        /// georeferencing is on for a new project.
        /// </summary>
        [LoggableProperty(s_LogSource)]
        public TargetControlFileViewModel SelectedTargetControlFile { get; set; }

        /// <summary>
        /// Stays null unless georeferencing was enabled when the view model was constructed.
        /// </summary>
        public ObservableCollection<TargetControlFileViewModel> TargetControlFiles { get; set; }

        /// <summary>
        /// A plain auto-property, so setting it after construction raises no notification,
        /// including none for ShowTargetControlFileSelector.
        /// </summary>
        public bool GeoreferencingEnabled { get; set; }

        #region Validation

        public bool IsProjectDefaultsScreen => m_IsProjectDefaultsScreen;

        /// <summary>
        /// Adds to the caller's errorMessage without clearing it first. Every check runs, so one
        /// call can report several problems, each as a localised line with a matching English log
        /// line. The rules themselves come from the scanner settings; the limits read here are used
        /// only in the messages.
        /// </summary>
        public void Validate(ref string errorMessage)
        {
            var logMessage = "";
            Logger.Log("Validating settings.", s_LogSource);

            // Start with the easy ones: vertical angles.
            var verticalAngleRange = m_ProjectSettings.Scanner.MinimumVerticalAngle;
            var maximumVerticalAngle = m_ProjectSettings.Scanner.MaximumVerticalAngle;

            // For example, if both vertical angles are out of range, two lines are appended, one
            // for the start angle and one for the stop angle.
            if (!m_ProjectSettings.Scanner.IsVerticalStartAngleValid())
            {
                errorMessage = errorMessage.AppendNewLine(string.Format(ErrorStrings.VERTICAL_START_ANGLE_INVALID, verticalAngleRange, maximumVerticalAngle));
                logMessage = logMessage.AppendNewLine($"The vertical start angle entered is invalid (must be between {verticalAngleRange} and {maximumVerticalAngle}.");
            }

            if (!m_ProjectSettings.Scanner.IsVerticalStopAngleValid())
            {
                errorMessage = errorMessage.AppendNewLine(string.Format(ErrorStrings.VERTICAL_STOP_ANGLE_INVALID, verticalAngleRange, maximumVerticalAngle));
                logMessage = logMessage.AppendNewLine($"The vertical stop angle entered is invalid (must be between {verticalAngleRange} and {maximumVerticalAngle}.");
            }

            // Now, the horizontal angles
            var horizontalAngleRange = m_ProjectSettings.Scanner.MinimumHorizontalAngle;
            var maximumHorizontalAngle = m_ProjectSettings.Scanner.MaximumHorizontalAngle;

            if (!m_ProjectSettings.Scanner.IsHorizontalStartAngleValid())
            {
                errorMessage = errorMessage.AppendNewLine(string.Format(ErrorStrings.HORIZONTAL_START_ANGLE_INVALID, horizontalAngleRange, maximumHorizontalAngle));
                logMessage = logMessage.AppendNewLine($"The horizontal start angle entered is invalid (must be between {horizontalAngleRange} and {maximumHorizontalAngle}.");
            }

            if (!m_ProjectSettings.Scanner.IsHorizontalStopAngleValid())
            {
                errorMessage = errorMessage.AppendNewLine(string.Format(ErrorStrings.HORIZONTAL_STOP_ANGLE_INVALID, horizontalAngleRange, maximumHorizontalAngle));
                logMessage = logMessage.AppendNewLine($"The horizontal stop angle entered is invalid (must be between {horizontalAngleRange} and {maximumHorizontalAngle}.");
            }

            // This check is separate from the checks on each horizontal angle, so its message can
            // appear alongside theirs.
            if (!m_ProjectSettings.Scanner.IsHorizontalRangeValid())
            {
                errorMessage = errorMessage.AppendNewLine(ErrorStrings.PROJECT_HORIZONTAL_START_HIGHER_THAN_END_ERROR);
                logMessage = logMessage.AppendNewLine($"The horizontal stop value must be greater than the start angle.");
            }

            // Finally, range heights
            var rangeMin = m_ProjectSettings.Scanner.MinimumRangeLimit;
            var rangeMax = m_ProjectSettings.Scanner.MaximumRangeLimit;

            if (!m_ProjectSettings.Scanner.IsMinimumRangeValid())
            {
                errorMessage = errorMessage.AppendNewLine(string.Format(ErrorStrings.MINIMUM_RANGE_INVALID, rangeMin, rangeMax));
                logMessage = logMessage.AppendNewLine($"The minimum range entered is invalid (must be between {rangeMin} and {rangeMax}.");
            }

            if (!m_ProjectSettings.Scanner.IsMaximumRangeValid())
            {
                errorMessage = errorMessage.AppendNewLine(string.Format(ErrorStrings.MAXIMUM_RANGE_INVALID, rangeMin, rangeMax));
                logMessage = logMessage.AppendNewLine($"The maximum range entered is invalid (must be between {rangeMin} and {rangeMax}.");
            }

            // Checks the order of the two range values; their individual limits were checked
            // above.
            if (!m_ProjectSettings.Scanner.IsRangeRangeValid())
            {
                errorMessage = errorMessage.AppendNewLine(ErrorStrings.MINIMUM_RANGE_HIGHER_THAN_MAXIMUM_RANGE);
                logMessage = logMessage.AppendNewLine("The minimum range entered is higher than the maximum range.");
            }

            //Validate the target control point file if georeferencing is enabled and this is not the project defaults screen
            if (GeoreferencingEnabled && !m_IsProjectDefaultsScreen)
            {
                if (SelectedTargetControlFile == null)
                {
                    errorMessage = errorMessage.AppendNewLine(ErrorStrings.A_TARGET_CONTROL_FILE_MUST_BE_SELECTED);
                    logMessage = logMessage.AppendNewLine("A target control file must be selected.");
                }
                else
                {
                    // The file name is resolved against the shared target control file folder.
                    var path = Path.Combine(ShotcreteAcquisitonSettings.TargetControlFileFolder, SelectedTargetControlFile.FileName);
                    if (!PointsLib.FileTypes.PointFileReader.TryReadCSV(path, out IReadOnlyList<Shotcrete.DTO.NamedPoint> points, out string errorMsg, true))
                    {
                        // The reader's own error text goes to both the user message and the log
                        // unchanged.
                        errorMessage = errorMessage.AppendNewLine(errorMsg);
                        logMessage = logMessage.AppendNewLine(errorMsg);
                    }
                    // A point whose name is blank or only whitespace adds one message for the
                    // whole file.
                    if (points.Any(x => String.IsNullOrWhiteSpace(x.Name)))
                    {
                        errorMessage = errorMessage.AppendNewLine(ErrorStrings.NAME_IS_MISSING_FOR_ONE_OR_MORE_POINTS_IN_THE_TARGET_CONTROL_FILE);
                        logMessage = logMessage.AppendNewLine("Name is missing for one or more points.");
                    }
                }
            }

            // Logged at Error level if any check failed, otherwise at Status level.
            Logger.Log("Finished validating settings." + (String.IsNullOrEmpty(logMessage) ? "" : " Error: " + logMessage), s_LogSource, string.IsNullOrEmpty(logMessage) ? ApplicationLogType.Status : ApplicationLogType.Error);
        }

        /// <summary>
        /// Starts from an empty message. It returns true only if no check added text; otherwise it
        /// shows every collected error in one dialog and returns false.
        /// </summary>
        public bool Validate()
        {
            var errorMessage = "";

            Validate(ref errorMessage);

            if (errorMessage != "")
            {
                InformationDialogBox.Show(errorMessage, UIStrings.PROJECT_SETTINGS_VALIDATION, MessageType.Error);
                return false;
            }
            else
            {
                return true;
            }
        }

        #endregion
    }
}
