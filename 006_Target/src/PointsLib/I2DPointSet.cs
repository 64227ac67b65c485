using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PointsLib
{
    /// <summary>
    /// A set of 2-D points, e.g. one profile of a profile scanner.
    /// </summary>
    public interface I2DPointSet<out T> : IEnumerable<T> where T : I2DCoordinate
    {
    }

    /// <summary>
    /// A 2-D point set held in an array.
    /// </summary>
    public class PointSet2D<T> : I2DPointSet<T> where T : I2DCoordinate
    {
        private readonly T[] _points;

        public PointSet2D(IEnumerable<T> points)
        {
            _points = points.ToArray();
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
