using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MathsLib;
using PointsLib.Maths;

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

        private ControlPointMatching(IReadOnlyList<PointMatchWithFitness> matches, RigidTransform coarse, RigidTransform transformation)
        {
            Matches = matches;
            CoarseAlignmentMatrix = coarse.ToMatrix();
            TransformationMatrix = transformation.ToMatrix();
            FineAlignmentMatrix = transformation.Compose(coarse.Inverse()).ToMatrix();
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
            double[,] controlDistance = distances(control);
            double[,] detectedDistance = distances(detected);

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
                                        || Lines.distance(new Line(control[a], CoordinateExtensionsFSharp.DisplacementToPoint(control[a], control[b])), control[e]) < MatchTolerance)
                                    {
                                        continue;
                                    }
                                    var transform = fit(new[] { detected[i], detected[j], detected[k] }, new[] { control[a], control[b], control[e] });
                                    var candidate = Candidate.Of(transform, control, detected);
                                    if (best == null || candidate.IsBetterThan(best))
                                    {
                                        best = candidate;
                                        best.Coarse = transform;
                                    }
                                    if (best.Pairs.Count == Math.Min(n, m))
                                    {
                                        return best.Refine(control, detected);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return best == null || token.IsCancellationRequested ? null : best.Refine(control, detected);
        }

        private static double[,] distances(IReadOnlyList<I3DCoordinate> points)
        {
            var result = new double[points.Count, points.Count];
            for (int i = 0; i < points.Count; i++)
            {
                for (int j = 0; j < points.Count; j++)
                {
                    result[i, j] = CoordinateExtensionsFSharp.DistanceToPoint(points[i], points[j]);
                }
            }
            return result;
        }

        /// <summary>
        /// The rigid transform that takes the points onto their pairs with the least sum of squared distances.
        /// </summary>
        private static RigidTransform fit(IEnumerable<I3DCoordinate> source, IEnumerable<I3DCoordinate> target)
        {
            return RigidTransform.Parametrisation.FromCorrespondences.Invoke(source.Zip(target, Tuple.Create).ToList());
        }

        /// <summary>
        /// The targets that a transform puts within the tolerance of a control point, each control point taken once, nearest first.
        /// </summary>
        private sealed class Candidate
        {
            internal List<Tuple<int, int, double>> Pairs;
            internal double SquaredError;
            internal RigidTransform Coarse;

            internal static Candidate Of(RigidTransform transform, IReadOnlyList<I3DCoordinate> control, IReadOnlyList<I3DCoordinate> detected)
            {
                var near = new List<Tuple<int, int, double>>();
                for (int i = 0; i < detected.Count; i++)
                {
                    I3DCoordinate moved = transform.Apply(detected[i]);
                    for (int a = 0; a < control.Count; a++)
                    {
                        double distance = CoordinateExtensionsFSharp.DistanceToPoint(moved, control[a]);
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

            internal ControlPointMatching Refine(IReadOnlyList<I3DCoordinate> control, IReadOnlyList<I3DCoordinate> detected)
            {
                var fitted = Of(fit(Pairs.Select(p => detected[p.Item1]), Pairs.Select(p => control[p.Item2])), control, detected);
                var final = fitted.Pairs.Count >= Pairs.Count ? fitted : this;
                var transform = fit(final.Pairs.Select(p => detected[p.Item1]), final.Pairs.Select(p => control[p.Item2]));
                var matches = final.Pairs
                    .Select(p => new PointMatchWithFitness(control[p.Item2], detected[p.Item1], CoordinateExtensionsFSharp.DistanceToPoint(transform.Apply(detected[p.Item1]), control[p.Item2])))
                    .ToList();
                return new ControlPointMatching(matches, Coarse, transform);
            }
        }
    }
}
