using DataModel.Scans;
using MathsLib;
using MotorControl;
using PointsLib;
using PointsLib.ColourMaps;
using PointsLib.Extensions;
using PointsLib.FileTypes;
using PointsLib.FileTypes.FlexibleCSV;
using PointsLib.Images.ImageProcessing;
using PointsLib.Monitoring;
using Shotcrete;
using Shotcrete.Align;
using Shotcrete.DTO;
using Shotcrete.Reports.ShotcreteReport;
using Shotcrete.ScannerControllers;
using Shotcrete.Settings;
using Shotcrete_Acquisition.Tests.Part004;
using Xunit;
using static Shotcrete_Acquisition.Tests.Part004.CalibrationRunTests;
using static Shotcrete_Acquisition.Tests.Part004.Part004Setup;

namespace Shotcrete_Acquisition.Tests.Part012
{
    /// <summary>
    /// The scanner screen's scan of a georeferenced project against the motor, scanner and Livox stand-ins on 127.0.0.1.
    /// ScannerControlViewModel and its ShotcreteDataProvider hold WPF types, so their steps are taken here as StartScan
    /// takes them (ScannerControlViewModel.cs: TakeGeoreferencedScan, GetScanData, AddScanToProjectAndProcess,
    /// ProcessChangeDetection, the georeferenced scan's file, GenerateAutomaticReport), each through the project's code.
    /// </summary>
    [Collection(Part004Setup.Collection)]
    public class ScanScreenTests
    {
        /// <summary>A georeferenced project as the new-project screen makes it: its scan angles, its surveyed control file and the offset.</summary>
        private static ShotcreteProject NewProject()
        {
            Assert.True(ShotcreteProject.LoadDefaultProject(out var defaults, out string error), error);
            var settings = defaults.Settings.Copy();
            var acquisition = ShotcreteAcquisitonSettings.Current;
            settings.Project.AlignMinimumNumberOfPixelsPerTarget = acquisition.LivoxDetectedTargetAreaFilterThreshold;
            settings.Project.AlignTargetIntensityLowerLimit = acquisition.TargetDetectionIntensityThreshold;
            settings.Project.AlignTargetIntensityUpperLimit = acquisition.TargetDetectionIntensityUpperThreshold;
            (settings.Scanner.VerticalStartAngle, settings.Scanner.VerticalStopAngle) = (-10, 10);
            (settings.Scanner.HorizontalStartAngle, settings.Scanner.HorizontalStopAngle) = (45, 135);
            (settings.Scanner.Resolution, settings.Scanner.MinRange, settings.Scanner.MaxRange) = (0.5, 1, 40);

            // the Livox stand-in's discs as surveyed, and the SR50's frame in the Livox's as the system offset (those of the calibration runs)
            string controlFile = Guid.NewGuid().ToString("N") + ".csv";
            string path = Path.Combine(ShotcreteAcquisitonSettings.TargetControlFileFolder, controlFile);
            FlexibleCSVFactory<NamedPoint>.NewTargetControlCSVFile(path).WriteFile(SurveyedTargets(), path);
            settings.Project.TargetControlFileName = controlFile;
            settings.Project.SetProjectOffsetMatrix(s_SR50InLivox, "Offset.cal", 0);
            (settings.Project.ProjectFolder, settings.Project.ProjectName) = (NewFolder(), "Decline 3");
            settings.Project.IsGeoreferencedProject = true;
            Assert.True(ShotcreteProject.CreateFromSettings(settings, out var project, out error), error);
            return project;
        }

