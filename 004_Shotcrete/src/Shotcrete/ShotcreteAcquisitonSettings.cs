using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using MotorControl;
using PointsLib.ColourMaps;
using Shotcrete.DatabaseObjects;
using UtilitiesLib.DatabaseManager;
using UtilitiesLib.Extensions;
using UtilitiesLib.Files;
using PointSizes = Shotcrete.Settings.PointSizes;
using ScannerControl;
using UserInterfaceLibrary.ColourMaps;
using Shotcrete.Settings;
using UtilitiesLib;

namespace Shotcrete
{
    public class ShotcreteAcquisitonSettings
    {
        private static class XMLNames
        {
            public const string Version = "Version";
            public const string UseScheduler = "UseScheduler";
            public const string PerformChangeDetection = "PerformChangeDetection";
            public const string ReportingEnabled = "ReportingEnabled";
            public const string VolumeCalculationEnabled = "VolumeCalculationEnabled";
            public const string ScansToShow = "ScansToShow";
            public const string AutoNameProjects = "AutoNameProjects";
            public const string AppendUserNameToProject = "AppendUserNameToProject";
            public const string ProjectSuffix = "ProjectSuffix";
            public const string DataStorageMethod = "DataStorageMethod";
            public const string MotorType = "MotorType";
            public const string RotationDirection = "RotationDirection";
            public const string ScannerOrientation = "ScannerOrientation";
            public const string AmberTransparencyLevel = "AmberTransparencyLevel";
            public const string RedTransparencyLevel = "RedTransparencyLevel";
            public const string ParkPosition = "ParkPosition";
            public const string CleaningPosition = "CleaningPosition";
            public const string ForceLogin = "ForceLogin";
            public const string PointSize = "PointSize";
            public const string ColourMapRangePresets = "ColourMapRangePresets";
            public const string ReportColourMapType = "ReportColourMapType";
            public const string UILanguage = "UILanguage";
            public const string VMTInputFileLocation = "VMTInputFileLocation";
            public const string VMTOutputFileLocation = "VMTOutputFileLocation";
            public const string GeoreferencingEnabled = "GeoreferencingEnabled";
            public const string AlignVMTEnabled = "AlignVMTEnabled";
            public const string ForceVMTEveryScan = "ForceVMTEveryScan";
            public const string MinimumNumberOfTargetDetectionsRequired = "MinimumNumberOfTargetDetectionsRequired";
            public const string TargetDetectionIntensityThreshold = "TargetDetectionIntensityThreshold";
            public const string TargetDetectionIntensityUpperThreshold = "TargetDetectionIntensityUpperThreshold";
            public const string SR50TargetDetectionIntensityThreshold = "SR50TargetDetectionIntensityThreshold";
            public const string SR50TargetDetectionIntensityUpperThreshold = "SR50TargetDetectionIntensityUpperThreshold";
            public const string TestModeEnabled = "TestModeEnabled";
            public const string SR50DetectedTargetAreaFilterThreshold = "SR50DetectedTargetAreaFilterThreshold";
            public const string LivoxDetectedTargetAreaFilterThreshold = "LivoxDetectedTargetAreaFilterThreshold";
            public const string AlignCalibrationMatrixMRSE = "AlignCalibrationMatrixMRSE";
            public const string AlignCalbrationMatrixGeneratedByCalibrationTool = "AlignCalbrationMatrixGeneratedByCalibrationTool";
            public const string MatrixRequired = "MatrixRequired";
        }

        private static readonly string s_SettingsPath = ShotcreteProject.SystemSettingsFolder;
        private static readonly string s_FullSettingsFilePath = Path.Combine(s_SettingsPath, s_SettingsFileName + s_SettingsFileExtension);

        public const string DefaultUILanguage = "en";

        private const int s_Version = 1;

        private const int s_DefaultScansToShow = 5;

        private const int s_DefaultAmberTransparencyLevel = 90;
        private const int s_DefaultRedTransparencyLevel = 80;

        private const bool s_DefaultPerformChangeDetection = true;
        private const bool s_DefaultForceLogin = false;
        private const bool s_DefaultReportingEnabled = false;
        private const bool s_DefaultVolumeCalculationEnabled = false;
        private const bool s_DefaultGeoreferencingEnabled = false;
        private const bool s_DefaultAlignVMTEnabled = false;
        private const bool s_DefaultForceVMTEveryScan = false;

        private const int s_DefaultMinimumNumberOfTargetDetectionsRequired = 4;

