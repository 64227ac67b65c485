// The coarse-to-fine pipeline (SpinImageAlignment.align) that the spin-image methodologies call, the methodologies'
// default parameters, and the parsers of their strings (LocalParsing.parseMethodology, Parsing.parseParameters).
using System;
using System.Collections.Generic;
using System.Linq;
using FParsec;
using MathsLib;
using Microsoft.FSharp.Core;
using ParsecLib;
using PointsLib;
using PointsLib.DataStructures;
using PointsLib.Maths;
using static MathsLib.Iteration;

namespace ScanToScan
{
    public static class SpinImageAlignment
    {
        /// <summary>
        /// The parameters that a methodology made without any has: a 1000-point downsample, normals from 10
        /// neighbours, 200 scene spin images of 10 x 10 bins over 60 degrees, Johnson's geometric-consistency
        /// threshold 0.25, Gauss-Newton stopping at a relative change of 1e-6 or a residual of 1e-6 with derivative
        /// steps of 1e-8, and Zhang ICP on 500 sampled points (at least 100) with 10 Gauss-Newton steps per transform
        /// and at most 20 large steps.
        /// </summary>
        internal static readonly SpinImageAlignmentParams DefaultParameters =
            new SpinImageAlignmentParams(1000, 10, 200, 10, Angle.CreateFromDegrees(60), 0.25, 1e-6, 1e-6, 1e-8, 500, 100, 10, 20);

        /// <summary>
        /// Zhang ICP takes the mean residual over this many transforms plus one at each large step.
        /// </summary>
        private const int LengthOfConvergenceCheckSequence = 3;

        /// <summary>
        /// Zhang ICP has converged when a large step lowers the mean residual by less than this fraction.
        /// </summary>
        private const double LargeStepCutoff = 0.01;

        /// <summary>
        /// Aligns a scene onto a model (curried: model, then scene): spin-image correspondences in groups of
        /// geometrically consistent ones, a transform fitted to each group's correspondences (closed form, then
        /// Gauss-Newton), the one that leaves the scene nearest to the model, then Zhang ICP from there.
        /// </summary>
        /// <returns>The transform that takes the scene onto the model, with Zhang ICP's mean residual and large steps
        /// when it converged, or its residual when it ran out of steps.</returns>
        public static FSharpFunc<IEnumerable<I3DCoordinate>, FSharpFunc<IEnumerable<I3DCoordinate>, IterationResult<TT, Tuple<double, int>, double>>> align<TT>(
            ParametrizedPointTransformType<TT> transformtype, SpinImageAlignmentParams parameters)
        {
            return FuncConvert.FromFunc<IEnumerable<I3DCoordinate>, IEnumerable<I3DCoordinate>, IterationResult<TT, Tuple<double, int>, double>>(
                (model, scene) => alignSceneToModel(transformtype, parameters, model.ToArray(), scene.ToArray()));
        }

