using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PointsLib.DataStructures;
using PointsLib.Maths;

namespace PointsLib.Filtering
{
    public static class FilteringFactory
    {
        /// <summary>
        /// Points by their range (distance from the scanner, the origin of the scan).
        /// </summary>
        public static IPointFilter<T> CreateFilterByRange<T>(double range, FilterSelection selection) where T : I3DCoordinate
        {
            return new ThresholdFilter<T>("Filter by range", "range", range, selection, points => points.Select(pt => pt.R).ToArray());
        }

        /// <summary>
        /// Points by their deviation: their distance from the plane fitted to their ten nearest neighbours.
        /// </summary>
        public static IPointFilter<T> CreateFilterByDeviation<T>(double deviation, FilterSelection selection) where T : I3DCoordinate
        {
            return new ThresholdFilter<T>("Filter by deviation", "deviation", deviation, selection, Deviations);
        }

        /// <summary>
        /// Points by their reflectance.
        /// </summary>
        public static IPointFilter<T> CreateFilterByReflectance<T>(double reflectance, FilterSelection selection) where T : ILaserPoint
        {
            return new ThresholdFilter<T>("Filter by reflectance", "reflectance", reflectance, selection, points => points.Select(pt => pt.Reflectance).ToArray());
        }

        /// <summary>
        /// Points that are the kinds of return given. The returns of one pulse are the points of one scan line in one
        /// direction from the scanner; their echo numbers order them.
        /// </summary>
        public static IPointFilter<T> CreateFilterByEcho<T>(IEnumerable<LaserEcho> echoes) where T : ISICKScannerPoint3D
        {
            return new EchoFilter<T>(echoes);
        }

        private const int s_DeviationNeighbours = 10;

        private static double[] Deviations<T>(IReadOnlyList<T> points) where T : I3DCoordinate
        {
            if (points.Count < 4)
            {
                return new double[points.Count];
            }
            var tree = new KDTree<T>(points);
            return points.AsParallel().AsOrdered().Select(pt =>
            {
                var neighbours = tree.FindKNearestNeighboursTo(pt, s_DeviationNeighbours + 1).Where(n => !ReferenceEquals(n, pt)).Take(s_DeviationNeighbours);
                Plane plane = PlaneFitting.FitPlaneToPoints(neighbours.Cast<I3DCoordinate>());
                return Math.Abs((pt.AsVector3d() - plane.PointOnPlane.AsVector3d()).Dot(plane.Normal));
            }).ToArray();
        }

        private sealed class ThresholdFilter<T> : IPointFilter<T> where T : I3DCoordinate
        {
            private readonly string m_Quantity;
            private readonly double m_Value;
            private readonly FilterSelection m_Selection;
            private readonly Func<IReadOnlyList<T>, double[]> m_Measure;

            public ThresholdFilter(string name, string quantity, double value, FilterSelection selection, Func<IReadOnlyList<T>, double[]> measure)
            {
                FilterName = name;
                m_Quantity = quantity;
                m_Value = value;
                m_Selection = selection;
                m_Measure = measure;
            }

            public string FilterName { get; }

            public string FilterState
            {
                get
                {
                    string value = m_Value.ToString(CultureInfo.CurrentCulture);
                    switch (m_Selection)
                    {
                        case FilterSelection.Above: return $"{m_Quantity} > {value}";
                        case FilterSelection.Below: return $"{m_Quantity} < {value}";
                        default: return $"{m_Quantity} within {value} SD";
                    }
                }
            }

            public I3DPointSet<T> Filter(IEnumerable<T> points)
            {
                T[] all = points.ToArray();
                double[] values = m_Measure(all);
                Func<double, bool> keep;
                switch (m_Selection)
                {
                    case FilterSelection.Above:
                        keep = v => v > m_Value;
                        break;
                    case FilterSelection.Below:
                        keep = v => v < m_Value;
                        break;
                    default:
                        double mean = values.Length == 0 ? 0 : values.Average();
                        double sd = values.Length == 0 ? 0 : Math.Sqrt(values.Average(v => (v - mean) * (v - mean)));
                        keep = v => Math.Abs(v - mean) <= m_Value * sd;
                        break;
                }
                return all.Where((pt, i) => keep(values[i])).AsI3DPointSet();
            }
        }

        private sealed class EchoFilter<T> : IPointFilter<T> where T : ISICKScannerPoint3D
        {
            private const int s_DirectionDecimals = 6;
            private readonly HashSet<LaserEcho> m_Echoes;

            public EchoFilter(IEnumerable<LaserEcho> echoes)
            {
                m_Echoes = new HashSet<LaserEcho>(echoes);
            }

            public string FilterName => "Filter by echo";

            public string FilterState => string.Join(", ", m_Echoes.OrderBy(e => e));

            public I3DPointSet<T> Filter(IEnumerable<T> points)
            {
                T[] all = points.ToArray();
                var kinds = new Dictionary<int, LaserEcho>();
                var pulses = all.Select((pt, i) => (pt, i)).GroupBy(x => (x.pt.ScanLine,
                    Math.Round(Math.Atan2(x.pt.Y, x.pt.X), s_DirectionDecimals),
                    Math.Round(Math.Atan2(x.pt.Z, Math.Sqrt(x.pt.X * x.pt.X + x.pt.Y * x.pt.Y)), s_DirectionDecimals)));
                foreach (var pulse in pulses)
                {
                    int first = pulse.Min(x => x.pt.EchoNumber), last = pulse.Max(x => x.pt.EchoNumber);
                    foreach (var (pt, i) in pulse)
                    {
                        kinds[i] = pulse.Count() == 1 ? LaserEcho.SINGLE_RETURN
                                 : pt.EchoNumber == first ? LaserEcho.FIRST_RETURN_OF_MULTIPLE
                                 : pt.EchoNumber == last ? LaserEcho.LAST_OF_MULTIPLE
                                 : LaserEcho.INTERIOR_RETURN_OF_MULTIPLE;
                    }
                }
                return all.Where((pt, i) => m_Echoes.Contains(kinds[i])).AsI3DPointSet();
            }
        }
    }
}
