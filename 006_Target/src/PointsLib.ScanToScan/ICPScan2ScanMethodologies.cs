using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using MathsLib;
using PointsLib.DataStructures;
using PointsLib.Maths;
using PointsLib.Monitoring;
using PointsLib.PointCloudManipulation;

namespace PointsLib.ScanToScan
{
    /// <summary>
    /// Fine alignment by point-to-plane ICP: each data point is paired with the nearest model point and the rigid
    /// step that least moves the points off the model's local planes is taken, until the error stops falling.
    /// When the data is a calibrated set, its transformation matrix is applied first and the matrix handed back is
    /// the step from there (as coarse-then-fine alignment composes them).
    /// </summary>
    public class GeneralisedICPScan2ScanMethodology : IScanToScanAlignmentMethodology<IMonitorable>
    {
        public int MaxIterations { get; set; } = IterativeClosestPoint.DefaultMaxIterations;

        /// <summary>
        /// Pairs farther apart than this are not used.
        /// </summary>
        public double MaxSeparation { get; set; } = IterativeClosestPoint.DefaultMaxSeparation;

        /// <summary>
        /// Whether <see cref="Downsampling"/> is a percentage of the data's points, or a number of points.
        /// </summary>
        public bool IsDownsamplingByPercentage { get; set; }

        /// <summary>
        /// How many of the data's points (spread evenly through them) are paired; all when null.
        /// </summary>
        public double? Downsampling { get; set; }

        /// <summary>
        /// The expected overlap of the scans: only this percentage of the pairs, the closest, is used; all when null.
        /// </summary>
        public double? FinalOverlapPercentage { get; set; }

        public string DescriptionString
        {
            get { return LocalisationLib.Scan2ScanAligment.GENERALISED_ICP_ALIGNMENT; }
        }