        private const byte s_DefaultTargetDetectionIntensityThreshold = 160;
        private const byte s_DefaultTargetDetectionIntensityUpperThreshold = 255;
        private const byte s_DefaultSR50TargetDetectionIntensityThreshold = 254;
        private const byte s_DefaultSR50TargetDetectionIntensityUpperThreshold = 255;
        private const bool s_DefaultTestModeEnabled = false;

        private const int s_DefaultSR50DetectedTargetAreaFilterThreshold = 4;
        private const int s_DefaultLivoxDetectedTargetAreaFilterThreshold = 1;

        private const bool s_MatrixRequired = false;

        /// <summary> The extension of the settings file, example: .xml </summary>
        private const string s_SettingsFileExtension = ".xml";

        /// <summary> The filename for the settings file (without extension) </summary>
        private const string s_SettingsFileName = "AcquisitionSettings";

        /// <summary> The file folder for the system offset settings (files in .csv format, includes Archive folder) </summary>
        private const string s_SystemOffsetFolderName = "SystemOffset";

        private const string s_ArchiveFolderName = "Archive";

        private const string s_TargetControlFileFolderName = "TargetControlFiles";
        private const string s_TargetControlFileExtension = ".csv";

        #region Properties and Fields

        private static Lazy<ShotcreteAcquisitonSettings> s_currentSettings = LoadLazy();

        /// <summary> Get the current acquisition settings loaded from the settings XML file. To force 
        /// a reload use <see cref="ReloadCurrentSettings"/> to reload the settings from the XML file </summary>
        public static ShotcreteAcquisitonSettings Current
        {
            get
            {
                if (s_currentSettings == null)
                {
                    s_currentSettings = LoadLazy();
                }
                return s_currentSettings.Value;
            }
        }

        /// <summary> The default settings, all settings set to its default value </summary>
        public static ShotcreteAcquisitonSettings Default => new ShotcreteAcquisitonSettings();

        /// <summary> The folder holding the system offset files (created if it does not exist) </summary>
        public static string SystemOffsetFileFolder => Directory.CreateDirectory(Path.Combine(s_SettingsPath, s_SystemOffsetFolderName)).FullName;

        /// <summary> The archive folder inside the system offset folder (created if it does not exist) </summary>
        public static string SystemOffsetArchiveFileFolder => Directory.CreateDirectory(Path.Combine(SystemOffsetFileFolder, s_ArchiveFolderName)).FullName;

        /// <summary> The folder holding the target control files (created if it does not exist) </summary>
        public static string TargetControlFileFolder => Directory.CreateDirectory(Path.Combine(s_SettingsPath, s_TargetControlFileFolderName)).FullName;

        /// <summary> The version of the application settings file </summary>
        public int Version { get; set; }
        /// <summary> The global settings of using the scheduler for executing internal (e.g. bolt detection) processes or not </summary>
        public bool UseScheduler { get; set; }

        /// <summary> The global settings for forcing login or not </summary>
        public bool ForceLogin { get; set; }

        /// <summary> The global settings of performing the change detection process or not when executing the survey function in the UI </summary>
        public bool PerformChangeDetection { get; set; }

        /// <summary> The global settings of generating report or not when executing the survey function in the UI </summary>
        public bool IsReportingEnabled { get; set; }

        /// <summary> The global settings of doing volume calculation or not when executing the change detection </summary>
        public bool IsVolumeCalculationEnabled { get; set; }

        /// <summary> The selected number of scans to be shown in the viewport right menu </summary>
        public int ScansToShow { get; set; }

        /// <summary> The setting of automatically naming the project for survey or not </summary>
        public bool AutoNameProjects { get; set; }

        /// <summary> The setting of appending the user name to the project name or not. If true the name of the current user
        /// is automatically appended to the project name (before the user specified suffix) for surveys. </summary>
        public bool AppendUserNameToProject { get; set; }

        /// <summary> The setting of whether scanner processes should data should be stored locally, remotely or automatically determine it </summary>
        public DataStorageMethods DataStorageMethod { get; set; }

        /// <summary> The type of motor that rotates the scanner </summary>
        public MotorTypes MotorType { get; set; }

        /// <summary> The mounting orientation of the scanner </summary>
        public ScannerOrientations ScannerOrientation { get; set; }

        /// <summary> The transparency level of the amber point color (most transparent (least opaque) is 0, most opaque is 100) </summary>
        public int AmberTransparencyLevel { get; set; }

        /// <summary> The transparency level of the red point color (most transparent (least opaque) is 0, most opaque is 100) </summary>
        public int RedTransparencyLevel { get; set; }

