using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;

namespace PointsLib.DataStructures
{
    /// <summary>
    /// A k-d tree: the points ordered so that each range's middle point splits the range on X, Y or Z in turn.
    /// </summary>
    public class KDTree<T> : ISpatialTree<T> where T : I3DCoordinate
    {
        private readonly T[] _points;

        public KDTree(IEnumerable<T> points)
        {
            _points = points.ToArray();
            build(0, _points.Length, 0);
        }

        /// <summary>
        /// The points within <paramref name="radius"/> of <paramref name="point"/>.
        /// </summary>
        public FSharpList<T> RadiusCartesian(double radius, I3DCoordinate point)
        {
            return ListModule.OfSeq(FindAllNeighboursWithin(point, radius));
        }

        public T FindClosestPoint(I3DCoordinate point)
        {
            return FindKNearestNeighboursTo(point, 1).FirstOrDefault();
        }

        public IEnumerable<T> FindAllNeighboursWithin(I3DCoordinate point, double radius)
        {
            List<T> found = new List<T>();
            within(0, _points.Length, 0, point, radius * radius, found);
            return found;
        }

        public IEnumerable<T> FindKNearestNeighboursTo(I3DCoordinate point, int k)
        {
            // The k best so far, the farthest first out.
            PriorityQueue<T, double> best = new PriorityQueue<T, double>(Comparer<double>.Create((a, b) => b.CompareTo(a)));
            nearest(0, _points.Length, 0, point, k, best);
            List<T> found = new List<T>();
            while (best.Count > 0)
            {
                found.Add(best.Dequeue());
            }
            found.Reverse();
            return found;
        }

        private static double coordinate(I3DCoordinate point, int axis)
        {
            return axis == 0 ? point.X : axis == 1 ? point.Y : point.Z;
        }

        private static double sqDistance(I3DCoordinate a, I3DCoordinate b)
        {
            return CoordinateExtensionsFSharp.SqDistanceToPoint(a, b);
        }

        private void build(int lo, int hi, int depth)
        {
            if (hi - lo <= 1)
            {
                return;
            }
            int axis = depth % 3;
            System.Array.Sort(_points, lo, hi - lo, Comparer<T>.Create((a, b) => coordinate(a, axis).CompareTo(coordinate(b, axis))));
            int mid = (lo + hi) / 2;
            build(lo, mid, depth + 1);
            build(mid + 1, hi, depth + 1);
        }

        private void within(int lo, int hi, int depth, I3DCoordinate point, double sqRadius, List<T> found)
        {
            if (lo >= hi)
            {
                return;
            }
            int mid = (lo + hi) / 2;
            T node = _points[mid];
            if (sqDistance(node, point) <= sqRadius)
            {
                found.Add(node);
            }
            double diff = coordinate(point, depth % 3) - coordinate(node, depth % 3);
            if (diff <= 0 || diff * diff <= sqRadius)
            {
                within(lo, mid, depth + 1, point, sqRadius, found);
            }
            if (diff >= 0 || diff * diff <= sqRadius)
            {
                within(mid + 1, hi, depth + 1, point, sqRadius, found);
            }
        }

        private void nearest(int lo, int hi, int depth, I3DCoordinate point, int k, PriorityQueue<T, double> best)
        {
            if (lo >= hi || k <= 0)
            {
                return;
            }
            int mid = (lo + hi) / 2;
            T node = _points[mid];
            double d2 = sqDistance(node, point);
            if (best.Count < k)
            {
                best.Enqueue(node, d2);
            }
            else if (best.TryPeek(out _, out double worst) && d2 < worst)
            {
                best.DequeueEnqueue(node, d2);
            }
            double diff = coordinate(point, depth % 3) - coordinate(node, depth % 3);
            bool leftFirst = diff <= 0;
            nearest(leftFirst ? lo : mid + 1, leftFirst ? mid : hi, depth + 1, point, k, best);
            if (best.Count < k || (best.TryPeek(out _, out double farthest) && diff * diff < farthest))
            {
                nearest(leftFirst ? mid + 1 : lo, leftFirst ? hi : mid, depth + 1, point, k, best);
            }
        }
    }
}
