using System.Reflection;
using MathsLib;
using PointsLib;
using PointsLib.ColourMaps;
using PointsLib.Monitoring;
using PointsLib.Monitoring.Colour;
using Shotcrete;
using Shotcrete.Align;
using Shotcrete.Localisation;
using Shotcrete.Reports.AlignCalibrationReport;
using Shotcrete.Reports.ShotcreteReport;
using Shotcrete.Settings;
using Utilities.Maths;
using Xunit;
using static Shotcrete_Acquisition.Tests.Part004.Part004Setup;

namespace Shotcrete_Acquisition.Tests.Part004
{
    /// <summary>
    /// The reports' contents. Their pages are WPF controls and their PDF is written from the XPS of those pages
    /// (through the PdfSharp.Xps stand-in), which needs Windows: the contents are what the pages show.
    /// </summary>
    [Collection(Part004Setup.Collection)]
    public class ReportTests
    {
        /// <summary>
        /// A scan of an arch (a half cylinder about the X axis, 1.5 m to 5.5 m along it, every 4 cm and 1.5°) with its face
        /// beyond, the lining and the face sprayed by the given thickness.
        /// </summary>
        private static I3DPointSet<IMonitorable> HalfTunnel(double radius, double thickness)
        {
            var points = new List<IMonitorable>();
            for (int i = 0; i <= 100; i++)
            {
                for (int j = 0; j <= 120; j++)
                {
                    double a = (-90 + 1.5 * j) * Math.PI / 180, r = radius - thickness;
                    points.Add(MonitoringPointFactory.CreateMonitoringPoint(1.5 + 0.04 * i, r * Math.Sin(a), r * Math.Cos(a)));
                }
            }
            for (double r = 0.05; r < radius; r += 0.05)
            {
                for (int j = 0; j <= (int)(60 * r); j++)
                {
                    double a = Math.PI * (j / (60 * r) - 0.5);
                    points.Add(MonitoringPointFactory.CreateMonitoringPoint(5.8 - thickness, r * Math.Sin(a), r * Math.Cos(a)));
                }
            }
            return points.AsI3DPointSet();
        }