        /// <summary> The initial position of the drum, also the position to go to after a drum reset has been completed </summary>
        public double ParkPosition { get; set; }

        /// <summary> The position the motor should move the scanner into when shutting down the
        /// acquisition process (which should cause a drum reset to be executed) </summary>
        public double CleaningPosition { get; set; }

        /// <summary> Get and set the point size to use for the acquisition visualizations </summary>
        public PointSizes PointSize { get; set; }

        /// <summary> Get the name of the color map type to use for visualization of scans. Only points that are not colored
        /// Solid Colored can be colored by the colour map. Otherwise the points are colored with the specified solid colours. </summary>
        public ColourMapTypes ReportColourMapType { get; set; }

        /// <summary> Get the list of colour map preset ranges </summary>
        public List<ColourMapRange> ColourMapRangePresets { get; private set; }

        /// <summary> Gets the UI language setting </summary>
        public string UILanguage { get; set; }

        /// <summary> The local save file path to the VMT input file (ampersand notation (&) that symbolizes the project name) </summary>
        public string VMTInputFileLocation { get; set; }

        /// <summary> The local export file path to the VMT output file (ampersand notation (&) that symbolizes the project name) </summary>
        public string VMTOutputFileLocation { get; set; }

        /// <summary> Enables Georeferencing (found in the compose window) when enabled the user can specify the
        /// input file and the output file and some georeferencing settings attributes </summary>
        public bool GeoreferencingEnabled { get; set; }


        /// <summary> Enables the alignment using the VMT software when enabled the user can select to run
        /// a quick setup, using the input file to start the VMT software and load the files and setting 
        /// of the output files etc. </summary>
        public bool AlignVMTEnabled { get; set; }



        /// <summary> The option of forcing the VMT software to refine the alignment or not. If not refreshing
        /// the calibration matrix that will be used in an alignment the calibration matrix received from the
        /// scanner will be used to do the alignment. </summary>
        public bool ForceVMTEveryScan { get; set; }

        /// <summary> The global setting for the minimum number of required target detections in a single scan for calibration </summary>
        public int MinimumNumberOfTargetDetectionsRequired { get; set; }

        /// <summary> The global setting for target detections lower intensity threshold for Laser (inclusive) </summary>
        public byte TargetDetectionIntensityThreshold { get; set; }

        /// <summary> The global setting for target detections upper intensity threshold for Laser (inclusive) </summary>
        public byte TargetDetectionIntensityUpperThreshold { get; set; }

        /// <summary> The global setting for target detections lower intensity threshold for SR50 (inclusive) </summary>
        public byte SR50TargetDetectionIntensityThreshold { get; set; }

        /// <summary> The global setting for target detections upper intensity threshold for SR50 (inclusive) </summary>
        public byte SR50TargetDetectionIntensityUpperThreshold { get; set; }

        /// <summary> The global setting for if test mode is used </summary>
        public bool TestModeEnabled { get; set;}

        /// <summary> The global setting for minimum target area in points for SR50 (inclusive) </summary>
        public int SR50DetectedTargetAreaFilterThreshold { get; set; }

        /// <summary> The global setting for minimum target area in points for Livox (inclusive) </summary>
        public int LivoxDetectedTargetAreaFilterThreshold { get; set; }

        /// <summary> The currently loaded alignment calibration MRSE value </summary>
        public double AlignCalibrationMatrixMRSE { get; set; }

        /// <summary> Gets a value indicating whether the associated align calbration matrix generated by calibration tool. </summary>
        public bool AlignCalbrationMatrixGeneratedByCalibrationTool { get; set; }

        /// <summary> Gets a value indicating whether an alignment calibration matrix is required. </summary>
        public bool MatrixRequired { get; set; }

        /// <summary> The network settings to use when receiving data from the scanner </summary>
        public AbsoluteAngleScannerNetworkSettings NetworkSettings { get; set; }

        /// <summary> A value indicating if all the values are sufficiently defined to consider these settings "valid" for processing/acquisition. </summary>
        public bool Defined
        {
            get
            {
                return  DataStorageMethod != DataStorageMethods.Undefined &&
                        MotorType != MotorTypes.None &&
                        ScannerOrientation != ScannerOrientations.NotSet;
            }
        }
        /// <summary> Returns the default park position for the current set of orientation and motor types selected. </summary>
        public double DefaultParkPosition => GetDefaultParkPosition(ScannerOrientation, MotorType);
        /// <summary> Returns the default cleaning position for the current set of orientation and motor types selected. </summary>
        public double DefaultCleaningPosition => GetDefaultCleaningPosition(ScannerOrientation);

