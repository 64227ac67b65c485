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
