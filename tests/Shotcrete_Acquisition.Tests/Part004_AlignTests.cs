using DataModel.Scans;
using MathsLib;
using PointsLib;
using PointsLib.Extensions;
using PointsLib.FileTypes;
using PointsLib.FileTypes.FlexibleCSV;
using PointsLib.Images.ImageProcessing;
using PointsLib.Monitoring;
using PointsLib.Utility;
using Shotcrete;
using Shotcrete.Align;
using Shotcrete.DatabaseObjects;
using Shotcrete.DTO;
using Shotcrete.Localisation;
using Shotcrete.Settings;
using UtilitiesLib.Files;
using Xunit;
using static Shotcrete_Acquisition.Tests.Part004.Part004Setup;

namespace Shotcrete_Acquisition.Tests.Part004
{
    [Collection(Part004Setup.Collection)]
    public class AlignTests
    {
        // retro-reflective discs on the wall of a tunnel (radius 5 m, axis X) around the scanner: (distance along the axis, angle round it)
        private static readonly (double x, double angle)[] s_Targets = { (6, 0), (6, 60), (6, 120), (6, 180), (9, 30), (9, 150) };

        private static readonly TargetDetectionOptions s_Detection = new TargetDetectionOptions
        {
            LowerIntensityThreshold = 250,
            MinimumNumberOfPixelsPerTarget = 5,
            Dimensions = RasterDimensions.Factory.CreateDimensionsUsingAngularResolution(0.3, -120)
        };

        private static double[] OnWall((double x, double angle) target)
        {
            double a = target.angle * Math.PI / 180;
            return new[] { target.x, 5 * Math.Cos(a), 5 * Math.Sin(a) };
        }

        /// <summary>
        /// A scan of the tunnel wall on an azimuth/elevation grid of 0.3°: intensity 60, 255 within 0.2 m of a target.
        /// </summary>
        private static I3DPointSet<I3DIntensityPoint> TargetScan(IEnumerable<double[]> targets)
        {
            var points = new List<I3DIntensityPoint>();
            for (int i = 0; -60 + i * 0.3 <= 60; i++)
            {
                for (int j = 0; -30 + j * 0.3 <= 60; j++)
                {
                    double az = (-60 + i * 0.3) * Math.PI / 180, el = (-30 + j * 0.3) * Math.PI / 180;
                    double[] d = { Math.Cos(el) * Math.Cos(az), Math.Cos(el) * Math.Sin(az), Math.Sin(el) };
                    double t = 5 / Math.Sqrt(d[1] * d[1] + d[2] * d[2]);
                    if (t > 30) continue;
                    double[] p = d.Select(v => v * t).ToArray();
                    bool bright = targets.Any(c => Math.Sqrt(c.Zip(p, (u, v) => (u - v) * (u - v)).Sum()) < 0.2);
                    points.Add(new ScanPoint(p[0], p[1], p[2], bright ? (byte)255 : (byte)60, 1, i, DateTime.Now));
                }
            }
            return points.AsI3DPointSet();
        }

        /// <summary>
        /// A target-control CSV (Name,X,Y,Z) of the targets moved by the transform, with one more point out of the scan's sight.
        /// </summary>
        private static string ControlFile(string folder, string name, RealMatrix survey)
        {
            string path = Path.Combine(folder, name);
            var rows = s_Targets.Select(OnWall).Append(new double[] { 20, 0, -5 })
                .Select((p, i) => { var q = Apply(survey, p); return new NamedPoint { Name = "T" + i, X = q[0], Y = q[1], Z = q[2] }; });
            FlexibleCSVFactory<NamedPoint>.NewTargetControlCSVFile(path).WriteFile(rows.ToList(), path);
            return path;
        }

        /// <summary>
        /// A georeferenced project made as the program makes it (ShotcreteProject.CreateFromSettings, its control file chosen
        /// among the settings' target-control files), with an Align scan of the targets, surveyed in the frame of the transform.
        /// </summary>
        private static ShotcreteProject GeoreferencedProject(RealMatrix survey, RealMatrix offset, IEnumerable<double[]> visibleTargets, out ISelectableScan scan)
        {
            var settings = new ShotcreteProjectSettings();
            settings.Project.ProjectName = "Align";
            settings.Project.ProjectFolder = NewFolder();
            settings.Project.IsGeoreferencedProject = true;
            settings.Project.TargetControlFileName = Path.GetFileName(ControlFile(ShotcreteAcquisitonSettings.TargetControlFileFolder, Guid.NewGuid().ToString("N") + ".csv", survey));
            settings.Project.SetProjectOffsetMatrix(offset, "Offset.cal", 0.0);
            Assert.True(ShotcreteProject.CreateFromSettings(settings, out var project, out string error), error);
            scan = AddAlignScan(project, "Align scan", TargetScan(visibleTargets));
            return project;
        }