        #endregion

        #region Construction and Setup

        private ShotcreteAcquisitonSettings()
        {
            Version = s_Version;
            UseScheduler = false;
            ForceLogin = s_DefaultForceLogin;
            PerformChangeDetection = s_DefaultPerformChangeDetection;
            IsReportingEnabled = s_DefaultReportingEnabled;
            IsVolumeCalculationEnabled = s_DefaultVolumeCalculationEnabled;
            GeoreferencingEnabled = s_DefaultGeoreferencingEnabled;
            AlignVMTEnabled = s_DefaultAlignVMTEnabled;
            ForceVMTEveryScan = s_DefaultForceVMTEveryScan;
            MinimumNumberOfTargetDetectionsRequired = s_DefaultMinimumNumberOfTargetDetectionsRequired;
            TargetDetectionIntensityThreshold = s_DefaultTargetDetectionIntensityThreshold;
            TargetDetectionIntensityUpperThreshold = s_DefaultTargetDetectionIntensityUpperThreshold;
            SR50DetectedTargetAreaFilterThreshold = s_DefaultSR50DetectedTargetAreaFilterThreshold;
            SR50TargetDetectionIntensityThreshold = s_DefaultSR50TargetDetectionIntensityThreshold;
            SR50TargetDetectionIntensityUpperThreshold = s_DefaultSR50TargetDetectionIntensityUpperThreshold;
            LivoxDetectedTargetAreaFilterThreshold = s_DefaultLivoxDetectedTargetAreaFilterThreshold;
            ScansToShow = s_DefaultScansToShow;
            AutoNameProjects = false;
            AppendUserNameToProject = false;
            DataStorageMethod = DataStorageMethods.Automatic;
            AmberTransparencyLevel = s_DefaultAmberTransparencyLevel;
            RedTransparencyLevel = s_DefaultRedTransparencyLevel;
            PointSize = PointSizes.Large;
            ReportColourMapType = ColourMapTypes.Solid;
            ColourMapRangePresets = new List<ColourMapRange>();
            UILanguage = DefaultUILanguage;
            VMTInputFileLocation = string.Empty;
            VMTOutputFileLocation = string.Empty;

            ScannerOrientation = ScannerOrientations.NormalUp;
            CleaningPosition = GetDefaultCleaningPosition(ScannerOrientation);

            MotorType = MotorTypes.R2000i;
            NetworkSettings = new AbsoluteAngleScannerNetworkSettings();
            if (Motor.TryGetDefaultEndpoint(MotorType, out var endPoint))
            {
                NetworkSettings.MotorIP = endPoint.Address.ToString();
                NetworkSettings.MotorPort = (ushort)endPoint.Port;
            }

            ParkPosition = GetDefaultParkPosition(ScannerOrientation, MotorType);

            MatrixRequired = s_MatrixRequired;
        }

        /// <summary> Sets the scanner orientation found for a settings file written before it was a setting, and writes it to the file. </summary>
        public void OverrideScannerOrientation(ScannerOrientations orientation)
        {
            ScannerOrientation = orientation;
            ToXML().Save(s_FullSettingsFilePath);
        }

        /// <summary> Reloads the current settings from the XML settings file. </summary>
        public static void ReloadCurrentSettings()
        {
            s_currentSettings = LoadLazy();
        }

        /// <summary> Sets the current colour map preset ranges. </summary>
        /// <param name="colourMapRangePresets"> Coloring settings presets collection. </param>
        public void SetColourMapRangePresets(List<ColourMapRange> colourMapRangePresets)
        {
            ColourMapRangePresets = colourMapRangePresets ?? new List<ColourMapRange>();
        }

