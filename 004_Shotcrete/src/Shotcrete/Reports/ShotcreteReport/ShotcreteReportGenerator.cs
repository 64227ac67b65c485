using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using DataModel.Scans;
using PointsLib;
using PointsLib.Monitoring;
using PointsLib.Monitoring.Technical;
using PointsLib.Rendering;
using PointsLib.Utility;
using Shotcrete.Align;
using Shotcrete.Localisation;
using Shotcrete.Settings;
using UserInterfaceLibrary._3DViewer;
using UserInterfaceLibrary.Graphics;
using UserInterfaceLibrary.WindowServices;
using UtilitiesLib.Logs;
using UtilitiesLib.Threading;
using UtilitiesLib.UserManagement;

namespace Shotcrete.Reports.ShotcreteReport
{
    /// <summary>
    /// Makes the shotcrete thickness report (PDF) of the data provider's selected change map: its points coloured by the
    /// report's colour map are unwrapped by a <see cref="TunnelUnwrapper"/> (auto-cropped unless the report type is
    /// NoCrop, downsampled if asked, its volume measured if asked), the contents filled in from the change map, the
    /// project's settings and, with the Align page, its latest georeferencing, the thickness distribution drawn, and the
    /// pages saved by <see cref="ShotcreteReportRenderer.SavePdf"/> in the project's folder (or one the user picks).
    /// The work runs on a thread of its own (single-threaded apartment, as WPF pages need).
    /// </summary>
    public class ShotcreteReportGenerator : IProjectionCreationProvider, IDisposable
    {
        private const string s_LogSource = "ShotcreteReportGenerator";
        private const int s_DecimationRatio = 2;
        private const double s_GoodMRSELimit = 0.025;
        private const string s_ReportTimeFormat = "yyyy-MM-dd_HH-mm-ss";

        // the data provider, taken by its interface: its class holds WPF types, which a headless caller of CreateContents cannot load
        private readonly DataModel.IDataProvider m_DataProvider;
        private readonly Action<string, string> m_OnError;
        private bool m_IsWorking;

        /// <param name="dataProvider">The program's <see cref="ShotcreteDataProvider"/>.</param>
        public ShotcreteReportGenerator(DataModel.IDataProvider dataProvider, Action<string, string> onError)
        {
            m_DataProvider = dataProvider;
            m_OnError = onError;
        }

        public event EventHandler GenerationStatusChanged;

        /// <summary>
        /// Raised with a message naming the report's file once it is saved.
        /// </summary>
        public event EventHandler<string> ReportCompleted;

        public ReportTypes ReportType { get; set; }

        public DownSamplingOptions DownsampleOption { get; set; }

        /// <summary>
        /// Whether the report goes into the project's folder without asking (else the user picks a folder).
        /// </summary>
        public bool IsSaveReportPathAutomatic { get; set; }

        public ColourMap CurrentColourMap { get; set; }

        public bool IsCalculateVolume { get; set; }

        public bool IncludeAlignPage { get; set; }

        public string MineSite { get; set; }

        public string Location { get; set; }

        /// <summary>
        /// What the generator is doing.
        /// </summary>
        public string ReportGeneratorStatus { get; private set; } = string.Empty;