        private static void AssertMapsTargetsOntoControl(RealMatrix matrix, RealMatrix survey)
        {
            foreach (var target in s_Targets.Select(OnWall))
            {
                var expected = Apply(survey, target);
                var actual = Apply(matrix, target);
                Assert.True(expected.Zip(actual, (e, a) => Math.Abs(e - a)).Max() < 0.03, string.Join(",", actual));
            }
        }

        [Fact]
        public void AnAlignScanIsGeoreferencedOnTheSurveyedTargetsAndItsResultsWritten()
        {
            var survey = Move(30, 1000, 2000, 50);
            var offset = Move(2, 0.1, 0, 0.05);
            var project = GeoreferencedProject(survey, offset, s_Targets.Select(OnWall), out var scan);

            Assert.True(GeoreferenceAlignScan(project, scan, s_Detection, out var results, out string error), error);

            // the Align matrix maps the scan onto the control points, the georeferencing matrix is it after the project's offset
            Assert.True(project.LoadLatestAlignTransformationMatrix(out RealMatrix align, out DirectoryInfo folder, out error), error);
            AssertMapsTargetsOntoControl(align, survey);
            Assert.StartsWith("Results_", folder.Name);
            Assert.True(project.LoadLatestGeoreferencingTransformationMatrix(out RealMatrix georeferencing, out _, out error), error);
            var expected = align * offset;
            Assert.All(Enumerable.Range(0, 16), k => Assert.Equal(expected[k / 4, k % 4], georeferencing[k / 4, k % 4], 6));

            var detection = Directory.GetDirectories(project.TargetDetectionDirectory.FullName, "Results_*").Single();
            Assert.True(File.Exists(Path.Combine(detection, "MetaData.xml")));
            Assert.True(File.Exists(Path.Combine(detection, "LocallyAlignedDetectedCentroids.csv")));
            Assert.True(File.Exists(Path.Combine(detection, ShotcreteProject.MatchedTargetsFileName + ".csv")));
            Assert.True(File.Exists(Path.Combine(folder.FullName, "EulerTransformationMatrix.csv")));
            Assert.True(ShotcreteProject.LoadProject(project.ProjectPath, out var loaded, out error), error);
            Assert.True(loaded.IsActiveAlignScan(loaded.AlignData.Single()));
            Assert.True(loaded.AlignData.Single().IsSelected);

            // a second georeferencing archives the first results
            Assert.True(GeoreferenceAlignScan(project, scan, s_Detection, out results, out error), error);
            Assert.Single(Directory.GetDirectories(project.TargetRegistrationDirectory.FullName, "Results_*"));
            Assert.Single(Directory.GetDirectories(Path.Combine(project.TargetRegistrationDirectory.FullName, "Archive")));
        }

        [Fact]
        public void TooFewTargetsFailWithTheReasonAndTheirDetectionIsStillWritten()
        {
            var project = GeoreferencedProject(Move(30, 1000, 2000, 50), RealMatrix.CreateIdentity(4), s_Targets.Take(2).Select(OnWall), out var scan);

            Assert.False(GeoreferenceAlignScan(project, scan, s_Detection, out var results, out string error));
            Assert.Equal(string.Format(PointsLib.Localisation.locals.NOT_ENOUGH_TARGETS_DETECTED, 2, ShotcreteAcquisitonSettings.Current.MinimumNumberOfTargetDetectionsRequired), error);
            // the provider tells the user ErrorStrings.NOT_ENOUGH_TARGETS_COULD_BE_DETECTED for this
            Assert.False(results.WasTargetDetectionSuccessful);
            Assert.False(project.LoadLatestAlignTransformationMatrix(out _, out _, out error));
            Assert.Equal(ErrorStrings.COULD_NOT_FIND_GEOREFERENCING_ALIGNMENT_FILE, error);
            Assert.True(AlignSharedMethods.GetAlignTargetMatchResults(project.TargetDetectionDirectory.FullName, out var rows, out error), error);
            Assert.Equal(7, rows.Count());
            Assert.All(rows, r => Assert.Null(r.ComparisonPoint));
        }