        /// <summary> Reads the XML from disk to create new setting values. </summary>
        /// <returns> An updated instance of this class </returns>
        public ShotcreteAcquisitonSettings LoadFromXml(XElement acquisitionSettings)
        {
            var element = acquisitionSettings.Element(s_SettingsFileName);

            var version = 0;
            _ = element.TryGetAttributeAs("Version", s=>int.Parse(s), ref version);
            Version = version;

            var useScheduler = false;
            _ = element.TryGetAttributeAs(XMLNames.UseScheduler, bool.Parse, ref useScheduler);
            UseScheduler = useScheduler;

            var forceLogin = false;
            _= element.TryGetAttributeAs(XMLNames.ForceLogin, bool.Parse, ref forceLogin);
            ForceLogin = forceLogin;

            var performChanDet = s_DefaultPerformChangeDetection;
            _ = element.TryGetAttributeAs(XMLNames.PerformChangeDetection, bool.Parse, ref performChanDet);
            PerformChangeDetection = performChanDet;

            var includeReporting = false;
            _ = element.TryGetAttributeAs(XMLNames.ReportingEnabled, bool.Parse, ref includeReporting);
            IsReportingEnabled = includeReporting;

            var vCalcEnabled = false;
            _ = element.TryGetAttributeAs(XMLNames.VolumeCalculationEnabled, bool.Parse, ref vCalcEnabled);
            IsVolumeCalculationEnabled = vCalcEnabled;

            var scanCount = s_DefaultScansToShow;
            _ = element.TryGetAttributeAs(XMLNames.ScansToShow, int.Parse, ref scanCount);
            ScansToShow = scanCount;

            var autoNameProjs = false;
            _ = element.TryGetAttributeAs(XMLNames.AutoNameProjects, bool.Parse, ref autoNameProjs);
            AutoNameProjects = autoNameProjs;

            var appendUserName = false;
            _ = element.TryGetAttributeAs(XMLNames.AppendUserNameToProject, bool.Parse, ref appendUserName);
            AppendUserNameToProject = appendUserName;

            var dsm = DataStorageMethods.Undefined;
            _= element.TryGetAttributeAsEnum(XMLNames.DataStorageMethod, ref dsm);
            DataStorageMethod = dsm;

            var motorType = MotorTypes.None;
            _ = element.TryGetAttributeAsEnum(XMLNames.MotorType, ref motorType);
            MotorType = motorType;

            var orientation = ScannerOrientations.NotSet;
            _ = element.TryGetAttributeAsEnum(XMLNames.ScannerOrientation, ref orientation);

            // This is a migration of the old settings into this new in-flight setting system for drum orientation
            if (orientation == ScannerOrientations.NotSet)
            {
                var oldParkPosition = 0.0; // Old settings never had the ability to change the park position, so this value will always be accurate.
                _ = element.TryGetAttributeAs("ParkPosition", double.Parse, ref oldParkPosition);
                // Some logic for determining if the new setting was loaded and overriding the settings file is requried, since this object
                // is not fully defined yet do it after all of the constructors have completed. Save the orientation of the scanner determined
                // from the park position value ready for immediate use, but do not commit it to disk here. 
                orientation = oldParkPosition == 90 ? ScannerOrientations.NormalUp : ScannerOrientations.NormalDown;
                SettingsManager.FireAfterLoadOnce(o => o.OverrideScannerOrientation(orientation));
            }            
            ScannerOrientation = orientation;

            var pointSize = PointSizes.Small;
            _ = element.TryGetAttributeAsEnum(XMLNames.PointSize, ref pointSize);
            PointSize = pointSize;

            var colourMap = ColourMapTypes.Solid;
            _ = element.TryGetAttributeAsEnum(XMLNames.ReportColourMapType, ref colourMap);
            ReportColourMapType = colourMap;

            var amberTransparencyLevel = s_DefaultAmberTransparencyLevel;
            _ = element.TryGetAttributeAs(XMLNames.AmberTransparencyLevel, int.Parse, ref amberTransparencyLevel);
            AmberTransparencyLevel = amberTransparencyLevel;

            var parkPosition = GetDefaultParkPosition(orientation, motorType);
            _ = element.TryGetAttributeAs(XMLNames.ParkPosition, double.Parse, ref parkPosition);
            ParkPosition = parkPosition;

            var redTransparencyLevel = s_DefaultRedTransparencyLevel;
            _ = element.TryGetAttributeAs(XMLNames.RedTransparencyLevel, int.Parse, ref redTransparencyLevel);
            RedTransparencyLevel = redTransparencyLevel;

            var cleaningPosition = GetDefaultCleaningPosition(orientation);
            _ = element.TryGetAttributeAs(XMLNames.CleaningPosition, double.Parse, ref cleaningPosition);
            CleaningPosition = cleaningPosition;

            NetworkSettings = new AbsoluteAngleScannerNetworkSettings(acquisitionSettings.Element("NetworkSettings"));
            ColourMapRangePresets = new List<ColourMapRange>();

            // try to get the colour map preset children readings, which represent color position ranges
            XElement colourMapPresetsElement = element.Element(XMLNames.ColourMapRangePresets);
            if (colourMapPresetsElement != null)
            {
                foreach (var colourMapPresetElement in colourMapPresetsElement.Elements("ColourMapPresetRange"))
                {
                    ColourMapRangePresets.Add(new ColourMapRange(colourMapPresetElement));
                }
            }

            // get UILanguage setting
            var interfaceLanguage = DefaultUILanguage;
            _ = element.TryGetAttributeAsString(XMLNames.UILanguage, ref interfaceLanguage);
            UILanguage = interfaceLanguage;

            // get VMT input file location
            var vmtInputFileLoc = string.Empty;
            _ = element.TryGetAttributeAsString(XMLNames.VMTInputFileLocation, ref vmtInputFileLoc);
            VMTInputFileLocation = vmtInputFileLoc;

            // get VMT output file location
            var vmtOutputFileLoc = string.Empty;
            _ = element.TryGetAttributeAsString(XMLNames.VMTOutputFileLocation, ref vmtOutputFileLoc);
            VMTOutputFileLocation = vmtOutputFileLoc;

            // get Georeferencing enabled setting
            var georeferencingEnabled = s_DefaultGeoreferencingEnabled;
            _ = element.TryGetAttributeAs(XMLNames.GeoreferencingEnabled, bool.Parse, ref georeferencingEnabled);
            GeoreferencingEnabled = georeferencingEnabled;

            // get Alignment (VMT) enabled setting
            var alignVMTEnabled = s_DefaultAlignVMTEnabled;
            _ = element.TryGetAttributeAs(XMLNames.AlignVMTEnabled, bool.Parse, ref alignVMTEnabled);
            AlignVMTEnabled = alignVMTEnabled;

            // get Force VMT every Scan enabled option
            var forceVMTEveryScan = s_DefaultForceVMTEveryScan;
            _ = element.TryGetAttributeAs(XMLNames.ForceVMTEveryScan, bool.Parse, ref forceVMTEveryScan);
            ForceVMTEveryScan = forceVMTEveryScan;

            // min number of required target detection for calibration
            var minReqTargets = s_DefaultMinimumNumberOfTargetDetectionsRequired;
            _= element.TryGetAttributeAs(XMLNames.MinimumNumberOfTargetDetectionsRequired, int.Parse, ref minReqTargets);
            MinimumNumberOfTargetDetectionsRequired = minReqTargets;

            //  target detection intensity lower threshold for Laser
            var targThresh = s_DefaultTargetDetectionIntensityThreshold;
            _ = element.TryGetAttributeAs(XMLNames.TargetDetectionIntensityThreshold, byte.Parse, ref targThresh);
            TargetDetectionIntensityThreshold = targThresh;

            //  target detection intensity upper threshold for Laser
            var targUpperThresh = s_DefaultTargetDetectionIntensityUpperThreshold;
            _ = element.TryGetAttributeAs(XMLNames.TargetDetectionIntensityUpperThreshold, byte.Parse, ref targUpperThresh);
            TargetDetectionIntensityUpperThreshold = targUpperThresh;

            //  minimum target area threshold
            var sr50MinTargetArea = s_DefaultSR50DetectedTargetAreaFilterThreshold;
            _ = element.TryGetAttributeAs(XMLNames.SR50DetectedTargetAreaFilterThreshold, int.Parse, ref sr50MinTargetArea);
            SR50DetectedTargetAreaFilterThreshold = sr50MinTargetArea;

            //  target detection intensity lower threshold for SR50
            var sr50targThresh = s_DefaultSR50TargetDetectionIntensityThreshold;
            _ = element.TryGetAttributeAs(XMLNames.SR50TargetDetectionIntensityThreshold, byte.Parse, ref sr50targThresh);
            SR50TargetDetectionIntensityThreshold = sr50targThresh;

            //  target detection intensity upper threshold for SR50
            var sr50targUpperThresh = s_DefaultSR50TargetDetectionIntensityUpperThreshold;
            _ = element.TryGetAttributeAs(XMLNames.SR50TargetDetectionIntensityUpperThreshold, byte.Parse, ref sr50targUpperThresh);
            SR50TargetDetectionIntensityUpperThreshold = sr50targUpperThresh;

            //  minimum target area threshold
            var livoxMinArea = s_DefaultLivoxDetectedTargetAreaFilterThreshold;
            _ = element.TryGetAttributeAs(XMLNames.LivoxDetectedTargetAreaFilterThreshold, int.Parse, ref livoxMinArea);
            LivoxDetectedTargetAreaFilterThreshold = livoxMinArea;

            //  if test mode is on
            var testMode = s_DefaultTestModeEnabled;
            _= element.TryGetAttributeAs(XMLNames.TestModeEnabled, bool.Parse, ref testMode);
            TestModeEnabled = testMode;

            //  loads MRSE value
            var alignMRSE = 0.00;
            _ = element.TryGetAttributeAs(XMLNames.AlignCalibrationMatrixMRSE, double.Parse, ref alignMRSE);
            AlignCalibrationMatrixMRSE = alignMRSE;

            // get bool for if the matrix was generated by the calibration tool
            var alignCalTool = false;
            _ = element.TryGetAttributeAs(XMLNames.AlignCalbrationMatrixGeneratedByCalibrationTool, bool.Parse, ref alignCalTool);
            AlignCalbrationMatrixGeneratedByCalibrationTool = alignCalTool;

            // get whether an alignment calibration matrix is required
            var matrixRequired = false;
            _ = element.TryGetAttributeAs(XMLNames.MatrixRequired, bool.Parse, ref matrixRequired);
            MatrixRequired = matrixRequired;

            return this;
        }

