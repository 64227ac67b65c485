using System;
using System.Collections.Generic;
using System.Linq;
using MathsLib;

namespace PointsLib
{
    public static class SequenceExtensions
    {
        /// <summary>
        /// Runs the action on each item, in order.
        /// </summary>
        public static void Iterate<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// The item of least key (the first of them when several tie); the default value when there is none.
        /// </summary>
        public static T MinElement<T>(this IEnumerable<T> items, Func<T, double> key)
        {
            T best = default(T);
            double least = double.PositiveInfinity;
            bool any = false;
            foreach (T item in items)
            {
                double value = key(item);
                if (!any || value < least)
                {
                    best = item;
                    least = value;
                    any = true;
                }
            }
            return best;
        }

        /// <summary>
        /// The mean of the vectors of the items.
        /// </summary>
        public static Vector3d Average<T>(this IEnumerable<T> items, Func<T, Vector3d> selector)
        {
            Vector3d[] vectors = items.Select(selector).ToArray();
            if (vectors.Length == 0)
            {
                throw new InvalidOperationException("Sequence contains no elements");
            }
            return vectors.Aggregate(Vector3d.Zero, (sum, next) => sum + next) / vectors.Length;
        }
    }

    public static class GeometryExtensions
    {
        public static Vector2d AsVector2d(this I2DCoordinate coordinate)
        {
            return new Vector2d(coordinate.X, coordinate.Y);
        }

        /// <summary>
        /// The point moved by the vector.
        /// </summary>
        public static I3DCoordinate AddVector(this I3DCoordinate coordinate, Vector3d vector)
        {
            return CoordinateFactory.Create3DCartesian(coordinate.AsVector3d() + vector);
        }
    }
}
