using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MathNet.Numerics.LinearAlgebra;
using MathsLib;

namespace PointsLib.Images.ImageProcessing
{
    /// <summary>
    /// A control point (the reference) and the target detected in the scan that matches it (the comparison point,
    /// in the scan's frame), with the distance between them once the scan is fitted onto the control points.
    /// </summary>
    public class PointMatchWithFitness : IMatchedPoint
    {
        public PointMatchWithFitness(I3DCoordinate referencePoint, I3DCoordinate comparisonPoint, double fitness)
        {
            ReferencePoint = referencePoint;
            ComparisonPoint = comparisonPoint;
            Fitness = fitness;
        }

        public I3DCoordinate ReferencePoint { get; }

        public I3DCoordinate ComparisonPoint { get; }

        /// <summary>
        /// The distance, in metres, between the control point and the fitted target.
        /// </summary>
        public double Fitness { get; }
    }

    /// <summary>
    /// The control points matched to the targets detected in a scan, and the rigid transform that fits the scan onto them.
    /// The correspondence is the one under which the most targets land on a control point: each pair of targets and
    /// pair of control points the same distance apart, with a third point that agrees with both, proposes a transform;
    /// the transform that puts most targets within the tolerance of a control point wins (the smaller residual among equals),
    /// and is then fitted to all the targets it matched.
    /// </summary>
    public class ControlPointMatching
    {
        /// <summary>
        /// How far, in metres, distances between targets may differ from those between control points, and a fitted target from its control point.
        /// </summary>
        internal const double MatchTolerance = 0.1;

        private ControlPointMatching(IReadOnlyList<PointMatchWithFitness> matches, RealMatrix coarse, RealMatrix transformation)
        {
            Matches = matches;
            CoarseAlignmentMatrix = coarse;
            TransformationMatrix = transformation;
            FineAlignmentMatrix = transformation * TargetRegistration.Invert(coarse);
        }

        /// <summary>
        /// The matches, in the order of the detected targets.
        /// </summary>
        public IReadOnlyList<PointMatchWithFitness> Matches { get; }

        /// <summary>
        /// The transform of the three matches that found the correspondence.
        /// </summary>
        internal RealMatrix CoarseAlignmentMatrix { get; }

        /// <summary>
        /// What the fit to all the matches changes after the coarse transform: TransformationMatrix = Fine · Coarse.
        /// </summary>
        internal RealMatrix FineAlignmentMatrix { get; }

        /// <summary>
        /// The rigid transform (4x4) that maps the scan onto the control points.
        /// </summary>
        internal RealMatrix TransformationMatrix { get; }