        /// <summary> Saves this ShotcreteAcquisitionSettings instance to disk. </summary>
        public void Save()
        {
            var xml = ToXML();
            if (xml != null)
            {
                xml.Save(s_FullSettingsFilePath);

                ReloadCurrentSettings();
            }
        }

        /// <summary> Converts this instance into an XML element structure that can be saved. </summary>
        /// <returns> The XML element describing this instance. </returns>
        public XDocument ToXML()
        {
            // save first level settings
            var acqSettings = new XElement(s_SettingsFileName);
            acqSettings.SetAttributeValue(XMLNames.Version, Version);
            acqSettings.SetAttributeValue(XMLNames.UseScheduler, UseScheduler);
            acqSettings.SetAttributeValue(XMLNames.ForceLogin, ForceLogin);
            acqSettings.SetAttributeValue(XMLNames.PerformChangeDetection, PerformChangeDetection);
            acqSettings.SetAttributeValue(XMLNames.ReportingEnabled, IsReportingEnabled);
            acqSettings.SetAttributeValue(XMLNames.VolumeCalculationEnabled, IsVolumeCalculationEnabled);
            acqSettings.SetAttributeValue(XMLNames.ScansToShow, ScansToShow);
            acqSettings.SetAttributeValue(XMLNames.AutoNameProjects, AutoNameProjects);
            acqSettings.SetAttributeValue(XMLNames.AppendUserNameToProject, AppendUserNameToProject);
            acqSettings.SetAttributeValue(XMLNames.DataStorageMethod, DataStorageMethod);
            acqSettings.SetAttributeValue(XMLNames.MotorType, MotorType);
            acqSettings.SetAttributeValue(XMLNames.ScannerOrientation, ScannerOrientation);
            acqSettings.SetAttributeValue(XMLNames.AmberTransparencyLevel, AmberTransparencyLevel);
            acqSettings.SetAttributeValue(XMLNames.RedTransparencyLevel, RedTransparencyLevel);
            acqSettings.SetAttributeValue(XMLNames.ParkPosition, ParkPosition);
            acqSettings.SetAttributeValue(XMLNames.CleaningPosition, CleaningPosition);
            acqSettings.SetAttributeValue(XMLNames.PointSize, PointSize);
            acqSettings.SetAttributeValue(XMLNames.ReportColourMapType, ReportColourMapType);

            acqSettings.SetAttributeValue(XMLNames.UILanguage, UILanguage);
            acqSettings.SetAttributeValue(XMLNames.VMTInputFileLocation, VMTInputFileLocation);
            acqSettings.SetAttributeValue(XMLNames.VMTOutputFileLocation, VMTOutputFileLocation);
            acqSettings.SetAttributeValue(XMLNames.GeoreferencingEnabled, GeoreferencingEnabled);
            acqSettings.SetAttributeValue(XMLNames.AlignVMTEnabled, AlignVMTEnabled);
            acqSettings.SetAttributeValue(XMLNames.ForceVMTEveryScan, ForceVMTEveryScan);
            acqSettings.SetAttributeValue(XMLNames.MinimumNumberOfTargetDetectionsRequired, MinimumNumberOfTargetDetectionsRequired);
            acqSettings.SetAttributeValue(XMLNames.TargetDetectionIntensityThreshold, TargetDetectionIntensityThreshold);
            acqSettings.SetAttributeValue(XMLNames.TargetDetectionIntensityUpperThreshold, TargetDetectionIntensityUpperThreshold);
            acqSettings.SetAttributeValue(XMLNames.SR50TargetDetectionIntensityThreshold, SR50TargetDetectionIntensityThreshold);
            acqSettings.SetAttributeValue(XMLNames.SR50TargetDetectionIntensityUpperThreshold, SR50TargetDetectionIntensityUpperThreshold);
            acqSettings.SetAttributeValue(XMLNames.TestModeEnabled, TestModeEnabled);
            acqSettings.SetAttributeValue(XMLNames.SR50DetectedTargetAreaFilterThreshold, SR50DetectedTargetAreaFilterThreshold);
            acqSettings.SetAttributeValue(XMLNames.LivoxDetectedTargetAreaFilterThreshold, LivoxDetectedTargetAreaFilterThreshold);
            acqSettings.SetAttributeValue(XMLNames.AlignCalibrationMatrixMRSE, AlignCalibrationMatrixMRSE);
            acqSettings.SetAttributeValue(XMLNames.AlignCalbrationMatrixGeneratedByCalibrationTool, AlignCalbrationMatrixGeneratedByCalibrationTool);
            acqSettings.SetAttributeValue(XMLNames.MatrixRequired, MatrixRequired);


            var xmlRoot = new XElement(s_SettingsFileName);
            xmlRoot.Add(acqSettings);

            xmlRoot.Add(NetworkSettings.ToXML());
            // add the colour map presets to the settings element
            XElement xmlColourMapPresets = new XElement(XMLNames.ColourMapRangePresets);
            foreach (ColourMapRange range in ColourMapRangePresets)
            {
                xmlColourMapPresets.Add(range.ToXML());
            }
            acqSettings.Add(xmlColourMapPresets);

            var xDoc = new XDocument();
            xDoc.Add(xmlRoot);

            return xDoc;
        }