        /// <summary>
        /// TakeGeoreferencedScan: the control points and offset checked, the Livox scan taken, kept in range and stored
        /// as the raw Align scan, georeferenced (ShotcreteDataProvider.GeoreferenceAlignScan, with the project's target
        /// detection) and kept as the latest result, and its matrix put after the offset.
        /// </summary>
        private static RealMatrix TakeGeoreferencedScan(ShotcreteProject project, LivoxManager livox)
        {
            Assert.True(project.LoadTargetControlPoints(out _, out string error), error);
            Assert.True(project.Settings.Project.GetProjectOffsetMatrix(out RealMatrix calibration, out error), error);
            var progress = new List<double>();
            Assert.True(livox.TryTakeScan(CancellationToken.None, progress.Add, out var livoxScan, out error, out _, false), error);
            Assert.NotEmpty(progress);
            var alignScan = AddAlignScan(project, "Raw Align Scan", livoxScan.FilterByRange(project.Settings.Scanner.MinRange, project.Settings.Scanner.MaxRange));

            var options = new TargetDetectionOptions
            {
                UpperIntensityThreshold = project.Settings.Project.AlignTargetIntensityUpperLimit,
                LowerIntensityThreshold = project.Settings.Project.AlignTargetIntensityLowerLimit,
                MinimumNumberOfPixelsPerTarget = project.Settings.Project.AlignMinimumNumberOfPixelsPerTarget
            };
            Assert.True(GeoreferenceAlignScan(project, alignScan, options, out var results, out error), error);
            project.Settings.Project.LatestAlignResult = true;
            project.Save();
            return AlignSharedMethods.ApplyCalibrationMatrix(results.TransformationMatrix, calibration);
        }

        /// <summary>
        /// GetScanData and AddScanToProjectAndProcess: the SR50's scan of the project's field of view, kept in range,
        /// stored as a raw scan, the first scan the reference and the new one the comparison.
        /// </summary>
        private static I3DCalibratedPointSet<ISICKScannerPoint3D> TakeScan(ShotcreteProject project, SR50Manager sr50, string name)
        {
            Assert.True(sr50.TryTakeScan(CancellationToken.None, project.GetSR50FieldOfView(), out var scan, false, out var error), error?.Message);
            var calibrated = CalibratedPointSet.CreateCalibratedPointSet(scan);
            calibrated = CalibratedPointSet.CreateCalibratedPointSet(calibrated.FilterByRange(project.Settings.Scanner.MinRange, project.Settings.Scanner.MaxRange));
            AddScan(project, name, calibrated);
            project.RawData.First().IsReference = true;
            project.RawData.Last().IsComparison = true;
            return calibrated;
        }

        /// <summary>The georeferenced scan's file, as StartScan writes it: the scan in the global frame, in GeoreferencedData.</summary>
        private static string WriteGeoreferencedScan(ShotcreteProject project, I3DCalibratedPointSet<ISICKScannerPoint3D> scan, string name, RealMatrix toGlobal, RealMatrix toCalibrated)
        {
            scan.TransformationMatrix = toGlobal * toCalibrated.Pseudoinverse();
            var moved = scan.TransformBy(scan.TransformationMatrix).Select(x => new LivoxPoint(x.X, x.Y, x.Z, x.Intensity)).ToList();
            string path = Path.Combine(project.GeoreferencedScanDirectory.FullName, Path.ChangeExtension(name, "3dp"));
            Assert.True(new PointFileWriter(Path.GetDirectoryName(path), false) { WriteToTempFolderFirst = true }.TryTo3dp(moved.AsI3DPointSet(), Path.GetFileName(path), out string error), error);
            return path;
        }

        /// <summary>The georeferenced scan's points, back in the SR50's frame as the survey and offset put it, lie on the wall its scanner sees.</summary>
        private static void AssertOnTheSR50sWall(string georeferencedScan)
        {
            var file = PointFile.GetPointFile(new FileInfo(georeferencedScan));
            file.OpenForReading();
            var back = (s_LivoxInSurvey * s_SR50InLivox).Pseudoinverse();
            var points = file.Read(0).Select(p => Apply(back, new[] { p.X, p.Y, p.Z })).ToList();
            Assert.True(points.Count > 5000, points.Count.ToString());
            Assert.All(points, p => Assert.Equal(5.0, Math.Sqrt(p[1] * p[1] + (p[2] - 1.5) * (p[2] - 1.5)), 0.05));
        }

