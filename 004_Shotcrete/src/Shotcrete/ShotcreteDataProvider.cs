using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using MathsLib;
using PointsLib;
using PointsLib.ScanToScan;
using PointsLib.FileTypes;
using PointsLib.Images.ImageProcessing;
using PointsLib.Monitoring;
using PointsLib.PointCloudManipulation;
using PointsLib.Rendering;
using UserInterfaceLibrary._3DViewer;
using UserInterfaceLibrary.MVVMComponents;
using DataModel;
using DataModel.Events;
using DataModel.Scans;
using PointsLib.Monitoring.Colour;
using UserInterfaceLibrary.Graphics;
using TechnicalMonitoringAreas;
using Shotcrete.ChangeDetection;
using System.Threading;
using System.Threading.Tasks;
using Shotcrete.Scans;
using UtilitiesLib.Logs;
using Shotcrete.Localisation;
using UserInterfaceLibrary.StringGenerators;
using UtilitiesLib;
using UtilitiesLib.Files;
using UserInterfaceLibrary.WindowServices;
using System.ComponentModel;
using Shotcrete.Settings;
using UtilitiesLib.Extensions;

namespace Shotcrete
{
	public sealed class ShotcreteDataProvider : ViewModel, IDataProvider, IDisposable
	{
		private const string s_LogSource = "ShotcreteDataProvider";

		// parameters used for the change detector, used in the propietary change detector
		private const double s_ChangeDetectorNormalRadius = 0.5;
		private const double s_ChangeDetectorNeighbourRadius = 0.5;
		private const double s_ChangeDetectorPartitionScale = 0.1;

		private DataModel.Scans.IComparableScan m_SelectedUnprocessedScan = null;
		private DataModel.Scans.IComparableScan m_SelectedReference = null;
		private ISelectableScan m_SelectedAlignScan = null;
		private IChangeMap m_SelectedChangeData = null;

		private ISlopeChangeDetector m_ChangeDetector = null;

		private IDisplacedPointSet<IDisplacedPoint> m_CurrentChangeData = null;

		private string m_StatusMessage = null;

		/// <summary>
		/// file listener for processing incoming data The file listener only fires AFTER the file is written to disk, we then try open it and write it (with the header)
		/// through the file read write service 
		/// </summary>
		private FolderListener m_AutomaticDataProcessor = null;
		private object m_CurrentlyProcessingLock;

		private ColourMap m_ColourMap = null;
		private ColourMap m_AlignDataColourMap = null;
		private ColourMap m_RawDataColourMap = null;
		private uint m_MaxPointsForProcessing;

		/// <summary>
		/// The triggered error handler
		/// </summary>
		private Action<string, string> m_OnErrorTriggered;

		/// <summary>
		/// The loading text block backing variable
		/// </summary>
		private string m_LoadingText;

		/// <summary>
		/// The scan loading text block backing variable
		/// </summary>
		private string m_ScanLoadingText;

		/// <summary>
		/// if the user selects a new scan, cancel the old load and start a new one
		/// </summary>
		private CancellationTokenSource m_ScanLoadCancellationTokenSource = null;

		/// <summary>
		/// if the user selects a new scan, cancel the old load and start a new one
		/// </summary>
		private CancellationTokenSource m_AlignScanLoadCancellationTokenSource = null;

		private TextDateTimeStringGen m_RawDataNameGenerator;
		private TextDateTimeStringGen m_ChangeMapNameGenerator;
		private TextDateTimeStringGen m_CroppedScanNameGenerator;
		private TextDateTimeStringGen m_CroppedChangeMapNameGenerator;

		public event EventHandler RawColourMapChanged;
		public event EventHandler ColourMapChanged;

		public event EventHandler LoadingChanged;

		public event EventHandler RawDataSelectionChanged;
		public event EventHandler ChangeDataSelectionChanged;
		public event EventHandler AlignScanSelectionChanged;

		public event EventHandler RawScanListChanged;
		public event EventHandler ChangeDataListChanged;
		public event EventHandler AlignScanListChanged;
		#region Properties

		public I3DViewerSettablePointProvider<IMonitorable> PrimaryPointProvider { get; private set; }
		public I3DViewerSettablePointProvider<IMonitorable> AlignScanPointProvider { get; private set; }

		public IReadOnlyCollection<IComparableScan> RawDataScans
		{
			get { return Project.RawData; }
		}

		public IReadOnlyCollection<ISelectableScan> AlignScans
		{
			get { return Project.AlignData; }
		}

		public IViewPortControl Viewer { get; set; }
		public ShotcreteProject Project { get; private set; }

		public Color RawColour { get; set; }

		public ColourMap CurrentColourMap 
		{
			get { return m_ColourMap; }
			set 
			{ 
				m_ColourMap = value; 
				if (ColourMapChanged != null)
				{
					ColourMapChanged(null, null);
				}
			}
		}
		
		public ColourMap AlignDataColourMap 
		{
			get { return m_AlignDataColourMap; }
			set { m_AlignDataColourMap = value;	}
		}

		public ColourMap RawDataColourMap 
		{
			get { return m_RawDataColourMap; }
			set 
			{ 
				m_RawDataColourMap = value; 
			}
		}

		private bool m_RawDataDisplaysUsingIntensity = true;
		public bool RawDataDisplaysUsingIntensity
		{
			get { return m_RawDataDisplaysUsingIntensity;}
			set 
			{ 
				m_RawDataDisplaysUsingIntensity = value;
				RawColourMapChanged?.Invoke(null, null);
			}
		}

		#region project properties

		IProject IDataProvider.Project
		{
			get { return Project; }
		}

		public string DataFolder 
		{
			get { return Project.DataFolder; }
			set 
			{
				Project.DataFolder = value;
				SetupFolderListener();
			}
		}

		public IComparableScan SelectedRawData 
		{
			get { return m_SelectedUnprocessedScan; }
			set
			{
				if (value != null)
				{
					m_ScanLoadCancellationTokenSource.Cancel();
					m_ScanLoadCancellationTokenSource = new CancellationTokenSource();
					CancellationToken cancellationToken = m_ScanLoadCancellationTokenSource.Token;
					IsLoading = true;
					ScanLoadingText = UIStrings.LOADING_ELLIPSES + " " + value.DisplayName;
					Task.Factory.StartNew(() =>
					{
						m_SelectedChangeData = null;
						notifyPropertyChanged("SelectedChangeData");
						notifyPropertyChanged("IsScanOrChangeMapSelected");

						m_CurrentChangeData = null;
						m_SelectedUnprocessedScan = value;
						UpdatePointSourceWithData(PrimaryPointProvider, m_SelectedUnprocessedScan, RawDataColourMethod(), cancellationToken);
						if (!cancellationToken.IsCancellationRequested)
						{
							notifyPropertyChanged("SelectedRawData");
							notifyPropertyChanged("IsSelectedDataRaw");
							RawDataSelectionChanged?.Invoke(this, EventArgs.Empty);
							ScanLoadingText = string.Empty;
							IsLoading = false;
						}
					});
				}
			}
		}

		public ISelectableScan SelectedAlignData
		{
			get { return m_SelectedAlignScan; }
			set
			{
				if (value != null)
				{
					m_AlignScanLoadCancellationTokenSource.Cancel();
					m_AlignScanLoadCancellationTokenSource = new CancellationTokenSource();
					CancellationToken cancellationToken = m_AlignScanLoadCancellationTokenSource.Token;
					IsLoading = true;
					ScanLoadingText = UIStrings.LOADING_ELLIPSES + " " + value.DisplayName;
					Task.Factory.StartNew(() =>
					{
						m_SelectedAlignScan = value;
						UpdatePointSourceWithData(AlignScanPointProvider, m_SelectedAlignScan, x => x.ColourPointsByIntensity<IMonitorable>(AlignDataColourMap), cancellationToken);
						if (!cancellationToken.IsCancellationRequested)
						{
							notifyPropertyChanged("SelectedAlignData");
							notifyPropertyChanged("IsAlignScanSelected");
							AlignScanSelectionChanged?.Invoke(this, EventArgs.Empty);
							ScanLoadingText = string.Empty;
							IsLoading = false;
						}
					});
				}
			}
		}
		
