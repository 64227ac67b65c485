using System.Runtime.Serialization;
using MathsLib;
using PointsLib;
using PointsLib.ControlPoints;
using PointsLib.ControlPoints.ShapeData;
using PointsLib.ControlPoints.TimeAssociation;
using PointsLib.FileTypes;
using PointsLib.Targets;
using PointsLib.Targets.ProcessTargetCommands;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part006
{
    public class TargetTests : IDisposable
    {
        private const byte Wall = 30;
        private const byte Bright = 220;
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "Part006_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(m_Folder)) Directory.Delete(m_Folder, true);
        }

        /// <summary>A wall at x = 10 m on a grid in y and z, written as .3dp by the project's writer.</summary>
        private string WriteScan(string name, double half, double spacing, Func<double, double, byte> intensity, params ScanPoint[] extra)
        {
            int n = (int)Math.Round(2 * half / spacing);
            var points = from i in Enumerable.Range(0, n + 1)
                         from j in Enumerable.Range(0, n + 1)
                         let y = Math.Round(-half + i * spacing, 9)
                         let z = Math.Round(-half + j * spacing, 9)
                         select new ScanPoint(10, y, z, intensity(y, z), 1, i, DateTime.Now);
            Assert.True(new PointFileWriter(m_Folder, false).TryTo3dp(points.Concat(extra).AsI3DPointSet(), name, out string error), error);
            return Path.Combine(m_Folder, name);
        }

        private static bool InDisc(double y, double z, double cy, double cz, double r) => (y - cy) * (y - cy) + (z - cz) * (z - cz) <= r * r + 1e-12;

        private static void AssertAt(double x, double y, double z, I3DCoordinate c, double tolerance = 1e-9)
        {
            Assert.Equal(x, c.X, tolerance);
            Assert.Equal(y, c.Y, tolerance);
            Assert.Equal(z, c.Z, tolerance);
        }

        [Fact]
        public void ControlTargetHasItsScanFieldOfViewAndDeepClones()
        {
            var target = new ControlPoint { Name = "T1", X = 10, Y = 5, Z = 2, ShapeData = new CircleShapeData { Radius = 0.1 }, ProcessOnLoadingData = false };
            double range = Math.Sqrt(129);

            var fov = target.ScanFieldOfView;
            Assert.True(target.IsScannable);
            Assert.Equal(Math.Atan2(5, 10), (fov.StartHorizontal + fov.EndHorizontal) / 2, 9);
            Assert.Equal(Math.Asin(2 / range), (fov.StartVertical + fov.EndVertical) / 2, 9);
            Assert.Equal(0.2 / range, fov.EndVertical - fov.StartVertical, 9);
            // moved, the target is scanned where it now is
            target.Y = -5;
            Assert.Equal(Math.Atan2(-5, 10), (target.ScanFieldOfView.StartHorizontal + target.ScanFieldOfView.EndHorizontal) / 2, 9);
            target.Y = 5;

            target.CreateAndAddTimeAssociation(new DateTime(2024, 1, 1), Path.Combine(m_Folder, "never-read.3dp"));
            var clone = target.DeepClone();
            Assert.Equal(("T1", 10.0, 5.0, 2.0, 0.1), (clone.Name, clone.X, clone.Y, clone.Z, ((CircleShapeData)clone.ShapeData).Radius));
            Assert.NotSame(target.ShapeData, clone.ShapeData);
            Assert.NotSame(target.TimeAssocations.Single().Value, clone.TimeAssocations.Single().Value);
        }

        [Fact]
        public void TargetIsMeasuredInAScan()
        {
            string scan = WriteScan("wall.3dp", 0.3, 0.01, (y, z) => InDisc(y, z, 0.05, -0.03, 0.1) ? Bright : Wall);
            var shape = new CircleShapeData { Radius = 0.1 };
            shape.AddProcessingCommand(new ProcessTargetSegmentByReflectance());
            shape.AddProcessingCommand(new ProcessTargetCentreFindByMean());
            var target = new ControlPoint { Name = "Disc", X = 10, Y = 0.04, Z = -0.01, ShapeData = shape };

            target.CreateAndAddTimeAssociation(new DateTime(2024, 1, 1), scan);

            var measured = (ControlPointTimeAssociationBase)target.TimeAssocations[new DateTime(2024, 1, 1)];
            AssertAt(10, 0.05, -0.03, measured.CalculatedPosition);
            Assert.Equal((0, -0.01, 0.02), (Math.Round(measured.DeltaX, 9), Math.Round(measured.DeltaY, 9), Math.Round(measured.DeltaZ, 9)));
            Assert.Equal(Math.Sqrt(0.0005), measured.DeltaL, 9);
            Assert.True(measured.UseForCalibration);
            Assert.All(measured.ProcessedPoints, pt => Assert.True(InDisc(pt.Y, pt.Z, 0.05, -0.03, 0.1)));
        }

        public static TheoryData<string, IProcessTargetCommand[], int> Chains => new TheoryData<string, IProcessTargetCommand[], int>
        {
            { "range", new IProcessTargetCommand[] { new ProcessTargetSegmentByRange(0.2) }, -2 },
            { "fixed reflectance", new IProcessTargetCommand[] { new ProcessTargetSegmentByReflectance(0.5) }, 3 },
            { "Otsu reflectance", new IProcessTargetCommand[] { new ProcessTargetSegmentByReflectance() }, 3 },
            { "echo", new IProcessTargetCommand[] { new ProcessTargetSegmentByEcho() }, -1 },
            { "deviation", new IProcessTargetCommand[] { new ProcessTargetSegmentByReflectance(0.5), new ProcessTargetSegmentByDeviation(2) }, 0 },
            { "neighbours", new IProcessTargetCommand[] { new ProcessTargetSegmentByReflectance(0.5), new ProcessTargetSegmentByNeighbours(2, 0.015, 0.5) }, 0 },
        };

        /// <summary>
        /// The scan: a wall with a disc (brighter on its +y half), a lone bright wall point, a bright point 0.5 m in
        /// front of the wall and a bright second echo 0.3 m behind it. The expected count is relative to the disc's
        /// points (0), or to all the points when negative.
        /// </summary>
        [Theory]
        [MemberData(nameof(Chains))]
        public void ProcessingChainsKeepTheTargetAndFindItsCentre(string chain, IProcessTargetCommand[] segmentation, int expected)
        {
            Func<double, double, byte> intensity = (y, z) => InDisc(y, z, 0.05, 0.02, 0.05) ? (byte)(y > 0.05 ? 250 : 200) : y == -0.19 && z == -0.19 ? Bright : Wall;
            var front = new ScanPoint(9.5, 0.05, 0.02, Bright, 1, 0, DateTime.Now);
            var second_echo = new ScanPoint(10.3, 0.06, 0.02, Bright, 2, 0, DateTime.Now);
            string scan = WriteScan(chain + ".3dp", 0.2, 0.01, intensity, front, second_echo);
            var target = new ControlPoint { Name = chain, X = 10, Y = 0.05, Z = 0.02, ShapeData = new CircleShapeData { Radius = 0.05 }, ProcessOnLoadingData = false };
            target.CreateAndAddTimeAssociation(DateTime.Today, scan);
            var association = (ControlPointTimeAssociationBase)target.TimeAssocations[DateTime.Today];
            var all = PointCloud.CreateFromFile(scan).ToList();
            var disc = all.Where(pt => pt.X == 10 && InDisc(pt.Y, pt.Z, 0.05, 0.02, 0.05)).ToList();

            association.ProcessingCommands = segmentation.Append(new ProcessTargetCentreFindByMean()).ToList();
            association.ProcessTarget();

            Assert.Equal(expected < 0 ? all.Count + expected : disc.Count + expected, association.ProcessedPoints.Count);
            if (expected == 0)
            {
                Assert.Equal(disc.Select(pt => (pt.Y, pt.Z)).OrderBy(p => p), association.ProcessedPoints.Select(pt => (pt.Y, pt.Z)).OrderBy(p => p));
                AssertAt(10, 0.05, 0.02, association.CalculatedPosition);

                association.ProcessingCommands = segmentation.Append(new ProcessTargetCentreFindByWeightedMean()).ToList();
                association.ProcessTarget();
                double weighted_y = disc.Sum(pt => pt.Reflectance * pt.Y) / disc.Sum(pt => pt.Reflectance);
                Assert.True(weighted_y > 0.051);
                AssertAt(10, weighted_y, 0.02, association.CalculatedPosition);
            }
        }

        /// <summary>A control target for a 0.2 m bright square centred at (10, 0.0325, -0.0825) on a wall scan.</summary>
        private ControlPoint SquareTarget(out string scan, params IProcessTargetCommand[] commands)
        {
            scan = WriteScan("square.3dp", 0.25, 0.005, (y, z) => Math.Abs(y - 0.0325) <= 0.1 && Math.Abs(z + 0.0825) <= 0.1 ? Bright : Wall);
            var shape = new SquareShapeData { Length = 0.2 };
            shape.ProcessingCommands.AddRange(commands);
            return new ControlPoint { Name = "Square", X = 10, Y = 0, Z = 0, ShapeData = shape, ScanPointDensity = 0.02 };
        }

        [Fact]
        public void SquareTargetFacingAndInPlaneCorrelationFindItsCentre()
        {
            var target = SquareTarget(out string scan, new ProcessSquareTargetFacingFindByPlane(), new ProcessSquareTargetByInPlaneCorrellation());

            target.CreateAndAddTimeAssociation(DateTime.Today, scan);

            var measured = target.TimeAssocations[DateTime.Today];
            AssertAt(10, 0.0325, -0.0825, measured.CalculatedPosition, 0.011);
            var facing = (CalculatedFacingShapeData)measured.CalculatedShapeData;
            Assert.Equal(0, facing.HorizontalFacingAngle.InRadians, 1e-6);
            Assert.Equal(0, facing.VetricalFacingAngle.InRadians, 1e-6);
        }

        /// <summary>
        /// A rough square plate (depth varying by up to 2 mm), a fin at right angles beside it and a point 1 cm in
        /// front of it: segmenting by normals drops the fin, by local standard deviation the point in front.
        /// </summary>
        [Fact]
        public void SquareTargetSegmentsByNormalsAndLocalStandardDeviation()
        {
            var plate = (from i in Enumerable.Range(0, 21) from j in Enumerable.Range(0, 21)
                         select new ScanPoint(10 + 0.001 * ((i * 7 + j * 13) % 5 - 2), -0.1 + i * 0.01, -0.1 + j * 0.01, Bright, 1, i, DateTime.Now)).ToList();
            var fin = from i in Enumerable.Range(0, 5) from j in Enumerable.Range(0, 11)
                      select new ScanPoint(9.95 + i * 0.01, 0.15, -0.05 + j * 0.01, Bright, 1, 0, DateTime.Now);
            var in_front = new ScanPoint(9.99, 0.005, 0.005, Bright, 1, 0, DateTime.Now);
            Assert.True(new PointFileWriter(m_Folder, false).TryTo3dp(plate.Concat(fin).Append(in_front).AsI3DPointSet(), "plate.3dp", out string error), error);
            var target = new ControlPoint { Name = "Plate", X = 10, ShapeData = new SquareShapeData { Length = 0.2 }, ProcessOnLoadingData = false };
            target.CreateAndAddTimeAssociation(DateTime.Today, Path.Combine(m_Folder, "plate.3dp"));
            var association = (ControlPointTimeAssociationBase)target.TimeAssocations[DateTime.Today];

            association.ProcessingCommands = new List<IProcessTargetCommand> { new ProcessSquareTargetSegmentByNormals(16, 0.03, 0.9) };
            association.ProcessTarget();
            Assert.DoesNotContain(association.ProcessedPoints, pt => pt.Y == 0.15);
            Assert.Equal(plate.Count, association.ProcessedPoints.Count(pt => pt.X != 9.99));

            association.ProcessingCommands.Add(new ProecesSquareTargetSegmentByLocalStandardDeviation(3, 6, 0.03));
            association.ProcessTarget();
            Assert.Equal(plate.Select(pt => (pt.Y, pt.Z)), association.ProcessedPoints.Select(pt => (pt.Y, pt.Z)));
        }

        [Fact]
        public void ShapeDataScanWindowsAndCalculatedAngles()
        {
            var circle = new CircleShapeData { Radius = 0.1 };
            Assert.Equal((0.2, 0.2), (circle.DefaultScanWidth, circle.DefaultScanHeight));
            var cylinder = new CylinderShapeData { Radius = 0.1, Height = 0.4 };
            Assert.Equal(4 * Math.Sqrt(0.05) * Math.Sin(Math.PI / 4), cylinder.DefaultScanHeight, 9);
            Assert.Equal(cylinder.DefaultScanHeight, cylinder.DefaultScanWidth, 9);
            var cylinderSerializer = new DataContractSerializer(typeof(CylinderShapeData));
            var cylinderStream = new MemoryStream();
            cylinderSerializer.WriteObject(cylinderStream, cylinder);
            cylinderStream.Position = 0;
            Assert.Equal(cylinder.DefaultScanWidth, ((CylinderShapeData)cylinderSerializer.ReadObject(cylinderStream)).DefaultScanWidth, 9);

            var to_scanner = new Vector3d(-1, 0, 0);
            double h = Angle.CreateFromDegrees(30), v = Angle.CreateFromDegrees(10);
            var facing = new Vector3d(-Math.Cos(v) * Math.Cos(h), -Math.Cos(v) * Math.Sin(h), Math.Sin(v));
            var calculated = new CalculatedFacingShapeData();
            calculated.updateAngles(facing, to_scanner);
            Assert.Equal((30, 10), (Math.Round(calculated.HorizontalFacingAngle.InDegrees, 9), Math.Round(calculated.VetricalFacingAngle.InDegrees, 9)));

            var axis_facing = new CalculatedAxisFacingShapeData();
            double r = Angle.CreateFromDegrees(20);
            axis_facing.updateAngles(to_scanner, new Vector3d(0, Math.Sin(r), Math.Cos(r)), to_scanner);
            Assert.Equal(20, axis_facing.RotationAboutFacing.InDegrees, 9);
            Assert.Equal(0, axis_facing.HorizontalFacingAngle.InDegrees, 9);
        }

        private static double[][] Rotation(double theta, double phi, double psi)
        {
            double ct = Math.Cos(theta), st = Math.Sin(theta), cp = Math.Cos(phi), sp = Math.Sin(phi), cs = Math.Cos(psi), ss = Math.Sin(psi);
            return new[]
            {
                new[] { cs * cp, cs * sp * st - ss * ct, cs * sp * ct + ss * st },
                new[] { ss * cp, ss * sp * st + cs * ct, ss * sp * ct - cs * st },
                new[] { -sp, cp * st, cp * ct }
            };
        }

        private static CalibrationSet MeasuredSet(double rcf, double[][] tilt)
        {
            var set = new CalibrationSet();
            var surveyed = new[] { (12.0, 3.0, 1.0), (8.0, -6.0, 2.5), (15.0, 1.0, -1.5), (10.0, 9.0, 0.5), (-7.0, 11.0, 3.0) };
            foreach (var (x, y, z) in surveyed)
            {
                var target = new ControlPoint { Name = x.ToString(), X = x, Y = y, Z = z, ShapeData = new CircleShapeData { Radius = 0.1 }, ProcessOnLoadingData = false };
                target.CreateAndAddTimeAssociation(DateTime.Today, "not-read.3dp");
                var association = target.TimeAssocations[DateTime.Today];
                // measured = tilt^-1 (surveyed) / rcf
                association.CalculatedPosition = CoordinateFactory.Create3DCartesian(
                    (tilt[0][0] * x + tilt[1][0] * y + tilt[2][0] * z) / rcf,
                    (tilt[0][1] * x + tilt[1][1] * y + tilt[2][1] * z) / rcf,
                    (tilt[0][2] * x + tilt[1][2] * y + tilt[2][2] * z) / rcf);
                set.AddTimeAssociation(association);
            }
            return set;
        }

        [Fact]
        public void CalibrationRecoversRangeFactorAndTilt()
        {
            var tilt = Rotation(0.01, -0.015, 0.02);
            var set = MeasuredSet(1.003, tilt);
            set.Calibrate();
            Assert.True(set.CalibatrionValid);
            Assert.Equal(1.003, set.Calibration.RangeCorrectionFactor, 1e-7);
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    Assert.Equal(tilt[i][j], set.Calibration.Tilt[i, j], 1e-7);

            set = MeasuredSet(1, tilt);
            set.CalibateViaHillClimb();
            Assert.True(set.CalibatrionValid);
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    Assert.Equal(tilt[i][j], set.Calibration.Tilt[i, j], 5e-4);
        }

        [Fact]
        public void ControlPointWithTimeAssociationsSerialisesAndReadsBack()
        {
            var target = SquareTarget(out string scan, new ProcessTargetSegmentByRange(0.5), new ProcessSquareTargetFacingFindByPlane(), new ProcessSquareTargetByInPlaneCorrellation());
            target.CreateAndAddTimeAssociation(new DateTime(2024, 5, 6), scan);
            var measured = (ServerControlPointTimeAssociation)target.TimeAssocations.Single().Value;

            var serializer = new DataContractSerializer(typeof(ControlPoint));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, target);
            stream.Position = 0;
            var read = (ControlPoint)serializer.ReadObject(stream);

            Assert.Equal(("Square", 10.0, 0.2), (read.Name, read.X, ((SquareShapeData)read.ShapeData).Length));
            var commands = new[] { typeof(ProcessTargetSegmentByRange), typeof(ProcessSquareTargetFacingFindByPlane), typeof(ProcessSquareTargetByInPlaneCorrellation) };
            Assert.Equal(commands, read.ShapeData.ProcessingCommands.Select(c => c.GetType()));
            var association = (ServerControlPointTimeAssociation)read.TimeAssocations[new DateTime(2024, 5, 6)];
            Assert.Equal(scan, association.Path);
            AssertAt(measured.CalculatedPosition.X, measured.CalculatedPosition.Y, measured.CalculatedPosition.Z, association.CalculatedPosition);
            Assert.Equal(measured.DeltaL, association.DeltaL);
            Assert.Equal(File.GetLastWriteTime(scan), association.Time);
            Assert.Equal(commands, association.ProcessingCommands.Select(c => c.GetType()));
            Assert.Equal(0.5, ((ProcessTargetSegmentByRange)association.ProcessingCommands[0]).RangeThreshold);
            Assert.True(((CalculatedFacingShapeData)association.CalculatedShapeData).IsHorizontalFacingAngleCalculated);

            // A time association alone (as sent to a client).
            var alone = new DataContractSerializer(typeof(ServerControlPointTimeAssociation));
            stream = new MemoryStream();
            alone.WriteObject(stream, measured);
            stream.Position = 0;
            Assert.Equal(commands, ((ServerControlPointTimeAssociation)alone.ReadObject(stream)).ProcessingCommands.Select(c => c.GetType()));
        }
    }
}
