using System;
using System.Collections.Generic;
using System.Linq;
using MathsLib;
using PointsLib.Maths;

namespace PointsLib.VTKFunctions
{
    /// <summary>
    /// The directions a tunnel is unwrapped by: its axis, and the direction across it (upward) where the
    /// unwrapping's angle is zero.
    /// </summary>
    public class TunnelAxesContiner
    {
        public TunnelAxesContiner(Vector3d axis, Vector3d zeroAngleDirection)
        {
            Axis = axis;
            ZeroAngleDirection = zeroAngleDirection;
        }

        /// <summary>
        /// The unit direction of the tunnel's axis.
        /// </summary>
        public Vector3d Axis { get; }

        /// <summary>
        /// The unit direction across the axis where the unwrapping's angle is zero.
        /// </summary>
        public Vector3d ZeroAngleDirection { get; }
    }

    /// <summary>
    /// The axis and the radius of a tunnel measured by a scan.
    /// </summary>
    public static class TunnelUnwrapHelper
    {
        // the cross-sectional plane of the heat map: cells along each side, and its side at a plane scale of 1 (metres)
        private const int s_HeatMapCells = 200;
        private const double s_HeatMapSide = 20;

        // the search turns the axis by this first step (degrees), halving it down to the last
        private const double s_FirstStep = 8;
        private const double s_LastStep = 0.05;

        /// <summary>
        /// The tunnel's axis: looked along it, a tunnel's points fall on the thin outline of its cross-section. The
        /// points are projected on a plane across each candidate axis, a heat map of 200 by 200 cells and of side 20 m
        /// times <paramref name="planeScale"/> (centred on the points; points beyond it are left out), and the axis
        /// whose map has the fewest occupied cells wins: first among the points' three principal directions, then
        /// turned by ever smaller steps while that lowers the count. The axis points away from the scanner (the
        /// origin) towards the points; the zero-angle direction is the vertical (Z) made square to it.
        /// </summary>
        public static TunnelAxesContiner findPrimaryAxisAndSecondary(IEnumerable<I3DCoordinate> points, double planeScale)
        {
            Vector3d[] pts = points.Select(pt => pt.AsVector3d()).ToArray();
            Vector3d centroid = pts.Aggregate(Vector3d.Zero, (sum, pt) => sum + pt) / pts.Length;
            double cell = s_HeatMapSide * planeScale / s_HeatMapCells;

            Vector3d axis = null;
            int best = int.MaxValue;
            foreach (Vector3d direction in PlaneFitting.principalDirections(pts.Select(pt => pt - centroid)))
            {
                int count = occupiedCells(pts, centroid, direction, cell);
                if (count < best)
                {
                    axis = direction;
                    best = count;
                }
            }
            for (double step = s_FirstStep * Math.PI / 180; step >= s_LastStep * Math.PI / 180; step /= 2)
            {
                while (true)
                {
                    Vector3d[] across = perpendiculars(axis);
                    var turned = new[] { across[0], -across[0], across[1], -across[1] }
                        .Select(d => (axis * Math.Cos(step) + d * Math.Sin(step)).Normalised)
                        .Select(d => (direction: d, count: occupiedCells(pts, centroid, d, cell)))
                        .OrderBy(candidate => candidate.count).First();
                    if (turned.count >= best)
                    {
                        break;
                    }
                    axis = turned.direction;
                    best = turned.count;
                }
            }
            if (axis.Dot(centroid) < 0)
            {
                axis = -axis;
            }
            Vector3d up = Vector3d.Zhat.PerpendicularProjection(axis);
            if (up.Magnitude < 1e-6)
            {
                up = Vector3d.Xhat.PerpendicularProjection(axis);
            }
            return new TunnelAxesContiner(axis, up.Normalised);
        }

        /// <summary>
        /// The radius of the tunnel about the axis through <paramref name="centre"/>: the least-squares circle about
        /// that axis, whose radius is the points' mean distance from it.
        /// </summary>
        public static double computeRadius(Vector3d axis, I3DCoordinate centre, IEnumerable<I3DCoordinate> points)
        {
            Vector3d c = centre.AsVector3d();
            return points.Average(pt => (pt.AsVector3d() - c).PerpendicularProjection(axis).Magnitude);
        }

        /// <summary>
        /// Two unit directions square to the axis and to each other.
        /// </summary>
        internal static Vector3d[] perpendiculars(Vector3d axis)
        {
            Vector3d first = (Math.Abs(axis.Z) < 0.9 ? Vector3d.Zhat : Vector3d.Xhat).PerpendicularProjection(axis).Normalised;
            return new[] { first, axis.Cross(first).Normalised };
        }

        private static int occupiedCells(Vector3d[] pts, Vector3d centroid, Vector3d axis, double cell)
        {
            Vector3d[] across = perpendiculars(axis);
            bool[] occupied = new bool[s_HeatMapCells * s_HeatMapCells];
            int count = 0;
            foreach (Vector3d pt in pts)
            {
                Vector3d d = pt - centroid;
                int i = (int)Math.Floor(d.Dot(across[0]) / cell) + s_HeatMapCells / 2;
                int j = (int)Math.Floor(d.Dot(across[1]) / cell) + s_HeatMapCells / 2;
                if (i >= 0 && i < s_HeatMapCells && j >= 0 && j < s_HeatMapCells && !occupied[i * s_HeatMapCells + j])
                {
                    occupied[i * s_HeatMapCells + j] = true;
                    count++;
                }
            }
            return count;
        }
    }
}
