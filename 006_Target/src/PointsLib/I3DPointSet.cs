using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PointsLib
{
    /// <summary>
    /// A set of 3-D points.
    /// </summary>
    public interface I3DPointSet<out T> : IEnumerable<T> where T : I3DCoordinate
    {
        int Count { get; }

        double MeanX { get; }

        double MeanY { get; }

        double MeanZ { get; }

        // The bounds of the set (a set that does not hold them computes them; an empty set has none).
        double MinX => this.Min(pt => pt.X);

        double MinY => this.Min(pt => pt.Y);

        double MinZ => this.Min(pt => pt.Z);

        double MaxX => this.Max(pt => pt.X);

        double MaxY => this.Max(pt => pt.Y);

        double MaxZ => this.Max(pt => pt.Z);
    }

    /// <summary>
    /// A point set held in an array.
    /// </summary>
    public class PointSet3D<T> : I3DPointSet<T> where T : I3DCoordinate
    {
        private readonly T[] _points;

        public PointSet3D(IEnumerable<T> points)
        {
            _points = points.ToArray();
        }

        /// <summary>
        /// The point at its place in the set.
        /// </summary>
        protected T PointAt(int index)
        {
            return _points[index];
        }

        public int Count
        {
            get { return _points.Length; }
        }

        public double MeanX
        {
            get { return _points.Average(pt => pt.X); }
        }

        public double MeanY
        {
            get { return _points.Average(pt => pt.Y); }
        }

        public double MeanZ
        {
            get { return _points.Average(pt => pt.Z); }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)_points).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