        [Fact]
        public void TheAlignResultsRowsGiveEachTargetsError()
        {
            var survey = Move(30, 1000, 2000, 50);
            var project = GeoreferencedProject(survey, RealMatrix.CreateIdentity(4), s_Targets.Select(OnWall), out var scan);
            Assert.True(GeoreferenceAlignScan(project, scan, s_Detection, out _, out string error), error);

            // the rows AlignResultsViewModel shows: one a control point, the matched ones with the calculated point and its error
            Assert.True(AlignSharedMethods.GetAlignTargetMatchResults(project.TargetDetectionDirectory.FullName, out var rows, out error), error);
            Assert.Equal(Enumerable.Range(0, 7).Select(i => "T" + i), rows.Select(r => r.TargetName).OrderBy(n => n));
            var matched = rows.Where(r => r.ComparisonPoint != null).ToList();
            Assert.Equal(6, matched.Count);
            Assert.DoesNotContain(matched, r => r.TargetName == "T6");
            Assert.All(matched, r => Assert.True(r.RMSE < 0.03, r.TargetName + " " + r.RMSE));
            Assert.True(matched.AsCorrespondingPointSet3D().OverallRMSE <= 0.025);
        }

        [Fact]
        public void TheLatestMatricesMoveScansAndChangeMapsIntoTheSurveyFrame()
        {
            var survey = Move(30, 1000, 2000, 50);
            var project = GeoreferencedProject(survey, RealMatrix.CreateIdentity(4), s_Targets.Select(OnWall), out var alignScan);
            Assert.True(GeoreferenceAlignScan(project, alignScan, s_Detection, out _, out string error), error);
            var postSpray = AddScan(project, "Post-spray", Tunnel(0.08, RealMatrix.CreateIdentity(4)));
            var preSpray = AddScan(project, "Pre-spray", Tunnel(0, RealMatrix.CreateIdentity(4)));
            project.Settings.IsFineRegistration = true;
            Assert.NotNull(CreateChangeMap(project, preSpray, postSpray, out _));

            Assert.True(ShotcreteProject.LoadProject(project.ProjectPath, out var loaded, out error), error);

            // ApplyLatestAlignMatrix: the Align scan's points, moved by the latest Align matrix, keep their intensity and land on the control points
            Assert.True(loaded.LoadLatestAlignTransformationMatrix(out RealMatrix align, out _, out error), error);
            var moved = loaded.LoadAlignData(loaded.AlignData.Single().Metadata).TransformBy<IMonitorable>(align).AsI3DPointSet();
            var control = s_Targets.Select(OnWall).Select(t => Apply(survey, t)).ToList();
            var bright = moved.Where(p => p.Intensity == 255).ToList();
            Assert.NotEmpty(bright);
            Assert.All(bright, p => Assert.True(control.Min(c => Math.Sqrt(Math.Pow(c[0] - p.X, 2) + Math.Pow(c[1] - p.Y, 2) + Math.Pow(c[2] - p.Z, 2))) < 0.25));

            // ApplyLatestGeoreferenceMatrix on the first (primary) raw scan and on a change map compared with it: the latest matrix as it is
            Assert.True(loaded.LoadLatestGeoreferencingTransformationMatrix(out RealMatrix georeferencing, out _, out error), error);
            var primary = loaded.RawData.First();
            Assert.Equal(postSpray.Metadata.UniqueReference, primary.Metadata.UniqueReference);
            var scanPoints = loaded.LoadUnprocessedData(primary.Metadata);
            var scanInSurvey = scanPoints.TransformBy<IMonitorable>(georeferencing).AsI3DPointSet();
            var first = Apply(survey, new[] { scanPoints.First().X, scanPoints.First().Y, scanPoints.First().Z });
            Assert.Equal(first[0], scanInSurvey.First().X, 1);
            Assert.Equal(first[1], scanInSurvey.First().Y, 1);

            var loadedMap = loaded.ChangeData.Single();
            Assert.Equal(primary.Metadata.UniqueReference, loadedMap.ComparisonScanId);
            var area = loaded.LoadChangeData(loadedMap.UniqueReference);
            var thickness = area.GetDisplacedPointsAtDateTime(area.SurveyTimes.First());
            var mapInSurvey = PointSet3DFactory.CreatedDisplacedPointSet<IDisplacedPoint>(thickness.TransformBy(georeferencing));
            Assert.Equal(thickness.Count, mapInSurvey.Count);
            Assert.Equal(thickness.Average(p => p.GetThickness()), mapInSurvey.Average(p => p.GetThickness()), 9);
            Assert.Equal(thickness.MeanX * survey[0, 0] + thickness.MeanY * survey[0, 1] + thickness.MeanZ * survey[0, 2] + survey[0, 3], mapInSurvey.MeanX, 1);
        }

