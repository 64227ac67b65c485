using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PointsLib
{
    /// <summary>
    /// A point set whose points are reached by their index (their place in the set).
    /// </summary>
    public class IndexedPointSet3D<T> : I3DPointSet<T> where T : I3DCoordinate
    {
        private readonly T[] _points;

        public IndexedPointSet3D(IEnumerable<T> points)
        {
            _points = points.ToArray();
        }

        public T this[int index]
        {
            get { return _points[index]; }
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

    /// <summary>
    /// Functions of the F# IndexedPointSet3D module.
    /// </summary>
    public static class IndexedPointSet3D
    {
        public static IndexedPointSet3D<T> ofSeq<T>(IEnumerable<T> points) where T : I3DCoordinate
        {
            return new IndexedPointSet3D<T>(points);
        }
    }
}