		public IComparableScan SelectedReference 
		{
			get { return m_SelectedReference; }
			set 
			{ 
				if (m_SelectedReference != value)
				{
					m_SelectedReference = value;
					notifyPropertyChanged("SelectedReference");
					notifyPropertyChanged("CanProcess");
				}
			}
		}

		private IReadOnlyCollection<IComparableScan> SelectedComparisons
		{
			get { return Project.SelectedComparisons; }
		}

		public IReadOnlyList<IChangeMap> ChangeData
		{
			get { return FilterChangeData(Project.ChangeData.ToList()); }
		}

		public IChangeMap SelectedChangeData 
		{
			get { return m_SelectedChangeData; }
			set 
			{ 
				if (this.m_SelectedChangeData != value && value != null)
				{
					m_ScanLoadCancellationTokenSource.Cancel();
					m_ScanLoadCancellationTokenSource = new CancellationTokenSource();
					CancellationToken cancellationToken = m_ScanLoadCancellationTokenSource.Token;	
					IsLoading = true;
					ScanLoadingText = UIStrings.LOADING_ELLIPSES + " " + value.DisplayName;
					Task.Factory.StartNew(() =>
					{
						m_SelectedChangeData = value;
						notifyPropertyChanged("SelectedChangeData");

						this.m_SelectedUnprocessedScan = null;
						notifyPropertyChanged("SelectedRawData");
						notifyPropertyChanged("IsSelectedDataRaw");

						SetCurrentChangeData(this.m_SelectedChangeData, cancellationToken);
						if (!cancellationToken.IsCancellationRequested)
						{
							ChangeDataSelectionChanged?.Invoke(this, EventArgs.Empty);
							notifyPropertyChanged("IsScanOrChangeMapSelected");
							ScanLoadingText = string.Empty;
							IsLoading = false;
						}
					});
				}
			}
		}

		public IDisplacedPointSet<IDisplacedPoint> CurrentChangeData
		{
			get { return this.m_CurrentChangeData; }
			private set
			{
				this.m_CurrentChangeData = value;

				if (this.m_CurrentChangeData == null)
				{
					this.PrimaryPointProvider.PointSource = Enumerable.Empty<IMonitorable>().AsI3DPointSet();
				}
				else
				{
					this.PrimaryPointProvider.PointSource = (I3DPointSet<IMonitorable>)value;
				}
			}
		}

		public string ArchiveFolder { get; set; }
		public int MaxScans { get; set; }

		public DateTime DataStartDate { get; set; }
		public DateTime DataEndDate { get; set; }
		public Interval DataRangeInterval { get; set; }
		public bool DataRangeIntervalsEnabled { get; set; }


		public int MostRecentScansValue { get; set; }

		public int MostRecentChangeMapsValue { get; set; }

		public DataFilterMode DataFilteringMode { get; set; }

		private bool m_IsProjectSet;
		public bool IsProjectSet
		{
			get { return m_IsProjectSet; }
			private set 
			{ 
				m_IsProjectSet = value;
				notifyPropertyChanged("IsProjectSet");
			}
		}

		public bool CanProcess 
		{ 
			get 
			{ 
				return SelectedReference != null  
					&& this.SelectedComparisons.Count > 0
					&& !IsProcessing;
			} 
		}

		public bool CanProcessAlign
		{
			get
			{
				return Project.GetSelectedAlignScan() != null && CanGeoreferenceScan;
			}
		}

		public bool CanGeoreferenceScan
		{
			get
			{
				return Project.CheckTargetControlPointFileExists()
					&& Project.Settings.Project.DoesProjectOffsetMatrixExist()
					&& !IsProcessing;
			}
		}

		private bool m_IsProcessing;
		public bool IsProcessing 
		{
			get { return m_IsProcessing; }
			private set 
			{
				if (m_IsProcessing != value)
				{
					m_IsProcessing = value;
					notifyPropertyChanged("IsProcessing");
					notifyPropertyChanged("IsProgressTextVisible");
					notifyPropertyChanged("CanProcess");
					notifyPropertyChanged("CanProcessAlign");
				}
			} 
		}

		public bool IsScanOrChangeMapSelected { get { return this.SelectedChangeData != null || this.SelectedRawData != null; } }
		public bool IsAlignScanSelected { get { return this.m_SelectedAlignScan != null; } }

		public string StatusMessage 
		{ 
			get { return m_StatusMessage; }
			set
			{
				m_StatusMessage = value;
				notifyPropertyChanged("StatusMessage");
			}
		}

		public bool IsSelectedDataRaw { get { return this.SelectedRawData != null; } }

		private bool m_CanUpdateSelectedScan;
		public bool CanUpdateSelectedScan
		{
			get { return m_CanUpdateSelectedScan; }
			set { if (m_CanUpdateSelectedScan != value) { m_CanUpdateSelectedScan = value; notifyPropertyChanged("CanUpdateSelectedScan"); } }
		}

		private bool m_CanUpdateSelectedAlignScan;
		public bool CanUpdateSelectedAlignScan
		{
			get { return m_CanUpdateSelectedAlignScan; }
			set { if (m_CanUpdateSelectedAlignScan != value) { m_CanUpdateSelectedAlignScan = value; notifyPropertyChanged("CanUpdateSelectedAlignScan"); } }
		}

