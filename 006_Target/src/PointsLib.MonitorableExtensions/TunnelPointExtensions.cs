using System;
using System.Collections.Generic;
using System.Linq;
using MathsLib;
using PointsLib.DataStructures;
using PointsLib.Maths;

namespace PointsLib.MonitorableExtensions
{
    /// <summary>
    /// What part of a tunnel a scanned point lies on.
    /// </summary>
    public enum TunnelPointClassification
    {
        /// <summary>
        /// The lining around the axis: roof, walls and floor.
        /// </summary>
        WallPoint,

        /// <summary>
        /// The face: the surface across the tunnel (or, for a wall, the wall itself).
        /// </summary>
        FaceOfTheTunnel
    }

    /// <summary>
    /// A point with the unit normal of the surface around it (zero where it has too few neighbours to have one).
    /// </summary>
    public class PointWithNormal<T>
    {
        public PointWithNormal(T point, Vector3d normal)
        {
            Point = point;
            Normal = normal;
        }

        public T Point { get; }

        public Vector3d Normal { get; }
    }

    /// <summary>
    /// A point with the part of the tunnel it lies on.
    /// </summary>
    public class ClassifiedTunnelPoint<T>
    {
        public ClassifiedTunnelPoint(T point, TunnelPointClassification classification)
        {
            Point = point;
            Classification = classification;
        }

        public T Point { get; }

        public TunnelPointClassification Classification { get; }
    }

    public static class TunnelPointExtensions
    {
        // a normal within this angle of the face's direction makes a face point
        private const double s_FaceAngle = Math.PI / 4;

        /// <summary>
        /// Each point with the normal of the plane fitted to its neighbours within <paramref name="radius"/> (itself
        /// included), turned towards the scanner (the origin); zero for a point with fewer than three.
        /// </summary>
        public static IReadOnlyList<PointWithNormal<T>> GenerateNormals<T>(this I3DPointSet<T> points, double radius) where T : I3DCoordinate
        {
            T[] pts = points.ToArray();
            KDTree<T> tree = new KDTree<T>(pts);
            return pts.AsParallel().AsOrdered().Select(pt =>
            {
                I3DCoordinate[] neighbours = tree.FindAllNeighboursWithin(pt, radius).Cast<I3DCoordinate>().ToArray();
                if (neighbours.Length < 3)
                {
                    return new PointWithNormal<T>(pt, Vector3d.Zero);
                }
                Vector3d normal = PlaneFitting.FitPlaneToPoints(neighbours).Normal;
                return new PointWithNormal<T>(pt, normal.Dot(pt.AsVector3d()) > 0 ? -normal : normal);
            }).ToList();
        }

        /// <summary>
        /// Tells the face from the lining by the points' normals. For a tunnel (<paramref name="performFaceCrop"/>)
        /// the lining's normals lie across the axis, and the axis is the direction that the normals are most square
        /// to; for a wall the wall's normals are alike, and its direction is the one that the normals lie most along.
        /// A point whose normal is within 45° of that direction (either way) is a face point, the others are wall
        /// points; points with no normal (stray returns, too far from others to have one) are left out.
        /// </summary>
        /// <exception cref="InvalidOperationException">No point has a normal.</exception>
        public static IReadOnlyList<ClassifiedTunnelPoint<T>> ClassifyTunnelPoints<T>(this IEnumerable<PointWithNormal<T>> points, bool performFaceCrop)
        {
            List<PointWithNormal<T>> all = points.ToList();
            List<Vector3d> normals = all.Select(pt => pt.Normal).Where(n => !n.IsZero()).ToList();
            if (normals.Count == 0)
            {
                throw new InvalidOperationException("No point has a normal to classify the tunnel's points by.");
            }
            Vector3d[] directions = PlaneFitting.principalDirections(normals);
            Vector3d face = performFaceCrop ? directions[0] : directions[2];
            return all.Where(pt => !pt.Normal.IsZero()).Select(pt => new ClassifiedTunnelPoint<T>(pt.Point, Math.Abs(pt.Normal.Dot(face)) > Math.Cos(s_FaceAngle)
                ? TunnelPointClassification.FaceOfTheTunnel
                : TunnelPointClassification.WallPoint)).ToList();
        }
    }
}