        public bool IsWorking
        {
            get { return m_IsWorking; }
            set
            {
                m_IsWorking = value;
                GenerationStatusChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private ShotcreteDataProvider DataProvider
        {
            get { return (ShotcreteDataProvider)m_DataProvider; }
        }

        #region IProjectionCreationProvider

        public I3DViewerSettablePointProvider<IMonitorable> DataPointProvider { get; private set; }

        public IViewable<IPoint3DViewModel> View
        {
            get { return DataProvider?.Viewer?.Viewer<IPoint3DViewModel>(); }
        }

        public Bitmap ProjectionRendering { get; set; }

        public Bitmap UnwrappedTunnel { get; set; }

        #endregion

        /// <summary>
        /// Starts making the report of the selected change map; errors go to the error callback.
        /// </summary>
        public void GenerateReport()
        {
            IChangeMap changeMap = DataProvider.SelectedChangeData;
            IDisplacedPointSet<IDisplacedPoint> points = DataProvider.CurrentChangeData;
            ShotcreteProject project = DataProvider.Project;
            if (IsWorking || changeMap == null || points == null || project == null)
            {
                return;
            }

            SetStatus(UIStrings.REPORT);
            IsWorking = true;
            ThreadUtilities.StartSTATask(() =>
            {
                try
                {
                    ShotcreteReportContents contents = CreateContents(project, changeMap, points);
                    if (contents == null)
                    {
                        return false;
                    }
                    contents.CalculateThicknessDistribution(points.Select(p => new MonitoringPsuedoPoint(p.ReferencePoint, p.GetThinknessVector())).AsI3DPointSet());

                    string path = GetReportPath(project, changeMap);
                    if (path == null)
                    {
                        return false;
                    }
                    new ShotcreteReportRenderer(contents).SavePdf(path);
                    ReportCompleted?.Invoke(this, string.Format(MessageStrings.REPORT_SAVED_TO, path));
                    return true;
                }
                catch (Exception e)
                {
                    Logger.Log("Report generation failed.", s_LogSource, ApplicationLogType.Error, e);
                    m_OnError?.Invoke(e.GetBaseException().Message, ErrorStrings.REPORT_GENERATION_FAILED);
                    return false;
                }
                finally
                {
                    SetStatus(string.Empty);
                    IsWorking = false;
                }
            });
        }

        /// <summary>
        /// The report's contents but its thickness distribution (a WPF chart): the change map's points coloured by the
        /// colour map and unwrapped; null (with the error reported) when the unwrapping fails.
        /// </summary>
        internal ShotcreteReportContents CreateContents(ShotcreteProject project, IChangeMap changeMap, IDisplacedPointSet<IDisplacedPoint> points)
        {
            points.ColourPointsByThickness(CurrentColourMap);
            DataPointProvider = GenericPointProviderFactory.CreateGenericPointProvider<IMonitorable>(points);

            string error = null;
            var unwrapper = new TunnelUnwrapper(this, ReportType, DownsampleOption == DownSamplingOptions.Yes ? s_DecimationRatio : 0)
            {
                StatusUpdate = SetStatus
            };
            unwrapper.OnError += (sender, message) => error = message;
            if (ReportType != ReportTypes.NoCrop)
            {
                SetStatus(UIStrings.CROPPING);
                unwrapper.AutoCrop.Execute(null);
            }
            SetStatus(UIStrings.UNWRAPPING);
            if (error == null)
            {
                unwrapper.Calculate.Execute(null);
            }
            if (error == null)
            {
                unwrapper.Create.Execute(null);
                if (IsCalculateVolume)
                {
                    SetStatus(UIStrings.CALCULATING_VOLUME);
                    unwrapper.CalculateVolume.Execute(null);
                }
            }
            if (error != null)
            {
                m_OnError?.Invoke(error, ErrorStrings.REPORT_GENERATION_FAILED);
                return null;
            }

            var contents = new ShotcreteReportContents
            {
                Title = changeMap.DisplayName,
                Time = changeMap.ComparisonScan?.CreationTime ?? DateTime.Now,
                MineSite = MineSite,
                Location = Location,
                CreatedBy = UserManager.CurrentUserDisplayName(),
                RequiredThickness = project.Settings.Scanner.RequiredThickness,
                AverageChange = changeMap.AverageThickness.ToString("0"),
                Cmap = CurrentColourMap,
                IsTunnelReport = ReportType == ReportTypes.TunnelReport,
                UnwrappedTunnel = UnwrappedTunnel,
                DataProjection = ProjectionRendering,
                Volume = IsCalculateVolume ? unwrapper.Volume : 0,
                IncludeAlignPage = IncludeAlignPage
            };
            if (IncludeAlignPage)
            {
                FillAlignPage(project, contents);
            }
            return contents;
        }

        /// <summary>
        /// The project's latest georeferencing: its files, result, targets and raster.
        /// </summary>
        private static void FillAlignPage(ShotcreteProject project, ShotcreteReportContents contents)
        {
            var settings = project.Settings.Project;
            contents.AlignCalibrationFileName = settings.AlignProjectCalibrationMatrixName;
            contents.AlignTargetControlFileName = settings.TargetControlFileName;
            contents.AlignOverallAccuracy = settings.AlignCalibrationMatrixMRSE;
            contents.AlignResults = settings.LatestAlignResult;
            contents.AlignOutcome = settings.LatestAlignResult ? ReportStrings.SUCCESS : settings.AlignFailureReason;

            if (AlignSharedMethods.GetAlignTargetMatchResults(project.TargetDetectionDirectory.FullName, out CorrespondingPointSet3D<AlignTargetMatchResult> matches, out _))
            {
                contents.AlignTargetMatches = new ObservableCollection<AlignTargetMatchResult>(matches);
                var matched = matches.Where(x => x.ComparisonPoint != null).ToList();
                contents.AlignTargetDetectionAccuracy = matched.Count > 0 ? matched.AsCorrespondingPointSet3D().OverallRMSE : 0;
                contents.AlignResults &= contents.AlignTargetDetectionAccuracy <= s_GoodMRSELimit;
            }
            if (AlignSharedMethods.TryLoadMostRecentRasterFile(project.TargetDetectionDirectory.FullName, project.TargetRegistrationDirectory.FullName, out Bitmap raster))
            {
                contents.AlignRaster = raster;
            }
        }

        /// <summary>
        /// The report's file: named after the change map and the time, in the project's folder or one the user picks (null if none is picked).
        /// </summary>
        private string GetReportPath(ShotcreteProject project, IChangeMap changeMap)
        {
            string folder = project.ProjectDirectory;
            if (!IsSaveReportPathAutomatic)
            {
                folder = null;
                WindowsServiceFactory.CreateDirectoryDialogService(WindowsServiceConfigFactory.CreateDirectoryDialogConfig(true, project.ProjectDirectory), path => folder = path).ShowDialog();
            }
            string name = string.Concat(changeMap.DisplayName.Split(Path.GetInvalidFileNameChars()));
            return folder == null ? null : Path.Combine(folder, name + "_" + DateTime.Now.ToString(s_ReportTimeFormat) + ".pdf");
        }

        private void SetStatus(string status)
        {
            ReportGeneratorStatus = status;
            GenerationStatusChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            DataPointProvider = null;
            ProjectionRendering = null;
            UnwrappedTunnel = null;
        }
    }
}
