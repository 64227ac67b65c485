using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using Shotcrete;
using Shotcrete_Acquisition.Localisation;
using UserInterfaceLibrary.MVVMComponents;
using UtilitiesLib.Extensions;
using UtilitiesLib.Logs;
using PointsLib.ColourMaps;
using Shotcrete.Settings;
using UserInterfaceLibrary.WindowServices;
using Utilities.Enumerations;
using UtilitiesLib.UserManagement;
using UtilitiesLib;
using MotorControl;

namespace Shotcrete_Acquisition.ViewModels.SystemSettings
{
    /// <summary>
    /// The view model for the shotcrete aquisition's current project advanced settings.
    /// </summary>
    public class AdvancedSettingsViewModel : ViewModel
    {
        #region Fields

        /// <summary>
        /// The file dialog filter for all files.
        /// </summary>
        private readonly string s_AllFilesFilter = string.Format("{0} (*.*)|*.*", UIStrings.ALL_FILES);

        /// <summary>
        /// The source who created the log.
        /// </summary>
        private const string s_LogSource = "AdvancedSettingsVM";

        /// <summary>
        /// The folder for reporting logos.
        /// </summary>
        private const string s_ReportLogoFolder = "ReportLogo";

        /// <summary>
        /// The logo folder.
        /// </summary>
        private readonly string s_LogoFolder = Path.Combine(Shotcrete.ShotcreteProject.ProgramDataFolder, s_ReportLogoFolder);

        /// <summary>
        /// The screen transparency error.
        /// </summary>
        private const string s_ScreenTransparencyError = "Screen transparency values must be in range 0-100%.";

        /// <summary>
        /// Advanced settings.
        /// </summary>
        private ShotcreteAcquisitonSettings m_AdvancedSettings;

        /// <summary>
        /// The advanced settings
        /// </summary>
        private ShotcreteAquisitionSettingsViewModel m_AdvancedSettingsViewModel;

        /// <summary>
        /// The default project settings
        /// </summary>
        private ShotcreteProjectSettings m_DefaultProjectSettings;
        
        /// <summary>
        /// The preview logo bitmap.
        /// </summary>
        private System.Drawing.Bitmap m_LogoPreview;

        /// <summary>
        /// The scanner orientation options.
        /// </summary>
        private IEnumerable<EnumerationWithDescription> m_ScannerOrientationOptions;
        #endregion

        #region Public Properties
        
        /// <summary>
        /// Gets the advanced settings.
        /// </summary>
        /// <value>
        /// The advanced settings.
        /// </value>
        public ShotcreteAquisitionSettingsViewModel AdvancedSettings => m_AdvancedSettingsViewModel;

        /// <summary>
        /// The method to call once the scheduler status is changed.
        /// </summary>
        public event EventHandler UseSchedulerStatusChanged;

        /// <summary>
        /// The method to call once the change detection status is changed.
        /// </summary>
        public event EventHandler UseChangeDetectionStatusChanged;

        /// <summary>
        /// The method to call in case the enabled changed event occurs on reporting checkbox for automation.
        /// </summary>
        public event EventHandler ReportingEnabledStatusChanged;

        /// <summary>
        /// The method to call in case the motor type is changed.
        /// </summary>
        public event EventHandler MotorTypeChanged;

        /// <summary>
        /// The method to call in case the scanner orientation is changed.
        /// </summary>
        public event EventHandler ScannerOrientationChanged;

        /// <summary>
        /// The storage method event handler.
        /// </summary>
        public event EventHandler StorageMethodChanged;

        /// <summary>
        /// The ICP type event handler.
        /// </summary>
        public event EventHandler ICPTypeChanged;

        #endregion

        #region Commands