        private static IterationResult<TT, Tuple<double, int>, double> alignSceneToModel<TT>(
            ParametrizedPointTransformType<TT> transformtype, SpinImageAlignmentParams parameters, I3DCoordinate[] model, I3DCoordinate[] scene)
        {
            ISpatialTree<I3DCoordinate>[] trees = CorrespondenceGroupsForS2S.makeTrees<I3DCoordinate[], I3DCoordinate>(new[] { model, scene });
            ISpatialTree<I3DCoordinate> modelTree = trees[0];
            var groups = CorrespondenceGroupsForS2S.makeCorrespondenceGroupings(transformtype, parameters, modelTree, model, trees[1], scene);

            FSharpFunc<FSharpFunc<VectorNd, double>[], FSharpFunc<VectorNd, FSharpFunc<VectorNd, ConvergenceStatus<double, double, Unit>>>> criterion =
                FuncConvert.FromFunc<FSharpFunc<VectorNd, double>[], VectorNd, VectorNd, ConvergenceStatus<double, double, Unit>>((funcs, point, next) =>
                    GaussNewton.relativeChangeOrAbsoluteStop<Unit>(parameters.RelativeResidualsThreshold, parameters.AbsResidualsThreshold, funcs, point, next));
            I3DCoordinate[] sceneSample = spreadSample(scene, parameters.SceneRandomSampleSize);
            // Many seeds give the same group: each distinct group of three or more is fitted once.
            var candidates = groups
                .Select(group => new HashSet<Tuple<SemiOrientedPoint, SemiOrientedPoint>>(group))
                .Distinct(HashSet<Tuple<SemiOrientedPoint, SemiOrientedPoint>>.CreateSetComparer())
                .Where(group => group.Count >= 3)
                .AsParallel()
                .Select(group => TransformGeneration.transformFromCorrespondences<TT, double, double>(transformtype, criterion, parameters.DerivativeEps,
                    parameters.MaxSmallIterations, group.Select(pair => Tuple.Create(pair.Item1.coordinate, pair.Item2.coordinate)).ToArray()))
                .Where(result => !result.IsNotDone)
                .Select(result => transformOf(result))
                .Select(transform => (transform, residual: meanDistance(modelTree, sceneSample.Select(pt => FSharpFunc<TT, I3DCoordinate>.InvokeFast(transformtype.Apply, transform, pt)))))
                .ToList();
            if (candidates.Count == 0)
            {
                return IterationResult<TT, Tuple<double, int>, double>.NotDone;
            }
            TT coarse = candidates.OrderBy(candidate => candidate.residual).First().transform;

            FSharpFunc<I3DCoordinate, I3DCoordinate> moveByCoarse = transformtype.Apply.Invoke(coarse);
            ZhangICParameters zhangParameters = new ZhangICParameters(
                SpatialTree.meshSpacing(modelTree, spreadSample(model, 100)), Math.Min(parameters.InitialPointsInSample, scene.Length),
                parameters.MinimumPointsInSample, parameters.MaxBigIterations, parameters.MaxSmallIterations, parameters.DerivativeEps);
            IterationResult<TT, Tuple<double, int>, double> fine = ZhangICP.align<TT, I3DCoordinate>(transformtype, zhangParameters,
                LengthOfConvergenceCheckSequence, LargeStepCutoff, modelTree, scene.Select(pt => moveByCoarse.Invoke(pt)).ToArray());
            if (fine is IterationResult<TT, Tuple<double, int>, double>.Converged converged)
            {
                return IterationResult<TT, Tuple<double, int>, double>.NewConverged(FSharpFunc<TT, TT>.InvokeFast(transformtype.Compose, converged.Item1, coarse), converged.Item2);
            }
            if (fine is IterationResult<TT, Tuple<double, int>, double>.TimedOut timedOut)
            {
                return IterationResult<TT, Tuple<double, int>, double>.NewTimedOut(FSharpFunc<TT, TT>.InvokeFast(transformtype.Compose, timedOut.Item1, coarse), timedOut.Item2);
            }
            return fine;
        }

        private static TT transformOf<TT, TConverged, TTimedOut>(IterationResult<TT, TConverged, TTimedOut> result)
        {
            return result is IterationResult<TT, TConverged, TTimedOut>.Converged converged ? converged.Item1 : ((IterationResult<TT, TConverged, TTimedOut>.TimedOut)result).Item1;
        }

        /// <summary>
        /// At most <paramref name="count"/> of the points, spread evenly through them.
        /// </summary>
        private static I3DCoordinate[] spreadSample(I3DCoordinate[] points, int count)
        {
            int stride = Math.Max(1, points.Length / Math.Max(1, count));
            return points.Where((pt, i) => i % stride == 0).Take(count).ToArray();
        }

        private static double meanDistance(ISpatialTree<I3DCoordinate> tree, IEnumerable<I3DCoordinate> points)
        {
            return points.Average(pt => CoordinateExtensionsFSharp.DistanceToPoint(pt, tree.FindClosestPoint(pt)));
        }
    }

    internal static partial class LocalParsing
    {
        /// <summary>
        /// Reads a methodology's string "#type name" then its own part, which <paramref name="parser"/> reads, and makes
        /// the methodology from what the parser gives.
        /// </summary>
        /// <exception cref="Parsers.FailedToParse">The string is not of that form.</exception>
        internal static TR parseMethodology<TP, TR>(FSharpFunc<CharStream<Unit>, Reply<TP>> parser, string str, FSharpFunc<TP, TR> factory)
        {
            FSharpFunc<CharStream<Unit>, Reply<TP>> methodology = Primitives.op_GreaterGreaterDot(CharParsers.skipString<Unit>("#"), Primitives.op_GreaterGreaterDot(charSnippet, parser));
            return factory.Invoke(Parsers.parseResult(CharParsers.run(methodology, str)));
        }
    }

    public static class Parsing
    {
        /// <summary>
        /// Reads a parameter record's string with <paramref name="parser"/> and makes the record from what it gives.
        /// </summary>
        /// <exception cref="Parsers.FailedToParse">The string is not of that form.</exception>
        public static TR parseParameters<TP, TR>(FSharpFunc<CharStream<Unit>, Reply<TP>> parser, string str, FSharpFunc<TP, TR> converter)
        {
            return converter.Invoke(Parsers.parseResult(CharParsers.run(parser, str)));
        }
    }
}
