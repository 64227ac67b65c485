using System.Collections.Generic;

namespace PointsLib
{
    /// <summary>
    /// A point set whose points are reached by their index (their place in the set).
    /// </summary>
    public class IndexedPointSet3D<T> : PointSet3D<T> where T : I3DCoordinate
    {
        public IndexedPointSet3D(IEnumerable<T> points)
            : base(points)
        {
        }

        public T this[int index]
        {
            get { return PointAt(index); }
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
