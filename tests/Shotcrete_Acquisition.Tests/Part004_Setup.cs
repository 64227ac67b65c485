using MathsLib;
using PointsLib;
using PointsLib.FileTypes;
using PointsLib.Images.ImageProcessing;
using PointsLib.Monitoring;
using PointsLib.ScanToScan;
using Shotcrete;
using Shotcrete.ChangeDetection;
using Shotcrete.Settings;
using Utilities;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part004
{
    /// <summary>
    /// What the 004 tests share: the program's settings folder, which the program puts under %ProgramData%/&lt;company&gt;/&lt;software&gt;
    /// from the names its App gives <see cref="ProductTerminologies"/>. Here the company name is a temporary folder (a rooted
    /// name replaces %ProgramData%), given before <see cref="ShotcreteProject"/> first reads it; the tests that use it, and
    /// the other tests that set those names, run one at a time (collection "ProductTerminologies").
    /// </summary>
    [CollectionDefinition(Part004Setup.Collection)]
    public class ProductTerminologiesCollection : ICollectionFixture<Part004Setup.Cleanup>
    {
    }

    public static class Part004Setup
    {
        internal const string Collection = "ProductTerminologies";

        private static bool s_Used;

        /// <summary>
        /// Deletes the temporary settings and project folders once the collection's tests have run.
        /// </summary>
        public sealed class Cleanup : IDisposable
        {
            /// <summary>
            /// Gives the names before any test of the collection runs.
            /// </summary>
            public Cleanup()
            {
                Assert.StartsWith(Root, SettingsFolder);
            }

            public void Dispose()
            {
                if (s_Used && Directory.Exists(Root))
                {
                    Directory.Delete(Root, true);
                }
            }
        }

        internal static readonly string Root = Path.Combine(Path.GetTempPath(), "Part004_" + Guid.NewGuid().ToString("N"));

        static Part004Setup()
        {
            s_Used = true;
            ProductTerminologies.CompanyShortName = Root;
            ProductTerminologies.SoftwareName = "SmartScan Live";
            if (!ShotcreteProject.SystemSettingsFolder.StartsWith(Root, StringComparison.Ordinal))
            {
                throw new InvalidOperationException("The project's settings folder was fixed before the tests set it: " + ShotcreteProject.SystemSettingsFolder);
            }
        }

        internal static string SettingsFolder => ShotcreteProject.SystemSettingsFolder;

        /// <summary>
        /// A new empty folder under the tests' temporary root.
        /// </summary>
        internal static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Root, Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>
        /// Empties the folder of the system calibration (offset) file, which the calibration tool and the offset import write.
        /// </summary>
        internal static void ClearSystemOffsetFolder()
        {
            foreach (var file in Directory.GetFiles(ShotcreteAcquisitonSettings.SystemOffsetFileFolder))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Waits until the condition holds, failing after 20 s.
        /// </summary>
        internal static void WaitFor(Func<bool> condition, string what)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "waited for " + what);
                Thread.Sleep(10);
            }
        }

        internal static ShotcreteProject NewProject(string name)
        {
            return ShotcreteProject.CreateNewProject(name, NewFolder(), new ShotcreteProjectInfo(DateTime.Now, "Part004"));
        }

        /// <summary>
        /// A tunnel (axis X, 0 to 10 m, all round it; radius 3 m with an overbreak that varies along and round it), sampled every 0.2 m and 3°, with a layer of the given thickness sprayed on it (the surface moved inwards along its normal), moved by the transform.
        /// </summary>
        internal static I3DPointSet<I3DIntensityPoint> Tunnel(double thickness, RealMatrix move)
        {
            Func<double, double, double[]> wall = (u, a) =>
            {
                double r = 3 + 0.25 * Math.Sin(2 * Math.PI * u / 10) + 0.1 * Math.Cos(3 * a);
                return new[] { u, r * Math.Cos(a), r * Math.Sin(a) };
            };
            var points = new List<I3DIntensityPoint>();
            for (int i = 0; i <= 50; i++)
            {
                for (int j = 0; j < 120; j++)
                {
                    double u = 0.2 * i, a = 3 * j * Math.PI / 180, h = 1e-5;
                    double[] p = wall(u, a), du = wall(u + h, a), da = wall(u, a + h);
                    double[] tu = { du[0] - p[0], du[1] - p[1], du[2] - p[2] }, ta = { da[0] - p[0], da[1] - p[1], da[2] - p[2] };
                    double[] n = { tu[1] * ta[2] - tu[2] * ta[1], tu[2] * ta[0] - tu[0] * ta[2], tu[0] * ta[1] - tu[1] * ta[0] };
                    double length = Math.Sqrt(n.Sum(v => v * v));
                    var sprayed = Apply(move, Enumerable.Range(0, 3).Select(k => p[k] + thickness * n[k] / length).ToArray());
                    points.Add(new ScanPoint(sprayed[0], sprayed[1], sprayed[2], 100, 1, i, DateTime.Now));
                }
            }
            return points.AsI3DPointSet();
        }

        /// <summary>
        /// A rigid transform: turned by the angle (degrees) about Z, then moved.
        /// </summary>
        internal static RealMatrix Move(double degrees, double x, double y, double z)
        {
            double a = degrees * Math.PI / 180;
            return RealMatrix.FromRowVectors(new[] { new[] { Math.Cos(a), -Math.Sin(a), 0, x }, new[] { Math.Sin(a), Math.Cos(a), 0, y }, new double[] { 0, 0, 1, z }, new double[] { 0, 0, 0, 1 } });
        }

        internal static double[] Apply(RealMatrix m, double[] p)
        {
            return Enumerable.Range(0, 3).Select(r => m[r, 0] * p[0] + m[r, 1] * p[1] + m[r, 2] * p[2] + m[r, 3]).ToArray();
        }

        /// <summary>
        /// Adds a scan to the project as ShotcreteDataProvider.AddNewRawData does (a .3dp in UnprocessedData, its metadata in the project).
        /// </summary>
        internal static DataModel.Scans.IComparableScan AddScan<T>(ShotcreteProject project, string name, I3DPointSet<T> points) where T : I3DCoordinate
        {
            Assert.True(new PointFileWriter(Path.Combine(project.ProjectDirectory, project.UnprocessedDataDirectory), false) { WriteToTempFolderFirst = true }
                .TryTo3dp(points, name + ".3dp", out string saved, out string error), error);
            var metaData = new DataMetaData(Path.GetFileNameWithoutExtension(saved), Path.GetFileName(saved), Guid.Empty);
            project.AddUnprocessedData(metaData);
            return project.GetScanByFileName(metaData);
        }

        /// <summary>
        /// A change map made as ShotcreteDataProvider.ComputeChangeMap makes it: the detector and options it gives, the fine
        /// methodology from GetICPAlignmentMethodology (the project's generalised ICP settings), the mean from CalculateThickness.
        /// </summary>
        internal static DataModel.Scans.IChangeMap CreateChangeMap(ShotcreteProject project, DataModel.Scans.IComparableScan reference, DataModel.Scans.IComparableScan comparison, out RealMatrix alignment)
        {
            var node = project.Settings.GetGeneralisedICPSettings();
            var icp = new GeneralisedICPScan2ScanMethodology
            {
                MaxIterations = node.MaxIterations,
                MaxSeparation = node.MaxSeparation,
                IsDownsamplingByPercentage = node.IsDownsamplingByPercentage,
                Downsampling = node.DownsamplingPercentageOfPoints
            };
            return ShotcreteChangeDetector.CreateChangeMap(new ShotcreteChangeDetectorOptions
            {
                ReferenceScan = reference,
                ComparisonScan = comparison,
                Name = "Change map",
                CoarseAlign = project.Settings.IsCoarseRegistration,
                FineAlign = project.Settings.IsFineRegistration,
                Project = project,
                ChangeDetector = SlopeChangeDetectorFactory.CreateSlopeSpatialTreeChangeDetectiorWithConstantParameters(0.5, 0.5, 0.1),
                ColourMap = project.Settings.Project.GetColourMap(),
                ThicknessCalculator = (points, token) => points.Average(p => p.GetThickness()),
                CancellationToken = CancellationToken.None,
                IcpAlignmentMethodology = icp
            }, out alignment);
        }

        /// <summary>
        /// ShotcreteDataProvider.GeoreferenceAlignScan step by step (the provider holds WPF types): the project must have a
        /// control file and an offset matrix; the scan is georeferenced on the control points, the results written (also on
        /// failure), then the older results archived and the scan made the active one. The Align tests and the scanner screen's
        /// georeferenced scan (Part012_ScanTests) take it.
        /// </summary>
        internal static bool GeoreferenceAlignScan(ShotcreteProject project, DataModel.Scans.ISelectableScan scan, TargetDetectionOptions detection, out GeoreferencingResults results, out string error)
        {
            Assert.True(project.CheckTargetControlPointFileExists() && project.Settings.Project.DoesProjectOffsetMatrixExist());
            var points = project.LoadAlignData(scan.Metadata);

            results = null;
            bool succeeded = project.LoadTargetControlPoints(out var controlPoints, out error)
                && new Georeferencing
                {
                    MinimumNumberOfDetectedTargetsRequired = ShotcreteAcquisitonSettings.Current.MinimumNumberOfTargetDetectionsRequired,
                    DetectionOptions = detection
                }.TryGeoreferencePointCloud((I3DPointSet<I3DIntensityPoint>)points, controlPoints, CancellationToken.None, out results, out error);
            if (results == null)
            {
                return false;
            }

            var metaData = new GeoreferencingMetaData(scan.Metadata.UniqueReference, scan.Metadata.Filename, DateTime.Now);
            Assert.True(project.Settings.Project.GetProjectOffsetMatrix(out RealMatrix offset, out string offsetError), offsetError);
            project.TargetDetectionWrites(results, metaData);
            project.TargetRegistrationWrites(results, points, offset, metaData, false);
            if (!succeeded)
            {
                return false;
            }

            project.ArchiveGeoreferencingFolders(true);
            project.Settings.Project.ActiveAlignScanUniqueID = scan.Metadata.UniqueReference;
            project.Save();
            return true;
        }

        /// <summary>
        /// Adds an Align scan as ShotcreteDataProvider.AddNewAlignData does (a .3dp in RawAlignData).
        /// </summary>
        internal static DataModel.Scans.ISelectableScan AddAlignScan<T>(ShotcreteProject project, string name, I3DPointSet<T> points) where T : I3DCoordinate
        {
            Assert.True(new PointFileWriter(project.RawAlignScanDirectory.FullName, false) { WriteToTempFolderFirst = true }
                .TryTo3dp(points, name + ".3dp", out string saved, out string error), error);
            var metaData = new DataMetaData(Path.GetFileNameWithoutExtension(saved), Path.GetFileName(saved), Guid.Empty);
            project.AddNewAlignScan(metaData);
            return project.GetAlignScanByFilename(metaData);
        }
    }
}
