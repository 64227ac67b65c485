using MathsLib;
using PointsLib;
using PointsLib.Monitoring;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part007
{
    public class ChangeDetectionTests
    {
        /// <summary>An arch of a tunnel of the radius (axis along X), sampled every 4 cm along it and along the axis.</summary>
        static List<IMonitorable> Arch(double radius, double startAngle, double endAngle, double shift = 0)
        {
            int steps = (int)Math.Round((endAngle - startAngle) * 3.0 / 0.04);
            return (from i in Enumerable.Range(0, steps)
                    from x in Enumerable.Range(0, 25)
                    let a = startAngle + (i + shift) * (endAngle - startAngle) / steps
                    select MonitoringPointFactory.CreateMonitoringPoint(0.04 * (x + shift), radius * Math.Cos(a), radius * Math.Sin(a))).ToList();
        }

        static Vector3d Radial(I3DCoordinate p) => new Vector3d(0, p.Y, p.Z).Normalised;

        [Fact]
        public void ASurfaceOffsetAlongItsNormalIsDisplacedByTheOffset()
        {
            var detector = SlopeChangeDetectorFactory.CreateSlopeSpatialTreeChangeDetectiorWithConstantParameters(0.5, 0.5, 0.1);
            var sprayed = CalibratedPointSet.CreateCalibratedPointSet(Arch(3.0, 0.5, 2.5).AsI3DPointSet());
            // the rock 50 mm further out, sampled elsewhere, over the first half of the arch only, and given
            // 1 m along the axis away with the transform that brings it back
            var rock = CalibratedPointSet.CreateCalibratedPointSet(Arch(3.05, 0.5, 1.5, 0.5).Select(p => MonitoringPointFactory.CreateMonitoringPoint(p.X + 1, p.Y, p.Z)).AsI3DPointSet());
            rock.TransformationMatrix = RealMatrix.FromRowVectors(new[] { new[] { 1.0, 0, 0, -1 }, new[] { 0.0, 1, 0, 0 }, new[] { 0.0, 0, 1, 0 }, new[] { 0.0, 0, 0, 1 } });

            var change = detector.FindChangeInSlope(sprayed, rock);

            var covered = sprayed.Where(p => Math.Atan2(p.Z, p.Y) < 1.4 && p.X > 0.1 && p.X < 0.86).ToList();
            Assert.All(covered, p => Assert.True(change.ContainsKey(p)));
            Assert.DoesNotContain(sprayed, p => Math.Atan2(p.Z, p.Y) > 1.7 && change.ContainsKey(p));
            foreach (var pair in change)
            {
                Assert.Same(pair.Key, pair.Value.ReferencePoint);
                Assert.Equal((pair.Key.X, pair.Key.Y, pair.Key.Z), (pair.Value.X, pair.Value.Y, pair.Value.Z));
                // within 2 mm (the arch's curvature across the 0.1 m partitions) away from the edges of the surfaces, where the normals and the new surface seen
                // about them are one-sided
                double angle = Math.Atan2(pair.Key.Z, pair.Key.Y);
                double tolerance = angle > 0.7 && angle < 1.3 ? 0.002 : 0.01;
                Assert.Equal(0.05, pair.Value.GetThinknessVector().Dot(Radial(pair.Key)), tolerance);
                Assert.Equal(0.05, pair.Value.GetThickness(), tolerance);
            }
        }

        [Fact]
        public void ANoChangeSetKeepsTheReadingsAtTheirPlacesAndZeroElsewhere()
        {
            var detector = SlopeChangeDetectorFactory.CreateDefaultChangeDetector();
            var points = Arch(3.0, 0.5, 1.0);
            var readings = points.Take(300).Select(p => MonitoringPointFactory.CreateDisplacedPoint(
                MonitoringPointFactory.CreateMonitoringPoint(p.X, p.Y, p.Z), Radial(p) * 0.07)).ToList();
            var reported = new List<string>();

            var change = detector.CreateNoChangePointSet(readings, CalibratedPointSet.CreateCalibratedPointSet(points.AsI3DPointSet()), reported.Add);

            Assert.Equal(points.Count, change.Count);
            Assert.All(points.Take(300), p => Assert.Equal(0.07, change[p].GetThickness(), 12));
            Assert.All(points.Skip(300), p => Assert.Equal(0.0, change[p].GetThickness()));
            Assert.Equal(points.Count.ToString(), reported.Last());
        }
    }
}
