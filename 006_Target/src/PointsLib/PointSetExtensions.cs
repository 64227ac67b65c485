using System;
using System.Collections.Generic;
using System.Linq;
using MathsLib;
using PointsLib.Monitoring;

namespace PointsLib
{
    public static class PointSetExtensions
    {
        /// <summary>
        /// The points moved by the 4x4 homogeneous transform, each a copy that keeps what the point carries (intensity,
        /// colour, name...). Points of the <see cref="PointXYZ"/> family are copied as they are; a displaced point is its
        /// reference point moved with its displacement turned; a plain coordinate becomes a <see cref="PointXYZ"/>.
        /// </summary>
        /// <exception cref="NotSupportedException">A point of another family, which cannot be copied as a <typeparamref name="T"/>.</exception>
        public static IEnumerable<T> TransformBy<T>(this IEnumerable<T> points, RealMatrix transformationMatrix) where T : I3DCoordinate
        {
            return points.Select(p =>
            {
                Vector3d place = transformationMatrix.TransformPoint(p);
                object moved = p is IDisplacedPoint displaced
                    ? MonitoringPointFactory.CreateDisplacedPoint(new[] { displaced.ReferencePoint }.TransformBy(transformationMatrix).Single(), Turn(transformationMatrix, displaced.GetThinknessVector()))
                    : p is PointXYZ point ? point.MovedTo(place.X, place.Y, place.Z) : new PointXYZ(place);
                return moved is T copy ? copy : throw new NotSupportedException($"A {p.GetType().Name} cannot be moved as a {typeof(T).Name}.");
            }).ToList();
        }

        /// <summary>
        /// The point moved by the 4x4 homogeneous transform.
        /// </summary>
        internal static Vector3d TransformPoint(this RealMatrix m, I3DCoordinate p)
        {
            return new Vector3d(
                m[0, 0] * p.X + m[0, 1] * p.Y + m[0, 2] * p.Z + m[0, 3],
                m[1, 0] * p.X + m[1, 1] * p.Y + m[1, 2] * p.Z + m[1, 3],
                m[2, 0] * p.X + m[2, 1] * p.Y + m[2, 2] * p.Z + m[2, 3]);
        }

        private static Vector3d Turn(RealMatrix m, Vector3d v)
        {
            return new Vector3d(m[0, 0] * v.X + m[0, 1] * v.Y + m[0, 2] * v.Z, m[1, 0] * v.X + m[1, 1] * v.Y + m[1, 2] * v.Z, m[2, 0] * v.X + m[2, 1] * v.Y + m[2, 2] * v.Z);
        }

        /// <summary>
        /// The points whose distance from the scanner (the origin) lies within [minimum, maximum]; points with no
        /// finite distance are dropped.
        /// </summary>
        public static I3DPointSet<T> FilterPointsOutOfRange<T>(this IEnumerable<T> points, float minimum, float maximum) where T : I3DCoordinate
        {
            return points.Where(p => p.R >= minimum && p.R <= maximum).AsI3DPointSet();
        }
    }

    /// <summary>
    /// Compares points by their coordinates alone.
    /// </summary>
    public sealed class Coordinate3DEqualityComparer<T> : IEqualityComparer<T> where T : I3DCoordinate
    {
        public static Coordinate3DEqualityComparer<T> Create()
        {
            return new Coordinate3DEqualityComparer<T>();
        }

        public bool Equals(T a, T b)
        {
            return ReferenceEquals(a, b) || (a != null && b != null && a.X == b.X && a.Y == b.Y && a.Z == b.Z);
        }

        public int GetHashCode(T point)
        {
            return HashCode.Combine(point.X, point.Y, point.Z);
        }
    }
}