        /// <summary>
        /// The best matching; null if no three targets match three control points (or when cancelled).
        /// </summary>
        internal static ControlPointMatching Match(IReadOnlyList<I3DCoordinate> control, IReadOnlyList<I3DCoordinate> detected, CancellationToken token)
        {
            int n = control.Count, m = detected.Count;
            double[][] c = control.Select(vector).ToArray();
            double[][] d = detected.Select(vector).ToArray();
            double[,] controlDistance = distances(c);
            double[,] detectedDistance = distances(d);

            Candidate best = null;
            for (int i = 0; i < m && !token.IsCancellationRequested; i++)
            {
                for (int j = i + 1; j < m; j++)
                {
                    for (int a = 0; a < n; a++)
                    {
                        for (int b = 0; b < n; b++)
                        {
                            if (a == b || Math.Abs(detectedDistance[i, j] - controlDistance[a, b]) > MatchTolerance)
                            {
                                continue;
                            }
                            for (int k = j + 1; k < m; k++)
                            {
                                for (int e = 0; e < n; e++)
                                {
                                    if (e == a || e == b
                                        || Math.Abs(detectedDistance[i, k] - controlDistance[a, e]) > MatchTolerance
                                        || Math.Abs(detectedDistance[j, k] - controlDistance[b, e]) > MatchTolerance
                                        || TargetRegistration.DistanceFromLine(c[e], c[a], c[b]) < MatchTolerance)
                                    {
                                        continue;
                                    }
                                    var transform = TargetRegistration.Fit(new[] { d[i], d[j], d[k] }, new[] { c[a], c[b], c[e] });
                                    var candidate = Candidate.Of(transform, c, d);
                                    if (best == null || candidate.IsBetterThan(best))
                                    {
                                        best = candidate;
                                        best.Coarse = transform;
                                    }
                                    if (best.Pairs.Count == Math.Min(n, m))
                                    {
                                        return best.Refine(control, detected, c, d);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return best == null || token.IsCancellationRequested ? null : best.Refine(control, detected, c, d);
        }

        private static double[] vector(I3DCoordinate point)
        {
            return new[] { point.X, point.Y, point.Z };
        }

        private static double[,] distances(double[][] points)
        {
            var result = new double[points.Length, points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                for (int j = 0; j < points.Length; j++)
                {
                    result[i, j] = TargetRegistration.Distance(points[i], points[j]);
                }
            }
            return result;
        }

        /// <summary>
        /// The targets that a transform puts within the tolerance of a control point, each control point taken once, nearest first.
        /// </summary>
        private sealed class Candidate
        {
            internal List<Tuple<int, int, double>> Pairs;
            internal double SquaredError;
            internal double[,] Coarse;

            internal static Candidate Of(double[,] transform, double[][] control, double[][] detected)
            {
                var near = new List<Tuple<int, int, double>>();
                for (int i = 0; i < detected.Length; i++)
                {
                    double[] moved = TargetRegistration.Apply(transform, detected[i]);
                    for (int a = 0; a < control.Length; a++)
                    {
                        double distance = TargetRegistration.Distance(moved, control[a]);
                        if (distance <= MatchTolerance)
                        {
                            near.Add(Tuple.Create(i, a, distance));
                        }
                    }
                }
                var pairs = new List<Tuple<int, int, double>>();
                foreach (var pair in near.OrderBy(p => p.Item3))
                {
                    if (!pairs.Any(p => p.Item1 == pair.Item1 || p.Item2 == pair.Item2))
                    {
                        pairs.Add(pair);
                    }
                }
                return new Candidate { Pairs = pairs.OrderBy(p => p.Item1).ToList(), SquaredError = pairs.Sum(p => p.Item3 * p.Item3) };
            }

            internal bool IsBetterThan(Candidate other)
            {
                return Pairs.Count > other.Pairs.Count || Pairs.Count == other.Pairs.Count && SquaredError < other.SquaredError;
            }

            internal ControlPointMatching Refine(IReadOnlyList<I3DCoordinate> control, IReadOnlyList<I3DCoordinate> detected, double[][] c, double[][] d)
            {
                var fitted = Of(TargetRegistration.Fit(Pairs.Select(p => d[p.Item1]).ToArray(), Pairs.Select(p => c[p.Item2]).ToArray()), c, d);
                var final = fitted.Pairs.Count >= Pairs.Count ? fitted : this;
                var transform = TargetRegistration.Fit(final.Pairs.Select(p => d[p.Item1]).ToArray(), final.Pairs.Select(p => c[p.Item2]).ToArray());
                var matches = final.Pairs
                    .Select(p => new PointMatchWithFitness(control[p.Item2], detected[p.Item1], TargetRegistration.Distance(TargetRegistration.Apply(transform, d[p.Item1]), c[p.Item2])))
                    .ToList();
                return new ControlPointMatching(matches, TargetRegistration.ToRealMatrix(Coarse), TargetRegistration.ToRealMatrix(transform));
            }
        }
    }

    /// <summary>
    /// Rigid transforms (rotation and translation, 4x4) of the georeferencing: the least-squares fit of one point set onto
    /// another (Kabsch, by the SVD of their cross-covariance), applying and inverting them.
    /// </summary>
    internal static class TargetRegistration
    {
        /// <summary>
        /// The rigid transform T minimising the sum of |T·source[i] - target[i]|².
        /// </summary>
        internal static double[,] Fit(double[][] source, double[][] target)
        {
            var sourceMean = mean(source);
            var targetMean = mean(target);
            var covariance = Matrix<double>.Build.Dense(3, 3);
            for (int i = 0; i < source.Length; i++)
            {
                for (int r = 0; r < 3; r++)
                {
                    for (int col = 0; col < 3; col++)
                    {
                        covariance[r, col] += (source[i][r] - sourceMean[r]) * (target[i][col] - targetMean[col]);
                    }
                }
            }
            var svd = covariance.Svd(true);
            var v = svd.VT.Transpose();
            var u = svd.U;
            var reflection = Matrix<double>.Build.DenseIdentity(3);
            reflection[2, 2] = Math.Sign((v * u.Transpose()).Determinant()) < 0 ? -1 : 1;
            var rotation = v * reflection * u.Transpose();

            var transform = new double[4, 4];
            for (int r = 0; r < 3; r++)
            {
                double moved = 0;
                for (int col = 0; col < 3; col++)
                {
                    transform[r, col] = rotation[r, col];
                    moved += rotation[r, col] * sourceMean[col];
                }
                transform[r, 3] = targetMean[r] - moved;
            }
            transform[3, 3] = 1;
            return transform;
        }

        internal static double[] Apply(double[,] transform, double[] point)
        {
            var result = new double[3];
            for (int r = 0; r < 3; r++)
            {
                result[r] = transform[r, 0] * point[0] + transform[r, 1] * point[1] + transform[r, 2] * point[2] + transform[r, 3];
            }
            return result;
        }

        /// <summary>
        /// The inverse of a rigid transform: the transposed rotation, and the translation turned back.
        /// </summary>
        internal static RealMatrix Invert(RealMatrix transform)
        {
            var rows = new double[4][];
            for (int r = 0; r < 3; r++)
            {
                rows[r] = new double[4];
                for (int col = 0; col < 3; col++)
                {
                    rows[r][col] = transform[col, r];
                    rows[r][3] -= transform[col, r] * transform[col, 3];
                }
            }
            rows[3] = new double[] { 0, 0, 0, 1 };
            return RealMatrix.FromRowVectors(rows);
        }

        internal static RealMatrix ToRealMatrix(double[,] transform)
        {
            return RealMatrix.FromRowVectors(Enumerable.Range(0, 4).Select(r => Enumerable.Range(0, 4).Select(col => transform[r, col]).ToArray()).ToArray());
        }

        internal static double Distance(double[] a, double[] b)
        {
            return Math.Sqrt((a[0] - b[0]) * (a[0] - b[0]) + (a[1] - b[1]) * (a[1] - b[1]) + (a[2] - b[2]) * (a[2] - b[2]));
        }

        /// <summary>
        /// How far the point is from the line through two others.
        /// </summary>
        internal static double DistanceFromLine(double[] point, double[] a, double[] b)
        {
            double[] u = { b[0] - a[0], b[1] - a[1], b[2] - a[2] };
            double[] w = { point[0] - a[0], point[1] - a[1], point[2] - a[2] };
            double[] cross = { u[1] * w[2] - u[2] * w[1], u[2] * w[0] - u[0] * w[2], u[0] * w[1] - u[1] * w[0] };
            return Distance(cross, new double[3]) / Distance(u, new double[3]);
        }

        private static double[] mean(double[][] points)
        {
            return Enumerable.Range(0, 3).Select(axis => points.Average(p => p[axis])).ToArray();
        }
    }
}
