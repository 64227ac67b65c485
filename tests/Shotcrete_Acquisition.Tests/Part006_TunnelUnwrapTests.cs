using MathsLib;
using PointsLib;
using PointsLib.MonitorableExtensions;
using PointsLib.Monitoring;
using PointsLib.Projections;
using PointsLib.VTK;
using PointsLib.VTKFunctions;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part006
{
    public class TunnelUnwrapTests
    {
        private static IMonitorable Point(double x, double y, double z) => MonitorableFactory.CreateCartesian(new Vector3d(x, y, z));

        /// <summary>
        /// The steps of 004's TunnelUnwrapper for a tunnel report, on a scan of an arch (a half cylinder of radius 2 m
        /// about the X axis, 4 m long, its right-hand side red and its left blue) with a face beyond it.
        /// </summary>
        [Fact]
        public void AHalfCylinderTunnelIsCroppedUnwrappedAndDrawnAndItsVolumeMeasured()
        {
            const double radius = 2, start = 1.5, length = 4;
            var random = new Random(16);
            List<IMonitorable> arch = Enumerable.Range(0, 15000).Select(_ =>
            {
                double angle = Math.PI * (random.NextDouble() - 0.5);
                return Point(start + length * random.NextDouble(), radius * Math.Sin(angle), radius * Math.Cos(angle));
            }).ToList();
            IEnumerable<IMonitorable> face = Enumerable.Range(0, 3800).Select(_ =>
            {
                double distance = radius * Math.Sqrt(random.NextDouble()), angle = Math.PI * (random.NextDouble() - 0.5);
                return Point(start + length + 0.3, distance * Math.Sin(angle), distance * Math.Cos(angle));
            });
            I3DPointSet<IMonitorable> scan = arch.Concat(face).AsI3DPointSet();
            foreach (IMonitorable point in scan)
            {
                if (point.Y < 0) point.Red = 255; else point.Blue = 255;
            }

            // auto crop: downsampled, the face cropped off
            I3DPointSet<IMonitorable> downsampled = Downsampler.DownsamplePointCloud(scan, 2);
            Assert.Equal((scan.Count + 1) / 2, downsampled.Count);
            var classified = downsampled.GenerateNormals(.1).ClassifyTunnelPoints(true);
            var onArch = new HashSet<IMonitorable>(arch);
            Assert.True(classified.Count(c => onArch.Contains(c.Point) == (c.Classification == TunnelPointClassification.WallPoint)) > 0.99 * classified.Count);
            I3DPointSet<IMonitorable> lining = classified.Where(c => c.Classification == TunnelPointClassification.WallPoint).Select(c => c.Point).AsI3DPointSet();

            // axis and radius (the section is shorter than it is wide: its longest principal direction is across it)
            TunnelAxesContiner directions = TunnelUnwrapHelper.findPrimaryAxisAndSecondary(lining, 1);
            Assert.True(directions.Axis.Dot(Vector3d.Xhat) > Math.Cos(0.2 * Math.PI / 180));
            Assert.True(directions.ZeroAngleDirection.Dot(Vector3d.Zhat) > Math.Cos(0.2 * Math.PI / 180));
            I3DCoordinate centre = Point(0, 0, 0);
            double found = TunnelUnwrapHelper.computeRadius(directions.Axis, centre, lining);
            Assert.Equal(radius, found, 0.01);

            // unwrapped: along the axis, and the arc from the crown towards the right-hand wall (-Y)
            IBitmapRenderingMethodolgy renderer = new TunnelUnwrapRenderer(lining, found, directions.Axis, centre, directions.ZeroAngleDirection);
            IDictionary<I2DCoordinate, IMonitorable> projection = ((Projection2D<I2DCoordinate, IMonitorable>)renderer.Projection).TwoDProjection;
            Assert.Equal(lining.Count, projection.Count);
            Assert.All(projection, p =>
            {
                Assert.Equal(p.Value.X, p.Key.X, 0.03);
                Assert.Equal(found * Math.Atan2(-p.Value.Y, p.Value.Z), p.Key.Y, 0.03);
            });

            // drawn: as long as it is round (4 m by 6.3 m), the right-hand (red) wall at the top, the left (blue) at the bottom
            byte[] rgb = ((TunnelUnwrapRenderer)renderer).Rasterise(out int width, out int height);
            Assert.InRange((double)height / width, 1.4, 1.75);
            byte[] top = rgb.Take(3 * width).ToArray(), bottom = rgb.Skip(3 * width * (height - 1)).ToArray();
            Assert.True(Enumerable.Range(0, width).All(i => top[3 * i] == 255) && Enumerable.Range(0, width).Any(i => top[3 * i + 1] == 0));
            Assert.True(Enumerable.Range(0, width).All(i => bottom[3 * i + 2] == 255) && Enumerable.Range(0, width).Any(i => bottom[3 * i + 1] == 0));

            // the volume between the lining and the axis: half of pi r² l
            var statuses = new List<string>();
            double volume = new MeshMaker(projection) { StatusUpdate = statuses.Add }.GetVolumeFromUnwrappedMesh();
            Assert.Equal(Math.PI * radius * radius * length / 2, volume, 0.01 * Math.PI * radius * radius * length / 2);
            Assert.NotEmpty(statuses);
        }

        /// <summary>
        /// For a wall report the face is the wall facing the scanner, not the floor before it; points with no
        /// neighbours to give them a normal cannot be classified (the unwrapper's auto crop then fails).
        /// </summary>
        [Fact]
        public void AWallsFaceIsTheSurfaceMostNormalsShareAndPointsWithoutNormalsCannotBeClassified()
        {
            IEnumerable<IMonitorable> wall = from i in Enumerable.Range(0, 81) from j in Enumerable.Range(0, 61) select Point(5, -2 + 0.05 * i, 0.05 * j);
            IEnumerable<IMonitorable> floor = from i in Enumerable.Range(0, 36) from j in Enumerable.Range(0, 41) select Point(1 + 0.1 * i, -2 + 0.1 * j, -0.5);
            var classified = wall.Concat(floor).AsI3DPointSet().GenerateNormals(.2).ClassifyTunnelPoints(false);
            Assert.All(classified, c => Assert.Equal(c.Point.X == 5 ? TunnelPointClassification.FaceOfTheTunnel : TunnelPointClassification.WallPoint, c.Classification));

            I3DPointSet<IMonitorable> sparse = Enumerable.Range(0, 10).Select(i => Point(2 + i, 0, 1)).AsI3DPointSet();
            Assert.Throws<InvalidOperationException>(() => sparse.GenerateNormals(.1).ClassifyTunnelPoints(true));
        }
    }
}