        public string SerialiseToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "#{0}#{1}#{2}#{3}#{4}#{5}", GetType().AssemblyQualifiedName,
                MaxIterations, MaxSeparation, IsDownsamplingByPercentage, Downsampling, FinalOverlapPercentage);
        }

        public I3DCalibratedPointSet<IMonitorable> AlignPointsWithReference(I3DPointSet<IMonitorable> model, I3DPointSet<IMonitorable> data)
        {
            int count = data.Count;
            int sampleSize = Downsampling.HasValue ? (int)Math.Round(IsDownsamplingByPercentage ? count * Downsampling.Value / 100 : Downsampling.Value) : count;
            return IterativeClosestPoint.Align(model, data, MaxIterations, MaxSeparation, sampleSize, FinalOverlapPercentage, true);
        }
    }

    /// <summary>
    /// Fine alignment by point-to-point ICP: each data point is paired with the nearest model point and the rigid
    /// transform that best takes the points onto their pairs is taken, until the error stops falling.
    /// As for <see cref="GeneralisedICPScan2ScanMethodology"/>, a calibrated data set is aligned from its matrix.
    /// </summary>
    public class SimpleICPScan2ScanMethodology : IScanToScanAlignmentMethodology<IMonitorable>
    {
        public string DescriptionString
        {
            get { return LocalisationLib.Scan2ScanAligment.SIMPLE_ICP_ALIGNMENT; }
        }

        public string SerialiseToString()
        {
            return "#" + GetType().AssemblyQualifiedName + "#";
        }

        public I3DCalibratedPointSet<IMonitorable> AlignPointsWithReference(I3DPointSet<IMonitorable> model, I3DPointSet<IMonitorable> data)
        {
            return IterativeClosestPoint.Align(model, data, IterativeClosestPoint.DefaultMaxIterations, IterativeClosestPoint.DefaultMaxSeparation, data.Count, null, false);
        }
    }

    /// <summary>
    /// No alignment: the data is handed back with the identity matrix (a calibrated set with its own matrix).
    /// </summary>
    public class NoAlignmentScan2ScanMethodology : IScanToScanAlignmentMethodology<IMonitorable>
    {
        public string DescriptionString
        {
            get { return LocalisationLib.Scan2ScanAligment.NO_ALIGNMENT; }
        }

        public string SerialiseToString()
        {
            return "#" + GetType().AssemblyQualifiedName + "#";
        }

        public I3DCalibratedPointSet<IMonitorable> AlignPointsWithReference(I3DPointSet<IMonitorable> model, I3DPointSet<IMonitorable> data)
        {
            return data as I3DCalibratedPointSet<IMonitorable> ?? CalibratedPointSet.CreateCalibratedPointSet(data);
        }
    }

    internal static class IterativeClosestPoint
    {
        internal const int DefaultMaxIterations = 500;

        internal const double DefaultMaxSeparation = 5.0;

        private const int NeighboursForNormal = 10;

        internal static I3DCalibratedPointSet<T> Align<T>(I3DPointSet<T> model, I3DPointSet<T> data, int maxIterations, double maxSeparation,
            int sampleSize, double? overlapPercentage, bool pointToPlane) where T : I3DCoordinate
        {
            RealMatrix start = data is I3DCalibratedPointSet<T> calibrated ? calibrated.TransformationMatrix : RealMatrix.CreateIdentity(4);
            T[] all = data.ToArray();
            int stride = Math.Max(1, all.Length / Math.Max(1, sampleSize));
            Vector3d[] points = all.Where((pt, i) => i % stride == 0).Select(pt => start.TransformPoint(pt)).ToArray();
            KDTree<T> tree = new KDTree<T>(model);
            Dictionary<object, Vector3d> normals = new Dictionary<object, Vector3d>(ReferenceEqualityComparer.Instance);
            RigidTransform total = RigidTransform.Identity;
            double previousError = double.MaxValue;
            for (int iteration = 0; iteration < maxIterations; iteration++)
            {
                var pairs = points
                    .Select(pt => CoordinateFactory.Create3DCartesian(total.Rotation.Rotate(pt) + total.Translation))
                    .Select(moved => (moved, nearest: tree.FindClosestPoint(moved)))
                    .Select(pair => (pair.moved, pair.nearest, distance: CoordinateExtensionsFSharp.DistanceToPoint(pair.moved, pair.nearest)))
                    .Where(pair => pair.distance <= maxSeparation)
                    .OrderBy(pair => pair.distance)
                    .ToList();
                if (overlapPercentage.HasValue)
                {
                    pairs = pairs.Take((int)Math.Ceiling(pairs.Count * overlapPercentage.Value / 100)).ToList();
                }
                if (pairs.Count < 6)
                {
                    break;
                }
                double error = Math.Sqrt(pairs.Average(pair => pair.distance * pair.distance));
                if (previousError - error <= 1e-6 * previousError)
                {
                    break;
                }
                previousError = error;
                RigidTransform step;
                if (pointToPlane)
                {
                    // Linearised about the identity: ((w x m + t) - (q - m)) . n for the small rotation w.
                    double[][] rows = new double[pairs.Count][];
                    double[] offsets = new double[pairs.Count];
                    for (int i = 0; i < pairs.Count; i++)
                    {
                        Vector3d m = pairs[i].moved.AsVector3d();
                        Vector3d n = normalAt(tree, normals, pairs[i].nearest);
                        Vector3d mn = m.Cross(n);
                        rows[i] = new[] { mn.X, mn.Y, mn.Z, n.X, n.Y, n.Z };
                        offsets[i] = (pairs[i].nearest.AsVector3d() - m).Dot(n);
                    }
                    Vector<double> x = Matrix<double>.Build.DenseOfRowArrays(rows).Solve(Vector<double>.Build.DenseOfArray(offsets));
                    Vector3d w = new Vector3d(x[0], x[1], x[2]);
                    double half = w.Magnitude / 2;
                    Quaternion rotation = half < 1e-15 ? new Quaternion(1, 0, 0, 0) : new Quaternion(Math.Cos(half), Math.Sin(half) * w.X / w.Magnitude, Math.Sin(half) * w.Y / w.Magnitude, Math.Sin(half) * w.Z / w.Magnitude);
                    step = new RigidTransform(rotation, new Vector3d(x[3], x[4], x[5]));
                }
                else
                {
                    step = RigidTransform.Parametrisation.FromCorrespondences.Invoke(pairs.Select(pair => Tuple.Create(pair.moved, (I3DCoordinate)pair.nearest)).ToList());
                }
                total = step.Compose(total);
            }
            I3DCalibratedPointSet<T> aligned = CalibratedPointSet.CreateCalibratedPointSet(data);
            aligned.TransformationMatrix = total.ToMatrix();
            return aligned;
        }

        private static Vector3d normalAt<T>(ISpatialTree<T> tree, Dictionary<object, Vector3d> normals, T point) where T : I3DCoordinate
        {
            if (!normals.TryGetValue(point, out Vector3d normal))
            {
                normal = PlaneFitting.FitPlaneToPoints(tree.FindKNearestNeighboursTo(point, NeighboursForNormal).Cast<I3DCoordinate>()).Normal;
                normals[point] = normal;
            }
            return normal;
        }
    }
}
