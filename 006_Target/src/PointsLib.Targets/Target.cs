using System;
using System.Collections.Generic;
using System.Linq;
using MathsLib;
using PointsLib.ControlPoints.TimeAssociation;
using PointsLib.Targets.ProcessTargetCommands;

namespace PointsLib.Targets
{
    /// <summary>
    /// Finds a control target in a scan: segments the scan's points down to the target's and finds its centre,
    /// which goes to the time association's calculated position.
    /// </summary>
    public abstract class Target
    {
        protected Target(IControlPointTimeAssociation time_association)
        {
            TimeAssocation = time_association;
        }

        public IControlPointTimeAssociation TimeAssocation { get; }

        /// <summary>
        /// The points kept so far.
        /// </summary>
        public I3DPointSet<ITargetPoint> Points { get; private set; }

        /// <summary>
        /// Starts from all the scan's points and runs the time association's processing commands in order.
        /// </summary>
        public void Process()
        {
            Points = TimeAssocation.RawPoints;
            foreach (IProcessTargetCommand command in TimeAssocation.ProcessingCommands)
            {
                command.CreateTargetProcessingAction()(this);
            }
        }

        /// <summary>
        /// Keeps the points whose range is within <paramref name="range_threshold"/> of the target's.
        /// </summary>
        public void SegmentByRange(double range_threshold)
        {
            keep(pt => Math.Abs(pt.R - TimeAssocation.ScanRange) <= range_threshold);
        }

        /// <summary>
        /// Keeps the points of reflectance <paramref name="threshold"/> or more.
        /// </summary>
        public void SegmentByReflectance(double threshold)
        {
            keep(pt => pt.Reflectance >= threshold);
        }

        /// <summary>
        /// Keeps the brighter class of points split by Otsu's threshold on their reflectance (256 levels).
        /// </summary>
        public void SegmentByReflectance()
        {
            int[] histogram = new int[256];
            foreach (ITargetPoint pt in Points)
            {
                histogram[(int)Math.Round(Math.Clamp(pt.Reflectance, 0, 1) * 255)]++;
            }
            double total = Points.Count, sum = histogram.Select((n, level) => (double)n * level).Sum();
            double below = 0, sum_below = 0, best = -1;
            int best_level = 0;
            for (int level = 0; level < 255; level++)
            {
                below += histogram[level];
                sum_below += (double)level * histogram[level];
                if (below == 0 || below == total)
                {
                    continue;
                }
                double mean_difference = sum_below / below - (sum - sum_below) / (total - below);
                double between_class_variance = below * (total - below) * mean_difference * mean_difference;
                if (between_class_variance > best)
                {
                    best = between_class_variance;
                    best_level = level;
                }
            }
            SegmentByReflectance((best_level + 0.5) / 255);
        }

        /// <summary>
        /// Keeps the points of the first echo, dropping the later echoes of pulses split by the target's edge.
        /// </summary>
        public void SegmentByEcho()
        {
            keep(pt => pt.EchoNumber <= 1);
        }

        /// <summary>
        /// Keeps the points within <paramref name="deviation_threshold"/> standard deviations (root mean square
        /// distance from the mean) of the points' mean.
        /// </summary>
        public void SegementByDeviation(double deviation_threshold)
        {
            Vector3d mean = mean_of(Points);
            double standard_deviation = Math.Sqrt(Points.Average(pt => (pt.AsVector3d() - mean).SqMagnitude));
            keep(pt => (pt.AsVector3d() - mean).Magnitude <= deviation_threshold * standard_deviation);
        }

        /// <summary>
        /// Keeps the points with at least <paramref name="minimum_number_of_neighbours"/> other points within
        /// <paramref name="search_radius"/>. The search partitions space into cubes of side
        /// <paramref name="partition_scale"/> times the radius.
        /// </summary>
        public void SegmentByNeighbours(int minimum_number_of_neighbours, double search_radius, double partition_scale)
        {
            double side = partition_scale * search_radius;
            int reach = (int)Math.Ceiling(1 / partition_scale);
            Func<ITargetPoint, (long, long, long)> cube = pt => ((long)Math.Floor(pt.X / side), (long)Math.Floor(pt.Y / side), (long)Math.Floor(pt.Z / side));
            Dictionary<(long, long, long), List<ITargetPoint>> cubes = Points.GroupBy(cube).ToDictionary(g => g.Key, g => g.ToList());
            keep(pt =>
            {
                (long x, long y, long z) = cube(pt);
                int neighbours = 0;
                for (long i = x - reach; i <= x + reach; i++)
                    for (long j = y - reach; j <= y + reach; j++)
                        for (long k = z - reach; k <= z + reach; k++)
                            if (cubes.TryGetValue((i, j, k), out List<ITargetPoint> near))
                                neighbours += near.Count(q => !ReferenceEquals(q, pt) && (q.AsVector3d() - pt.AsVector3d()).Magnitude <= search_radius);
                return neighbours >= minimum_number_of_neighbours;
            });
        }

        /// <summary>
        /// The centre is the mean of the points.
        /// </summary>
        public void CentreFindByMean()
        {
            TimeAssocation.CalculatedPosition = CoordinateFactory.Create3DCartesian(mean_of(Points));
        }

        /// <summary>
        /// The centre is the mean of the points weighted by their reflectance.
        /// </summary>
        public void CentreFindByWeightedMean()
        {
            Vector3d weighted_sum = Points.Aggregate(Vector3d.Zero, (sum, pt) => sum + pt.Reflectance * pt.AsVector3d());
            TimeAssocation.CalculatedPosition = CoordinateFactory.Create3DCartesian(weighted_sum / Points.Sum(pt => pt.Reflectance));
        }

        protected void keep(Func<ITargetPoint, bool> predicate)
        {
            Points = Points.Where(predicate).AsI3DPointSet();
        }

        private static Vector3d mean_of(IEnumerable<I3DCoordinate> points)
        {
            return new Vector3d(points.Average(pt => pt.X), points.Average(pt => pt.Y), points.Average(pt => pt.Z));
        }
    }

    /// <summary>
    /// A circular (disc) target.
    /// </summary>
    public class CircularTarget : Target
    {
        public CircularTarget(IControlPointTimeAssociation time_association) : base(time_association)
        {
        }
    }

    /// <summary>
    /// A cylindrical target.
    /// </summary>
    public class CylinderTarget : Target
    {
        public CylinderTarget(IControlPointTimeAssociation time_association) : base(time_association)
        {
        }
    }
}