        [Fact]
        public void TheTargetControlFileAndTheProjectOffsetAreReplacedAndTheOldOnesArchived()
        {
            var project = GeoreferencedProject(RealMatrix.CreateIdentity(4), RealMatrix.CreateIdentity(4), s_Targets.Select(OnWall), out _);
            project.Settings.Project.AlignProjectCalibrationMatrixName = "First.cal";

            // a surveyed file replaces the one the project was made with
            string survey = ControlFile(NewFolder(), "Survey.csv", RealMatrix.CreateIdentity(4));
            Assert.True(TargetControlFile.ValidateFile(survey, out string error, out _), error);
            string first = project.Settings.Project.TargetControlFileName;
            project.SetNewTargetControlFile(survey);
            Assert.Equal("Survey.csv", project.Settings.Project.TargetControlFileName);
            Assert.True(File.Exists(Path.Combine(project.TargetControlFileArchiveDirectory.FullName, first)));
            Assert.True(project.CheckTargetControlPointFileExists());
            Assert.True(project.ValidateGeoreferencing(out error), error);
            Assert.True(project.LoadTargetControlPoints(out var points, out error), error);
            Assert.Equal(7, points.Count);

            // a new file from named points: the old one goes to the archive
            var renamed = FlexibleCSVFactory<NamedPoint>.NewTargetControlCSVFile(survey).Read(0, true).Select(p => new NamedPoint { Name = "N" + p.Name, X = p.X, Y = p.Y, Z = p.Z });
            Assert.True(project.SetNewTargetControlFile("Resurvey", renamed, out error), error);
            Assert.Equal("Resurvey.csv", project.Settings.Project.TargetControlFileName);
            Assert.True(File.Exists(Path.Combine(project.TargetControlFileArchiveDirectory.FullName, "Survey.csv")));
            Assert.True(project.LoadTargetControlPoints(out points, out error), error);
            Assert.All(points, p => Assert.StartsWith("NT", p.Name));

            // a file with a nameless point is refused
            string nameless = Path.Combine(NewFolder(), "Nameless.csv");
            File.WriteAllLines(nameless, new[] { "Name,X,Y,Z", "A,1,2,3", ",4,5,6" });
            Assert.False(TargetControlFile.ValidateFile(nameless, out error, out _));
            project.SetNewTargetControlFile(nameless);
            Assert.False(project.ValidateGeoreferencing(out error));
            Assert.EndsWith(ErrorStrings.NAME_IS_MISSING_FOR_ONE_OR_MORE_POINTS_IN_THE_TARGET_CONTROL_FILE, error);

            // a new project offset: the old one is archived as a .cal file
            var offset = Move(1, 0.2, 0.3, 0.4);
            project.SetNewSystemOffsetMatrix(offset, "Second.cal", 0.004);
            Assert.True(MatrixIOUtils.TryGenericRead(Path.Combine(project.SystemOffsetFileArchiveDirectory.FullName, "First.cal"), out RealMatrix archived, out error, true), error);
            Assert.Equal(1.0, archived[0, 0]);
            Assert.True(ShotcreteProject.LoadProject(project.ProjectPath, out var loaded, out error), error);
            Assert.True(loaded.Settings.Project.GetProjectOffsetMatrix(out RealMatrix loadedOffset, out error), error);
            Assert.Equal(offset[1, 3], loadedOffset[1, 3], 9);
            Assert.Equal("Second.cal", loaded.Settings.Project.AlignProjectCalibrationMatrixName);
            Assert.Equal(0.004, loaded.Settings.Project.AlignCalibrationMatrixMRSE);
        }