        [Fact]
        public void AGeoreferencedProjectIsScannedWithTheLivoxThenTheSR50AndItsSecondScanGivesAChangeMapAndItsReport()
        {
            using var devices = new SR50StandIns();
            var project = NewProject();
            var settings = devices.Settings;

            // the screen's devices: the SR50 limited to the project's scan, the Livox for a 2 s capture (the setting is 20 s)
            using var sr50 = new SR50Manager(settings.ScannerOrientation, settings.MotorType, ScannerMotorMountings.Normal,
                settings.ParkPosition, settings.CleaningPosition, settings.NetworkSettings, NewFolder());
            sr50.SetScannerLimits(project.Settings.Scanner.Resolution, project.Settings.Scanner.HorizontalStartAngle, project.Settings.Scanner.HorizontalStopAngle);
            using var livox = LivoxManager.QuickStartMethods.CreateLivoxScanner(2);
            Assert.True(livox.Initialise(CancellationToken.None));

            // the first scan: the Livox georeferences the project, then the SR50 scans; no change map yet
            var toGlobal = TakeGeoreferencedScan(project, livox);
            var scan1 = TakeScan(project, sr50, "Scan 1");
            Assert.Empty(project.ChangeData);
            AssertOnTheSR50sWall(WriteGeoreferencedScan(project, scan1, "Scan 1", toGlobal, RealMatrix.CreateIdentity(4)));
            project.ClearSelectedComparisons();

            // the second: the latest georeferencing (the first scan's), the scan, its change map against the first
            Assert.True(project.LoadLatestGeoreferencingTransformationMatrix(out var latest, out _, out string error), error);
            Assert.All(Enumerable.Range(0, 16), k => Assert.Equal(toGlobal[k / 4, k % 4], latest[k / 4, k % 4], 6));
            var scan2 = TakeScan(project, sr50, "Scan 2");
            var map = CreateChangeMap(project, project.RawData.First(), project.SelectedComparisons.Single(), out RealMatrix alignment);
            Assert.Same(map, project.ChangeData.Single());
            AssertOnTheSR50sWall(WriteGeoreferencedScan(project, scan2, "Scan 2", latest, alignment));

            // the same wall twice: no shotcrete. The selection info's mean thickness of the points selected (here the crown,
            // in the change map the viewer shows), in mm as SelectedDataInfoViewModel rounds it
            var area = project.LoadChangeData(map.UniqueReference);
            var shown = area.GetDisplacedPointsAtDateTime(area.SurveyTimes.First());
            var selected = shown.Where(p => p.Z > 6).ToList();
            Assert.NotEmpty(selected);
            Assert.Equal("0", Math.Round(selected.Average(p => p.GetThickness()) * 1000).ToString());
            Assert.InRange(map.AverageThickness, -2, 2);

            // the report as GenerateAutomaticReport sets it up, with the settings' banded report map
            settings.ReportColourMapType = ColourMapTypes.ShotcreteThicknessColourMap;
            var errors = new List<string>();
            var report = new ShotcreteReportGenerator(null, (message, caption) => errors.Add(message))
            {
                ReportType = project.Settings.Scanner.ReportType,
                DownsampleOption = DownSamplingOptions.Yes,
                IsSaveReportPathAutomatic = true,
                CurrentColourMap = ColourMapFactory.CreateColourMapWithExistingProperties(settings.ReportColourMapType, project.Settings.Project.GetColourMap()),
                IsCalculateVolume = settings.IsVolumeCalculationEnabled,
                IncludeAlignPage = project.Settings.Project.IsGeoreferencedProject || project.Settings.Project.GeoreferencingOverridden,
                MineSite = project.Settings.Scanner.SiteName,
                Location = project.Settings.Scanner.Location
            };
            var contents = report.CreateContents(project, map, shown);
            Assert.Empty(errors);
            Assert.Equal((map.DisplayName, "0"), (contents.Title, contents.AverageChange));
            Assert.Equal(ColourMapTypes.ShotcreteThicknessColourMap, Assert.IsAssignableFrom<PointsLib.Rendering.ColourMap>(contents.Cmap).Type);
            // the Align page: the project's control file, and the six surveyed discs the Livox matched
            Assert.True(contents.IncludeAlignPage && contents.AlignResults);
            Assert.Equal(project.Settings.Project.TargetControlFileName, contents.AlignTargetControlFileName);
            Assert.Equal(6, contents.AlignTargetMatches.Count(x => x.ComparisonPoint != null));
        }
    }
}