        /// <summary>
        /// Gets the import logo command.
        /// </summary>
        /// <value>
        /// The import logo command.
        /// </value>
        public ICommand ImportLogoCommand { get; private set; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the motor type options.
        /// </summary>
        /// <value>
        /// The motor type options.
        /// </value>
        public ObservableCollection<string> MotorTypeOptions { get; private set; }

        /// <summary>
        /// The data storage options.
        /// </summary>
        public ObservableCollection<string> DataStorageOptions { get; private set; }

        /// <summary>
        /// Gets the scanner orientation options.
        /// </summary>
        /// <value>
        /// The scanner orientation options.
        /// </value>
        public ObservableCollection<string> ScannerOrientationOptions { get; private set; }

        /// <summary>
        /// The point size options.
        /// </summary>
        public ObservableCollection<string> PointSizeOptions { get; private set; }

        /// <summary>
        /// The point size options.
        /// </summary>
        private IEnumerable<EnumerationWithDescription> m_PointSizeOptions;

        /// <summary>
        /// Gets the name of the selected point size.
        /// </summary>
        /// <value>
        /// The name of the selected point size.
        /// </value>
        public string SelectedPointSize
        {
            get
            {
                return m_PointSizeOptions.FirstOrDefault(x => x.EnumerationEquals(m_AdvancedSettings.PointSize)).Description;
            }
            set
            {
                PointSizes desiredOption = (PointSizes)m_PointSizeOptions.FirstOrDefault(x => x.DescriptionEquals(value)).Enumeration;
                m_AdvancedSettings.PointSize = desiredOption;
                notifyPropertyChanged(nameof(SelectedPointSize));
            }
        }

        /// <summary>
        /// The motor type options.
        /// </summary>
        private IEnumerable<EnumerationWithDescription> m_MotorTypeOptions;

        /// <summary>
        /// Gets the name of the selected motor type.
        /// </summary>
        /// <value>
        /// The name of the selected motor type.
        /// </value>
        [LoggableProperty(s_LogSource)]
        public string SelectedMotorType
        {
            get
            {
                return m_MotorTypeOptions.FirstOrDefault(x => x.EnumerationEquals(m_AdvancedSettings.MotorType)).Description;
            }
            set
            {
                MotorTypes desiredOption = (MotorTypes)m_MotorTypeOptions.FirstOrDefault(x => x.DescriptionEquals(value)).Enumeration;
                m_AdvancedSettings.MotorType = desiredOption;

                CheckforParkAndCleanPositionDefaults();

                // Event for motor changed. It rebuilds the combobox for scanner orientation.
                MotorTypeChanged?.Invoke(this, new EventArgs());
                notifyPropertyChanged(nameof(SelectedMotorType));
            }
        }

        /// <summary>
        /// The data storage options.
        /// </summary>
        private IEnumerable<EnumerationWithDescription> m_DataStorageOptions;

        /// <summary>
        /// Gets or sets the selected data storage method.
        /// </summary>
        /// <value>
        /// The selected data storage method.
        /// </value>
        [LoggableProperty(s_LogSource)]
        public string SelectedDataStorageMethod
        {
            get
            {
                return m_DataStorageOptions.FirstOrDefault(x => x.EnumerationEquals(m_AdvancedSettings.DataStorageMethod)).Description;
            }
            set
            {
                DataStorageMethods desiredOption = (DataStorageMethods)m_DataStorageOptions.FirstOrDefault(x => x.DescriptionEquals(value)).Enumeration;
                m_AdvancedSettings.DataStorageMethod = desiredOption;

                // Event for storage method changed.
                StorageMethodChanged?.Invoke(this, new EventArgs());

                notifyPropertyChanged(nameof(SelectedDataStorageMethod));
            }
        }


        /// <summary>
        /// The ICP alignment type options.
        /// </summary>
        private IEnumerable<EnumerationWithDescription> m_ICPAlignmentTypeMethods;


        /// <summary>
        /// Gets or sets the type of the selected alignment method.
        /// </summary>
        /// <value>
        /// The type of the selected alignment method.
        /// </value>
        [LoggableProperty(s_LogSource)]
        public string SelectedICPAlignmentType
        {
            get
            {
                return m_ICPAlignmentTypeMethods.First(x => x.EnumerationEquals(m_DefaultProjectSettings.Project.ICPAlignmentType)).Description;
            }
            set
            {
                ICPAlignmentTypeOptions desiredOption = (ICPAlignmentTypeOptions)m_ICPAlignmentTypeMethods.First(x => x.DescriptionEquals(value)).Enumeration;
                m_DefaultProjectSettings.Project.ICPAlignmentType = desiredOption;
                notifyPropertyChanged(nameof(SelectedICPAlignmentType));
                ICPTypeChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Gets the names of the ICP Alignment types.
        /// </summary>
        /// <value>
        /// The names of the ICP Alignment types.
        /// </value>
        public ObservableCollection<string> ICPAlignmentTypeMethods
        {
            get;
            private set;
        }

        /// <summary>
        /// The type of the colour map: Z or Intensity.
        /// </summary>
        public ObservableCollection<string> ColourMapTypeOptions { get; private set; }

        /// <summary>
        /// Gets the name of the selected scanner orientation.
        /// </summary>
        /// <value>
        /// The name of the selected scanner orientation.
        /// </value>
        public string SelectedScannerOrientation
        {
            get
            {
                return m_ScannerOrientationOptions.FirstOrDefault(x => x.EnumerationEquals(m_AdvancedSettings.ScannerOrientation)).Description;
            }
            set
            {
                ScannerOrientations desiredOption = (ScannerOrientations)m_ScannerOrientationOptions.FirstOrDefault(x => x.DescriptionEquals(value)).Enumeration;
                m_AdvancedSettings.ScannerOrientation = desiredOption;
                CheckforParkAndCleanPositionDefaults();
                notifyPropertyChanged(nameof(SelectedScannerOrientation));
                ScannerOrientationChanged?.Invoke(this, new EventArgs());
            }
        }


        /// <summary>
        /// Gets or sets the selected type of the colour map.
        /// </summary>
        /// <value>
        /// The type of the colour map.
        /// </value>
        [LoggableProperty(s_LogSource)]
        public string SelectedColourMapType
        {
            get
            {
                return m_AdvancedSettings.ReportColourMapType.TranslatedDescription();
            }
            set
            {
                ColourMapTypes desiredOption = ColourMapTypes.Gradient;

                value.EnumValueFromTranslatedDescription(ref desiredOption);
                m_AdvancedSettings.ReportColourMapType = desiredOption;
                notifyPropertyChanged(nameof(SelectedColourMapType));
            }
        }

        /// <summary>
        /// Gets or sets the park position.
        /// </summary>
        /// <value>
        /// The park position.
        /// </value>
        [LoggableProperty(s_LogSource)]
        public double ParkPosition
        {
            get
            {
                return m_AdvancedSettings.ParkPosition;
            }
            set
            {
                m_AdvancedSettings.ParkPosition = value;
                notifyPropertyChanged(nameof(ParkPosition));
            }
        }

        /// <summary>
        /// Gets or sets the cleaning position.
        /// </summary>
        /// <value>
        /// The cleaning position.
        /// </value>
        [LoggableProperty(s_LogSource)]
        public double CleaningPosition
        {
            get
            {
                return m_AdvancedSettings.CleaningPosition;
            }
            set
            {
                m_AdvancedSettings.CleaningPosition = value;
                notifyPropertyChanged(nameof(CleaningPosition));
            }

        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ShotcreteProjectSettings"/> matrix is required.
        /// </summary>
        /// <value>
        ///   <c>True</c> if [matrix required]; otherwise, <c>false</c>.
        /// </value>
        [LoggableProperty(s_LogSource)]
        public bool MatrixRequired
        {
            get { return m_AdvancedSettings.MatrixRequired; }
            set { m_AdvancedSettings.MatrixRequired = value; notifyPropertyChanged(nameof(MatrixRequired)); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedSettingsViewModel" /> class.
        /// </summary>
        /// <param name="advancedSettings">The advanced settings.</param>
        /// <param name="defaultProjectSettings">The default project.</param>
        public AdvancedSettingsViewModel(ShotcreteAcquisitonSettings advancedSettings, ShotcreteProjectSettings defaultProjectSettings)
            : base(validate: true)
        {
            Logger.Log("Initialising " + s_LogSource,
                        s_LogSource,
                        ApplicationLogType.Info);
            m_AdvancedSettings = advancedSettings;
            m_AdvancedSettingsViewModel = new ShotcreteAquisitionSettingsViewModel(m_AdvancedSettings);
            m_DefaultProjectSettings = defaultProjectSettings;

            m_ICPAlignmentTypeMethods = ((ICPAlignmentTypeOptions[])Enum.GetValues(typeof(ICPAlignmentTypeOptions))).Select(o => new EnumerationWithDescription(o, o.TranslatedDescription()));
            ICPAlignmentTypeMethods = m_ICPAlignmentTypeMethods.Select(x => x.Description).ToObservableCollection();

            m_ScannerOrientationOptions = ((ScannerOrientations[])Enum.GetValues(typeof(ScannerOrientations))).Select(o => new EnumerationWithDescription(o, o.TranslatedDescription()));
            ScannerOrientationOptions = m_ScannerOrientationOptions.Select(x => x.Description).ToObservableCollection();

            ColourMapTypeOptions = new ObservableCollection<string>()
            {
                ColourMapTypes.Gradient.TranslatedDescription(),
                ColourMapTypes.ShotcreteThicknessColourMap.TranslatedDescription()
            };

            // Load motor type options.
            m_MotorTypeOptions = ((MotorTypes[])Enum.GetValues(typeof(MotorTypes))).Select(o => new EnumerationWithDescription(o, o.TranslatedDescription()));
            MotorTypeOptions = m_MotorTypeOptions.Select(x => x.Description).ToObservableCollection();

            // Load data storage options
            m_DataStorageOptions = ((DataStorageMethods[])Enum.GetValues(typeof(DataStorageMethods))).Select(o => new EnumerationWithDescription(o, o.TranslatedDescription()));
            DataStorageOptions = m_DataStorageOptions.Select(x => x.Description).ToObservableCollection();

            // Load point size options.
            m_PointSizeOptions = (PointSizes[])Enum.GetValues(typeof(PointSizes)) is var pointSizes ? pointSizes.Select(x => new EnumerationWithDescription(x, x.TranslatedDescription())) : null;
            PointSizeOptions = m_PointSizeOptions.Select(x => x.Description).ToObservableCollection();

            // Setup import logo command.
            ImportLogoCommand = new GenericCommand(() => ImportLogo());

            LoadLogo();
        }

        /// <summary>
        /// Invokes all the events.
        /// </summary>
        public void InvokeEvents()
        {
            UseSchedulerStatusChanged?.Invoke(this, new EventArgs());
            UseChangeDetectionStatusChanged?.Invoke(this, new EventArgs());
            ReportingEnabledStatusChanged?.Invoke(this, new EventArgs());
            MotorTypeChanged?.Invoke(this, new EventArgs());
            ScannerOrientationChanged?.Invoke(this, new EventArgs());
            StorageMethodChanged?.Invoke(this, new EventArgs());
            ICPTypeChanged?.Invoke(this, new EventArgs());
        }

        #endregion
        
        /// <summary>
        /// Gets a value indicating whether the advanced settings are enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if advanced settings are enabled; otherwise, <c>false</c>.
        /// </value>
        public bool AdvancedSettingsEnabled
        {
            get
            {
                return UserManager.CheckCurrentRights(UserRights.AdvancedSettingsRights);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ShotcreteProjectSettings"/> is scheduling for automation.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [automation enabled]; otherwise, <c>false</c>.
        /// </value>
        [LoggableProperty(s_LogSource)]
        public bool UseScheduler
        {
            get { return m_AdvancedSettings.UseScheduler; }
            set { m_AdvancedSettings.UseScheduler = value; notifyPropertyChanged(nameof(UseScheduler)); UseSchedulerStatusChanged?.Invoke(this, new EventArgs()); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ShotcreteProjectSettings"/> is force login.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [force login]; otherwise, <c>false</c>.
        /// </value>
        [LoggableProperty(s_LogSource)]
        public bool ForceLogin
        {
            get { return m_AdvancedSettings.ForceLogin; }
            set { m_AdvancedSettings.ForceLogin = value; notifyPropertyChanged(nameof(ForceLogin)); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ShotcreteProjectSettings"/> is change detection.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [change detection enabled]; otherwise, <c>false</c>.
        /// </value>
        [LoggableProperty(s_LogSource)]
        public bool UseChangeDetection
        {
            get { return m_AdvancedSettings.PerformChangeDetection; }
            set { m_AdvancedSettings.PerformChangeDetection = value; notifyPropertyChanged(nameof(UseChangeDetection)); UseChangeDetectionStatusChanged?.Invoke(this, new EventArgs()); ReportingEnabledStatusChanged?.Invoke(this, new EventArgs()); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ShotcreteProjectSettings"/> is reporting enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [reporting enabled]; otherwise, <c>false</c>.
        /// </value>
        [LoggableProperty(s_LogSource)]
        public bool IsReportingEnabled
        {
            get { return m_AdvancedSettings.IsReportingEnabled; }
            set
            {
                //Reporting has been enabled / disabled.
                m_AdvancedSettings.IsReportingEnabled = value;

                // If reporting is disabled, then disable volume calculation, since it only applies to reporting.
                if (!value)
                {
                    IsVolumeCalculationEnabled = false;
                }

                notifyPropertyChanged(nameof(IsReportingEnabled));
                ReportingEnabledStatusChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ShotcreteProjectSettings"/> generates the volume plot.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [generate volume plots]; otherwise, <c>false</c>.
        /// </value>
        [LoggableProperty(s_LogSource)]
        public bool IsVolumeCalculationEnabled
        {
            get { return m_AdvancedSettings.IsVolumeCalculationEnabled; }
            set
            {
                m_AdvancedSettings.IsVolumeCalculationEnabled = value;
                notifyPropertyChanged(nameof(IsVolumeCalculationEnabled));
            }
        }

        /// <summary>
        /// Checks if the value inserted for the park or cleaning position matches the default park and cleaning position for the current scanner orientation. If it doesn't display a dialog box to set the value to the default value.
        /// </summary>
        [LoggableProperty(s_LogSource)]
        private void CheckforParkAndCleanPositionDefaults()
        {
            if (ParkPosition != m_AdvancedSettings.DefaultParkPosition
                    && YesNoConfirmationDialogBox.Show(ErrorStrings.SYSTEM_SET_DEFAULT_PARK_POSITION, ErrorStrings.SYSTEM_SCANNER_ORIENTATION_CHANGE))
            {
                Logger.Log("Setting park position to default value.", s_LogSource, ApplicationLogType.Info);
                ParkPosition = m_AdvancedSettings.DefaultParkPosition;
            }

            if (CleaningPosition != m_AdvancedSettings.DefaultCleaningPosition
                && YesNoConfirmationDialogBox.Show(ErrorStrings.SYSTEM_SET_DEFAULT_CLEANING_POSITION, ErrorStrings.SYSTEM_SCANNER_ORIENTATION_CHANGE))
            {
                Logger.Log("Setting cleaning position to default value.", s_LogSource, ApplicationLogType.Info);
                CleaningPosition = m_AdvancedSettings.DefaultCleaningPosition;
            }
        }

        /// <summary>
        /// Gets the logo preview image.
        /// </summary>
        /// <value>
        /// The logo preview image.
        /// </value>
        public System.Drawing.Bitmap LogoPreview => m_LogoPreview;

        /// <summary>
        /// Gets the black and white version of the logo image.
        /// </summary>
        /// <value>
        /// The black and white logo image.
        /// </value>
        public System.Drawing.Image GrayscaleLogoPreview
        {
            get
            {
                if (m_LogoPreview != null)
                {
                    return ToolStripRenderer.CreateDisabledImage(m_LogoPreview);
                }
                else
                {
                    return null;
                }
            }
        }

        #region Validation

        /// <summary>
        /// Validates the advanced settings.
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            Logger.Log("Validating AdvancedSettingsVM.", s_LogSource, ApplicationLogType.Info);

            // Defining title and message variables.
            var errorTitle = "";
            var errorMessage = "";

            // Checking scans to show is at least 1.
            if (m_AdvancedSettings.ScansToShow <= 0)
            {
                errorTitle = errorTitle.AppendNewLine(ErrorStrings.SYSTEM_SCANS_TO_SHOW_INVALID);
                errorMessage = errorMessage.AppendNewLine("Number of scans to show must be at least 1.");
            }

            // Checking data storage method is valid.
            if (m_AdvancedSettings.DataStorageMethod == DataStorageMethods.Undefined)
            {
                errorTitle = errorTitle.AppendNewLine(ErrorStrings.SYSTEM_DATA_STORAGE_UNDEFINED);
                errorMessage = errorMessage.AppendNewLine("The data storage method has not been selected.");
            }

            // Checking motor type is valid.
            if (m_AdvancedSettings.MotorType == MotorTypes.Unknown)
            {
                errorTitle = errorTitle.AppendNewLine(ErrorStrings.SYSTEM_MOTOR_TYPE_UNDEFINED);
                errorMessage = errorMessage.AppendNewLine("The motor type has not been selected.");
            }

            // Checking scanner orientation is valid.
            if (m_AdvancedSettings.ScannerOrientation == ScannerOrientations.Unknown)
            {
                errorTitle = errorTitle.AppendNewLine(ErrorStrings.SYSTEM_SCANNER_ORIENTATION_UNDEFINED);
                errorMessage = errorMessage.AppendNewLine("The scanner orientation has not been selected.");
            }

            // Checking screen transparency levels.
            if ((m_AdvancedSettings.AmberTransparencyLevel < 0) ||  (m_AdvancedSettings.AmberTransparencyLevel > 100))
            {
                errorTitle = errorTitle.AppendNewLine(ErrorStrings.SYSTEM_SCREEN_TRANSPARENCY_LEVEL_INVALID);
                errorMessage = errorMessage.AppendNewLine(s_ScreenTransparencyError);
            }
            else if ((m_AdvancedSettings.RedTransparencyLevel < 0) || (m_AdvancedSettings.RedTransparencyLevel > 100))
            {
                errorTitle = errorTitle.AppendNewLine(ErrorStrings.SYSTEM_SCREEN_TRANSPARENCY_LEVEL_INVALID);
                errorMessage = errorMessage.AppendNewLine(s_ScreenTransparencyError);
            }

            if (m_AdvancedSettings.AmberTransparencyLevel < m_AdvancedSettings.RedTransparencyLevel)
            {
                errorTitle = errorTitle.AppendNewLine(ErrorStrings.SYSTEM_SCREEN_TRANSPARENCY_LEVELS_INCOMPATIBLE);
                errorMessage = errorMessage.AppendNewLine("The 'Red Level' for transparency must be less than the 'Amber Level'.");
            }

            m_DefaultProjectSettings.SetVerticalAngleRanges(m_AdvancedSettings);
            var minAngle = m_DefaultProjectSettings.Scanner.MinimumVerticalAngle;
            var maxAngle = m_DefaultProjectSettings.Scanner.MaximumVerticalAngle;

            // Checking park position.
            if (!m_DefaultProjectSettings.Scanner.IsVerticalAngleValid(m_AdvancedSettings.ParkPosition))
            {
                errorTitle = errorTitle.AppendNewLine(string.Format(ErrorStrings.SYSTEM_PARK_POSITION_INVALID, minAngle, maxAngle));
                errorMessage = errorMessage.AppendNewLine($"The park position must be between {minAngle} and {maxAngle}.");
            }

            // Checking clean position.
            if (!m_DefaultProjectSettings.Scanner.IsVerticalAngleValid(m_AdvancedSettings.CleaningPosition))
            {
                errorTitle = errorTitle.AppendNewLine(string.Format(ErrorStrings.SYSTEM_CLEANING_POSITION_INVALID, m_DefaultProjectSettings.Scanner.MinimumVerticalAngle, m_DefaultProjectSettings.Scanner.MaximumVerticalAngle));
                errorMessage = errorMessage.AppendNewLine($"The cleaning position must be between {minAngle} and {maxAngle}.");
            }

            // Checking whether there was any validation error.
            if (errorTitle != "")
            {
                Logger.Log("Validation failed. Error: " + errorMessage, s_LogSource, ApplicationLogType.Error);

                InformationDialogBox.Show(errorTitle, ErrorStrings.PROJECT_ADVANCED_SETTINGS_VALIDATION, MessageType.Error);

                return false;
            }

            Logger.Log("Validation successful.", s_LogSource, ApplicationLogType.Info);
            return true;
        }

        #endregion

        #region Helper Methods
        
        /// <summary>
        /// Loads the logo.
        /// </summary>
        private void LoadLogo()
        {
            //Ensure the logo folder exists.
            Directory.CreateDirectory(s_LogoFolder);

            Logger.Log("Trying to load logo preview.", s_LogSource, ApplicationLogType.Info);
            //Validate: logo exists.
            try
            {
                // Get a handle on the file in the logo folder.
                string[] logoFiles = Directory.GetFiles(s_LogoFolder);

                // Validate: files found.
                if (logoFiles.Count() == 0)
                {
                    // The image is off.
                    return;
                }

                m_LogoPreview = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(new MemoryStream(System.IO.File.ReadAllBytes(logoFiles.First())));

                // Signal the change.
                notifyPropertyChanged(nameof(LogoPreview));
                notifyPropertyChanged(nameof(GrayscaleLogoPreview));
            }
            catch (Exception ex)
            {
                ExceptionLogger.ReportAndLogException(ex, true);
                Logger.Log("Logo preview loading failed because: " + ex.Message, s_LogSource, ApplicationLogType.Info);
                return;
            }

            Logger.Log("Successfully loaded logo preview.", s_LogSource, ApplicationLogType.Info);
        }

        /// <summary>
        /// Prompts the user for a location and imports the specified logo into the program data folder
        /// </summary>
        private void ImportLogo()
        {
            Logger.Log("Importing logo.", s_LogSource, ApplicationLogType.Info);

            // The file name of the logo.
            var newLogoPath = "";

            // Ask the user to select a logo image file.
            var fileOpenWindow = WindowsServiceFactory.CreateFileDialogService(WindowsServiceConfigFactory.CreateFileDialogConfig(true, true, multiSelect: false, filter: s_AllFilesFilter),
                                                                                                    path => newLogoPath = path);
            fileOpenWindow.ShowDialog();

            Logger.Log($"Logo image selected at path: {newLogoPath}.", s_LogSource, ApplicationLogType.Info);

            // Check the selected file name isn't empty.
            if (string.IsNullOrEmpty(newLogoPath))
            {
                Logger.Log(string.Format("No logo path selected. Abandoning logo import."), s_LogSource, ApplicationLogType.Warning);
                return;
            }

            //Ensure the logo folder exists.
            Directory.CreateDirectory(s_LogoFolder);

            //Remove any logos that are stored:
            var logosStored = Directory.GetFiles(s_LogoFolder);

            foreach (var logoPath in logosStored)
            {
                Logger.Log($"Clearing logo folder of file: { logoPath}.", s_LogSource, ApplicationLogType.Info);
                File.Delete(logoPath);
            }

            // Copy the selected file into the logo folder.
            File.Copy(newLogoPath, Path.Combine(s_LogoFolder, Path.GetFileName(newLogoPath)));

            LoadLogo();

            Logger.Log($"Logo imported successfully.", s_LogSource, ApplicationLogType.Info);
        }

        #endregion
    }
}