        [Fact]
        public void TheSystemCalibrationFileIsReadAndReplaced()
        {
            ClearSystemOffsetFolder();
            var calibration = new AlignSystemCalibrationFile();
            Assert.False(calibration.LoadCurrentSystemCalibrationFile(out string error));
            Assert.Equal(ErrorStrings.NO_SYSTEM_OFFSET_FILE_FOUND, error);

            Assert.True(calibration.UpdateSystemCalibrationFile(Move(3, 0.1, 0.2, 0.3), "Calibration A", true, 0.012, out error), error);
            Assert.True(calibration.UpdateSystemCalibrationFile(Move(4, 0.1, 0.2, 0.3), "Calibration B", out error), error);

            var reread = new AlignSystemCalibrationFile();
            Assert.True(reread.LoadCurrentSystemCalibrationFile(out error), error);
            Assert.Equal("Calibration B.cal", reread.CurrentSystemCalibrationFileName);
            Assert.Equal(Math.Cos(4 * Math.PI / 180), reread.SystemCalibrationMatrix[0, 0], 9);
            Assert.True(File.Exists(Path.Combine(ShotcreteAcquisitonSettings.SystemOffsetArchiveFileFolder, "Calibration A.cal")));
            Assert.Equal(0.0, ShotcreteAcquisitonSettings.Current.AlignCalibrationMatrixMRSE);
            Assert.False(ShotcreteAcquisitonSettings.Current.AlignCalbrationMatrixGeneratedByCalibrationTool);

            File.Copy(Path.Combine(ShotcreteAcquisitonSettings.SystemOffsetFileFolder, "Calibration B.cal"), Path.Combine(ShotcreteAcquisitonSettings.SystemOffsetFileFolder, "Copy.cal"));
            Assert.False(reread.LoadCurrentSystemCalibrationFile(out error));
            Assert.Equal(ErrorStrings.MORE_THAN_ONE_SYSTEM_OFFSET_FILE_FOUND, error);
            ClearSystemOffsetFolder();
        }

        [Fact]
        public void ACalibrationProjectKeepsItsStepsAndTheMeanOfThreeRuns()
        {
            // the SR50's frame is put into the Livox lidar's (here the survey frame) by the calibration matrix
            var calibration = Move(10, 1, 2, 0.5);
            string surveyorFile = Path.Combine(NewFolder(), "Targets.csv");
            var surveyed = s_Targets.Select(OnWall).Select((p, i) => { var q = Apply(calibration, p); return new NamedPoint { Name = "T" + i, X = q[1], Y = q[0], Z = q[2] }; }).ToList();
            FlexibleCSVFactory<NamedPoint>.NewTargetControlCSVFile(surveyorFile).WriteFile(surveyed, surveyorFile);

            var project = AlignCalibrationProject.CreateNew(new DirectoryInfo(NewFolder()), new FileInfo(surveyorFile), true);
            Assert.EndsWith("_Calibration", project.ProjectName);
            Assert.Equal("Targets", project.OriginalTargetControlFileName);
            var control = project.GetTargetControlPoints();
            Assert.Equal(Apply(calibration, OnWall(s_Targets[0]))[0], control.First().X, 9);

            // each position's files
            var sr50Scan = TargetScan(s_Targets.Select(OnWall));
            var livox = sr50Scan.Select(p => (I3DIntenseTaggedPoint)new LivoxPoint(p.X, p.Y, p.Z, p.Intensity)).AsI3DPointSet();
            Assert.True(project.Step1.TrySaveRawLivoxScan(livox, out string error), error);
            Assert.True(project.Step1.TryGetRawLivoxScan(out var livoxBack, out error), error);
            Assert.Equal(livox.Count, livoxBack.Count);
            Assert.True(project.Step1.TrySaveLivoxTransformationMatrix(RealMatrix.CreateIdentity(4), out error), error);
            Assert.True(project.Step1.TryGetLivoxTransformationMatrix(out RealMatrix livoxMatrix, out error), error);

            // three runs' offset matrices, a centimetre either way and exact
            var runs = new[] { project.Step1, project.Step2, project.Step3 };
            var offsets = new[] { Move(10, 1.01, 2, 0.5), Move(10, 0.99, 2, 0.5), calibration };
            for (int i = 0; i < 3; i++)
            {
                Assert.True(runs[i].TrySaveOffsetMatrix(offsets[i], out error), error);
            }

            // the verification's mean of the three runs (the runner and its scores: Part004_CalibrationRunTests; the mean accepted
            // as the system calibration file: Part012_CalibrationToolTests)
            var runMatrices = runs.Select(r => { Assert.True(r.TryGetOffsetMatrix(out RealMatrix m, out string e), e); return m; }).ToArray();
            var mean = runMatrices.Mean();
            Assert.Equal(calibration[0, 3], mean[0, 3], 9);
        }
    }
}
