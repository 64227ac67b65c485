using System;
using System.Collections.Generic;

namespace PointsLib
{
    /// <summary>
    /// Values looked up by a coordinate's X, Y and Z (not by the coordinate object), so that any point at the same
    /// place finds the value.
    /// </summary>
    public class CoordinateDictionaryByValue<T>
    {
        private readonly Dictionary<(double, double, double), T> _values = new Dictionary<(double, double, double), T>();

        /// <param name="pairs">Coordinates and their values; a later value at the same place replaces an earlier one.</param>
        public CoordinateDictionaryByValue(IEnumerable<Tuple<I3DCoordinate, T>> pairs)
        {
            foreach (Tuple<I3DCoordinate, T> pair in pairs)
            {
                _values[(pair.Item1.X, pair.Item1.Y, pair.Item1.Z)] = pair.Item2;
            }
        }

        /// <returns>Whether a value is held at the coordinate's place, and the value (default when not).</returns>
        public Tuple<bool, T> TryGetValue(I3DCoordinate coordinate)
        {
            bool found = _values.TryGetValue((coordinate.X, coordinate.Y, coordinate.Z), out T value);
            return Tuple.Create(found, value);
        }
    }
}
