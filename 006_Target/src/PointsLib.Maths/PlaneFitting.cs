using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Factorization;
using MathsLib;

namespace PointsLib.Maths
{
    /// <summary>
    /// A plane through a point, with a unit normal.
    /// </summary>
    public class Plane
    {
        public Plane(I3DCoordinate point_on_plane, Vector3d normal)
        {
            PointOnPlane = point_on_plane;
            Normal = normal.Normalised;
        }

        /// <summary>
        /// The plane through three points (not on one line), through the first.
        /// </summary>
        public Plane(I3DCoordinate point1, I3DCoordinate point2, I3DCoordinate point3)
            : this(point1, (point2.AsVector3d() - point1.AsVector3d()).Cross(point3.AsVector3d() - point1.AsVector3d()))
        {
        }

        public I3DCoordinate PointOnPlane { get; }

        public Vector3d Normal { get; }

        /// <summary>
        /// Where the line through the point along the direction crosses the plane (a line parallel to it: NaNs).
        /// </summary>
        public I3DCoordinate CrossingPoint(I3DCoordinate point, Vector3d direction)
        {
            double along = (PointOnPlane.AsVector3d() - point.AsVector3d()).Dot(Normal) / direction.Dot(Normal);
            return CoordinateFactory.Create3DCartesian(point.AsVector3d() + direction * along);
        }
    }

    /// <summary>
    /// A plane with in-plane unit axes: U horizontal (Z x normal) and V = normal x U, upward for a non-horizontal
    /// plane; for a horizontal plane U is the X axis.
    /// </summary>
    public class OrientedPlane : Plane
    {
        public OrientedPlane(I3DCoordinate point_on_plane, Vector3d normal) : base(point_on_plane, normal)
        {
            Vector3d u = Vector3d.Zhat.Cross(Normal);
            U_UnitVector = u.Magnitude < 1e-9 ? Vector3d.Xhat : u.Normalised;
            V_UnitVector = Normal.Cross(U_UnitVector);
        }

        public Vector3d U_UnitVector { get; }

        public Vector3d V_UnitVector { get; }
    }

    public static class PlaneFitting
    {
        /// <summary>
        /// The least-squares plane: through the centroid, normal to the direction of least spread
        /// (eigenvector of the smallest eigenvalue of the points' covariance).
        /// </summary>
        public static Plane FitPlaneToPoints(IEnumerable<I3DCoordinate> points)
        {
            Vector3d[] pts = points.Select(pt => pt.AsVector3d()).ToArray();
            Vector3d centroid = pts.Aggregate(Vector3d.Zero, (sum, pt) => sum + pt) / pts.Length;
            return new Plane(CoordinateFactory.Create3DCartesian(centroid), principalDirections(pts.Select(pt => pt - centroid))[0]);
        }

        /// <summary>
        /// The unit eigenvectors of the scatter matrix (the sum of v vᵀ) of the vectors, by increasing eigenvalue.
        /// </summary>
        internal static Vector3d[] principalDirections(IEnumerable<Vector3d> vectors)
        {
            Matrix<double> scatter = Matrix<double>.Build.Dense(3, 3);
            foreach (Vector3d v in vectors)
            {
                double[] e = { v.X, v.Y, v.Z };
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        scatter[i, j] += e[i] * e[j];
                    }
                }
            }
            Matrix<double> eigenVectors = scatter.Evd(Symmetricity.Symmetric).EigenVectors;
            return Enumerable.Range(0, 3)
                .Select(i => new Vector3d(eigenVectors[0, i], eigenVectors[1, i], eigenVectors[2, i]).Normalised).ToArray();
        }
    }
}
