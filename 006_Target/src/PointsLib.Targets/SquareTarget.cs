using System;
using System.Linq;
using MathsLib;
using PointsLib.ControlPoints.ShapeData;
using PointsLib.ControlPoints.TimeAssociation;
using PointsLib.DataStructures;
using PointsLib.Images;
using PointsLib.Maths;

namespace PointsLib.Targets
{
    /// <summary>
    /// A flat square target (<see cref="SquareShapeData"/>).
    /// </summary>
    public class SquareTarget : Target
    {
        public SquareTarget(IControlPointTimeAssociation time_association) : base(time_association)
        {
        }

        /// <summary>
        /// The target's facing is the normal of the plane fitted to its points, turned towards the scanner;
        /// its angles go to the calculated shape data.
        /// </summary>
        public void FacingFindByPlane()
        {
            Plane plane = PlaneFitting.FitPlaneToPoints(Points);
            Vector3d towards_scanner = TimeAssocation.scannerPosition.AsVector3d() - plane.PointOnPlane.AsVector3d();
            Vector3d facing = plane.Normal.Dot(towards_scanner) < 0 ? -plane.Normal : plane.Normal;
            ((CalculatedFacingShapeData)TimeAssocation.CalculatedShapeData).updateAngles(facing, towards_scanner);
        }

        /// <summary>
        /// Keeps the points whose normal (of the plane fitted to their nearest
        /// <paramref name="number_of_neighbours"/> points within <paramref name="search_radius"/>; at least 3)
        /// is within the angle whose cosine is <paramref name="threshold"/> of the normal of all the points.
        /// </summary>
        public void SegmentByNormals(int number_of_neighbours, double search_radius, double threshold)
        {
            Vector3d normal = PlaneFitting.FitPlaneToPoints(Points).Normal;
            ISpatialTree<ITargetPoint> tree = FSharpOctree.Octree<ITargetPoint>.BuildOctree<object>(16, Points);
            keep(pt =>
            {
                ITargetPoint[] near = tree.FindKNearestNeighboursTo(pt, number_of_neighbours)
                    .Where(q => (q.AsVector3d() - pt.AsVector3d()).Magnitude <= search_radius).ToArray();
                return near.Length >= 3 && Math.Abs(PlaneFitting.FitPlaneToPoints(near).Normal.Dot(normal)) >= threshold;
            });
        }

        /// <summary>
        /// Keeps the points that have at least <paramref name="min_number_of_neighbours"/> other points within
        /// <paramref name="search_radius"/> and lie within <paramref name="local_multiplier_tolerance"/> local
        /// standard deviations of the plane fitted to those neighbours (the root mean square of the neighbours'
        /// distances to it): points off the local surface are dropped.
        /// </summary>
        public void SegmentByLocalStandardDeviation(double local_multiplier_tolerance, int min_number_of_neighbours, double search_radius)
        {
            ISpatialTree<ITargetPoint> tree = FSharpOctree.Octree<ITargetPoint>.BuildOctree<object>(16, Points);
            keep(pt =>
            {
                ITargetPoint[] near = tree.FindAllNeighboursWithin(pt, search_radius).Where(q => !ReferenceEquals(q, pt)).ToArray();
                if (near.Length < min_number_of_neighbours)
                {
                    return false;
                }
                Plane plane = PlaneFitting.FitPlaneToPoints(near);
                Func<I3DCoordinate, double> distance = q => Math.Abs((q.AsVector3d() - plane.PointOnPlane.AsVector3d()).Dot(plane.Normal));
                double standard_deviation = Math.Sqrt(near.Average(q => distance(q) * distance(q)));
                return distance(pt) <= local_multiplier_tolerance * standard_deviation;
            });
        }

        /// <summary>
        /// The model of the target for correlation: a square of ones, the square's side in pixels of
        /// <paramref name="horizontal_increment"/> by <paramref name="vertical_increment"/>.
        /// </summary>
        public DoubleImage CreateModelKernal(double horizontal_increment, double vertical_increment)
        {
            double length = ((SquareShapeData)TimeAssocation.TrueShapeData).Length;
            int rows = Math.Max(1, (int)Math.Round(length / vertical_increment));
            int columns = Math.Max(1, (int)Math.Round(length / horizontal_increment));
            double[,] kernal = new double[rows, columns];
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    kernal[row, column] = 1;
                }
            }
            return new DoubleImage(kernal, horizontal_increment, vertical_increment);
        }
    }
}
