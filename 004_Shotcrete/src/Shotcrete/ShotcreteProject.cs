namespace Shotcrete
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Windows;
    using System.Xml;

    using DataModel;
    using DataModel.Events;
    using DataModel.Scans;
    using DataModel.ScanLists;

    using Shotcrete.Localisation;
    using Shotcrete.DTO;
    using Shotcrete.Scans;
    using Shotcrete.ScanLists;
    using Shotcrete.Settings;

    using TechnicalMonitoringAreas;

    using Utilities;
    using Utilities.Directories;

    using UtilitiesLib;
    using UtilitiesLib.Logs;
    using UtilitiesLib.UserManagement;

    using ScannerControl;

    using PointsLib;
    using PointsLib.FileTypes;
    using PointsLib.Images.ImageProcessing;
    using PointsLib.Monitoring;

    using MathsLib;

    /// <summary>
    /// This class represents a full Shotcrete project, it can be saved as an XML file, including all the scans which are associated with the project
    /// as well as the configuration parameters.
    /// <para>Any part of the code that requires constant monitoring can be put into a method which handles the event of the list of scans being updated.</para>
    /// </summary>
    [DataContract]
    [KnownType(typeof(DataMetaData))]
    public class ShotcreteProject : INotifyPropertyChanged, IProject, IUniquelyIdentifiable, IDisposable
    {
        /// <summary>
        /// Log source name
        /// </summary>
        private const string s_LogSource = "ShotcreteProject";

        private static readonly string s_CompanyFolderName = ProductTerminologies.CompanyShortName;
        private static readonly string s_ProductFolder = ProductTerminologies.SoftwareName;
        /// <summary>
        /// This is resolved once per process when the type is first used.
        /// </summary>
        private static readonly string s_ProgramDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), s_CompanyFolderName, s_ProductFolder);
        private static readonly string s_SystemSettingsFolder = Path.Combine(s_ProgramDataFolder, "Settings");

        private const string s_ShotcreteWindowStyle = "ShotcreteStyledWindow";

        public static Style ShotcreteWindowStyle => Application.Current.Resources[s_ShotcreteWindowStyle] as Style;

        #region Constants

        private const string s_ShotcreteProjectExtension = ".smp";
        private const string s_UnprocessedFolder = "UnprocessedData";
        private const string s_ProcessedFolder = "ProcessedData";
        private const string s_MatrixFolder = "MatrixData";
        private const string s_TargetControlFileFolder = "TargetControlFiles";
        private const string s_TargetControlFileArchiveFolder = "TargetControlFileArchive";
        private const string s_RawAlignScanFolder = "RawAlignData";
        private const string s_VMTPositionInformationFolder = "VMTPosInfo";
        private const string s_SettingsFolder = "Settings";
        private const string s_DefaultProjectName = "ProjectDefaults";
        private const string s_TargetControlFiles = "TargetControlFiles";

        /// <summary>
        /// Directory for debugging files produced by target detection.
        /// </summary>
        private const string s_TargetDetection = "TargetDetection";

        /// <summary>
        /// Directory for the transformation matrix which takes align space into georeferenced space.
        /// </summary>
        private const string s_GeoreferencingTransformationMatrixDirectory = "TargetRegistration";

        /// <summary>
        /// Directory for debugging files produced by target registration.
        /// </summary>
        private const string s_TargetRegistrationDirectory = "TargetRegistration";

        /// <summary>
        /// Directory used to store the final transformed scans.
        /// </summary>
        private const string s_GeoreferencedScanDirectory = "GeoreferencedData";

        private const string s_SystemOffsetFileArchiveFolder = "SystemOffsetFileArchive";

        /// <summary>
        /// Filename i.e. MatchedTargets
        /// </summary>
        private const string s_MatchedTargetsFileName = "MatchedTargets";

        /// <summary>
        /// Projects carry this number in their Version element. Raise it together with a new
        /// migration step in VersionAdjustments.
        /// </summary>
        private const int CodeVersion = 4;

        #endregion

        #region Private Fields

        /// <summary>
        /// The version of this project
        /// </summary>
        [DataMember(Name = "Version")]
        private int m_Version;

        /// <summary>
        /// The location of this project in the filesystem, including extension.
        /// </summary>
        private string m_ProjectPath = null;

        /// <summary>
        /// Lock for project reading and writes
        /// </summary>
        private object m_ProjectLock = null;

        /// <summary>
        /// The name of this project
        /// </summary>
        [DataMember(Name = "ProjectName")]
        private string m_Name;

        /// <summary>
        /// The unique identifier of this project
        /// </summary>
        [DataMember(Name = "ID")]
        private Guid m_ID;

        /// <summary>
        /// A structure to hold various metadata and properties specific to shotcrete monitoring projects.
        /// </summary>
        [DataMember(Name = "ProjectInfo", IsRequired = false)]
        private ShotcreteProjectInfo m_ProjectInfo = null;

        /// <summary>
        /// The path to the most recently used data folder
        /// </summary>
        [DataMember(Name = "DataFolder")]
        private string m_DataFolder;

        /// <summary>
        /// Lock for project editing.
        /// </summary>
        private bool m_IsLocked;

        /// <summary>
        /// Handles reading and writes to the georeferencing folders, including archiving.
        /// </summary>
        private GeoreferencingFolderOperations m_GeoreferencingFolderOperations;

        private bool disposedValue = false;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when a property has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Occurs when raw data has been added
        /// </summary>
        public event EventHandler<ScanEventArgs<IComparableScan>> RawScanAdded
        {
            // These events forward to the current list instance, so handlers live only as long as
            // that list. After Dispose the list field is null.
            add => m_RawData.ScanAdded += value;
            remove => m_RawData.ScanAdded -= value;
        }

        /// <summary>
        /// Occurs when raw data has been removed
        /// </summary>
        public event EventHandler<ScanEventArgs<IComparableScan>> RawScanRemoved
        {
            add => m_RawData.ScanRemoved += value;
            remove => m_RawData.ScanRemoved -= value;
        }

        /// <summary>
        /// Occurs when the selected comparison scan has changed
        /// </summary>
        public event EventHandler<ScanEventArgs<IComparableScan>> ComparisonScanSelectionChanged
        {
            add => m_RawData.ComparisonScanSelectionChanged += value;
            remove => m_RawData.ComparisonScanSelectionChanged -= value;
        }

        /// <summary>
        /// Occurs when the selected reference scan has changed
        /// </summary>
        public event EventHandler<ScanEventArgs<IComparableScan>> ReferenceScanSelectionChanged
        {
            add => m_RawData.ReferenceScanSelectionChanged += value;
            remove => m_RawData.ReferenceScanSelectionChanged -= value;
        }

        /// <summary>
        /// Occurs when a change map has been added
        /// </summary>
        public event EventHandler<IChangeMap> ChangeMapAdded
        {
            add => m_ChangeData.ScanAdded += value;
            remove => m_ChangeData.ScanAdded -= value;
        }

        /// <summary>
        /// Occurs when a change map has been removed
        /// </summary>
        public event EventHandler<IChangeMap> ChangeMapRemoved
        {
            add => m_ChangeData.ScanRemoved += value;
            remove => m_ChangeData.ScanRemoved -= value;
        }

        /// <summary>
        /// Occurs when align data has been added
        /// </summary>
        public event EventHandler<ScanEventArgs<ISelectableScan>> AlignScanAdded
        {
            add => m_AlignData.ScanAdded += value;
            remove => m_AlignData.ScanAdded -= value;
        }

        /// <summary>
        /// Occurs when align data has been removed
        /// </summary>
        public event EventHandler<ScanEventArgs<ISelectableScan>> AlignScanRemoved
        {
            add => m_AlignData.ScanRemoved += value;
            remove => m_AlignData.ScanRemoved -= value;
        }

        /// <summary>
        /// Occurs when an align scan has its selection state changed
        /// </summary>
        public event EventHandler<ScanEventArgs<ISelectableScan>> AlignScanSelectionChanged
        {
            add => m_AlignData.ScanSelectionChanged += value;
            remove => m_AlignData.ScanSelectionChanged -= value;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of this project
        /// </summary>
        public string Name => m_Name;

        /// <summary>
        /// The directory that target detection outputs go to
        /// </summary>
        public DirectoryInfo TargetDetectionDirectory
        {
            // Reading any of these directory properties creates the folder if it is missing, so
            // even a read-only caller changes the disk. This one alone returns null when no
            // project path is set.
            get
            {
                if (ProjectDirectory == null)
                {
                    return null;
                }

                var targetRegistrationDirPath = Path.Combine(ProjectDirectory, s_TargetDetection);

                if (!Directory.Exists(targetRegistrationDirPath))
                {
                    Directory.CreateDirectory(targetRegistrationDirPath);
                }

                return new DirectoryInfo(targetRegistrationDirPath);
            }
        }

        /// <summary>
        /// The directory for the transformation matrix which takes align space into georeferenced space.
        /// </summary>
        public DirectoryInfo GeoreferencingTransformationMatrixDirectory
        {
            get
            {
                // The matrix and target registration constants are both "TargetRegistration", so
                // these two properties return the same folder.
                var georeferencingTransformationMatrixDir = Path.Combine(ProjectDirectory, s_GeoreferencingTransformationMatrixDirectory);

                if (!Directory.Exists(georeferencingTransformationMatrixDir))
                {
                    Directory.CreateDirectory(georeferencingTransformationMatrixDir);
                }

                return new DirectoryInfo(georeferencingTransformationMatrixDir);
            }
        }

        /// <summary>
        /// The directory for target control files
        /// </summary>
        public DirectoryInfo TargetControlFilesDirectory
        {
            get
            {
                var targetControlDir = Path.Combine(ProjectDirectory, s_TargetControlFiles);

                if (!Directory.Exists(targetControlDir))
                {
                    Directory.CreateDirectory(targetControlDir);
                }

                return new DirectoryInfo(targetControlDir);
            }
        }

        /// <summary>
        /// The directory for archived target control files
        /// </summary>
        public DirectoryInfo TargetControlFileArchiveDirectory
        {
            get
            {
                // The archive folder sits inside the control file folder, and reading this
                // property creates both.
                var targetControlDir = Path.Combine(TargetControlFilesDirectory.FullName, s_TargetControlFileArchiveFolder);

                if (!Directory.Exists(targetControlDir))
                {
                    Directory.CreateDirectory(targetControlDir);
                }

                return new DirectoryInfo(targetControlDir);
            }
        }

        /// <summary>
        /// The directory that target registration outputs go to
        /// </summary>
        public DirectoryInfo TargetRegistrationDirectory
        {
            get
            {
                var targetRegistrationDir = Path.Combine(ProjectDirectory, s_TargetRegistrationDirectory);

                if (!Directory.Exists(targetRegistrationDir))
                {
                    Directory.CreateDirectory(targetRegistrationDir);
                }

                return new DirectoryInfo(targetRegistrationDir);
            }
        }

        /// <summary>
        /// The directory for the final transformed align scan
        /// </summary>
        public DirectoryInfo GeoreferencedScanDirectory
        {
            get
            {
                var transformedAlignScanDir = Path.Combine(ProjectDirectory, s_GeoreferencedScanDirectory);

                if (!Directory.Exists(transformedAlignScanDir))
                {
                    Directory.CreateDirectory(transformedAlignScanDir);
                }

                return new DirectoryInfo(transformedAlignScanDir);
            }
        }

        /// <summary>
        /// The directory for raw align scans
        /// </summary>
        public DirectoryInfo RawAlignScanDirectory
        {
            get
            {
                var alignDir = Path.Combine(ProjectDirectory, s_RawAlignScanFolder);

                if (!Directory.Exists(alignDir))
                {
                    Directory.CreateDirectory(alignDir);
                }

                return new DirectoryInfo(alignDir);
            }
        }

        /// <summary>
        /// The directory for archived system offset files.
        /// </summary>
        public DirectoryInfo SystemOffsetFileArchiveDirectory
        {
            get
            {
                var systemOffsetArchiveDir = Path.Combine(ProjectDirectory, s_SystemOffsetFileArchiveFolder);

                if (!Directory.Exists(systemOffsetArchiveDir))
                {
                    Directory.CreateDirectory(systemOffsetArchiveDir);
                }

                return new DirectoryInfo(systemOffsetArchiveDir);
            }
        }

        public DirectoryInfo VMTPositionInformationDirectory
        {
            get
            {
                var vmtPosInfoDir = Path.Combine(ProjectDirectory, s_VMTPositionInformationFolder);

                if (!Directory.Exists(vmtPosInfoDir))
                {
                    Directory.CreateDirectory(vmtPosInfoDir);
                }

                return new DirectoryInfo(vmtPosInfoDir);
            }
        }

        /// <summary>
        /// Matched targets file name.
        /// </summary>
        public static string MatchedTargetsFileName => s_MatchedTargetsFileName;

        public Guid UniqueReference => m_ID;

        /// <summary>
        /// The directory where the data for this Shotcrete project will be saved
        /// </summary>
        public string ProjectDirectory => Path.GetDirectoryName(m_ProjectPath);
        
        /// <summary>
        /// These four are folder names relative to ProjectDirectory, not full paths. Survey areas
        /// are stored in the processed folder.
        /// </summary>
        public string UnprocessedDataDirectory => s_UnprocessedFolder;

        public string ProcessedDataDirectory => s_ProcessedFolder;

        public string MatrixDirectory => s_MatrixFolder;

        public string SurveyAreaDirectory => s_ProcessedFolder;

        public static string  SystemSettingsFolder => s_SystemSettingsFolder;
        public static string  ProductFolderName => s_ProductFolder;

        public static string ProgramDataFolder => s_ProgramDataFolder;

        /// <summary>
        /// For example, the result is
        /// &lt;CommonApplicationData&gt;\&lt;company&gt;\&lt;product&gt;\Settings\ProjectDefaults\ProjectDefaults.smp.
        /// </summary>
        public static string ProjectDefaultsFilePath => Path.Combine(SystemSettingsFolder, s_DefaultProjectName, "ProjectDefaults.smp");

        /// <summary>
        /// Gets or sets the path to the most recently used data folder
        /// </summary>
        public string DataFolder
        {
            get => m_DataFolder;
            // Every assignment saves the whole project, and it throws InvalidOperationException if
            // no project path is set.
            set
            {
                m_DataFolder = value;
                Save();
            }
        }

        /// <summary>
        /// Gets the path where this <see cref="ShotcreteProject"/> is stored.
        /// </summary>
        public string ProjectPath => m_ProjectPath;

        /// <summary>
        /// Gets the filename suffix used to indicate a Survey Monitoring Project.
        /// The preceding '.' is included, the property will return '.smp'
        /// </summary>
        public static string  FileNameSuffix => s_ShotcreteProjectExtension;

        public string FileExtension => s_ShotcreteProjectExtension;

        public ShotcreteProjectInfo ProjectInfo => m_ProjectInfo;

        /// <summary>
        /// This is projected from the serialisation list, which is refreshed only in OnSerializing
        /// and on load, not from m_ChangeData directly.
        /// </summary>
        public IList<IChangeMap> ThicknessMapInfos => m_ThicknessMapInfoForSerialisation.Select(x => (IChangeMap) x).ToList();

        /// <summary>
        /// A collection of raw data uploaded to the project.
        /// </summary>
        public IReadOnlyCollection<IComparableScan> RawData => m_RawData.Scans;

        /// <summary>
        /// A collection of scans that are currently selected for comparison, for use with change detection calculations.
        /// </summary>
        public IReadOnlyCollection<IComparableScan> SelectedComparisons => m_RawData.SelectedComparisons;

        /// <summary>
        /// Read only collection of current <see cref="AlignData"/>.
        /// </summary>
        public IReadOnlyCollection<ISelectableScan> AlignData => m_AlignData.Scans;

        /// <summary>
        /// All uploaded change data.
        /// </summary>
        public IReadOnlyCollection<IChangeMap> ChangeData => m_ChangeData.ChangeMaps;

        /// <summary>
        /// Gets the person who created this Shotcrete project.
        /// </summary>
        public string CreatedBy => m_CreatedBy;

        /// <summary>
        /// Indicates whether the listener is currently active and monitoring a Project
        /// </summary>
        public bool IsListenerActive { get; }

        /// <summary>
        /// Getter and Setter for the Project lock
        /// </summary>
        public bool IsLocked
        {
            get => m_IsLocked;
            set
            {
                m_IsLocked = value;
                notifyPropertyChanged("IsLocked");
            }
        }

        /// <summary>
        /// True for projects that are or ever were georeferenced. It gates the offset and control
        /// file methods.
        /// </summary>
        public bool WasEverAGeoreferencedProject => Settings.Project.IsGeoreferencedProject || Settings.Project.GeoreferencingOverridden;

        public bool GeoreferencingWasSuccessful => Settings.Project.LatestAlignResult;

        /// <summary>
        /// Settings for this project.
        /// </summary>
        public ShotcreteProjectSettings Settings { get; set; } = new ShotcreteProjectSettings();

        #endregion

        #region On Serialization Initialisation

        /// <summary>
        /// Configure all Scan data containers after deserialising.
        /// </summary>
        [OnDeserialized]
        private void InitialiseScandataContainers(StreamingContext context)
        {
            // DataContractSerializer runs no constructor or field initialiser, so every
            // non-serialised list is null at this point and must be built here. A null serialised
            // list, meaning its element was absent from the file, is treated as empty. The
            // exception is the align list, which stays null for VersionAdjustments to detect.
            m_RawData = new RawScanList<IComparableScan>(
                new System.Collections.ObjectModel.ObservableCollection<IComparableScan>(
                    (m_UnprocessedDataForSerialisation ?? new List<DataMetaData>()).Select(x => new RawScan(x)).ToList()
                )
            );

            m_ChangeData = new ChangeMapList(
                new System.Collections.ObjectModel.ObservableCollection<IChangeMap>(
                    m_ThicknessMapInfoForSerialisation ?? new List<ThicknessMapInfo>()
                )
            );

            m_AlignData = m_AlignScansForSerialisation == null ? new AlignScanList<ISelectableScan>() : new AlignScanList<ISelectableScan>(
                    new System.Collections.ObjectModel.ObservableCollection<ISelectableScan>(
                        m_AlignScansForSerialisation.Select(x => new AlignScan(x))
                    )
                );
        }

        /// <summary>
        /// Prepare collections to be serialised prior to serialising.
        /// </summary>
        [OnSerializing]
        private void PrepareScanDataContainersForSaving(StreamingContext context)
        {
            // Copies the live scan lists into the DataMember lists just before writing. The casts
            // assume every raw and align scan carries DataMetaData and every change map is a
            // ThicknessMapInfo; any other implementation makes Save throw InvalidCastException.
            m_UnprocessedDataForSerialisation = RawData.Select(x => (DataMetaData)x.Metadata).ToList();

            m_ThicknessMapInfoForSerialisation = ChangeData.Select(x => (ThicknessMapInfo)x).ToList();

            m_AlignScansForSerialisation = AlignData.Select(x => (DataMetaData)x.Metadata).ToList();

            // Survey area metadata is rebuilt from the change maps on every save, giving one entry
            // per change map with its name, file name and reference.
            m_SurveyAreaMetadatas = ChangeData.Select(x => new ShotcreteSurveyAreaMetadata(x.Name, x.FileName, x.UniqueReference)).ToList();
        }

        #endregion

        #region On Deserialization Initialisation

        #region Survey areas

        /// <summary>
        /// The Name values of these DataMembers are the element names in existing .smp files.
        /// Changing any of them makes existing projects load with that list missing.
        /// </summary>
        [DataMember(Name = "SurveyAreaMetatData")]
        private List<ShotcreteSurveyAreaMetadata> m_SurveyAreaMetadatas = new List<ShotcreteSurveyAreaMetadata>();

        #endregion Survey areas

        [DataMember(Name = "UnprocessedDataMetaData")]
        private List<DataMetaData> m_UnprocessedDataForSerialisation = new List<DataMetaData>();

        [DataMember(Name = "ThicknessMapInformation")]
        private List<ThicknessMapInfo> m_ThicknessMapInfoForSerialisation = new List<ThicknessMapInfo>();

        [DataMember(Name = "AlignScans")]
        private List<DataMetaData> m_AlignScansForSerialisation = new List<DataMetaData>();

        #endregion

        [DataMember(Name = "CreatedBy")]
        private string m_CreatedBy = string.Empty;
        private IComparableScanList<IComparableScan> m_RawData = new RawScanList<IComparableScan>();
        private IChangeDataList m_ChangeData = new ChangeMapList();
        private ISelectableScanList<ISelectableScan> m_AlignData = new AlignScanList<ISelectableScan>();

        #region Constructor and factory methods

        /// <summary>
        /// Initialises a new instance of the <see cref="ShotcreteProject"/> class from scratch.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="directory">The directory.</param>
        /// <param name="projectInfo">The Shotcrete project information.</param>
        private ShotcreteProject(string name, string directory, ShotcreteProjectInfo projectInfo)
        {
            // The parent directory must already exist; the project lives in directory\name. For
            // directory "C:\Data" and name "A", the project file is "C:\Data\A\A.smp".
            if (directory == null)
            {
                throw new ArgumentNullException("directory");
            }

            if (!Directory.Exists(directory))
            {
                throw new ArgumentException(ErrorStrings.DIRECTORY_DOES_NOT_EXIST, "directory");
            }
            
            if (projectInfo == null)
            {
                throw new ArgumentNullException("projectInfo");
            }

            m_IsLocked = false;

            m_Name = ArgumentHelper.IsNotNull(name, "name");

            // The creator is captured once here and afterwards only travels with the file.
            m_CreatedBy = UserManager.CurrentUserDisplayName();
            
            m_ProjectLock = new object();

            m_ID = Guid.NewGuid();
            m_Version = CodeVersion;
            m_ProjectInfo = projectInfo;
            
            m_UnprocessedDataForSerialisation = new List<DataMetaData>();
            m_ThicknessMapInfoForSerialisation = new List<ThicknessMapInfo>();

            var path = Path.Combine(directory, name);

            // The folder helper is created before m_ProjectPath is set, so it must not read
            // project paths during construction.
            m_GeoreferencingFolderOperations = new GeoreferencingFolderOperations(this);

            try
            {
                // Specify project path.
                m_ProjectPath = Path.Combine(path, name + s_ShotcreteProjectExtension);

                // Create all the generic directories.
                Directory.CreateDirectory(Path.Combine(ProjectDirectory, s_UnprocessedFolder));
                Directory.CreateDirectory(Path.Combine(ProjectDirectory, s_ProcessedFolder));
                Directory.CreateDirectory(Path.Combine(ProjectDirectory, s_MatrixFolder));

                // Do if georeferencing active.
                if (ShotcreteAcquisitonSettings.Current.GeoreferencingEnabled)
                {
                    // Define and create project directories if they are not present.
                    Directory.CreateDirectory(Path.Combine(ProjectDirectory, s_RawAlignScanFolder));
                    Directory.CreateDirectory(Path.Combine(ProjectDirectory, s_TargetControlFiles));
                }

                Save();
            }
            catch
            {
                // Clean up folders if project was not created successfully.
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }

                throw;
            }
        }

        /// <summary>
        /// Discovers the projects in directory.
        /// </summary>
        /// <param name="directoryPath">The directory path.</param>
        /// <returns>The directories.</returns>
        public static IEnumerable<DirectoryInfo> DiscoverProjects(string directoryPath)
        {
            // Returns null, not an empty sequence, when the directory is missing.
            if (!Directory.Exists(directoryPath))
            {
                return null;
            }

            return DiscoverProjects(new DirectoryInfo(directoryPath));
        }

        /// <summary>
        /// Discovers the projects.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <returns>The directories.</returns>
        public static IEnumerable<DirectoryInfo> DiscoverProjects(DirectoryInfo root)
        {
            // Only immediate, non-hidden subfolders holding a readable .smp file count, newest
            // creation time first. The query is lazy and touches the disk when enumerated.
            return root
              .EnumerateDirectories("*", SearchOption.TopDirectoryOnly)
              .Where(x => !x.Attributes.HasFlag(FileAttributes.Hidden))
              .Where(x => Directories.DirectoryHasReadableFiles(x, "*" + FileNameSuffix))
              .OrderByDescending(d => d.CreationTime);
        }

        /// <summary>
        /// Creates a new Shotcrete project.
        /// </summary>
        /// <param name="name">
        /// The name of this project
        /// </param>
        /// <param name="directory">
        /// The directory for this project.
        /// </param>
        /// <param name="info">
        /// The <see cref="ShotcreteProjectInfo"/>.
        /// </param>
        /// <returns>A new instance of a <see cref="ShotcreteProject"/>.</returns>
        public static ShotcreteProject CreateNewProject(string name, string directory, ShotcreteProjectInfo info)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (directory == null)
            {
                throw new ArgumentNullException("directory");
            }
            
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            
            // The project folder is created here, or reused if it already exists. The
            // constructor's failure cleanup will delete it even in the reuse case.
            var subDirectory = Path.Combine(directory, name);
            if (!Directory.Exists(subDirectory))
            {
                Directory.CreateDirectory(subDirectory);
            }

            return new ShotcreteProject(name, directory, info);
        }

        /// <summary>
        /// Determines whether the specified shotcrete project already exists.
        /// </summary>
        /// <param name="directory">
        /// The directory.
        /// </param>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <returns>
        /// True or False.
        /// </returns>
        public static bool ProjectExists(string directory, string name)
        {
            // This checks only for the project folder, not for the .smp file inside it.
            var path = Path.Combine(directory, name);
            return Directory.Exists(path);
        }

        /// <summary>
        /// Returns a new project name.
        /// </summary>
        /// <returns>
        /// The new project name.
        /// </returns>
        public static string GetNewDefaultProjectName()
        {
            // The name has second resolution, so two calls within the same second give the same
            // name.
            return $"{DateTime.Now:yyyy-MM-dd_HH-mm-ss}";
        }

        #endregion

        #region Survey area methods

        public IShotcreteSurveyArea LoadChangeData(Guid surveyAreaID)
        {
            // Get the file name for the survey area file.
            string filename = ChangeData.Where(md => md.UniqueReference == surveyAreaID).FirstOrDefault().FileName;

            string fullpath = Path.Combine(ProjectDirectory, SurveyAreaDirectory, filename);

            UtilitiesLib.Files.Files.WaitForFile(fullpath, 30);

            return ShotcreteSurveyAreaFactory.CreateFromFile(filename, fullpath);
        }

        #endregion

        #region LoadFunction

        /// <summary>
        /// Load unprocessed data from disk.
        /// </summary>
        /// <param name="fileMetaData">Meta data of a file to load.</param>
        /// <returns>Contents of file as a collection of points.</returns>
        public I3DPointSet<IMonitorable> LoadUnprocessedData(DataModel.IDataMetaData fileMetaData)
        {
            UtilitiesLib.ArgumentHelper.AssertIsNotNull(fileMetaData, nameof(fileMetaData));

            string error;
            // The file name is resolved against the UnprocessedData folder. Intensity is kept on
            // each point. A read failure becomes a plain Exception carrying the reader's message.
            if (PointFileReader.TryReadI3DIntensityPoint(Path.Combine(ProjectDirectory, UnprocessedDataDirectory, fileMetaData.Filename), out I3DPointSet<I3DIntensityPoint> points, out error))
            {
                return points.Select(pt => MonitoringPointFactory.CreateMonitoringPoint(pt.X, pt.Y, pt.Z, pt.Intensity)).AsI3DPointSet();
            }
            else
            {
                throw new Exception(error);
            }
        }

        /// <summary>
        /// Load align data from disk.
        /// </summary>
        /// <param name="fileMetaData">Meta data of a file to load.</param>
        /// <returns>Contents of file as a collection of points.</returns>
        public I3DPointSet<IMonitorable> LoadAlignData(DataModel.IDataMetaData fileMetaData)
        {
            UtilitiesLib.ArgumentHelper.AssertIsNotNull(fileMetaData, nameof(fileMetaData));

            string error;
            // Align files are read from RawAlignData, which this call creates if it is missing.
            if (PointFileReader.TryReadI3DIntensityPoint(Path.Combine(RawAlignScanDirectory.FullName, fileMetaData.Filename), out I3DPointSet<I3DIntensityPoint> points, out error))
            {
                return points.Select(pt => MonitoringPointFactory.CreateMonitoringPoint(pt.X, pt.Y, pt.Z, pt.Intensity)).AsI3DPointSet();
            }
            else
            {
                throw new Exception(error);
            }
        }

        #endregion

        #region SaveFunctions

        /// <summary>
        /// Add new unprocessed data metadata to list.
        /// </summary>
        /// <param name="rawScan">rawScan to add.</param>
        public void AddUnprocessedData(DataMetaData rawScan)
        {
            m_RawData.AddScan(new RawScan(rawScan));
            Save();
        }

        /// <summary>
        /// Add new thickness map metadata to list.
        /// </summary>
        /// <param name="thicknessMapInfo">Thickness map info to add.</param>
        public void AddNewChangeMap(ThicknessMapInfo thicknessMapInfo)
        {
            m_ChangeData.AddScan(thicknessMapInfo);
            notifyPropertyChanged(nameof(ThicknessMapInfos));
            Save();
        }

        /// <summary>
        /// Add new align scan to align skan list. Will also save project.
        /// </summary>
        /// <param name="alignScan">align scan to add.</param>
        public void AddNewAlignScan(DataMetaData alignScan)
        {
            m_AlignData.AddScan(new AlignScan(alignScan));
            notifyPropertyChanged(nameof(AlignData));
            Save();
        }

        /// <summary>
        /// Get align scan by Metadata object.
        /// </summary>
        /// <param name="metaData">Metadata of align scan to find.</param>
        /// <returns>Align scan.</returns>
        public ISelectableScan GetAlignScanByFilename(DataMetaData metaData)
        {
            return GetAlignScanByFilename(metaData.Filename);
        }

        /// <summary>
        /// Get align scan by filename.
        /// </summary>
        /// <param name="fileName">Filename of align scan to find.</param>
        /// <returns>Align scan.</returns>
        public ISelectableScan GetAlignScanByFilename(string fileName)
        {
            return m_AlignData.GetByFileName(fileName);
        }

        /// <summary>
        /// Gets the selected AlignScan. Will return NULL if <see cref="ISelectableScan.IsSelected"/> is not true for
        /// any of the align scans.
        /// </summary>
        /// <returns>Selected AlignScan.</returns>
        public ISelectableScan GetSelectedAlignScan()
        {
            var alignScans = m_AlignData.Scans;
            if (alignScans == null)
            {
                return null;
            }

            // If several scans are selected, the first one in list order is returned.
            return alignScans.Where(x => x.IsSelected).FirstOrDefault();
        }

        public void ClearSelectedComparisons()
        {
            m_RawData.ClearSelectedComparisons();
        }

        #endregion

        #region Retrieve unprocessed data

        /// <summary>
        /// Get scan by unique reference.
        /// </summary>
        /// <param name="uniqueReference">Scan unique reference.</param>
        /// <returns>Scan.</returns>
        public IComparableScan GetScanByUniqueReference(Guid uniqueReference)
        {
            return m_RawData.GetByUniqueReference(uniqueReference);
        }

        /// <summary>
        /// Get scan by filename.
        /// </summary>
        /// <param name="metaData">Scan filename.</param>
        /// <returns>Scan.</returns>
        public IComparableScan GetScanByFileName(DataMetaData metaData)
        {
            return m_RawData.GetByFileName(metaData.Filename);
        }

        /// <summary>
        /// Get scan by filename.
        /// </summary>
        /// <param name="fileName">Scan filename.</param>
        /// <returns>Scan.</returns>
        public IComparableScan GetScanByFileName(string fileName)
        {
            return m_RawData.GetByFileName(fileName);
        }

        /// <summary>
        /// Checks the target control point file exists.
        /// </summary>
        /// <returns>True if it exists.</returns>
        public bool CheckTargetControlPointFileExists()
        {
            // Path.Combine throws ArgumentNullException when no control file name is set.
            string controlPointsFilePath = Path.Combine(TargetControlFilesDirectory.FullName, Settings.Project.TargetControlFileName);
            return File.Exists(controlPointsFilePath);
        }

        /// <summary>
        /// Try to load target control points from file.
        /// </summary>
        /// <param name="controlPoints">Output, the target control points.</param>
        /// <param name="error">If there is a problem it will populate this out.</param>
        /// <returns>True if sucessfully loaded.</returns>
        public bool LoadTargetControlPoints(out I3DPointSet<I3DNamedMonitoringPoint> controlPoints, out string error)
        {
            controlPoints = null;
            error = string.Empty;

            // Check project has a specified target control file.
            if (Settings.Project.TargetControlFileName == null)
            {
                error = string.Format(ErrorStrings.COULD_NOT_LOAD_TARGET_CONTROL_FILE_REASON, ErrorStrings.A_TARGET_CONTROL_FILE_MUST_BE_SELECTED);
                return false;
            }

            // Load control point file
            IReadOnlyList<NamedPoint> controlPointsFromFile;
            string controlPointsFilePath = Path.Combine(TargetControlFilesDirectory.FullName, Settings.Project.TargetControlFileName);
            if (!PointFileReader.TryReadCSV(controlPointsFilePath, out controlPointsFromFile, out error, true))
            {
                error = string.Format(ErrorStrings.COULD_NOT_LOAD_TARGET_CONTROL_FILE_REASON, error);
                return false;
            }

            controlPoints = controlPointsFromFile.Select(x => new NamedMonitoringPoint3D(x.X, x.Y, x.Z, x.Name)).AsI3DPointSet();

            Logger.Log("Target control points loaded successfully.", s_LogSource, ApplicationLogType.StatusUpdate);

            return true;
        }

        /// <summary>
        /// Load the latest align transfromation matrix and its directory.
        /// </summary>
        /// <param name="transformationMatrix">transformation matrix to output.</param>
        /// <param name="directory">director of align transfomration matrix file to output.</param>
        /// <param name="error">error is file does not exist.</param>
        /// <returns>True is found.</returns>
        public bool LoadLatestAlignTransformationMatrix(out RealMatrix transformationMatrix, out DirectoryInfo directory, out string error)
        {
            return m_GeoreferencingFolderOperations.LoadLatestAlignTransformationMatrix(out transformationMatrix, out directory, out error);
        }

        /// <summary>
        /// Load the latest georeferencing transfromation matrix and its directory.
        /// </summary>
        /// <param name="transformationMatrix">transformation matrix to output.</param>
        /// <param name="directory">directory of the latest georeferencing transformation matrix folder.</param>
        /// <param name="error">error is file does not exist.</param>
        /// <returns>True is found.</returns>
        public bool LoadLatestGeoreferencingTransformationMatrix(out RealMatrix transformationMatrix, out DirectoryInfo directory, out string error)
        {
            return m_GeoreferencingFolderOperations.LoadLatestGeoreferencingTransformationMatrix(out transformationMatrix, out directory, out error);
        }

        #endregion

        #region Save raw data to file

        /// <summary>
        /// Save Target detection outputs to correct folder in the project, including a sub folder.
        /// </summary>
        /// <param name="georeferencing">Target detection results.</param>
        /// <param name="metaData">scan which is geo referenced meta data.</param>
        public void TargetDetectionWrites(GeoreferencingResults georeferencing, Shotcrete.Settings.GeoreferencingMetaData metaData)
        {
            m_GeoreferencingFolderOperations.TargetDetectionWrites(georeferencing, metaData);
        }

        /// <summary>
        /// Save outputs for target registration to disk.
        /// </summary>
        /// <param name="georeferencing">Target detection results.</param>
        /// <param name="alignScanPoints">Align scan points in VMTFrame.</param>
        /// <param name="calibrationMatrix">The calibration matrix to use at the point of loading...</param>
        /// <param name="metaData">Target registration metadata</param>
        /// <param name="debug">If debug outputs should be saved.</param>
        public void TargetRegistrationWrites(GeoreferencingResults georeferencing, I3DPointSet<I3DIntensityPoint> alignScanPoints,
            RealMatrix calibrationMatrix, Shotcrete.Settings.GeoreferencingMetaData metaData, bool debug)
        {
            m_GeoreferencingFolderOperations.TargetRegistrationWrites(georeferencing, alignScanPoints, calibrationMatrix, metaData, debug);
        }

        /// <summary>
        /// Archive the <see cref="TargetDetectionDirectory"/>, <see cref="GeoreferencingTransformationMatrixDirectory"/>,
        /// <see cref="TargetRegistrationDirectory"/> and <see cref="GeoreferencedScanDirectory"/> into numbered sub folders.
        /// </summary>
        /// <param name="keepMostRecent">The keep most recent.</param>
        public void ArchiveGeoreferencingFolders(bool keepMostRecent)
        {
            m_GeoreferencingFolderOperations.ArchiveGeoreferencingFolders(keepMostRecent);
        }

        /// <summary>
        /// Archive a vmt tranfer file.
        /// </summary>
        /// <param name="vMTTransferFile">File to archive.</param>
        /// <returns>True file is archvied successfully or already has been.</returns>
        public bool ArchiveVMTTransferFile(IArchivableFile vMTTransferFile)
        {
            // An already archived file counts as success, and the move error text is discarded.
            if (vMTTransferFile.Archived)
            {
                return true;
            }
            else
            {
                return vMTTransferFile.MoveFileToArchiveFolder(VMTPositionInformationDirectory, out string error);
            }
        }

        /// <summary>
        /// Save this Shotcrete Project.
        /// </summary>
        public void Save()
        {
            // Check a project path has been assigned
            if (m_ProjectPath == null)
            {
                // m_ProjectPath is set by the constructor before its first save and by LoadProject
                // straight after deserialising.
                throw new InvalidOperationException();
            }

            // A new project has no file yet, so the wait applies only when overwriting.
            if (File.Exists(m_ProjectPath))
            {
                UtilitiesLib.Files.Files.WaitForFile(m_ProjectPath, 30);
            }

            Save(m_ProjectPath);
        }

        /// <summary>
        /// Archives the current offset matrix as a CAL file in <see cref="ShotcreteProject.SystemOffsetFileArchiveDirectory"/> and assigns the new offset matrix to the project.
        /// </summary>
        /// <param name="newMatrix">New offset matrix.</param>
        /// <param name="systemOffsetFileName">New offset file name.</param>
        /// <param name="mrse">Mrse found in alignment.</param>
        public void SetNewSystemOffsetMatrix(RealMatrix newMatrix, string systemOffsetFileName, double mrse)
        {
            // Offset and control-file changes are only allowed on projects that are, or ever were,
            // georeferenced. Other projects get InvalidOperationException.
            if (!WasEverAGeoreferencedProject)
            {
                throw new InvalidOperationException();
            }

            // Move old file to archive first before overwriting.
            if (Settings.Project.GetProjectOffsetMatrix(out var currentOffsetMatrix, out var currentOffsetFileName))
            {
                if (!UtilitiesLib.Files.MatrixIOUtils.Try4x4ToCAL(currentOffsetMatrix, Path.Combine(SystemOffsetFileArchiveDirectory.FullName, Path.ChangeExtension(Settings.Project.AlignProjectCalibrationMatrixName, ".cal")), UtilitiesLib.Files.FileAlreadyExistsWriteAction.ThrowException, out var errorMessage))
                {
                    Logger.Log("Could not output archived system offset file file. Translated error: " + errorMessage, s_LogSource, ApplicationLogType.Error);
                }
                else
                {
                    Logger.Log("Old system offset file archived successfully.", s_LogSource);
                }
            }
            else
            {
                Logger.Log("Could not archive system offset file due to current offset matrix being invalid or missing.", s_LogSource, ApplicationLogType.Error);
            }

            // Assign new system calibration information to project.
            Settings.Project.SetProjectOffsetMatrix(newMatrix, systemOffsetFileName, mrse);

            Save();
        }

        /// <summary>
        /// Moves the current target control file to <see cref="ShotcreteProject.TargetControlFileArchiveDirectory"/>, writes the new control file and updates <see cref="ProjectSettings.TargetControlFileName"/>.
        /// </summary>
        /// <param name="newFileName">New file name.</param>
        /// <param name="points">The collection of named points in the file to write.</param>
        /// <param name="error">Any errors produced during the process.</param>
        /// <returns>True if successful.</returns>
        public bool SetNewTargetControlFile(string newFileName, IEnumerable<NamedPoint> points, out string error)
        {
            if (!WasEverAGeoreferencedProject)
            {
                throw new InvalidOperationException();
            }

            // Move old file to archive first before overwriting.
            var targetControlFilePath = Settings.Project.TargetControlFileName == null ? null : Path.Combine(TargetControlFilesDirectory.FullName, Settings.Project.TargetControlFileName);

            // move file if it exists, otherwise log it
            if (File.Exists(targetControlFilePath))
            {
                // ThrowException means that a file with the same name already in the archive makes
                // this move fail. That failure is only logged, and the new file is still written.
                if (!UtilitiesLib.Files.Files.MoveFile(new FileInfo(targetControlFilePath), TargetControlFileArchiveDirectory.FullName, UtilitiesLib.Files.FileAlreadyExistsWriteAction.ThrowException, out string errorMessage))
                {
                    Logger.Log("Could not archive target control file. Translated error: " + errorMessage, s_LogSource, ApplicationLogType.Error);
                }
                else
                {
                    Logger.Log("Old target control file archived successfully.", s_LogSource);
                }
            }
            else
            {
                Logger.Log("Could not archive target control file due to the current file being missing.", s_LogSource, ApplicationLogType.Error);
            }

            // Write new target control file.
            var writer = new PointFileWriter(TargetControlFilesDirectory.FullName, false)
            {
                FileAlreadyExistsAction = UtilitiesLib.Files.FileAlreadyExistsWriteAction.Increment
            };

            // With the Increment action the writer may choose a different name than newFileName,
            // and writtenName is what gets stored. If writing fails, the old file has already been
            // archived and the setting still names it.
            if (!writer.TryToFlexibleCSV(points, newFileName, out var writtenName, out error))
            {
                return false;
            }

            Settings.Project.TargetControlFileName = writtenName;
            Save();
            return true;
        }

        /// <summary>
        /// Moves the current target control file to <see cref="ShotcreteProject.TargetControlFileArchiveDirectory"/>, moves the given file into the target control directory and updates <see cref="ProjectSettings.TargetControlFileName"/>.
        /// </summary>
        /// <param name="newFilePath">New file path.</param>
        public void SetNewTargetControlFile(string newFilePath)
        {
            if (!WasEverAGeoreferencedProject)
            {
                throw new InvalidOperationException();
            }

            // Create file info from path.
            var fileInfo = new FileInfo(newFilePath);
            if (!fileInfo.Exists)
            {
                throw new ArgumentException("newFilePath");
            }

            // Copy the file to temp incase it is located in the target control directory.
            var newFilePathCopy = Path.Combine(Path.GetTempPath(), Path.GetFileName(newFilePath));
            if (File.Exists(newFilePathCopy))
            {
                File.Delete(newFilePathCopy);
            }

            File.Copy(newFilePath, newFilePathCopy);

            // Move old file to archive first before overwriting.
            var targetControlFilePath = Settings.Project.TargetControlFileName == null ? null : Path.Combine(TargetControlFilesDirectory.FullName, Settings.Project.TargetControlFileName);

            // File.Exists returns false for a null path, so a project with no control file set
            // takes the "missing" branch and is only logged.
            if (File.Exists(targetControlFilePath))
            {
                if (!UtilitiesLib.Files.Files.MoveFile(new FileInfo(targetControlFilePath), TargetControlFileArchiveDirectory.FullName, UtilitiesLib.Files.FileAlreadyExistsWriteAction.ThrowException, out string errorMessage))
                {
                    Logger.Log("Could not archive target control file. Translated error: " + errorMessage, s_LogSource, ApplicationLogType.Error);
                }
                else
                {
                    Logger.Log("Old target control file archived successfully.", s_LogSource);
                }
            }
            else
            {
                Logger.Log("Could not archive target control file due to the current file being missing.", s_LogSource, ApplicationLogType.Error);
            }

            // Move new file to target control directory.
            if (!UtilitiesLib.Files.Files.MoveFile(new FileInfo(newFilePathCopy), TargetControlFilesDirectory.FullName, fileInfo.Name, UtilitiesLib.Files.FileAlreadyExistsWriteAction.Increment, out string movedPath, out string innerError))
            {
                throw new IOException(innerError);
            }

            // Assign new file names.
            Settings.Project.TargetControlFileName = Path.GetFileName(movedPath);
            Save();
        }

        /// <summary>
        /// Remove align scan from collection of project align scans
        /// </summary>
        /// <param name="scan"><see cref="ISelectableScan"/> to remove from collection of project align scans.</param>
        /// <param name="error">Any errors produced during the process.</param>
        /// <returns>True if successful.</returns>
        public bool RemoveAlignScan(ISelectableScan scan, out string error)
        {
            if (!m_AlignData.Contains(scan))
            {
                error = ErrorStrings.SCAN_IS_NOT_IN_PROJECTS_SCAN_LIST;
                return false;
            }

            // A project must keep at least one align scan, so removing the last one is refused.
            if (m_AlignData.Scans.Count == 1)
            {
                error = ErrorStrings.CANNOT_DELETE_THE_LAST_ALIGN_SCAN_IN_A_PROJECT;
                return false;
            }

            m_AlignData.RemoveScan(scan);

            // Check if align scan is given as active align scan.
            if (IsActiveAlignScan(scan))
            {
                Settings.Project.ActiveAlignScanUniqueID = Guid.Empty;
                ArchiveGeoreferencingFolders(false);
            }

            Save();

            error = string.Empty;
            return true;
        }

        /// <summary>
        /// Remove raw data from collection of project raw data.
        /// </summary>
        /// <param name="scan"><see cref="IComparableScan"/> to remove from collection of project raw data.</param>
        /// <param name="error">Any errors produced during the process.</param>
        /// <returns>True if successful.</returns>
        public bool RemoveRawData(IComparableScan scan, out string error)
        {
            if (!m_RawData.Contains(scan))
            {
                error = ErrorStrings.SCAN_IS_NOT_IN_PROJECTS_SCAN_LIST;
                return false;
            }

            m_RawData.RemoveScan(scan);
            Save();

            error = string.Empty;
            return true;
        }

        #endregion

        /// <summary>
        /// Loads a <see cref="ShotcreteProject"/> from the given directory.
        /// </summary>
        /// <param name="directory">
        /// The directory.
        /// </param>
        /// <param name="project">
        /// The <see cref="ShotcreteProject"/> that was loaded.
        /// </param>
        /// <param name="error">
        /// Error used when load fails,
        /// </param>
        /// <returns>
        /// True if load was successful, otherwise false.
        /// </returns>
        public static bool LoadProject(DirectoryInfo directory, out ShotcreteProject project, out string error)
        {
            // The first .smp file found in the folder is the one loaded.
            var directoryFiles = directory.GetFiles("*.smp");
            return LoadProject(Path.Combine(directory.FullName, directoryFiles.FirstOrDefault().Name), out project, out error);
        }

        /// <summary>
        /// Attempts to Load Project.
        /// </summary>
        /// <param name="path">Path to Shotcrete Project xml.</param>
        /// <param name="shotcreteProject">Loaded Shotcrete Project.</param>
        /// <param name="error">Error if Load is unsucessful.</param>
        /// <returns>True if load is sucessful.</returns>
        public static bool LoadProject(string path, out ShotcreteProject shotcreteProject, out string error)
        {
            // Order matters here. Legacy type names are rewritten in the file before
            // deserialising, then the fields that are not serialised are filled in. Settings are
            // loaded before VersionAdjustments, which reads them and may save. Exceptions from
            // reading or deserialising propagate rather than producing a false return.
            UtilitiesLib.Files.Files.WaitForFile(path, 30);

            ProjectXMLAdjustments(path);

            // Load the Shotcrete project
            shotcreteProject = DeserialiseShotcreteProject(path);

            // After loading, assign those that don't get serialised.
            shotcreteProject.m_ProjectLock = new object();
            shotcreteProject.m_ProjectPath = path;

            shotcreteProject.m_GeoreferencingFolderOperations = new GeoreferencingFolderOperations(shotcreteProject);

            // Load the settings
            shotcreteProject.Settings = ShotcreteProjectSettings.LoadFromPath(shotcreteProject.ProjectDirectory);

            // Make any backwards compatibility setting changes available
            if (!shotcreteProject.VersionAdjustments(out error))
            {
                shotcreteProject = null;
                return false;
            }

            // This runs after VersionAdjustments because the version 3 migration may have just
            // chosen the active align scan.
            shotcreteProject.SetActiveAlignScanAsSelected();

            error = string.Empty;
            return true;
        }

        /// <summary>
        /// Load a shotcrete project.
        /// </summary>
        /// <param name="defaultProject">defaultProject to load from disk.</param>
        /// <param name="error">error to output</param>
        /// <returns>True if is loaded or created sucessfully.</returns>
        public static bool LoadDefaultProject(out ShotcreteProject defaultProject, out string error)
        {
            // The defaults project is an ordinary project named ProjectDefaults under the system
            // settings folder. Its file is
            // SystemSettingsFolder\ProjectDefaults\ProjectDefaults.smp, which is exactly where
            // CreateDefaultProject puts it.
            if (File.Exists(ProjectDefaultsFilePath))
            {
                if (!LoadProject(ProjectDefaultsFilePath, out defaultProject, out error))
                {
                    return false;
                }
            }
            else
            {
                // Create it if it doesn't exist.
                defaultProject = CreateDefaultProject();
            }

            // Settings are loaded into the existing settings object from the project directory in
            // both branches, so a freshly created defaults project also reads whatever settings
            // file is already on disk there.
            defaultProject.Settings.Load(defaultProject.ProjectDirectory);

            error = string.Empty;
            return true;
        }

        #region Constructor and Factory methods from ShotcreteProjectSettings

        /// <summary>
        /// Creates a new Shotcrete Project from a <see cref="ShotcreteProjectSettings"/>.
        /// </summary>
        /// <param name="settings">The new Shotcrete <see cref="ShotcreteProjectSettings"/></param>
        /// <returns>The new instance of a <see cref="ShotcreteProject"/></returns>
        [Obsolete]
        public static ShotcreteProject CreateFromSettings(ShotcreteProjectSettings settings)
        {
            CreateFromSettings(settings, out var project, out _);

            return project;
        }

        /// <summary>
        /// Creates a new Shotcrete Project from a <see cref="ShotcreteProjectSettings"/>.
        /// </summary>
        /// <param name="settings"> The <see cref="ShotcreteProjectSettings"/>.</param>
        /// <param name="project"> The <see cref="ShotcreteProject"/>.</param>
        /// <param name="error"> An error string for the for the gui.</param>
        /// <returns>True if successful.</returns>
        public static bool CreateFromSettings(ShotcreteProjectSettings settings, out ShotcreteProject project, out string error)
        {
            try
            {
                // The constructor already saves once with default settings. The object initialiser
                // then swaps in the given settings, and the Save below writes them. Only
                // IOException is turned into a false return; other exceptions propagate.
                var newProject = new ShotcreteProject(settings.Project.ProjectName, settings.Project.ProjectFolder,
                                                      new ShotcreteProjectInfo(DateTime.Now, String.Empty))
                {
                    Settings = settings
                };

                // Copy control file from controlpointarchive folder to project only if project will be a georeferenced project.
                // This is because the system is unable to operate without a target file.
                if (settings.Project.IsGeoreferencedProject)
                {
                    // Get target control point file name.
                    var targetControlPointFileName = settings.Project.TargetControlFileName;

                    // Copy the file to project.
                    File.Copy(Path.Combine(ShotcreteAcquisitonSettings.TargetControlFileFolder, targetControlPointFileName), Path.Combine(newProject.TargetControlFilesDirectory.FullName, targetControlPointFileName));
                }

                newProject.Save();

                project = newProject;
            }
            catch (IOException ex)
            {
                project = null;
                error = ErrorStrings.COULD_NOT_CREATE_PROJECT;

                Logger.Log("Unable to create shotcrete project setting file", s_LogSource, ApplicationLogType.Error, ex);
                return false;
            }

            error = string.Empty;
            return true;
        }

        #endregion

        #region Settings Related Methods

        /// <summary>
        /// Construct a SR50FieldOfView object based on VMC configurations.
        /// </summary>
        /// <returns>Scanner FieldOfView.</returns>
        public IDifferentialFieldOfView GetSR50FieldOfView()
        {
            // Get a reference to the scanner node for readability
            var node = Settings.Scanner;

            return DifferentialFieldOfView.CreateFromAngles(
                node.VerticalStartAngle,
                node.VerticalStopAngle,
                node.HorizontalStartAngle,
                node.HorizontalStopAngle,
                node.Resolution);
        }

        /// <summary>
        /// Validates that the project is valid for georeferencing.
        /// </summary>
        /// <param name="error">Outputs any errors.</param>
        /// <returns>True project is valid.</returns>
        public bool ValidateGeoreferencing(out string error)
        {
            if (!PointFileReader.TryReadCSV(Path.Combine(TargetControlFilesDirectory.FullName, Settings.Project.TargetControlFileName), out IReadOnlyList<NamedPoint> controlPoints, out error, true))
            {
                error = ErrorStrings.PROJECTS_TARGET_CONTROL_FILE_IS_NOT_VALID + " " + error;
                Logger.Log("Project has an invalid target control file: " + error, s_LogSource);
                return false;
            }

            // Every control point must have a name. A file with an unnamed point is rejected even
            // when it parses.
            if (controlPoints.Any(x => string.IsNullOrWhiteSpace(x.Name)))
            {
                error = ErrorStrings.PROJECTS_TARGET_CONTROL_FILE_IS_NOT_VALID + " " + ErrorStrings.NAME_IS_MISSING_FOR_ONE_OR_MORE_POINTS_IN_THE_TARGET_CONTROL_FILE;
                return false;
            }

            error = string.Empty;
            return true;
        }

        /// <summary>
        /// Reset project settings to that of the default shotcrete project settings.
        /// </summary>
        public void ResetSettingsToDefaults()
        {
            // Only the project name and path survive the reset; every other project setting
            // returns to the values of a fresh ShotcreteProjectSettings.
            ShotcreteProjectSettings newSettings = new ShotcreteProjectSettings();

            // Retain project name and path.
            newSettings.Project.ProjectName = Settings.Project.ProjectName;
            newSettings.Project.ProjectPath = Settings.Project.ProjectPath;

            Settings = newSettings;
            Save();
        }

        /// <summary>
        /// Determines whether and <see cref="DataModel.Scans.IScan"/> in the <see cref="ShotcreteProject.AlignData"/> is the <see cref="ShotcreteProject.Settings.Project.ActiveAlignScan"/> for this project.
        /// </summary>
        /// <param name="scan"><see cref="DataModel.Scans.IScan"/> to test is active <see cref="AlignData"/>.</param>
        /// <returns>True if <see cref="DataModel.Scans.IScan"/> is the <see cref="ShotcreteProject.Settings.Project.ActiveAlignScan"/>.</returns>
        public bool IsActiveAlignScan(IScan scan)
        {
            // A null scan or an empty align list is never active.
            if (m_AlignData.Scans == null || m_AlignData.Scans.Count() < 1 || scan == null)
            {
                return false;
            }

            return scan.Metadata.UniqueReference == Settings.Project.ActiveAlignScanUniqueID;
        }

        #endregion Settings Methods

        /// <summary>
        /// Writes the project XML and then the settings file under one lock, so concurrent saves
        /// from different threads cannot interleave on the same file. XmlWriter.Create truncates
        /// the target as soon as it opens it, so a backup copy is taken first. For "A.smp" the
        /// backup is "A.smp~", and it is left on disk after a successful save.
        /// </summary>
        private void Save(string path)
        {
            // m_ProjectLock is not serialised, so it is set in the constructor and again in
            // LoadProject. Any other way of obtaining an instance must set it before saving, or
            // lock throws.
            lock (m_ProjectLock)
            {
                string backupPath = path + "~";

                if (File.Exists(path))
                {
                    File.Copy(path, backupPath, true);
                }

                try
                {
                    var serialiser = new DataContractSerializer(typeof(ShotcreteProject));
                    using (XmlWriter writer = XmlWriter.Create(path))
                    {
                        serialiser.WriteObject(writer, this);
                    }

                    Settings.Save(ProjectDirectory);
                }
                catch (Exception)
                {
                    // Any failure, including one from Settings.Save after the XML was fully
                    // written, restores the previous project file from the backup and rethrows.
                    // The settings file is not rolled back.
                    if (File.Exists(backupPath))
                    {
                        File.Copy(backupPath, path, true);
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// Notify property has changed
        /// </summary>
        /// <param name="property_name">Property which has changed</param>
        protected void notifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string property_name = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
        }

        private static ShotcreteProject CreateDefaultProject()
        {
            // This path must stay consistent with ProjectDefaultsFilePath, because the constructor
            // builds directory\name\name.smp.
            return CreateNewProject(s_DefaultProjectName, s_SystemSettingsFolder, new ShotcreteProjectInfo(DateTime.Now, ""));
        }

        /// <summary>
        /// Make necessary changes to the project depending on its version.
        /// </summary>
        /// <param name="error">Error.</param>
        /// <returns>True if able to make project acceptable.</returns>
        private bool VersionAdjustments(out string error)
        {
            // Migrations run in ascending order and stack up: a version 0 file passes through
            // every block below whose "m_Version < n" test holds. When adding a step, gate it on
            // the new number and raise CodeVersion to match. A project already at CodeVersion
            // skips straight to the default-project check.
            if (m_Version != CodeVersion)
            {
                if (m_Version < 1)
                {
                    if (ProjectInfo == null)
                    {
                        m_ProjectInfo = ShotcreteProjectInfo.CreateEmptyInfo();
                    }

                    if (m_ThicknessMapInfoForSerialisation == null)
                    {
                        m_ThicknessMapInfoForSerialisation = new List<ThicknessMapInfo>();
                    }
                }

                // If this is a georeferencing project and offset matrix does not exist, set identity as among the project's settings.
                if (m_Version < 2 && WasEverAGeoreferencedProject && !Settings.Project.DoesProjectOffsetMatrixExist())
                {
                    AlignSystemCalibrationFile alignSystemCalibrationFile = new AlignSystemCalibrationFile();

                    // Set system calibration matrix.
                    if (alignSystemCalibrationFile.LoadCurrentSystemCalibrationFile(out var calibrationError))
                    {
                        Settings.Project.SetProjectOffsetMatrix(alignSystemCalibrationFile.SystemCalibrationMatrix, alignSystemCalibrationFile.CurrentSystemCalibrationFileName, 0.0);
                    }
                    else
                    {
                        Logger.Log("Loading system calibration file failed: " + calibrationError, s_LogSource, ApplicationLogType.Error);
                        Settings.Project.SetProjectOffsetMatrix(RealMatrix.CreateIdentity(4), string.Empty, 0.0);
                    }

                    Settings.Save(ProjectDirectory);
                }

                if (m_Version < 3 && WasEverAGeoreferencedProject)
                {
                    // Target detection thresholds used to be global; these lines copy the current
                    // machine values into the project so it keeps working with per-project
                    // settings.
                    Settings.Project.AlignMinimumNumberOfPixelsPerTarget = ShotcreteAcquisitonSettings.Current.LivoxDetectedTargetAreaFilterThreshold;
                    Settings.Project.AlignTargetIntensityLowerLimit = ShotcreteAcquisitonSettings.Current.TargetDetectionIntensityThreshold;
                    Settings.Project.AlignTargetIntensityUpperLimit = ShotcreteAcquisitonSettings.Current.TargetDetectionIntensityUpperThreshold;

                    // The AlignScans element is absent from pre-version-3 files, so the
                    // deserialiser leaves this list null, and InitialiseScandataContainers
                    // deliberately keeps it null in that case. That null is the signal to rebuild
                    // the align list from the files in RawAlignData: each file becomes a scan
                    // named after the file without its extension, dated by the file's creation
                    // time.
                    if (m_AlignScansForSerialisation == null)
                    {
                        foreach (var file in RawAlignScanDirectory.GetFiles())
                        {
                            m_AlignData.AddScan(new AlignScan(new DataMetaData(Path.GetFileNameWithoutExtension(file.Name), file.Name, file.CreationTime)));
                        }

                        m_AlignScansForSerialisation = new List<DataMetaData>();
                    }

                    // Get Align transformation matrices given they are within the project data.
                    if (!m_GeoreferencingFolderOperations.AddMissingAlignAndGeoreferencingTransformationMatrices(out var newError))
                    {
                        Logger.Log("Error adding missing align transformation files: " + newError, s_LogSource, ApplicationLogType.Error);
                    }

                    // The newest align scan by creation time becomes the active one. This only
                    // happens if at least one scan exists and an align transformation matrix was
                    // found or restored by the step above.
                    if ((m_AlignData.Scans is object)
                         && (m_AlignData.Scans.Count > 0)
                         && m_GeoreferencingFolderOperations.LoadLatestAlignTransformationMatrix(
                             out var align,
                             out var directory,
                             out var alignError))
                    {
                        Settings.Project.ActiveAlignScanUniqueID = m_AlignData
                            .Scans.Select(x => (IDataMetaData)x.Metadata)
                            .OrderByDescending(x => x.CreationTime)
                            .Select(x => x.UniqueReference)
                            .First();
                    }

                    if (Settings.Project.GetProjectOffsetMatrix(out var offset, out var offsetError))
                    {
                        // offsetError is reused here as the out parameter of the calibration load.
                        // It only fills in a missing calibration file name and does not change the
                        // matrix.
                        if (Settings.Project.AlignProjectCalibrationMatrixName == string.Empty)
                        {
                            AlignSystemCalibrationFile alignSystemCalibrationFile = new AlignSystemCalibrationFile();
                            if (alignSystemCalibrationFile.LoadCurrentSystemCalibrationFile(out offsetError))
                            {
                                Settings.Project.AlignProjectCalibrationMatrixName = alignSystemCalibrationFile.CurrentSystemCalibrationFileName;
                            }
                        }
                    }
                }

                // A file from a newer release skips every "< n" block above and is rejected here.
                // m_Version is never lowered and the file is not rewritten.
                if (m_Version > CodeVersion)
                {
                    error = ErrorStrings.PROJECT_CAN_ONLY_RUN_ON_LATER_VERSIONS_OF_THE_SOFTWARE;
                    return false;
                }

                // Stamping the version and saving makes each migration permanent. The next load of
                // the same project sees CodeVersion and runs none of the blocks again.
                m_Version = CodeVersion;
                Save();
            }

            // Checks if the default project version is greater then the acquisition settings version
            // if it is, then update those settings
            if (Name == s_DefaultProjectName)
            {
                int defaultSettingsVersion = ShotcreteAcquisitonSettings.Default.Version;

                if (defaultSettingsVersion > ShotcreteAcquisitonSettings.Current.Version)
                {
                    if (ShotcreteAcquisitonSettings.Current.Version < 1)
                    {
                        // update matrix required
                        ShotcreteAcquisitonSettings.Current.MatrixRequired = ShotcreteAcquisitonSettings.Default.MatrixRequired;
                    }

                    ShotcreteAcquisitonSettings.Current.Version = defaultSettingsVersion;
                    ShotcreteAcquisitonSettings.Current.Save();
                }
            }

            error = string.Empty;
            return true;
        }

        private static void ProjectXMLAdjustments(string path)
        {
            // This is a plain text replace over the whole file, so every occurrence of these
            // strings changes, not only type names. The file on disk is overwritten once for each
            // legacy name found.
            string[] xmlSubTypes = new[] { "_3DLMTechnicalMonitoringAreas", "SSTechnicalMonitoringAreas" };

            string standardXmlSubType = "TechnicalMonitoringAreas";

            string xmlContents = File.ReadAllText(path);

            foreach (string subType in xmlSubTypes)
            {
                if (xmlContents.Contains(subType))
                {
                    xmlContents = xmlContents.Replace(subType, standardXmlSubType);
                    File.WriteAllText(path, xmlContents);
                }
            }
        }

        private static ShotcreteProject DeserialiseShotcreteProject(string path)
        {
            ShotcreteProject newProject;

            // DataMetaData is registered here as well as by the class attribute, so the serialised
            // metadata lists deserialise to that type.
            var knownTypes = new List<Type>();
            knownTypes.Add(typeof(DataMetaData));
            var serialiser = new DataContractSerializer(typeof(ShotcreteProject), knownTypes);
            using (XmlReader reader = XmlReader.Create(path))
            {
                newProject = (ShotcreteProject)serialiser.ReadObject(reader);
            }

            return newProject;
        }

        private void SetActiveAlignScanAsSelected()
        {
            // This only sets the active scan's flag; other scans keep whatever selection they
            // already have.
            if (Settings.Project.ActiveAlignScanUniqueID != Guid.Empty)
            {
                var activeAlign = AlignData?.Where(x => x.Metadata.UniqueReference == Settings.Project.ActiveAlignScanUniqueID).FirstOrDefault();
                if (activeAlign != null)
                {
                    activeAlign.IsSelected = true;
                }
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Dispose the scan lists.
        /// </summary>
        /// <param name="disposing">True if disposing of scan lists.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // The raw list is disposed only on an explicit Dispose, because in the finaliser
                // path other managed objects may already be finalised.
                if (disposing)
                {
                    ((IDisposable)this.m_RawData)?.Dispose();
                }

                // After this, saving or reading the scan properties no longer works, since the
                // lists they read are null.
                this.m_SurveyAreaMetadatas = null;
                this.m_UnprocessedDataForSerialisation = null;
                this.m_ThicknessMapInfoForSerialisation = null;
                this.m_ChangeData = null;
                this.m_RawData = null;

                disposedValue = true;
            }
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="ShotcreteProject"/> class.
        /// </summary>
        ~ShotcreteProject()
        {
            Dispose(false);
        }

        /// <summary>
        /// Dispose of this object. Clears lists.
        /// Side effect, serialized project will not have staged serialization serialised, will be empty.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
