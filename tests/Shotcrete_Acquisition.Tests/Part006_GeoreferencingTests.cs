using MathsLib;
using PointsLib;
using PointsLib.DTO;
using PointsLib.FileTypes;
using PointsLib.FileTypes.FlexibleCSV;
using PointsLib.Images.ImageProcessing;
using PointsLib.Localisation;
using PointsLib.Utility;
using UtilitiesLib.Files;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part006
{
    public class GeoreferencingTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "Part006_" + Guid.NewGuid().ToString("N"));

        // retro-reflective discs on the wall of a tunnel (radius 5 m, axis X) around the scanner: (distance along the axis, angle round it)
        private static readonly (double x, double angle)[] s_Targets = { (6, 0), (6, 60), (6, 120), (6, 180), (9, 30), (9, 150), (4, -30) };

        public void Dispose()
        {
            if (Directory.Exists(m_Folder)) Directory.Delete(m_Folder, true);
        }

        private static double[] onWall((double x, double angle) target)
        {
            double a = target.angle * Math.PI / 180;
            return new[] { target.x, 5 * Math.Cos(a), 5 * Math.Sin(a) };
        }

        /// <summary>
        /// A scan of the tunnel wall on an azimuth/elevation grid: intensity 60, 255 within 0.2 m of a target, and one lone bright point.
        /// </summary>
        private static I3DPointSet<I3DIntensityPoint> scan(IEnumerable<double[]> targets, double step)
        {
            var points = new List<I3DIntensityPoint>();
            for (int i = 0; -60 + i * step <= 60; i++)
            {
                for (int j = 0; -30 + j * step <= 60; j++)
                {
                    double az = (-60 + i * step) * Math.PI / 180, el = (-30 + j * step) * Math.PI / 180;
                    double[] d = { Math.Cos(el) * Math.Cos(az), Math.Cos(el) * Math.Sin(az), Math.Sin(el) };
                    double t = 5 / Math.Sqrt(d[1] * d[1] + d[2] * d[2]);
                    if (t > 30) continue;
                    double[] p = d.Select(v => v * t).ToArray();
                    bool bright = targets.Any(c => Math.Sqrt(c.Zip(p, (u, v) => (u - v) * (u - v)).Sum()) < 0.2) || (i == 34 && j == 30);
                    points.Add(new ScanPoint(p[0], p[1], p[2], bright ? (byte)255 : (byte)60, 1, i, DateTime.Now));
                }
            }
            return points.AsI3DPointSet();
        }

        private static double[] apply(RealMatrix m, double[] p)
        {
            return Enumerable.Range(0, 3).Select(r => m[r, 0] * p[0] + m[r, 1] * p[1] + m[r, 2] * p[2] + m[r, 3]).ToArray();
        }

        private static RealMatrix knownTransform()
        {
            double z = 30 * Math.PI / 180, x = 2 * Math.PI / 180;
            var rz = RealMatrix.FromRowVectors(new[] { new[] { Math.Cos(z), -Math.Sin(z), 0, 1000 }, new[] { Math.Sin(z), Math.Cos(z), 0, 2000 }, new double[] { 0, 0, 1, 50 }, new double[] { 0, 0, 0, 1 } });
            var rx = RealMatrix.FromRowVectors(new[] { new double[] { 1, 0, 0, 0 }, new[] { 0, Math.Cos(x), -Math.Sin(x), 0 }, new[] { 0, Math.Sin(x), Math.Cos(x), 0 }, new double[] { 0, 0, 0, 1 } });
            return rz * rx;
        }

        [Fact]
        public void GeoreferencingFindsTheTargetsAndRecoversTheTransformOntoTheControlPoints()
        {
            // six of the discs are surveyed targets, the seventh a bright patch that is none; one control point is out of sight
            var transform = knownTransform();
            var control = s_Targets.Take(6).Select(onWall).Append(new double[] { 20, 0, -5 })
                .Select((p, i) => apply(transform, p).Append(i).ToArray())
                .Reverse()
                .Select(p => (I3DNamedMonitoringPoint)new NamedMonitoringPoint3D(p[0], p[1], p[2], "T" + p[3]))
                .AsI3DPointSet();
            var georeferencing = new Georeferencing
            {
                MinimumNumberOfDetectedTargetsRequired = 4,
                DetectionOptions = new TargetDetectionOptions
                {
                    LowerIntensityThreshold = 250,
                    MinimumNumberOfPixelsPerTarget = 5,
                    Dimensions = RasterDimensions.Factory.CreateDimensionsUsingAngularResolution(0.3, -120)
                }
            };

            Assert.True(georeferencing.TryGeoreferencePointCloud(scan(s_Targets.Select(onWall), 0.3), control, CancellationToken.None, out var results, out string error), error);

            Assert.True(results.WasTargetDetectionSuccessful && results.WasControlPointMatchingSuccessful);
            Assert.Equal(7, results.Centroids.Count);
            Assert.Equal(6, results.Matches.Count);
            foreach (var corner in new[] { new double[] { 0, 0, 0 }, new double[] { 10, 5, 5 }, new double[] { 3, -5, -2 } })
            {
                var expected = apply(transform, corner);
                var actual = apply(results.TransformationMatrix, corner);
                Assert.True(expected.Zip(actual, (e, a) => Math.Abs(e - a)).Max() < 0.03, string.Join(",", actual));
            }
            var matched = results.Matches.TransformComparisonBy(results.TransformationMatrix).AsCorrespondingPointSet3D();
            Assert.True(matched.OverallRMSE < 0.02, matched.OverallRMSE.ToString());
            Assert.All(matched, m => Assert.True(m.Fitness < 0.05));
            Assert.DoesNotContain(results.Matches, m => ((I3DNamedMonitoringPoint)m.ReferencePoint).Name == "T6");

            // the raster: targets in red, control points put back into the scan in green
            byte[] bmp = results.Detection.ToBmp(results.LoadedTargetsInScanFrame());
            Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(bmp, 0, 2));
            Assert.Equal(bmp.Length, BitConverter.ToInt32(bmp, 2));
            Assert.Equal(401, BitConverter.ToInt32(bmp, 18));
            var pixels = Enumerable.Range(0, (bmp.Length - 54) / 3).Select(i => (b: bmp[54 + 3 * i], g: bmp[55 + 3 * i], r: bmp[56 + 3 * i])).ToList();
            Assert.Contains(pixels, p => p.r == 255 && p.g == 0 && p.b == 0);
            Assert.Contains(pixels, p => p.r == 0 && p.g == 255 && p.b == 0);
        }

        [Fact]
        public void TooFewTargetsOrNoMatchFailWithTheReason()
        {
            var control = s_Targets.Select(onWall).Select((p, i) => (I3DNamedMonitoringPoint)new NamedMonitoringPoint3D(p[0] * 1.5, p[1] * 1.5, p[2] * 1.5, "T" + i)).AsI3DPointSet();
            var options = new TargetDetectionOptions { LowerIntensityThreshold = 250, MinimumNumberOfPixelsPerTarget = 2 };
            var georeferencing = new Georeferencing { MinimumNumberOfDetectedTargetsRequired = 4, DetectionOptions = options };

            Assert.False(georeferencing.TryGeoreferencePointCloud(scan(s_Targets.Take(2).Select(onWall), 0.5), control, CancellationToken.None, out var results, out string error));
            Assert.Equal(string.Format(locals.NOT_ENOUGH_TARGETS_DETECTED, 2, 4), error);
            Assert.True(results.HaveAnyTargetsBeenFound);
            Assert.False(results.WasTargetDetectionSuccessful);
            Assert.Null(results.TransformationMatrix);

            // all seven found, but the control points are laid out larger: nothing matches
            Assert.False(georeferencing.TryGeoreferencePointCloud(scan(s_Targets.Select(onWall), 0.5), control, CancellationToken.None, out results, out error));
            Assert.True(results.WasTargetDetectionSuccessful);
            Assert.False(results.WasControlPointMatchingSuccessful);
            Assert.Equal(string.Format(locals.NOT_ENOUGH_TARGETS_MATCHED, 0, 4), error);
        }

        public class ControlRow
        {
            public string Name { get; set; }
            public double X { get; set; }
            public double Y { get; set; }
            public double Z { get; set; }
        }

        [Fact]
        public void TargetControlCsvIsWrittenAndReadBack()
        {
            Directory.CreateDirectory(m_Folder);
            string surveyed = Path.Combine(m_Folder, "survey.csv");
            File.WriteAllLines(surveyed, new[] { "T1,1.5,2.5,3.5", "\"North, wall\",-1,0,1e3" });

            var file = FlexibleCSVFactory<ControlRow>.NewTargetControlCSVFile(surveyed);
            var rows = file.Read(0, true);
            Assert.Equal(new[] { "T1", "North, wall" }, rows.Select(r => r.Name));
            Assert.Equal(1000, rows[1].Z);
            string copy = Path.Combine(m_Folder, "copy.csv");
            file.WriteFile(rows, copy);
            Assert.Equal("Name,X,Y,Z", File.ReadLines(copy).First());
            Assert.True(PointFileReader.TryReadCSV(copy, out IReadOnlyList<ControlRow> read, out string error, true), error);
            Assert.Equal(rows.Select(r => (r.Name, r.X, r.Y, r.Z)), read.Select(r => (r.Name, r.X, r.Y, r.Z)));
            Assert.Single(file.Read(0, true, r => r.X > 0));

            File.WriteAllLines(copy, new[] { "z,NAME,x,y", "3,T9,1,2", "4,T10,5" });
            Assert.False(PointFileReader.TryReadCSV(copy, out read, out error));
            Assert.Contains("line 3", error);
            Assert.Empty(read);
            File.WriteAllLines(copy, new[] { "z,NAME,x,y", "3,T9,1,2" });
            Assert.True(PointFileReader.TryReadCSV(copy, out read, out error));
            Assert.Equal(("T9", 1.0, 2.0, 3.0), (read[0].Name, read[0].X, read[0].Y, read[0].Z));
        }

        [Fact]
        public void WriterAppliesTheExistingFileActionsAndReaderReadsItsForms()
        {
            var points = new[] { new ScanPoint(1.5, 2, 3, 200, 1, 4, DateTime.Now), new ScanPoint(-1, 0, 0.25, 10, 2, 5, DateTime.Now) }.AsI3DPointSet();
            var writer = new PointFileWriter(m_Folder, false) { WriteToTempFolderFirst = true };
            Assert.True(writer.TryTo3dp(points, "scan", out string error), error);
            Assert.False(writer.TryTo3dp(points, "scan.3dp", out error));

            writer.FileAlreadyExistsAction = FileAlreadyExistsWriteAction.AddNumberSuffix;
            Assert.True(writer.TryTo3dp(points, "scan", out string saved, out error), error);
            Assert.Equal(Path.Combine(m_Folder, "scan_1.3dp"), saved);
            writer.FileAlreadyExistsAction = FileAlreadyExistsWriteAction.Overwrite;
            Assert.True(writer.TryTo3dp(new[] { points.First() }.AsI3DPointSet(), "scan", out saved, out error), error);
            Assert.True(PointFileReader.TryReadI3DIntenseTaggedPoint(saved, out var tagged, out error), error);
            Assert.Equal(200, Assert.Single(tagged).Intensity);
            Assert.True(PointFileReader.TryReadISICKScannerPoint3D(Path.Combine(m_Folder, "scan_1.3dp"), out var sick, out error, p => p.EchoNumber == 2));
            Assert.Equal(5, Assert.Single(sick).ScanLine);
            writer.FileAlreadyExistsAction = FileAlreadyExistsWriteAction.ThrowException;
            Assert.Throws<IOException>(() => writer.TryTo3dp(points, "scan", out error));
            Assert.False(PointFileReader.TryReadI3DIntensityPoint(Path.Combine(m_Folder, "scan.las"), out _, out error));
            Assert.Contains("not a point file", error);

            writer = new PointFileWriter(m_Folder, false) { PointDecimalPlaces = 3 };
            Assert.True(writer.TryToCSV(points, "scan", out saved, out error), error);
            Assert.Equal("1.500,2.000,3.000,200,1,4", File.ReadLines(saved).ElementAt(1));

            // a results folder named by the time, a new one each time; matched targets with and without a calculated point
            var first = new PointFileWriter(Path.Combine(m_Folder, "Results"), true) { FileAlreadyExistsAction = FileAlreadyExistsWriteAction.Increment };
            var second = new PointFileWriter(Path.Combine(m_Folder, "Results"), true);
            Assert.StartsWith(Path.Combine(m_Folder, "Results_"), first.FullName);
            Assert.NotEqual(first.FullName, second.FullName);
            Assert.True(Directory.Exists(second.FullName));
            var dtos = new[] { new MatchedPointDTO { PointName = "T1", LoadedX = 1, LoadedY = 2, LoadedZ = 3, CalculatedX = 1.01, CalculatedY = 2, CalculatedZ = 3 }, new MatchedPointDTO { PointName = "T2", LoadedZ = -4 } };
            error = "kept";
            Assert.True(first.TryToFlexibleCSV(dtos, "MatchedTargets", ref error));
            Assert.Equal("kept", error);
            Assert.True(first.TryToFlexibleCSV(dtos, "MatchedTargets", out string written, out error), error);
            Assert.Equal("MatchedTargets_1.csv", written);
            Assert.True(PointFileReader.TryReadCSV(Path.Combine(first.FullName, written), out IReadOnlyList<MatchedPointDTO> read, out error), error);
            Assert.Equal(1.01, read[0].CalculatedX);
            Assert.Null(read[1].CalculatedX);
            Assert.Equal(-4, read[1].LoadedZ);
        }
    }
}