        [Fact]
        public void TheThicknessReportOfASprayedArchIsUnwrappedMeasuredAndBinned()
        {
            const double radius = 2;
            var project = NewProject("Report");
            project.Settings.Scanner.RequiredThickness = 75;
            var preSpray = AddScan(project, "Pre-spray", HalfTunnel(radius, 0));
            var postSpray = AddScan(project, "Post-spray", HalfTunnel(radius, 0.08));
            preSpray.IsReference = true;
            postSpray.IsComparison = true;
            var map = CreateChangeMap(project, preSpray, project.SelectedComparisons.Single(), out _);
            // the change map's points as the data provider loads them for the report
            var area = project.LoadChangeData(map.UniqueReference);
            var points = area.GetDisplacedPointsAtDateTime(area.SurveyTimes.First());

            var colourMap = (ColourMapShotcreteThickness)ColourMapFactory.CreateColourMap(ColourMapTypes.ShotcreteThicknessColourMap);
            var errors = new List<string>();
            var statuses = new List<string>();
            var generator = new ShotcreteReportGenerator(null, (message, caption) => errors.Add(caption + ": " + message))
            {
                ReportType = ReportTypes.TunnelReport,
                DownsampleOption = DownSamplingOptions.Yes,
                CurrentColourMap = colourMap,
                IsCalculateVolume = true,
                IncludeAlignPage = true,
                MineSite = "North Mine",
                Location = "Decline 3"
            };
            generator.GenerationStatusChanged += (sender, args) => statuses.Add(generator.ReportGeneratorStatus);

            var contents = generator.CreateContents(project, map, points);

            Assert.Empty(errors);
            Assert.Equal((map.DisplayName, "North Mine", "Decline 3", 75u, postSpray.Metadata.CreationTime), (contents.Title, contents.MineSite, contents.Location, contents.RequiredThickness, contents.Time));
            Assert.Equal(Math.Round(map.AverageThickness).ToString(), contents.AverageChange);
            Assert.InRange(map.AverageThickness, 77, 83);
            Assert.Same(colourMap, contents.Cmap);
            Assert.True(contents.IsTunnelReport);
            Assert.Contains(UIStrings.UNWRAPPING, statuses);
            // each point in the colour of its thickness; the sprayed wall (the change map's points, radius 1.92 m; the face
            // cropped off, downsampled) unwrapped, and the space between it and the axis measured: half of pi r² l
            Assert.All(points, p => Assert.Equal(colourMap.GetColor(p.GetThickness()).ToArgb() & 0xFFFFFF, (p.Red << 16) | (p.Green << 8) | p.Blue));
            Assert.Same(points, generator.DataPointProvider.PointSource);
            double halfCylinder = Math.PI * (radius - 0.08) * (radius - 0.08) * 4 / 2;
            Assert.Equal(halfCylinder, contents.Volume, 0.03 * halfCylinder);
            Assert.True(contents.ShowVolume);
            // no georeferencing yet: the Align page has no targets and no raster
            Assert.False(contents.AnyTargetMatches);
            Assert.True(contents.AlignRasterMissing);

            // the thickness distribution's bars: the colour map's red, green and blue zones (what CalculateThicknessDistribution
            // bins before it draws them; the chart is WPF): 80 mm lies in the first blue bar, 75 mm to 83.3 mm
            double[] values = points.Select(p => p.GetThickness()).ToArray();
            double[] steps = colourMap.Steps;
            var groups = new List<BinGroup>
            {
                new BinGroup(values.Where(x => x < steps[1]), 4, colourMap.Minimum + colourMap.NeutralZone, steps[1], BinLimitHandling.Outlier, BinLimitHandling.Exclusive),
                new BinGroup(values.Where(x => steps[1] <= x && x < steps[2]), 1, steps[1], steps[2], BinLimitHandling.Neutral, BinLimitHandling.Exclusive),
                new BinGroup(values.Where(x => steps[2] <= x), 4, steps[2], colourMap.Maximum, BinLimitHandling.Neutral, BinLimitHandling.Outlier)
            };
            var distribution = (List<(double Percent, Range<double> Span)>)typeof(ShotcreteReportContents)
                .GetMethod("CalculateComplexBinsPercentage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(contents, new object[] { values.Length, groups });
            Assert.Equal(9, distribution.Count);
            Assert.Equal(100, distribution.Sum(x => x.Percent), 9);
            Assert.Equal(0.075, distribution[5].Span.Minimum, 9);
            Assert.Equal(0.075 + 0.025 / 3, distribution[5].Span.Maximum, 9);
            Assert.True(distribution[5].Percent > 90, string.Join(" ", distribution.Select(x => x.Percent)));
        }

        [Fact]
        public void ATunnelTooSmallToUnwrapGivesNoReport()
        {
            var errors = new List<(string, string)>();
            var generator = new ShotcreteReportGenerator(null, (message, caption) => errors.Add((message, caption)))
            {
                ReportType = ReportTypes.NoCrop,
                CurrentColourMap = ColourMapFactory.CreateColourMap(ColourMapTypes.ShotcreteThicknessColourMap)
            };
            var twoPoints = DisplacedPointSet3D.ofSeq(new[] { 1.0, 2.0 }.Select(x => MonitoringPointFactory.CreateDisplacedPoint(MonitoringPointFactory.CreateMonitoringPoint(x, 0, 2), new Vector3d(0, 0, -0.05))));

            Assert.Null(generator.CreateContents(null, null, twoPoints));
            Assert.Equal((ErrorStrings.NOT_ENOUGH_POINTS, ErrorStrings.REPORT_GENERATION_FAILED), Assert.Single(errors));
        }

        [Fact]
        public void TheAlignCalibrationReportShowsTheRunsTheirStatusAndTheNewCalibrationFile()
        {
            var project = CalibrationRunTests.CalibrationProject();
            var results = project.CalibrationResults;

            // before the verification: every run included, the mean not accepted; a run without a matrix is not written
            var status = results.GetRunInclusionStatus();
            Assert.True(status.Run1Included && status.Run2Included && status.Run3Included && !status.MeanAccepted);
            results.Run1DiffMatrix = new DiffMatrix(0.011, 0.012, 0.003, 0.0166);
            results.Save();
            results.Load();
            Assert.Null(results.Run2DiffMatrix);

            // the verification's results, run 2 left out and the mean accepted: the mean becomes the system calibration
            results.Run2DiffMatrix = new DiffMatrix(0.041, 0.052, 0.004, 0.0664);
            results.Run3DiffMatrix = new DiffMatrix(0.006, 0.008, 0.002, 0.0102);
            results.MeanDiffMatrix = new DiffMatrix(0.008, 0.009, 0.002, 0.0122);
            results.Save();
            results.SaveRunInclusionStatus(new AlignCalibrationRunInclusionStatus { Run2Included = false });
            results.MarkResultsAsAccepted();
            Assert.True(project.VerificationStep.TrySaveOffsetMatrix(Move(3, 0.2, -0.1, -0.3), out string error), error);
            ClearSystemOffsetFolder();
            Assert.True(project.VerificationStep.UpdateSystemOffsetFile(out error, results.MeanDiffMatrix.Overall), error);

            var contents = new AlignCalibrationReportContents(AlignCalibrationProject.GetExisting(new DirectoryInfo(project.ProjectPath)).CalibrationResults);

            Assert.Equal((0.011, 0.0664, 0.002, 0.0122), (contents.Run1XDiff, contents.Run2OverallDiff, contents.Run3ZDiff, contents.MeanOverallDiff));
            Assert.Equal((ReportStrings.INCLUDED, ReportStrings.NOT_INCLUDED, ReportStrings.INCLUDED), (contents.Run1InclusionStatus, contents.Run2InclusionStatus, contents.Run3InclusionStatus));
            Assert.Equal(ReportStrings.ACCEPTED, contents.MeanAcceptanceStatus);
            Assert.Equal(project.ProjectName + ".cal", contents.CreatedCalibrationFileName);
            ClearSystemOffsetFolder();
        }
    }
}