		/// <summary>
		/// The only reason we have IsLoading AND IsProcessing - is because the generic loading method (for first time to view a scan/change map) should NOT make IsProcessing true
		/// because if IsProcessing is true then selecting other scans won't work because it's a background app and waiting to process something.
		/// </summary>
		private bool m_IsLoading;
		public bool IsLoading 
		{ 
			get { return m_IsLoading; }
			set 
			{ 
				m_IsLoading = value;
				notifyPropertyChanged("IsLoading");
				notifyPropertyChanged("IsProgressTextVisible");
				LoadingChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// This property returns true if IsProcessing OR IsLoading are true
		/// </summary>
		public bool IsProgressTextVisible { get { return IsLoading || IsProcessing; } }

		/// <summary>
		/// the text in the progress text block
		/// </summary>
		public string ProgressText { get { if (!string.IsNullOrEmpty(m_LoadingText)) { return m_LoadingText; } return ScanLoadingText; } }

		public string LoadingText 
		{ 
			get { return m_LoadingText; }
			set 
			{ 
				m_LoadingText = value;
				notifyPropertyChanged("LoadingText");
				notifyPropertyChanged("ProgressText");
			}
		}

		public string ScanLoadingText
		{
			get { return m_ScanLoadingText; }
			set
			{
				m_ScanLoadingText = value;
				notifyPropertyChanged("ScanLoadingText");
				notifyPropertyChanged("ProgressText");
			}
		}

		public bool EnableArchivingSettings
		{
			get
			{
				return false;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public bool IsAutoResumeActive
		{
			get
			{
				return false;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		#endregion

		#endregion // Properties

		#region Constructor

		public ShotcreteDataProvider()
			: base(false)
		{
			this.PrimaryPointProvider = NewPointProvider();
			this.AlignScanPointProvider = NewPointProvider();

			m_ChangeDetector = SlopeChangeDetectorFactory.CreateSlopeSpatialTreeChangeDetectiorWithConstantParameters(
				s_ChangeDetectorNormalRadius, s_ChangeDetectorNeighbourRadius, s_ChangeDetectorPartitionScale);

			m_ScanLoadCancellationTokenSource = new CancellationTokenSource();
			m_AlignScanLoadCancellationTokenSource = new CancellationTokenSource();

			m_IsProjectSet = false;
			m_CanUpdateSelectedScan = true;
			this.m_CanUpdateSelectedAlignScan = true;

			this.m_CurrentlyProcessingLock = new object();

			// set defaults for the date filter
			// Note: the data range interval cannot be set here because it has an internal set backing field that takes the start and end date
			// that haven't been validated yet. Setting the interval here would result in the start and end date being set with the current date
			this.DataStartDate = DateTime.Now.Date;
			this.DataEndDate = DateTime.Now.Date;
			this.DataFilteringMode = DataFilterMode.None;
			this.MostRecentScansValue = 10;
			this.DataRangeIntervalsEnabled = false;

			CurrentColourMap = new ColourMapGradients(0.2d);
			AlignDataColourMap = new ColourMapGreyScale(0, 255);
			RawDataColourMap = new ColourMapGreyScale(0, 255);
			RawColour = Color.FromRgb(160, 160, 160);
			this.m_RawDataNameGenerator = new TextDateTimeStringGen(DataStrings.SCAN, string.Empty);
			this.m_ChangeMapNameGenerator = new TextDateTimeStringGen(DataStrings.CHANGEMAP_ONEWORD, string.Empty);
			this.m_CroppedScanNameGenerator = new TextDateTimeStringGen(DataStrings.SCANCROP_ONEWORD, string.Empty);
			this.m_CroppedChangeMapNameGenerator = new TextDateTimeStringGen(DataStrings.CHANGECROP_ONEWORD, string.Empty);
		}

		private I3DViewerSettablePointProvider<IMonitorable> NewPointProvider()
		{
			I3DViewerSettablePointProvider<IMonitorable> newPointProvider = GenericPointProviderFactory.CreateGenericPointProvider<IMonitorable>();
			newPointProvider.PointSource = Enumerable.Empty<IMonitorable>().AsI3DPointSet();
			newPointProvider.SelectedPoints = Enumerable.Empty<IMonitorable>().AsI3DPointSet();
			return newPointProvider;
		}

		public ShotcreteDataProvider(Action<string, string> onErrorTriggered)
			: this()
		{
			this.m_OnErrorTriggered = onErrorTriggered;
		}

		#endregion

		#region Member Functions

		/// <summary>
		/// Sets the project 
		/// </summary>
		/// <param name="project">the project</param>
		/// <exception cref="ArgumentNullException">thrown when project is null</exception>
		/// <exception cref="ArgumentException">thrown when project is not null but is not a ShotcreteProject</exception>
		public void SetCurrentProject(IProject project)
		{
			if (project == null)
			{
				throw new ArgumentNullException("project");
			}

			if (!(project is ShotcreteProject))
			{
				throw new ArgumentException("project");
			}

			this.Project = (ShotcreteProject)project; 

			m_SelectedChangeData = null;
			m_SelectedUnprocessedScan = null;
			m_SelectedReference = null;

			this.CurrentColourMap = this.Project.Settings.Project.GetColourMap();

			this.PrimaryPointProvider.PointSource = Enumerable.Empty<IMonitorable>().AsI3DPointSet();

			this.Project.ReferenceScanSelectionChanged += OnReferenceChanged;
			this.Project.ComparisonScanSelectionChanged += OnComparisonSelectionChanged;
			this.Project.RawScanAdded += OnRawScanAddedOrRemoved;
			this.Project.RawScanRemoved += OnRawScanAddedOrRemoved;
			this.Project.ChangeMapAdded += OnChangeMapAddedOrRemoved;
			this.Project.ChangeMapRemoved += OnChangeMapAddedOrRemoved;
			this.Project.AlignScanAdded += OnAlignScanAddedOrRemoved;
			this.Project.AlignScanRemoved += OnAlignScanAddedOrRemoved;
			this.Project.AlignScanSelectionChanged += OnAlignScanSelectionChanged;
		

			UpdateUnprocessedScanDataList();
			UpdateChangeDataList();	
			SetupFolderListener();

			this.IsProjectSet = this.Project != null;
		}

		/// <summary>
		/// Processes incoming data and creates changemap if sufficient available data
		/// </summary>
		/// <param name="scanName"></param>
		/// <param name="pointData"></param>
		public void ProcessNewData(string scanName, I3DPointSet<IMonitorable> pointData)
		{
            AddNewRawData(scanName, pointData);
            RawDataScans.FirstOrDefault().IsReference = true;

            if (RawDataScans.Count() > 1)
			{
                ClearSelectedComparisons();
                RawDataScans.Last().IsComparison = true;

                // generate a suggested name for the new change map
                string changeMapName = m_ChangeMapNameGenerator.GetComposedString();

                if (CanProcess)
				{
					ComputeChangeMap(changeMapName);
				}
			}
		}

		/// <summary>
		/// Add new cropped data
		/// </summary>
		/// <exception cref="ArgumentNullException">throw when the provided scan data is null</exception>
		/// <exception cref="ArgumentException">throw when the provided scan data has no points</exception>
		public void AddNewCroppedData()
		{
			// generate a suggested name for the cropped scan
            string scanName = m_CroppedScanNameGenerator.GetComposedString();

			if (SelectedChangeData != null)
			{
				AddNewChangeData(scanName, PrimaryPointProvider.PointSource);
			}
			else
			{
				AddNewRawData(scanName, PrimaryPointProvider.PointSource, SelectedRawData.Metadata.UniqueReference);
			}
		}

		/// <summary>
		/// Add new cropped data
		/// </summary>
		/// <exception cref="ArgumentNullException">throw when the provided scan data is null</exception>
		/// <exception cref="ArgumentException">throw when the provided scan data has no points</exception>
		public void AddNewCroppedAlignData()
		{
			// generate a suggested name for the cropped scan
            string scanName = m_CroppedScanNameGenerator.GetComposedString();

			AddNewAlignData(scanName, AlignScanPointProvider.PointSource, SelectedAlignData.Metadata.UniqueReference);
		}

		public void AddNewRawData<T>(string scanName, I3DPointSet<T> pointData) where T : I3DCoordinate
		{
			AddNewRawData<T>(scanName, pointData, Guid.Empty);
		}

		public void AddNewRawData<T>(string scanName, I3DPointSet<T> pointData, Guid originalScanID) where T : I3DCoordinate
		{
			if (scanName == null)
			{
				throw new System.ArgumentNullException("scanName");
			}

			if (pointData == null)
			{
				throw new System.ArgumentNullException("pointData");
			}

			if (pointData.Count == 0)
			{
				throw new System.ArgumentException(ErrorStrings.NO_SCAN_DATA);
			}

			string newFileName = scanName + ".3dp";

			string fileSavedUnder = null;
			string error;
			if (!new PointFileWriter(Path.Combine(Project.ProjectDirectory, Project.UnprocessedDataDirectory), false) { WriteToTempFolderFirst = true }.TryTo3dp(pointData, newFileName, out fileSavedUnder, out error))
			{
				throw new IOException(error);
			}

			// add the new data to the project (and it should pick up the metadata from the scan itself)
            DataMetaData metaData = new DataMetaData(Path.GetFileNameWithoutExtension(fileSavedUnder), Path.GetFileName(fileSavedUnder), originalScanID);
			Project.AddUnprocessedData(metaData);
			SelectedRawData = Project.GetScanByFileName(metaData);
		}

		public ISelectableScan AddNewAlignData<T>(string scanName, I3DPointSet<T> pointData) where T : I3DCoordinate
		{
			return AddNewAlignData<T>(scanName, pointData, Guid.Empty);
		}

		public ISelectableScan AddNewAlignData<T>(string scanName, I3DPointSet<T> pointData, Guid originalScanID) where T : I3DCoordinate
		{
			string newFileName = scanName + ".3dp";

			string fileSavedUnder;
			string error;
			if (!new PointFileWriter(Project.RawAlignScanDirectory.FullName, false) { WriteToTempFolderFirst = true }.TryTo3dp(pointData, newFileName, out fileSavedUnder, out error))
			{
				throw new IOException(error);
			}

			// add the new data to the project (and it should pick up the metadata from the scan itself)
			DataMetaData metaData = new DataMetaData(Path.GetFileNameWithoutExtension(fileSavedUnder), Path.GetFileName(fileSavedUnder), originalScanID);
			Project.AddNewAlignScan(metaData);
			ISelectableScan scan = Project.GetAlignScanByFilename(metaData);
			SelectedAlignData = scan;

			return scan;
		}

		public void ComputeChangeMap(string changeMapName)
		{
			ComputeChangeMap(changeMapName, CancellationToken.None);
		}

		public void ComputeChangeMap(string changeMapName, CancellationToken cancellationToken)
		{
			List<RealMatrix> alignmentMatrices = new List<RealMatrix>();
			ComputeChangeMap(changeMapName, cancellationToken, alignmentMatrices);

		}

		/// <summary>
		/// Process new data by computing a change map with the reference and the latest comparison
		/// </summary>
		/// <exception cref="NullReferenceException">
		/// At least one of m_ChangeDetector, SelectedReference or SelectedComparisons is null.
		/// </exception>
		/// <exception cref="ArgumentNullException">changeMapName is null.</exception>
		public void ComputeChangeMap(string changeMapName, CancellationToken cancellationToken, List<RealMatrix> alignmentMatrices)
		{
			if (m_ChangeDetector == null)
			{
				throw new NullReferenceException("m_ChangeDetector");
			}
			else if (this.SelectedReference == null)
			{
				throw new NullReferenceException("SelectedReference");
			}
			else if (this.SelectedComparisons == null)
			{
				throw new NullReferenceException("SelectedComparisons");
			}
			else if (changeMapName == null)
			{
				throw new ArgumentNullException("changeMapName");
			}

			int currentIndex = 0;

			IsProcessing = true;

			// Create a local function (closure) to allow for the current index and total count to be captured.
			Action<string> statusUpdate = (status) =>
			{
				LoadingText = String.Format("{0} ({1} {2} {3})", status, currentIndex, UIStrings.OF, SelectedComparisons.Count);
			};

			// log the start of processing
			Logger.Log("Processing scans. Reference: " + this.SelectedReference.DisplayName + ". Comparison: " + string.Join(", ", this.SelectedComparisons.Select(x => x.DisplayName)), s_LogSource);

			foreach (IComparableScan comparison in this.SelectedComparisons)
			{
				currentIndex++;

				try
				{
					if (cancellationToken.IsCancellationRequested)
					{
						break;
					}

					RealMatrix matrix;
					IChangeMap changeMap = ShotcreteChangeDetector.CreateChangeMap(new ShotcreteChangeDetectorOptions
					{
						ReferenceScan = this.SelectedReference,
						ComparisonScan = comparison,
						Name = changeMapName,
						CoarseAlign = this.Project.Settings.IsCoarseRegistration,
						FineAlign = this.Project.Settings.IsFineRegistration,
						Project = this.Project,
						ChangeDetector = m_ChangeDetector,
						ColourMap = this.CurrentColourMap,
						ThicknessCalculator = this.CalculateThickness,
						CancellationToken = cancellationToken,
						OnErrorTrigered = this.m_OnErrorTriggered,
						OnStatusUpdate = statusUpdate,
                        IcpAlignmentMethodology = GetICPAlignmentMethodology()
					}, out matrix);


					if (changeMap != null)
					{
						this.SelectedChangeData = changeMap;
						alignmentMatrices.Add(matrix);
					}
					else
					{
						alignmentMatrices.Add(null);
					}
				}
				catch (Exception e)
				{
					Logger.Log("Compute change map failed when processing " + comparison.DisplayName + ".", s_LogSource, ApplicationLogType.Error, e);
					m_OnErrorTriggered?.Invoke(ErrorStrings.PROCESSING_CHANGE_DETECTION_FAILED, ErrorStrings.PROCESSING_FAILED);
				}
			}


			// even with an exception we want to end the processing
			IsProcessing = false;
		}

		public string GetValidChangeMapName()
		{
			return m_ChangeMapNameGenerator.GetComposedString();
		}

		public string GetValidRawScanName()
		{
			return m_RawDataNameGenerator.GetComposedString();
		}

		public void ClearSelectedComparisons()
		{
			Project.ClearSelectedComparisons();
		}

		public void ClearSelectedAlignScan()
		{
			this.AlignScanPointProvider.PointSource = Enumerable.Empty<IMonitorable>().AsI3DPointSet();
			this.m_SelectedAlignScan = null;
			this.notifyPropertyChanged("SelectedAlignData");
			this.notifyPropertyChanged("IsAlignScanSelected");
			AlignScanSelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		public void ClearSelectedRawScan()
		{
			this.PrimaryPointProvider.PointSource = Enumerable.Empty<IMonitorable>().AsI3DPointSet();
			this.m_SelectedUnprocessedScan = null;
			this.notifyPropertyChanged("SelectedRawData");
			this.notifyPropertyChanged("IsScanOrChangeMapSelected");
			RawDataSelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		#region load data from the project

		public bool IsActiveAlignScan(IScan scan)
		{
			return this.Project.IsActiveAlignScan(scan);
		}

		public bool LoadScan(IScan scan, out I3DPointSet<IMonitorable> points, out string error)
		{
			if (this.Project.AlignData.Contains(scan))
			{
				points = LoadAlignData(scan.Metadata);
			}
			else if (this.Project.RawData.Contains(scan))
			{
				points = LoadRawData(scan.Metadata);
			}
			else
			{
				points = null;
			}

			if (points == null)
			{
				error = string.Format(ErrorStrings.UNABLE_TO_LOAD_SCAN_FILE, scan.Metadata.Filename);
				return false;
			}

			error = string.Empty;
			return true;
		}

		public bool LoadChangeData(IChangeMap info, out IDisplacedPointSet<IDisplacedPoint> points, out string error)
		{
			try
			{
				points = LoadChangeData(info);
			}
			catch(Exception e)
			{
				Logger.Log("Failed to load change data.", s_LogSource, ApplicationLogType.Error, e);
				points = null;
			}

			if (points == null || points.Count() < 1)
			{
				error = string.Format(ErrorStrings.UNABLE_TO_LOAD_SCAN_FILE, info.FileName);
				points = null;
				return false;
			}

			error = string.Empty;
			return true;
		}

		/// <summary>
		/// Apply the latest georeferencing matrix to the indicated change map.
		/// </summary>
		/// <param name="changeMap"></param>
		/// <param name="transformedPoints"></param>
		/// <param name="error"></param>
		/// <returns></returns>
		public bool ApplyLatestGeoreferenceMatrix(IChangeMap changeMap, out IDisplacedPointSet<IDisplacedPoint> transformedPoints, out string error)
		{
			// before we do anything else - lets validate that the latest georeferencing folder exists and has a transformation matrix
			RealMatrix mat;
			IDisplacedPointSet<IDisplacedPoint> points;
			DirectoryInfo georeferencingFolder;
			if (!this.Project.LoadLatestGeoreferencingTransformationMatrix(out mat, out georeferencingFolder, out error))
			{
				transformedPoints = null;
				return false;
			}

			if (!this.LoadChangeData(changeMap, out points, out error))
			{
				transformedPoints = null;
				return false;
			}

			IScan primaryRawScan = GetPrimaryRawScan();
			IScan comparisonScan = this.Project.GetScanByUniqueReference(changeMap.ComparisonScanId);

			// if the comparison scan is raw scan (probably not cropped, but might be?) then 
			// the mat will be the transformation matrix from the comparison cloud to the primary cloud
			// OR it's an a change map (cropped or raw) will being compared to the primary cloud then the mat will be to the primary cloud
			// otherwise it will be the from the change map (raw or cropped) to the primary cloud

			if (comparisonScan != null)
			{
				comparisonScan = GetRootParentScan(comparisonScan);
			}

			// if the comparison scan is not the same as the primary cloud
			if (comparisonScan == null || comparisonScan.Metadata.UniqueReference != primaryRawScan.Metadata.UniqueReference)
			{
				// load the comparison scan, whether it's a cropped point cloud or one of the raw ones in the project
				I3DPointSet<IMonitorable> comparisonPoints;
				if (comparisonScan == null)
				{
					// note in this case it was for an old change map that has no explicit comparison scan (no point) so this is just a hack
					// the actual comparison point cloud is fine, so set this to that point cloud in memory
					comparisonPoints = points;
				}
				else if (!this.LoadScan(comparisonScan, out comparisonPoints, out error))
				{
					transformedPoints = null;
					return false;
				}


				// we need the transformation between the comparison cloud and the primary cloud such that:
				// T(georeferencing) = T(comparison->primary) * T(latest georeferencing),
				// we do NOT want to recompute the the total transformation each time, that would be eratic and previous change maps would change from their original form

				// get the transformation matrix from the comparison point cloud to the primary cloud
				DataModel.Scans.IScan referenceScanRoot = GetRootParentScan(this.Project.GetScanByUniqueReference(changeMap.ReferenceScanId));
				if (referenceScanRoot.Metadata.UniqueReference == primaryRawScan.Metadata.UniqueReference)
				{
					RealMatrix ICPcomparisonToReferenceMatrix;
					if (!this.ICPAlignment(new RawScan(changeMap.ReferenceScan), comparisonPoints, out ICPcomparisonToReferenceMatrix, out error))
					{
						transformedPoints = null;
						return false;
					}
					
					// the ones returned from the match function is the one represents the latest reference cloud.
					// Here, we update the reference cloud to the latest but keeping the original comparison cloud intact.
					mat *= ICPcomparisonToReferenceMatrix.Pseudoinverse();

				}
				else
				{	
					RealMatrix ICPcomparisonToReferenceMatrix;
					if (!this.ICPAlignment(primaryRawScan, comparisonPoints, out ICPcomparisonToReferenceMatrix, out error))
					{
						transformedPoints = null;
						return false;
					}

					mat *= ICPcomparisonToReferenceMatrix;
				}
			}

			transformedPoints = PointSet3DFactory.CreatedDisplacedPointSet<IDisplacedPoint>(points.TransformBy(mat));
			return true;
		}

		private DataModel.Scans.IScan GetRootParentScan(DataModel.Scans.IScan scan)
		{
			DataModel.Scans.IScan root = scan;
			bool done = !root.IsCrop;
			while (!done)
			{
				DataModel.Scans.IScan parent = this.Project.GetScanByUniqueReference(root.Metadata.ParentScanID.Value);
				if (parent == null)
				{
					done = true;
				}
				else
				{
					root = parent;
					done = !root.IsCrop;
				}
			}

			// return the algorithm results
			return root;
		}

		public bool ApplyLatestGeoreferenceMatrix(DataModel.Scans.IScan scan, out I3DPointSet<IMonitorable> transformedPoints, out string error)
		{
			// before we do anything else - lets validate that the latest georeferencing folder exists and has a transformation matrix
			RealMatrix mat;
			I3DPointSet<IMonitorable> points;
			DirectoryInfo georeferencingFolder;
			if (!this.Project.LoadLatestGeoreferencingTransformationMatrix(out mat, out georeferencingFolder, out error))
			{
				transformedPoints = null;
				return false;
			}

			if (!this.LoadScan(scan, out points, out error))
			{
				transformedPoints = null;
				return false;
			}

			// get the primary raw scan for comparison
			IScan primaryRawScan = GetPrimaryRawScan();
			
			// if the comparison scan is not the same as the primary cloud
			if (GetRootParentScan(scan).Metadata.UniqueReference != primaryRawScan.Metadata.UniqueReference)
			{
				// we need to find the transformation between this scan and the primary cloud and take it into account for transforming scans since the latest georeferencing

				// get the transformation matrix from the comparison point cloud to the primary cloud
				RealMatrix ICPcomparisonToReferenceMatrix;
				if (!this.ICPAlignment(primaryRawScan, points, out ICPcomparisonToReferenceMatrix, out error))
				{
					transformedPoints = null;
					return false;
				}
				
				// the ones returned from the match function is the one represents the latest reference cloud.
				// Here, we update the reference cloud to the latest but keeping the original comparison cloud intact.
				mat *= ICPcomparisonToReferenceMatrix;
			}

			error = string.Empty;
			transformedPoints = points.TransformBy<IMonitorable>(mat).AsI3DPointSet();
			return true;
		}

		/// <summary>
		/// Apply the latest align matrix to the align scan
		/// </summary>
		/// <param name="scan">the align scan</param>
		/// <param name="transformedPoints">the resulting points - will be null if returns false</param>
		/// <param name="error">the error message - will be empty if returns true</param>
		/// <returns>True on sucess, false on failure</returns>
		public bool ApplyLatestAlignMatrix(DataModel.Scans.IScan scan, out I3DPointSet<IMonitorable> transformedPoints, out string error)
		{
			// before we do anything else - lets validate that the latest target detection folder exists and has a transformation matrix
			RealMatrix mat;
			I3DPointSet<IMonitorable> points;
			DirectoryInfo georeferencingFolder;
			if (!this.Project.LoadLatestAlignTransformationMatrix(out mat, out georeferencingFolder, out error))
			{
				transformedPoints = null;
				return false;
			}

			if (!this.LoadScan(scan, out points, out error))
			{
				transformedPoints = null;
				return false;
			}

			error = string.Empty;
			transformedPoints = points.TransformBy<IMonitorable>(mat).AsI3DPointSet();
			return true;
		}

		#endregion


		#region georeferencing and align

		public bool GeoreferenceAlignScan(DataModel.Scans.IScan scan, TargetDetectionOptions targetDetectionOptions, out GeoreferencingResults georeferencingResults, out string error, out string tip, CancellationToken cancellationToken, bool debug = false)
		{
			tip = string.Empty;

			if (scan == null)
			{
				throw new ArgumentNullException("scan");
			}

			if (targetDetectionOptions == null)
			{
				throw new ArgumentNullException("targetDetectionOptions");
			}

			// check if the project has all the required settings:
			// control point file and system calibration matrix
			if (!CanGeoreferenceScan)
			{
				georeferencingResults = null;
				error = ErrorStrings.ALIGN_PROCESSING_COULD_NOT_START;
				return false;
			}

			try
			{
				this.IsProcessing = true;
				this.LoadingText = string.Format(UIStrings.SCANNAME_GEOREFERENCING, scan.DisplayName);
				this.StatusMessage = UIStrings.GEOREFERENCING;

				if (IsCancelled(cancellationToken, out error) || !LoadScan(scan, out I3DPointSet<IMonitorable> scanPoints, out error))
				{
					georeferencingResults = null;
					this.IsProcessing = false;
					return false;
				}

				Logger.Log("Starting georeferencing of scan: " + scan.Metadata.Filename, s_LogSource, ApplicationLogType.Information);

				bool georeferenceSucceed = this.GeoreferenceScan(scanPoints, targetDetectionOptions, out georeferencingResults, out string georeferenceError, cancellationToken);
				if (georeferencingResults == null)
				{
					error = georeferenceError;
					this.IsProcessing = false;
					return false;
				}

				GeoreferencingMetaData metaData = new GeoreferencingMetaData(scan.Metadata.UniqueReference, scan.Metadata.Filename, DateTime.Now);
				if (IsCancelled(cancellationToken, out error) || !this.Georeferencingwrites(georeferencingResults, scanPoints, metaData, out error, cancellationToken, debug))
				{
					this.IsProcessing = false;
					return false;
				}

				if (!georeferenceSucceed)
				{
					this.GetGeoreferencingErrorMessage(georeferencingResults, out error, out tip);
					this.IsProcessing = false;
					return false;
				}

				this.Project.ArchiveGeoreferencingFolders(true);

				this.Project.Settings.Project.ActiveAlignScanUniqueID = scan.Metadata.UniqueReference;
				this.Project.Save();

				RefreshAlignScanListView();
				this.IsProcessing = false;
				return true;
			}
			catch (Exception)
			{
				this.IsProcessing = false;
				throw;
			}
		}

		public bool GeoreferenceScan(I3DPointSet<IMonitorable> points, TargetDetectionOptions targetDetectionOptions, out GeoreferencingResults georeferencingResults, out string error, CancellationToken cancellationToken)
		{
			if (IsCancelled(cancellationToken, out error) || !Project.LoadTargetControlPoints(out I3DPointSet<I3DNamedMonitoringPoint> controlPoints, out error))
			{
				Logger.Log("Loading control points failed.", s_LogSource, ApplicationLogType.Error);
				georeferencingResults = null;
				return false;
			}

			return new Georeferencing
			{
				MinimumNumberOfDetectedTargetsRequired = ShotcreteAcquisitonSettings.Current.MinimumNumberOfTargetDetectionsRequired,
				DetectionOptions = targetDetectionOptions
			}
			.TryGeoreferencePointCloud((I3DPointSet<I3DIntensityPoint>)points, controlPoints, cancellationToken, out georeferencingResults, out error);
		}

		public bool Georeferencingwrites(GeoreferencingResults georeferencingResults, I3DPointSet<IMonitorable> scanPoints, GeoreferencingMetaData metaData, out string error, CancellationToken cancellationToken, bool debug = false)
		{
			if (IsCancelled(cancellationToken, out error) || !Project.Settings.Project.GetProjectOffsetMatrix(out RealMatrix sysCal, out error))
			{
				Logger.Log("Loading system calibration matrix failed.", s_LogSource, ApplicationLogType.Error);
				return false;
			}

			if (IsCancelled(cancellationToken, out error))
			{
				return false;
			}

			Project.TargetDetectionWrites(georeferencingResults, metaData);
			Project.TargetRegistrationWrites(georeferencingResults, scanPoints, sysCal, metaData, debug);

			error = string.Empty;
			return true;
		}

		#endregion

		#region private members

		private void RefreshAlignScanListView()
		{
			notifyPropertyChanged("AlignScans");
			AlignScanListChanged?.Invoke(this, EventArgs.Empty);
			AlignScanSelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		private void GetGeoreferencingErrorMessage(GeoreferencingResults georeferencingResults, out string error, out string tip)
		{
			if (!georeferencingResults.WasTargetDetectionSuccessful)
			{
				Logger.Log("Target detection failed.", s_LogSource, ApplicationLogType.Error);
				error = ErrorStrings.NOT_ENOUGH_TARGETS_COULD_BE_DETECTED;
				tip = MessageStrings.PLEASE_CHECK_THAT_AT_LEAST_4_TARGETS_ARE_CLEARLY_VISIBLE;
			}
			else if (!georeferencingResults.WasControlPointMatchingSuccessful)
			{
				Logger.Log("Target matching failed.", s_LogSource, ApplicationLogType.Error);
				error = ErrorStrings.TARGETS_DETECTED_NO_MATCH_FOUND_IN_TARGET_FILE;
				tip = MessageStrings.PLEASE_CONFIRM_THAT_THE_TARGET_CONTROL_FILE_IS_CORRECT_AND_CHECK_TARGETS_ARE_VISIBLE;

			}
			else
			{
				Logger.Log("Control point registration failed.", s_LogSource, ApplicationLogType.Error);
				error = ErrorStrings.TARGETS_DETECTED_ALIGNMENT_FAILED;
				tip = MessageStrings.PLEASE_CONFIRM_THAT_THE_TARGET_CONTROL_FILE_IS_CORRECT;
			}
		}

		private bool IsCancelled(CancellationToken cancellationToken, out string error)
		{
			if (cancellationToken.IsCancellationRequested)
			{
				error = ErrorStrings.PROCESSING_WAS_CANCELLED;
				return true;
			}

			error = null;
			return false;
		}

		private bool ICPAlignment(I3DPointSet<IMonitorable> reference, I3DPointSet<IMonitorable> comparison, out RealMatrix transformationMatrix, out string error)
		{
			try
			{
                IScanToScanAlignmentMethodology<IMonitorable> icpMthd = GetICPAlignmentMethodology();
                I3DCalibratedPointSet<IMonitorable> calibratedPointSet= icpMthd.AlignPointsWithReference(comparison, reference);
                transformationMatrix = calibratedPointSet.TransformationMatrix.Pseudoinverse();
                error = string.Empty;
                return true;

			}
			catch (Exception e)
			{
				ExceptionLogger.ReportAndLogException(e, true);
				transformationMatrix = null;
				error = ErrorStrings.COULD_NOT_ALIGN_SCAN;
				return false;
			}
		}

		private bool ICPAlignment(IScan reference, I3DPointSet<IMonitorable> comparison, out RealMatrix transformationMatrix, out string error)
		{
			I3DPointSet<IMonitorable> referencePoints;
			if (!this.LoadScan(reference, out referencePoints, out error))
			{
				transformationMatrix = null;
				return false;
			}

			return ICPAlignment(referencePoints, comparison, out transformationMatrix, out error);
		}

		private IScanToScanAlignmentMethodology<IMonitorable> GetICPAlignmentMethodology()
		{
			switch(this.Project.Settings.Project.ICPAlignmentType)
			{
                case ICPAlignmentTypeOptions.Optimised:
                    {
                        GeneralisedICPNode node = this.Project.Settings.GetGeneralisedICPSettings();

                        GeneralisedICPScan2ScanMethodology mthd = new GeneralisedICPScan2ScanMethodology
                        {
                            MaxIterations = node.MaxIterations,
                            MaxSeparation = node.MaxSeparation
                        };

                        if (node.EnableDownsampling)
                        {
                            double? downsampling;
                            if (node.IsDownsamplingByPercentage)
                            {
                                downsampling = node.DownsamplingPercentageOfPoints;
                            }
                            else
                            {
                                downsampling = (double)node.DownsamplingNumberOfPoints;
                            }

                            mthd.IsDownsamplingByPercentage = node.IsDownsamplingByPercentage;
                            mthd.Downsampling = downsampling;

                        }

                        if (node.EnableFinalOverlap)
                        {
                            mthd.FinalOverlapPercentage = node.FinalOverlapPercentage;
                        }

                        return mthd;
                    }

				case ICPAlignmentTypeOptions.Unoptimised:
					return new SimpleICPScan2ScanMethodology();

				default:
					throw new ArgumentException(string.Format("ICP alignment type is unrecognised: {0}", this.Project.Settings.Project.ICPAlignmentType));
			}
		}

		private bool ICPAlignment(I3DPointSet<IMonitorable> reference, IScan comparison, out RealMatrix transformationMatrix, out string error)
		{
			I3DPointSet<IMonitorable> comparisonPoints;
			if (!this.LoadScan(comparison, out comparisonPoints, out error))
			{
				transformationMatrix = null;
				return false;
			}

			return ICPAlignment(reference, comparisonPoints, out transformationMatrix, out error);
		}

		private bool ICPAlignment(IScan reference, IScan comparison, out RealMatrix transformationMatrix, out string error)
		{
			I3DPointSet<IMonitorable> referencePoints;
			if (!this.LoadScan(reference, out referencePoints, out error))
			{
				transformationMatrix = null;
				return false;
			}

			return ICPAlignment(referencePoints, comparison, out transformationMatrix, out error);
		}

		#endregion

		/// <summary>
		/// Get the first raw scan of the project
		/// </summary>
		/// <returns>the first raw scan (null if the project has no raw scans)</returns>
		private IScan GetPrimaryRawScan()
		{
			if (RawDataScans == null || RawDataScans.Count() < 1)
			{
				return null;
			}

			return RawDataScans.First();
		}

		#region cropping member functions
		/// <summary>
		/// Processes newly cropped scan and creates it's own change map folder for it's processed data (change map)
		/// </summary>
		/// <param name="scanName"></param>
		/// <param name="pointData"></param>
		private void AddNewChangeData(string scanName, I3DPointSet<IMonitorable> pointData)
		{
			if (scanName == null)
			{
				throw new System.ArgumentNullException("scanName");
			}

			if (pointData == null)
			{
				throw new System.ArgumentNullException("pointData");
			}

			string newFileName = scanName + ".3dp";
			string newFilePath = Path.Combine(this.Project.ProjectDirectory, this.Project.ProcessedDataDirectory, newFileName);

			// previewing the changes is not required, though this is useful in that the user immediately gets displayed some information

			this.PrimaryPointProvider.PointSource = pointData;
			this.IsProcessing = true;
			this.StatusMessage = UIStrings.PROCESSING_CHANGE_CROP;

			try
			{
				m_MaxPointsForProcessing = (UInt32)pointData.Count();

				IDisplacedPointSet<IDisplacedPoint> oldChangeMap = this.CurrentChangeData;
				List<IDisplacedPoint> searchPoints = pointData.Select(x => (IDisplacedPoint)x).ToList();

				// get the change map points that are in the cropped point cloud
				IEnumerable<IDisplacedPoint> newChangeMap = oldChangeMap.Intersect(searchPoints, Coordinate3DEqualityComparer<IDisplacedPoint>.Create());

				// create the calibrated point set for the survey
				I3DCalibratedPointSet<IMonitorable> cropPointSetForSurvey = CalibratedPointSet.CreateCalibratedPointSet<IMonitorable>(pointData);

				// note: change detector is made in this class
				Tuple<ShotcreteSurveyAreaMetadata, IShotcreteSurveyArea> cropDataSet = ShotcreteSurveyAreaFactory.CreateInDirectoryWithChangeDetector(
					cropPointSetForSurvey,
					this.m_ChangeDetector,
					Path.Combine(this.Project.ProjectDirectory, this.Project.ProcessedDataDirectory),
					scanName,
					this.CurrentColourMap);
				ShotcreteSurveyAreaMetadata changeData = cropDataSet.Item1;
				IShotcreteSurveyArea changeCrop = cropDataSet.Item2;

				changeCrop.AddNoChangeDataset(cropPointSetForSurvey, newChangeMap, OnChangeCropped);

				// compute the average thickness and convert it to mm 
				double thickness = changeCrop.GetDisplacedPointsAtDateTime(changeCrop.SurveyTimes.First()).Average(y => y.GetThickness()) * 1000;

				// take the old change data info
				IDataMetaData referenceScan = this.SelectedChangeData.ReferenceScan;
				IDataMetaData comparisonScan = this.SelectedChangeData.ComparisonScan;
				ThicknessMapInfo changeMapInfo = new ThicknessMapInfo(changeData, referenceScan, comparisonScan, m_ChangeDetector, thickness, this.SelectedChangeData.UniqueReference);

				// add the new change data info to the project - this will export it as well
				this.Project.AddNewChangeMap(changeMapInfo);

				// set the new cropped change data to the current scan
				this.SelectedChangeData = changeMapInfo;
			}
			catch (Exception ex)
			{
				Logger.Log("Failed to add new change data.", s_LogSource, ApplicationLogType.Error, ex);
				m_OnErrorTriggered?.Invoke(ex.GetBaseException().Message, ErrorStrings.PROCESSING_FAILED);
			}

			this.IsProcessing = false;
			this.StatusMessage = string.Empty;
		}

		/// <summary>
		/// Updates the progress as more data is cropped - some small throttling in the echo of the crop MIGHT work better
		/// </summary>
		/// <param name="obj"></param>
		private void OnChangeCropped(string obj)
		{
			UInt64 index = Convert.ToUInt64(obj);
			double percentage = ((index * 100.0) / m_MaxPointsForProcessing);
			Application.Current.Dispatcher.Invoke(() =>
			{
				this.StatusMessage = string.Format("{0} {1:0}%", UIStrings.PROCESSING_CHANGE_CROP, percentage);
			});
		}
		#endregion

		private double CalculateThickness(IDisplacedPointSet<IDisplacedPoint> pointSet, CancellationToken cancellationToken)
		{
			if (!cancellationToken.IsCancellationRequested)
			{
				// Only areas that the viewer has given a selector can mask points.
				var monitoringAreas = Project.Settings.MonitoringAreas.Where(area => area.MonitoringArea.Selector != null).ToList();
				if (monitoringAreas.Count == 0)
				{
					return pointSet.Average(x => x.GetThickness());
				}
				else
				{
					IEnumerable<IDisplacedPoint> pointsInMask = pointSet.Where(point => monitoringAreas.Any(area => area.IsPointMaskedInArea(point)));

					if (pointsInMask != null && pointsInMask.Count() > 0)
					{
						return pointsInMask.Average(x => x.GetThickness());
					}

					return 0;
				}
			}

			return 0;
		}

		private void OnReferenceChanged(object sender, ScanEventArgs<IComparableScan> e)
		{
			if (e.Scan.IsReference)
			{
				SelectedReference = e.Scan;
				UpdateChangeDataList();
			}
		}

		private void SetupFolderListener()
		{
			if (!String.IsNullOrEmpty(Project.DataFolder) && StringExtensions.IsExistingFolderName(Project.DataFolder))
			{
				m_AutomaticDataProcessor?.Stop();
				m_AutomaticDataProcessor = new FolderListener(Project.DataFolder, null, null, null, ProcessIncomingData, null, null, null, null);
				m_AutomaticDataProcessor.Start();
			}
		}

		private void OnComparisonSelectionChanged(object sender, ScanEventArgs<IComparableScan> e)
		{
			notifyPropertyChanged("CanProcess");
			notifyPropertyChanged("SelectedComparisons");
		}

		private void OnRawScanAddedOrRemoved(object sender, ScanEventArgs<IComparableScan> e)
		{
			UpdateUnprocessedScanDataList();
		}

		private void OnChangeMapAddedOrRemoved(object sender, IChangeMap e)
		{
			ChangeDataListChanged?.Invoke(this, EventArgs.Empty);
			notifyPropertyChanged("ChangeData");
		}

		private void OnAlignScanSelectionChanged(object sender, ScanEventArgs<ISelectableScan> e)
		{
			this.notifyPropertyChanged("CanProcessAlign");
			this.AlignScanSelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		private void OnAlignScanAddedOrRemoved(object sender, ScanEventArgs<ISelectableScan> e)
		{


			notifyPropertyChanged("AlignScans");
			notifyPropertyChanged("CanProcessAlign");
			AlignScanListChanged?.Invoke(this, EventArgs.Empty);

		}

		private void UpdateUnprocessedScanDataList()
		{
			RawScanListChanged?.Invoke(this, EventArgs.Empty);
			notifyPropertyChanged("RawDataScans");
		}

		/// <summary>
		/// Called by the data listener, and will automatically process incoming data in memory
		/// </summary>
		/// <param name="o"></param>
		/// <param name="fileArgs"></param>
		private void ProcessIncomingData(Object o, FileSystemEventArgs fileArgs)
		{

			ProgressDialogService progressDialog = null;
			string fileName;

			try
			{
				progressDialog = null;
				fileName = System.IO.Path.GetFileNameWithoutExtension(fileArgs.FullPath); // "ScanFileName.3dp"
				BackgroundWorker background_worker = new BackgroundWorker() { WorkerReportsProgress = true };
				background_worker.DoWork += (sender, args) => {
					lock (m_CurrentlyProcessingLock)
					{
						System.Windows.Application.Current.Dispatcher.Invoke(() =>
						{
							progressDialog = (ProgressDialogService)WindowsServiceFactory.CreateProgressDialogService(fileName + Environment.NewLine + "Importing File");
							progressDialog.ShowDialog();
						});

						Files.WaitForFile(fileArgs.FullPath, 60);
						PointFile scan = PointFile.GetPointFile(new System.IO.FileInfo(fileArgs.FullPath));
						(sender as BackgroundWorker).ReportProgress(10);

						scan.OpenForReading();

                        (sender as BackgroundWorker).ReportProgress(60);
                        PointSet3D<IMonitorable> scanData = new PointSet3D<IMonitorable>(scan.Read(0).Select(
							p =>
								MonitoringPointFactory.CreateMonitoringPoint(p.X, p.Y, p.Z)));
                        (sender as BackgroundWorker).ReportProgress(100);

                        ProcessNewData(Path.GetFileNameWithoutExtension(fileArgs.FullPath), scanData);
					}
					return;
				};

				background_worker.ProgressChanged += (sender, args) => {
					Application.Current.Dispatcher.Invoke(() =>
					{
						progressDialog.SetProgress(args.ProgressPercentage);
					});
					if (args.ProgressPercentage == 100)
					{
						System.Windows.Application.Current.Dispatcher.Invoke(() =>
						{
							return progressDialog.Label = fileName + Environment.NewLine + UIStrings.RUNNING_CHANGE_DETECTION;
						});
					}
				};
				background_worker.RunWorkerCompleted += (sender, args) => {
					System.Windows.Application.Current.Dispatcher.Invoke(() =>
					{
						progressDialog.Close();
					});
				};
				background_worker.RunWorkerAsync();

				return;
			}
			catch (ArgumentException)
			{
				// incoming data has an invalid file name
			}
			catch (Exception)
			{
				throw;
			}
		}

		private void UpdatePointSourceWithData(I3DViewerSettablePointProvider<IMonitorable> pointProvider, DataModel.Scans.IScan scan, Func<I3DPointSet<IMonitorable>, I3DPointSet<IMonitorable>> colourMethod, CancellationToken token)
		{
			if (scan == null)
			{
				throw new ArgumentNullException("scan");
			}

			I3DPointSet<IMonitorable> scanData;
			if (token.IsCancellationRequested || !LoadFilteredData(scan, out scanData))
			{
				return;
			}

			if (!token.IsCancellationRequested)
			{
				pointProvider.PointSource = colourMethod(scanData);
			}
		}
		private bool LoadFilteredData(DataModel.Scans.IScan scanData, out I3DPointSet<IMonitorable> points)
		{
			I3DPointSet<IMonitorable> scanFile;
			string error;
			if (!LoadScan(scanData, out scanFile, out error))
			{
				points = null;
				return false;
			}

			points = scanFile != null ? scanFile.FilterPointsOutOfRange(0f, (float)Project.Settings.Scanner.MaxRange) : null;
			if (points == null || points.Count == 0)
			{
				return false;
			}

			return true;
		}

		private I3DPointSet<IMonitorable> LoadRawData(IDataMetaData scanData)
		{
			try
			{
				return Project.LoadUnprocessedData(scanData);
			}
			catch(Exception e)
			{
				Logger.Log("Failed to load raw shotcrete data " + scanData.Name + ".", s_LogSource, ApplicationLogType.Error, e);
				m_OnErrorTriggered?.Invoke(e.GetBaseException().Message, ErrorStrings.SCAN_FAILED_TO_LOAD);
				return null;
			}
		}

		private I3DPointSet<IMonitorable> LoadAlignData(IDataMetaData scanData)
		{
			try
			{
				return Project.LoadAlignData(scanData);
			}
			catch(Exception e)
			{
				Logger.Log("Failed to load align data " + scanData.Name + ".", s_LogSource, ApplicationLogType.Error, e);
				m_OnErrorTriggered?.Invoke(e.GetBaseException().Message, ErrorStrings.SCAN_FAILED_TO_LOAD);
				return null;
			}
		}

		private void UpdateChangeDataList()
		{
			notifyPropertyChanged("ChangeData");
			notifyPropertyChanged("CanProcess");
			ChangeDataListChanged?.Invoke(this, EventArgs.Empty);
		}

		public void ReloadChangeData()
		{
			if (this.m_SelectedChangeData == null)
			{
				return;
			}

			SetCurrentChangeData(this.m_SelectedChangeData, CancellationToken.None);
		}

		public void ReloadRawData()
		{
			if (this.m_SelectedUnprocessedScan == null)
			{
				return;
			}

			UpdatePointSourceWithData(PrimaryPointProvider, this.m_SelectedUnprocessedScan, RawDataColourMethod(), CancellationToken.None);
		}

		private Func<I3DPointSet<IMonitorable>, I3DPointSet<IMonitorable>> RawDataColourMethod()
		{
			if(RawDataDisplaysUsingIntensity)
			{
				return (x) => x.ColourPointsByIntensity<IMonitorable>(RawDataColourMap);
			}
			else
			{
				return (x) => x.ColourPoints<IMonitorable>(RawColour);
			}
		}

		public void RefreshChangeDataColour() 
		{
			if (CurrentChangeData == null)
			{
				return;
			}

			this.CurrentChangeData = RecolourChangeData(CurrentChangeData, CurrentColourMap);
			notifyPropertyChanged("CurrentChangeData");
		}

		private IDisplacedPointSet<IDisplacedPoint> RecolourChangeData(IDisplacedPointSet<IDisplacedPoint> changeData, ColourMap colourMap)
		{
			changeData.ColourPointsByThickness(colourMap);
			return changeData;
		}

		private void SetCurrentChangeData(IChangeMap info, CancellationToken cancellationToken)
		{
			try
			{
				if (cancellationToken.IsCancellationRequested)
				{
					return;
				}

				IDisplacedPointSet<IDisplacedPoint> pointSet = LoadChangeData(info);

				if (cancellationToken.IsCancellationRequested)
				{
					return;
				}
				
				RecolourChangeData(pointSet, this.CurrentColourMap);
				
				if (cancellationToken.IsCancellationRequested)
				{
					return;
				}

				this.CurrentChangeData = pointSet;
			}
			catch (Exception e)
			{
				Logger.Log("Failed to load change data.", s_LogSource, ApplicationLogType.Error, e);
				m_OnErrorTriggered?.Invoke(e?.GetBaseException().Message, ErrorStrings.SCAN_FAILED_TO_LOAD);
			}
		}

		private IDisplacedPointSet<IDisplacedPoint> LoadChangeData(IChangeMap info)
		{
			IShotcreteSurveyArea shotcreteSurveyData = Project.LoadChangeData(info.UniqueReference);
			DateTime time = shotcreteSurveyData.SurveyTimes.First();
			IDisplacedPointSet<IDisplacedPoint> pointSet = shotcreteSurveyData.GetDisplacedPointsAtDateTime(time);
			return pointSet;
		}

		private IReadOnlyList<IChangeMap> FilterChangeData(IReadOnlyList<IChangeMap> dataToFilter)
		{
			if (this.SelectedReference == null)
			{
				return null;
			}

			IOrderedEnumerable<IChangeMap> sortedScans = dataToFilter.Where(x => x.ReferenceScanId == SelectedReference.Metadata.UniqueReference).OrderBy(x => x.ComparisonScan.CreationTime);

			return sortedScans.Skip(MostRecentChangeMapsValue > 0 ? (sortedScans.Count() - MostRecentChangeMapsValue) : 0).ToList();
		}

		public void Stop()
		{
			if (m_AutomaticDataProcessor != null)
			{
				m_AutomaticDataProcessor.Stop();
			}
		}

		public void CloseProject()
		{
			this.TidyProjectEventHandlers();
			Project = null;

			this.IsProjectSet = this.Project != null;
		}

		public void TidyProjectEventHandlers()
		{
			if (Project != null)
			{
				Project.ReferenceScanSelectionChanged -= OnReferenceChanged;
				Project.ComparisonScanSelectionChanged -= OnComparisonSelectionChanged;
				Project.RawScanAdded -= OnRawScanAddedOrRemoved;
				Project.RawScanRemoved -= OnRawScanAddedOrRemoved;
				Project.ChangeMapAdded -= OnChangeMapAddedOrRemoved;
				Project.ChangeMapRemoved -= OnChangeMapAddedOrRemoved;
				Project.AlignScanAdded -= OnAlignScanAddedOrRemoved;
				Project.AlignScanRemoved -= OnAlignScanAddedOrRemoved;
				Project.AlignScanSelectionChanged -= OnAlignScanSelectionChanged;
			}
		}

		#region IDisposable Support
		private bool disposedValue = false; // To detect redundant calls

		void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					Stop();
					CloseProject();
				}

				m_AutomaticDataProcessor = null;
				Project = null;
				Viewer = null;

				m_ColourMap = null;

				this.PrimaryPointProvider = null;

				m_OnErrorTriggered = null;

				disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
		#endregion // Member Functions
	}
}