        /// <summary> Load all instances of <see cref="TargetControlFile"/>. </summary>
        /// <returns> A collection of all target control files saved in the database. </returns>
        public IEnumerable<TargetControlFile> GetAllTargetControlFiles()
        {
            return Files.GetFilesInDirectory(TargetControlFileFolder, s_TargetControlFileExtension)
                .Select(x => Path.GetFileName(x))
                .Select(x => DatabaseObject<TargetControlFile>.Load(y => y.FileName == x).FirstOrDefault())
                .Where(x => x != null);
        }

        /// <summary> Loads a lazy instance of this class based on the saved XML settings file for this class </summary>
        /// <returns> A lazy instance of <see cref="ShotcreteAcquisitonSettings"/> </returns>
        private static Lazy<ShotcreteAcquisitonSettings> LoadLazy()
        {
            return new Lazy<ShotcreteAcquisitonSettings>(() => new ShotcreteAcquisitonSettings().Load());
        }

        /// <summary> Ensures the settings folder exists and loads the settings file, writing the defaults if it does not exist yet. </summary>
        /// <returns> This instance with the loaded settings. </returns>
        private ShotcreteAcquisitonSettings Load()
        {
            if (!Directory.Exists(s_SettingsPath))
            {
                Directory.CreateDirectory(s_SettingsPath);
            }

            if (File.Exists(s_FullSettingsFilePath))
            {
                var xDoc = XDocument.Load(s_FullSettingsFilePath);
                LoadFromXml(xDoc.Root);
            }
            else
            {
                // save default values (not through Save, which would reload the settings while they load)
                ToXML().Save(s_FullSettingsFilePath);
            }

            return SettingsManager.Loaded(this);
        }

        #endregion

        #region Portable Scanner Helper Methods

        private static double GetDefaultParkPosition(ScannerOrientations orientation, MotorTypes motorType)
        {
            switch (orientation)
            {
                case ScannerOrientations.LeftMatrixDown:
                    return -90;
                case ScannerOrientations.RightMatrixDown:
                    return 270;
                case ScannerOrientations.InvertedDown:
                    return 0;
                default:
                    // Optech puts the reset position 90 degrees to the right out of the box.
                    // The R2000i can be configured to do that, but doesn't do it by default.
                    if (motorType == MotorTypes.Optech)
                        return 0;
                    return 180;
            }
        }

        private static double GetDefaultCleaningPosition(ScannerOrientations orientation)
        {
            switch (orientation)
            {
                case ScannerOrientations.InvertedDown:
                    return 180;
                default:
                    return 90;
            }
        }

        #endregion
    }
}
