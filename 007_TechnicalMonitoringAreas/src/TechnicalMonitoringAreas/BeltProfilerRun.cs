using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using PointsLib;
using PointsLib.Triangulations;
using ScannerControl;

namespace TechnicalMonitoringAreas
{
    public partial class BeltProfiler
    {
        /// <param name="scanner">The profile scanner above the belt (its profile's X away from it, Y across the belt).</param>
        /// <param name="frequency">The wait between two scans [ms].</param>
        public BeltProfiler(IProfileScanner scanner, int frequency)
        {
            scanner2d = scanner;
            this.frequency = frequency;
            status = ProfilerStatus.Stopped;
            historicVolume = MapModule.Empty<DateTime, double>();
        }

        /// <summary>
        /// Starts scanning: the first profile is the empty belt, each later one gives the volume on the belt between
        /// it and the one before.
        /// </summary>
        public void Start()
        {
            status = ProfilerStatus.Running;
            FSharpAsync.StartAsTask(scanLoop(ProfileData.Empty), null, null);
        }

        /// <summary>
        /// Stops scanning after the scan under way.
        /// </summary>
        public void Stop()
        {
            status = ProfilerStatus.Stopped;
        }
    }

    static partial class BeltProfilerOps
    {
        /// <summary>
        /// The load's volume between two profiles taken the spacing apart along the belt: the previous profile at
        /// Z = 0 and the current one at Z = spacing are joined by triangles, and each of them adds its area seen
        /// along X (in the Y-Z plane) times the depth, along X, of the belt surface (the belt's profile swept
        /// over the spacing) below its centre, where the belt lies behind it.
        /// </summary>
        internal static double calculateVolume(double spacing, IEnumerable<I2DCoordinate> belt, DataLine line)
        {
            Func<I3DCoordinate, I2DCoordinate> alongX = pt => CoordinateFactory.Create2DCartesian(pt.Y, pt.Z);
            var atStart = CreateSequenceLift<I2DCoordinate>(0.0);
            var atSpacing = CreateSequenceLift<I2DCoordinate>(spacing);
            ITriangulation<ITriangle> beltSurface = Triangulation.CreateStripBetween(atStart.Invoke(belt), atSpacing.Invoke(belt), alongX);
            ITriangulation<ITriangle> loadSurface = Triangulation.CreateStripBetween(atStart.Invoke(line.PreviousLine), atSpacing.Invoke(line.CurrentLine), alongX);
            TriangleLookup beltBelow = new TriangleLookup(beltSurface);
            return loadSurface.Triangles
                .Select(load => Tuple.Create(load, beltBelow.Invoke(load.CentrePoint)))
                .Where(pair => HasTriangleFilter.Instance.Invoke(pair.Item2) && FacingTriangleFilter.Instance.Invoke(pair.Item2))
                .Sum(pair => areaAlongX(pair.Item1) * Math.Max(0.0, depthAlongX(pair.Item2.Item2, pair.Item2.Item1) - pair.Item2.Item1.X));
        }

        private static double areaAlongX(ITriangle triangle)
        {
            I3DCoordinate a = triangle.Vertices[0], b = triangle.Vertices[1], c = triangle.Vertices[2];
            return Math.Abs((b.Y - a.Y) * (c.Z - a.Z) - (b.Z - a.Z) * (c.Y - a.Y)) / 2;
        }

        /// <summary>
        /// The X of the triangle's plane at the point's Y and Z.
        /// </summary>
        private static double depthAlongX(ITriangle triangle, I3DCoordinate point)
        {
            I3DCoordinate a = triangle.Vertices[0], b = triangle.Vertices[1], c = triangle.Vertices[2];
            double twiceArea = (b.Y - a.Y) * (c.Z - a.Z) - (b.Z - a.Z) * (c.Y - a.Y);
            double u = ((b.Y - point.Y) * (c.Z - point.Z) - (b.Z - point.Z) * (c.Y - point.Y)) / twiceArea;
            double v = ((c.Y - point.Y) * (a.Z - point.Z) - (c.Z - point.Z) * (a.Y - point.Y)) / twiceArea;
            return u * a.X + v * b.X + (1 - u - v) * c.X;
        }
    }
}
