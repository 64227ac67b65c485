/*
 * Aligns a scene point cloud to a model held in a spatial tree by iterative closest-point matching
 * on random samples of scene points. align checks the parameters, draws a first random sample and
 * hands RunBigIterations a NotStarted status that holds it. Each big iteration runs a
 * TransformIterationStep, which calls RunSmallIterations to fit and compose
 * lengthOfConvergenceCheckSequence + 1 partial transforms with runOneTransform. A
 * ConvergenceStepper then composes that result onto the accumulated transform, moves or redraws
 * the sample, and compares the averaged residual with the previous one. The loop ends on
 * convergence or when the big-iteration budget runs out; one Random instance and the transformtype
 * operations (Id, Compose, Apply) are passed through every step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MathsLib;
using PointsLib;
using PointsLib.DataStructures;
using PointsLib.Maths;
using NeighbourhoodAdapters;

namespace ScanToScan
{
    public static partial class ZhangICP
    {
        /// <summary>
        /// Forwards to ZhangICParameterComparer.Maybe on each read.
        /// </summary>
        internal static PointsLib.Expressions.MaybeBuilder maybe
        {
            get
            {
                return ZhangICParameterComparer.Maybe;
            }
        }

        /// <summary>
        /// Computes a distance cutoff from parameterD and the whole correspondence set with
        /// maxTolerableDistance, then keeps only pairs whose point-to-point distance is strictly
        /// below it. The partition runs in parallel, and Item1 holds the pairs that
        /// BelowCutoffPredicate accepted, so a pair lying exactly at the cutoff is dropped.
        /// </summary>
        internal static Correspondence[] removeBadCorrespondences(double parameterD, Correspondence[] correspondences)
        {
            double maxTolerableDistance = ScanToScan.ZhangICP.maxTolerableDistance(parameterD, correspondences);
            return ArrayModule.Parallel.Partition<Correspondence>(new BelowCutoffPredicate(maxTolerableDistance), correspondences).Item1;
        }

        /// <summary>
        /// Forwards to ZhangICParameterComparer.ConvergenceCriterion. That is a curried function
        /// taking the residual functions, the current parameter vector and the next parameter
        /// vector, and giving a ConvergenceStatus.
        /// </summary>
        internal static FSharpFunc<FSharpFunc<VectorNd, double>[], FSharpFunc<VectorNd, FSharpFunc<VectorNd, Iteration.ConvergenceStatus<double, double, Unit>>>> smallStepConvergenceCriterion
        {
            get
            {
                return ZhangICParameterComparer.ConvergenceCriterion;
            }
        }

        /// <summary>
        /// Squared distance between the transformed first point and the untouched second point. For
        /// the pair ((1,0,0),(3,0,0)) under the identity transform the result is 4.
        /// </summary>
        internal static double SquaredCorrespondenceError(RigidTransform transform, Correspondence cor)
            => PointsLib.CoordinateExtensionsFSharp.SqDistanceToPoint(transform.Apply(cor.first), cor.second);

        /// <summary>
        /// Turns scene into an array on every call, so the enumerable is read again whenever a
        /// fresh sample is needed. Asking for at least as many points as exist returns all of them
        /// unsampled. Otherwise exactly initialPointsInSample distinct points are picked by
        /// SelectRandomSubset, starting from an empty accumulator.
        /// </summary>
        internal static PointsLib.I3DCoordinate[] DrawInitialSample(IEnumerable<I3DCoordinate> scene,
            int initialPointsInSample, Random ran, Unit unitVar0)
        {
            PointsLib.I3DCoordinate[] array = SeqModule.ToArray<I3DCoordinate>(scene);
            if (initialPointsInSample >= array.Length)
            {
                return array;
            }
            return ScanToScan.ZhangICP.SelectRandomSubset<I3DCoordinate>(ran, array, new PointsLib.I3DCoordinate[0], initialPointsInSample);
        }

        /// <summary>
        /// Matches points with the given correspondence function and filters the matches through
        /// removeBadCorrespondences with parameterD. Each surviving pair is copied, in order, into
        /// a (first, second) tuple. The result can be shorter than points, because unmatched points
        /// and pairs at or beyond the cutoff are both gone.
        /// </summary>
        internal static Tuple<I3DCoordinate, I3DCoordinate>[] ToTuplePairs(double parameterD, FSharpFunc<I3DCoordinate[], Correspondence[]> correspondences,
            I3DCoordinate[] points)
        {
            Correspondence[] scene = removeBadCorrespondences(parameterD, correspondences.Invoke(points));
            if (scene == null)
            {
                throw new ArgumentNullException("array");
            }
            Tuple<I3DCoordinate, I3DCoordinate>[] array = new Tuple<I3DCoordinate, I3DCoordinate>[scene.Length];
            for (int i = 0; i < array.Length; i++)
            {
                Correspondence correspondence = scene[i];
                array[i] = new Tuple<I3DCoordinate, I3DCoordinate>(correspondence.first, correspondence.second);
            }
            return array;
        }

        /// <summary>
        /// Produces the point set for the next small iteration. While the current set still has
        /// minimumPointsInSample points or more, only the latest partial transform is mapped over
        /// it, in parallel, because those points already carry the earlier steps. Below that size
        /// the set is replaced by a fresh draw from the untransformed scene. The
        /// accummulatedtransform argument is then applied to each new point.
        /// </summary>
        internal static PointsLib.I3DCoordinate[] ApplyTransformToSample<a>(ParametrizedPointTransformType<a> transformtype, IEnumerable<I3DCoordinate> scene,
            int initialPointsInSample, int minimumPointsInSample, Random ran, a latestPartialTransform, a accummulatedtransform,
            PointsLib.I3DCoordinate[] points)
        {
            int num = points.Length;
            if (num >= minimumPointsInSample)
            {
                return ArrayModule.Parallel.Map<I3DCoordinate, I3DCoordinate>(transformtype.Apply.Invoke(latestPartialTransform), points);
            }
            // Example: with minimumPointsInSample 50 and only 40 points left, a new sample of
            // initialPointsInSample scene points is drawn here.
            PointsLib.I3DCoordinate[] array = ScanToScan.ZhangICP.DrawInitialSample(scene, initialPointsInSample, ran, null);
            FSharpFunc<I3DCoordinate, I3DCoordinate> fSharpFunc = transformtype.Apply.Invoke(accummulatedtransform);
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            PointsLib.I3DCoordinate[] array2 = new PointsLib.I3DCoordinate[array.Length];
            for (int i = 0; i < array2.Length; i++)
            {
                array2[i] = fSharpFunc.Invoke(array[i]);
            }
            return array2;
        }

        /// <summary>
        /// Wraps the settings in a TransformIterationStep that RunBigIterations can apply to a
        /// convergence status. The step starts its own accumulation from transformtype.Id on each
        /// call.
        /// </summary>
        internal static FSharpFunc<Iteration.ConvergenceStatus<Tuple<c, Tuple<PointsLib.I3DCoordinate[], d>>, Tuple<e, Tuple<PointsLib.I3DCoordinate[], f>>, PointsLib.I3DCoordinate[]>, Iteration.IterationResult<a, Tuple<double, int>, double>> 
            CreateTransformIterationStep<a, b, c, d, e, f>(
            ParametrizedPointTransformType<a> transformtype, int lengthOfConvergenceCheckSequence, IEnumerable<I3DCoordinate> scene,
            double parameterD, int initialPointsInSample, int minimumPointsInSample, int maxSmallIterations, double epsForDerivative,
            Random ran, FSharpFunc<PointsLib.I3DCoordinate[], Correspondence[]> correspondences, b incomingaccumulator)
        {
            return new ZhangICP.TransformIterationStep<a, c, d, e, f>(transformtype, lengthOfConvergenceCheckSequence, scene,
                parameterD, initialPointsInSample, minimumPointsInSample,
                maxSmallIterations, epsForDerivative, ran, correspondences);
        }

        /// <summary>
        /// Wraps the settings, together with the status from before the current big iteration, in a
        /// ConvergenceStepper. Invoking it with the small-iteration result yields the status for
        /// the next big iteration.
        /// </summary>
        internal static FSharpFunc<
            Iteration.IterationResult<a, Tuple<double, c>, double>,
            Iteration.ConvergenceStatus<Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, Tuple<a,
            Tuple<PointsLib.I3DCoordinate[], double>>, d>> 
            CreateConvergenceStepper<a, b, c, d>(
            ParametrizedPointTransformType<a> transformtype, double largeStepCutoff, IEnumerable<I3DCoordinate> scene,
            int initialPointsInSample, int minimumPointsInSample, Random ran,
            Iteration.ConvergenceStatus<b, Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, PointsLib.I3DCoordinate[]> convergenceStatus)
        {
            return new ZhangICP.ConvergenceStepper<a, b, c, d>(transformtype, largeStepCutoff, scene, initialPointsInSample,
                minimumPointsInSample, ran, convergenceStatus);
        }

        /// <summary>
        /// Drives the big iterations, with n as the remaining budget starting at maxBigIterations.
        /// Each pass checks the status, runs one TransformIterationStep on it, feeds that result
        /// and the old status to a ConvergenceStepper to get the new status, and decrements n. A
        /// converged result reports the residual from the status and the number of passes used. For
        /// example, with maxBigIterations 5, convergence reported after the first pass leaves n at
        /// 4 and reports 1.
        /// </summary>
        internal static Iteration.IterationResult<a, Tuple<double, int>, double> RunBigIterations<a>(
            ParametrizedPointTransformType<a> transformtype, int lengthOfConvergenceCheckSequence, double largeStepCutoff,
            IEnumerable<I3DCoordinate> scene, double parameterD, int initialPointsInSample, int minimumPointsInSample,
            int maxBigIterations, int maxSmallIterations, double epsForDerivative, Random ran, FSharpFunc<PointsLib.I3DCoordinate[], Correspondence[]> correspondences,
            Iteration.ConvergenceStatus<
            Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, PointsLib.I3DCoordinate[]> convergenceStatus, int n)
        {
            while (true)
            {
                Iteration.ConvergenceStatus<Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, PointsLib.I3DCoordinate[]>.HasConverged hasConverged =
                    convergenceStatus as Iteration.ConvergenceStatus<Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, PointsLib.I3DCoordinate[]>.HasConverged;
                // A HasConverged status ends the run. Item2.Item2 is the residual stored by
                // ConvergenceStepper, and maxBigIterations - n counts the completed passes.
                if (hasConverged != null)
                {
                    return Iteration.IterationResult<a, Tuple<double, int>, double>.NewConverged(hasConverged.Item.Item1,
                        new Tuple<double, int>(hasConverged.Item.Item2.Item2, maxBigIterations - n));
                }
                Iteration.ConvergenceStatus<Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, PointsLib.I3DCoordinate[]>.NotYetConverged notYetConverged =
                    convergenceStatus as Iteration.ConvergenceStatus<Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, PointsLib.I3DCoordinate[]>.NotYetConverged;
                a incomingTransform;
                if (notYetConverged != null)
                {
                    // The budget is spent without convergence, so the last accumulated transform
                    // and residual are returned as TimedOut. A NotStarted status appears only on
                    // the first pass, where n is still maxBigIterations and at least 1, so it
                    // never reaches this check.
                    if (n == 0)
                    {
                        return Iteration.IterationResult<a, Tuple<double, int>, double>.NewTimedOut(notYetConverged.Item.Item1, notYetConverged.Item.Item2.Item2);
                    }
                    incomingTransform = notYetConverged.Item.Item1;
                }
                else
                {
                    // Reached only for the NotStarted status of the first pass.
                    incomingTransform = transformtype.Id;
                }
                Iteration.IterationResult<a, Tuple<double, int>, double> iterationResult =
                    ZhangICP.CreateTransformIterationStep<a, a, a, double, a, double>(
                    transformtype, lengthOfConvergenceCheckSequence, scene, parameterD,
                    initialPointsInSample, minimumPointsInSample, maxSmallIterations, epsForDerivative, ran, correspondences, incomingTransform)
                        .Invoke(convergenceStatus);
                // The stepper is given the status from before this pass, because it needs that
                // pass's starting transform, points and residual to compose onto and compare
                // against.
                convergenceStatus = ZhangICP.CreateConvergenceStepper<a,
                    Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, int, PointsLib.I3DCoordinate[]>(transformtype, largeStepCutoff,
                    scene, initialPointsInSample, minimumPointsInSample, ran, convergenceStatus).Invoke(iterationResult);
                n--;
            }
        }

        /// <summary>
        /// Picks exactly stillToChoose distinct elements of possible and appends them to
        /// keepAccumulator. Each round keeps every element independently with probability
        /// stillToChoose / possible.Length (see RandomSubsetPredicate). An exact hit ends the loop;
        /// too many narrows possible to the kept ones; too few keeps them all and seeks the rest
        /// among the rejected ones. Example: choosing 3 of 10, a round keeping 5 retries on those 5
        /// at 3/5 each, while a round keeping 2 stores them and seeks 1 more among the other 8.
        /// </summary>
        internal static T[] SelectRandomSubset<T>(Random ran, T[] possible, T[] keepAccumulator,
            int stillToChoose)
        {
            while (true)
            {
                // Partition keeps the original order. Item1 holds the elements the predicate
                // accepted and Item2 the rejected ones, so no element can be chosen twice.
                Tuple<T[], T[]> tuple = ArrayModule.Partition<T>(new RandomSubsetPredicate<T>(ran, possible, stillToChoose), possible);
                T[] item = tuple.Item2;
                T[] item2 = tuple.Item1;
                // A stillToChoose of 0 returns keepAccumulator at once, since the predicate then
                // accepts nothing.
                if (item2.Length == stillToChoose)
                {
                    return ArrayModule.Concat<T>(
                        new T[][]
                        {
                            keepAccumulator,
                            item2
                        });
                }
                if (item2.Length > stillToChoose)
                {
                    possible = item2;
                }
                else
                {
                    keepAccumulator = ArrayModule.Concat<T>(
                        new T[][]
                        {
                            keepAccumulator,
                            item2
                        });
                    stillToChoose = stillToChoose - item2.Length;
                    possible = item;
                }
            }
        }

        /// <summary>
        /// Runs runOneTransform once for each value of n down to 0, which is
        /// lengthOfConvergenceCheckSequence + 1 fits when started as TransformIterationStep does.
        /// After each fit but the last, the partial transform is composed onto
        /// transformaccumulator, its residual is added to residualaccumulator, and the points are
        /// moved by ApplyTransformToSample. The last fit returns the composed transform with the
        /// mean residual over all fits, keeping that fit's Converged or TimedOut case. Example:
        /// length 2 with residuals 0.3, 0.2 and 0.1 gives (0.1 + 0.5) / 3 = 0.2.
        /// </summary>
        internal static Iteration.IterationResult<a, Tuple<double, int>, double> RunSmallIterations<a>(
            ParametrizedPointTransformType<a> transformtype, int lengthOfConvergenceCheckSequence,
            IEnumerable<I3DCoordinate> scene,
            double parameterD, int initialPointsInSample, int minimumPointsInSample, int maxSmallIterations, double epsForDerivative,
            Random ran, FSharpFunc<PointsLib.I3DCoordinate[], Correspondence[]> correspondences,
            PointsLib.I3DCoordinate[] points,
            a transformaccumulator, double residualaccumulator, int n)
        {
            while (true)
            {
                Iteration.IterationResult<a, Tuple<double, int>, double> iterationResult = ZhangICP.runOneTransform<a>(transformtype, parameterD, maxSmallIterations,
                    epsForDerivative, correspondences, points);
                Iteration.IterationResult<a, Tuple<double, int>, double>.Converged converged =
                    iterationResult as Iteration.IterationResult<a, Tuple<double, int>, double>.Converged;
                Iteration.IterationResult<a, Tuple<double, int>, double>.TimedOut timedOut =
                    iterationResult as Iteration.IterationResult<a, Tuple<double, int>, double>.TimedOut;
                a item3;
                double item4;
                if (converged != null)
                {
                    if (n == 0)
                    {
                        a item = converged.Item1;
                        double item2 = converged.Item2.Item1;
                        // The reported iteration count is the last fit's own count plus one; the
                        // counts of earlier fits are not added in.
                        return Iteration.IterationResult<a, Tuple<double, int>, double>.NewConverged(
                            FSharpFunc<a, a>.InvokeFast<a>(transformtype.Compose, item, transformaccumulator),
                            new Tuple<double, int>((item2 + residualaccumulator) / (double)(lengthOfConvergenceCheckSequence + 1),
                            converged.Item2.Item2 + 1));
                    }
                    item3 = converged.Item1;
                    item4 = converged.Item2.Item1;
                }
                else if (timedOut != null)
                {
                    if (n == 0)
                    {
                        a item5 = timedOut.Item1;
                        double item6 = timedOut.Item2;
                        return Iteration.IterationResult<a, Tuple<double, int>, double>.NewTimedOut(FSharpFunc<a, a>.InvokeFast<a>(transformtype.Compose, item5, transformaccumulator),
                            (item6 + residualaccumulator) / (double)(lengthOfConvergenceCheckSequence + 1));
                    }
                    item3 = timedOut.Item1;
                    item4 = timedOut.Item2;
                }
                else
                {
                    // Only Converged and TimedOut are expected from runOneTransform.
                    throw new InvalidOperationException("This should never happen. There is something wrong with the logic of the code");
                }
                // ApplyTransformToSample receives the accumulator from before this fit and uses it
                // only when it has to draw a fresh sample.
                PointsLib.I3DCoordinate[] nextPoints = ZhangICP.ApplyTransformToSample<a>(transformtype, scene, initialPointsInSample, minimumPointsInSample, ran, item3,
                    transformaccumulator, points);
                // Compose takes the newest partial transform first and the accumulated one second,
                // the same order used in ConvergenceStepper.
                a nextTransform = FSharpFunc<a, a>.InvokeFast<a>(transformtype.Compose, item3, transformaccumulator);
                double nextResidual = residualaccumulator + item4;
                n--;
                residualaccumulator = nextResidual;
                transformaccumulator = nextTransform;
                points = nextPoints;
            }
        }

        /// <summary>
        /// Public entry point. It reads the parameters and rejects settings the loops cannot work
        /// with: an initial sample not larger than the minimum, a non-positive minimum or iteration
        /// limit, or a scene with fewer points than the initial sample. It then builds the
        /// closest-point matcher over treeOfModel and starts RunBigIterations with a NotStarted
        /// status holding the first random sample and the full big-iteration budget. The result
        /// carries the accumulated transform and either (residual, big iterations used) or, on
        /// timeout, the residual alone.
        /// </summary>
        public static Iteration.IterationResult<a, Tuple<double, int>, double> align<a, T1>(
            ParametrizedPointTransformType<a> transformtype,
            ZhangICParameters parameters, int lengthOfConvergenceCheckSequence, double largeStepCutoff, PointsLib.DataStructures.ISpatialTree<T1> treeOfModel,
            IEnumerable<I3DCoordinate> scene)
            where T1 : class, I3DCoordinate
        {
            double parameterD = parameters.ParameterDValue;
            int initialPointsInSample = parameters.InitialPointsValue;
            int minimumPointsInSample = parameters.MinimumPointsValue;
            int maxBigIterations = parameters.MaxBigIterationsValue;
            int maxSmallIterations = parameters.MaxSmallIterationsValue;
            double epsForDerivative = parameters.EpsForDerivativeValue;
            if (initialPointsInSample <= minimumPointsInSample)
            {
                throw new ArgumentException("Parameters.StartPointsInSample must >  Parameters.MinimumPointsInSample");
            }
            if (minimumPointsInSample <= 0)
            {
                throw new ArgumentOutOfRangeException("  Parameters.MinimumPointsInSample must be positive");
            }
            if (maxBigIterations <= 0)
            {
                throw new ArgumentOutOfRangeException("maxBigIterations must be positive");
            }
            if (maxSmallIterations <= 0)
            {
                throw new ArgumentOutOfRangeException("maxSmallIterations must be positive");
            }
            // SeqModule.Length enumerates scene. The scene is enumerated again for every sample,
            // so results assume it yields the same points each time.
            if (SeqModule.Length<I3DCoordinate>(scene) < initialPointsInSample)
            {
                throw new ArgumentException("startPointsInSample must be at most the numer of points in the scene");
            }
            // Unseeded, so samples and results can differ between calls; this one instance is
            // shared by every sampling step of the run.
            Random ran = new Random();
            // Pairs each scene point with its closest model point. CorrespondenceChooser drops any
            // point for which the tree returns null.
            FSharpFunc<PointsLib.I3DCoordinate, FSharpOption<Correspondence>> chooser = new ZhangICP.ClosestCorrespondenceChooser<T1>(treeOfModel);
            FSharpFunc<PointsLib.I3DCoordinate[], Correspondence[]> correspondences = new ZhangICP.CorrespondenceChooser(chooser);
            return ZhangICP.RunBigIterations<a>
                (transformtype, lengthOfConvergenceCheckSequence, largeStepCutoff, scene, parameterD,
                initialPointsInSample, minimumPointsInSample, maxBigIterations,
                maxSmallIterations, epsForDerivative, ran,
                correspondences,
                Iteration.ConvergenceStatus<Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, PointsLib.I3DCoordinate[]>
                    .NewNotStarted(ScanToScan.ZhangICP.DrawInitialSample(scene, initialPointsInSample, ran, null)), maxBigIterations);
        }

        /// <summary>
        /// Unsquared distance between the two points of a correspondence, as a function object with
        /// one shared instance.
        /// </summary>
        [Serializable]
        internal sealed class CorrespondenceDistance
            : FSharpFunc<Correspondence, double>
        {
            [DebuggerNonUserCode]
            internal CorrespondenceDistance()
            {
            }

            public override double Invoke(Correspondence cor)
            {
                return PointsLib.CoordinateExtensionsFSharp.DistanceToPoint(cor.first, cor.second);
            }

            internal static readonly
                ScanToScan.ZhangICP.CorrespondenceDistance Instance = new ScanToScan.ZhangICP.CorrespondenceDistance();
        }

        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        [Serializable]
        internal sealed class DoubleIdentity
            : FSharpFunc<double, double>
        {
            [DebuggerNonUserCode]
            internal DoubleIdentity()
            {
            }

            public override double Invoke(double x)
            {
                return x;
            }

            internal static readonly ScanToScan.ZhangICP.DoubleIdentity Instance = new ScanToScan.ZhangICP.DoubleIdentity();
        }

        /// <summary>
        /// Behaves the same as DoubleIdentity, as a separate type with its own shared instance.
        /// </summary>
        [Serializable]
        internal sealed class DoubleIdentityAlt
            : FSharpFunc<double, double>
        {
            [DebuggerNonUserCode]
            internal DoubleIdentityAlt()
            {
            }

            public override double Invoke(double x)
            {
                return x;
            }

            internal static readonly ScanToScan.ZhangICP.DoubleIdentityAlt Instance = new ScanToScan.ZhangICP.DoubleIdentityAlt();
        }

        /// <summary>
        /// Accepts a correspondence only when its two points are strictly closer than cutoff;
        /// removeBadCorrespondences uses it.
        /// </summary>
        [Serializable]
        internal sealed class BelowCutoffPredicate
            : FSharpFunc<Correspondence, bool>
        {
            public double cutoff;

            [DebuggerNonUserCode]
            internal BelowCutoffPredicate(double cutoff)
            {
                this.cutoff = cutoff;
            }

            public override bool Invoke(Correspondence cor)
            {
                return PointsLib.CoordinateExtensionsFSharp.DistanceToPoint(cor.first, cor.second) < this.cutoff;
            }
        }

        /// <summary>
        /// Adapts GaussNewton.relativeChangeOrAbsoluteStop into a three-argument function object.
        /// Two fixed tolerances are bound, and funcs, point and nextpoint are passed through
        /// unchanged.
        /// </summary>
        [Serializable]
        internal sealed class RelativeChangeStopCriterion
            : OptimizedClosures.FSharpFunc<FSharpFunc<VectorNd, double>[], VectorNd, VectorNd, Iteration.ConvergenceStatus<double, double, Unit>>
        {
            [DebuggerNonUserCode]
            internal RelativeChangeStopCriterion()
            {
            }

            public override Iteration.ConvergenceStatus<double, double, Unit> Invoke(
                FSharpFunc<VectorNd, double>[] funcs, VectorNd point, VectorNd nextpoint)
            {
                return GaussNewton.relativeChangeOrAbsoluteStop<Unit>(1E-08, 1E-06, funcs, point, nextpoint);
            }

            internal static readonly
                ScanToScan.ZhangICP.RelativeChangeStopCriterion Instance = new ScanToScan.ZhangICP.RelativeChangeStopCriterion();
        }

        /// <summary>
        /// Captures a scene point and pairs it with whatever model point it receives, returning
        /// Some each time. ClosestCorrespondenceChooser uses it as the continuation of Option.Bind.
        /// </summary>
        [Serializable]
        internal sealed class PairWithPoint<a> : FSharpFunc<a, FSharpOption<Correspondence>> where a : class, I3DCoordinate
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PointsLib.I3DCoordinate point;

            [DebuggerNonUserCode]
            internal PairWithPoint(PointsLib.I3DCoordinate point)
            {
                this.point = point;
            }

            public override FSharpOption<Correspondence> Invoke(a _arg1)
            {
                return FSharpOption<Correspondence>.Some(new Correspondence(point, _arg1));
            }
        }

        /// <summary>
        /// Turns a null reference into None and any other value into Some.
        /// </summary>
        [Serializable]
        internal sealed class NullableToOption<a> : FSharpFunc<a, FSharpOption<a>> where a : class, I3DCoordinate
        {
            [DebuggerNonUserCode]
            internal NullableToOption()
            {
            }

            public override FSharpOption<a> Invoke(a value)
            {
                return OptionModule.OfObj<a>(value);
            }

            internal static readonly
                ScanToScan.ZhangICP.NullableToOption<a> Instance = new ScanToScan.ZhangICP.NullableToOption<a>();
        }

        /// <summary>
        /// Looks up the model point nearest to a scene point. A null result becomes None through
        /// OfObj and Bind. Otherwise the pair is (scene point, model point), so first is always the
        /// scene side and second the model side.
        /// </summary>
        [Serializable]
        internal sealed class ClosestCorrespondenceChooser<a>
            : FSharpFunc<I3DCoordinate, FSharpOption<Correspondence>> where a : class, I3DCoordinate
        {
            public PointsLib.DataStructures.ISpatialTree<a> treeOfModel;

            [DebuggerNonUserCode]
            internal ClosestCorrespondenceChooser(PointsLib.DataStructures.ISpatialTree<a> treeOfModel)
            {
                this.treeOfModel = treeOfModel;
            }

            public override FSharpOption<Correspondence> Invoke(I3DCoordinate point)
            {
                ScanToScan.ZhangICP.PairWithPoint<a> captured_point = new
                    ScanToScan.ZhangICP.PairWithPoint<a>(point);
                a value = treeOfModel.FindClosestPoint(point);
                return OptionModule.Bind<a, Correspondence>(captured_point, OptionModule.OfObj<a>(value));
            }
        }

        /// <summary>
        /// Maps an array of scene points to correspondences with ArrayModule.Choose. Input order is
        /// kept and None results are dropped, so the output can be shorter than the input.
        /// </summary>
        [Serializable]
        internal sealed class CorrespondenceChooser
            : FSharpFunc<PointsLib.I3DCoordinate[], Correspondence[]>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<PointsLib.I3DCoordinate, FSharpOption<Correspondence>> chooser;

            [DebuggerNonUserCode]
            internal CorrespondenceChooser(FSharpFunc<PointsLib.I3DCoordinate, FSharpOption<Correspondence>> chooser)
            {
                this.chooser = chooser;
            }

            public override Correspondence[] Invoke(PointsLib.I3DCoordinate[] array)
            {
                return ArrayModule.Choose<I3DCoordinate,
                        Correspondence>(this.chooser, array);
            }
        }

        /// <summary>
        /// Function object for one round of small iterations. It takes the current convergence
        /// status, picks out the point set it carries, and runs RunSmallIterations from the
        /// identity transform and a zero residual, with n set to lengthOfConvergenceCheckSequence.
        /// The fields hold the settings from RunBigIterations unchanged.
        /// </summary>
        [Serializable]
        internal sealed class TransformIterationStep<a, c, d, e, f>
            : FSharpFunc<Iteration.ConvergenceStatus<Tuple<c, Tuple<PointsLib.I3DCoordinate[], d>>, Tuple<e, Tuple<PointsLib.I3DCoordinate[], f>>, PointsLib.I3DCoordinate[]>, Iteration.IterationResult<a, Tuple<double, int>, double>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int initialPointsInSample;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int lengthOfConvergenceCheckSequence;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int maxSmallIterations;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int minimumPointsInSample;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double epsForDerivative;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double parameterD;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ParametrizedPointTransformType<a> transformtype;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Random ran;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<I3DCoordinate> scene;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<PointsLib.I3DCoordinate[], Correspondence[]> correspondences;

            [DebuggerNonUserCode]
            internal TransformIterationStep(ParametrizedPointTransformType<a> transformtype,
                int lengthOfConvergenceCheckSequence, IEnumerable<I3DCoordinate> scene,
                double parameterD, int initialPointsInSample, int minimumPointsInSample,
                int maxSmallIterations, double epsForDerivative, Random ran,
                FSharpFunc<PointsLib.I3DCoordinate[], Correspondence[]> correspondences)
            {
                this.transformtype = transformtype;
                this.lengthOfConvergenceCheckSequence = lengthOfConvergenceCheckSequence;
                this.scene = scene;
                this.parameterD = parameterD;
                this.initialPointsInSample = initialPointsInSample;
                this.minimumPointsInSample = minimumPointsInSample;
                this.maxSmallIterations = maxSmallIterations;
                this.epsForDerivative = epsForDerivative;
                this.ran = ran;
                this.correspondences = correspondences;
            }

            public override Iteration.IterationResult<a, Tuple<double, int>, double> Invoke(
                Iteration.ConvergenceStatus<Tuple<c, Tuple<PointsLib.I3DCoordinate[], d>>,
                Tuple<e, Tuple<PointsLib.I3DCoordinate[], f>>, PointsLib.I3DCoordinate[]> convergenceStatus)
            {
                Iteration.ConvergenceStatus<Tuple<c, Tuple<PointsLib.I3DCoordinate[], d>>, Tuple<e, Tuple<PointsLib.I3DCoordinate[], f>>, PointsLib.I3DCoordinate[]>.HasConverged hasConverged =
                    convergenceStatus as Iteration.ConvergenceStatus<Tuple<c, Tuple<PointsLib.I3DCoordinate[], d>>, Tuple<e, Tuple<PointsLib.I3DCoordinate[], f>>, PointsLib.I3DCoordinate[]>.HasConverged;
                Iteration.ConvergenceStatus<Tuple<c, Tuple<PointsLib.I3DCoordinate[], d>>, Tuple<e, Tuple<PointsLib.I3DCoordinate[], f>>, PointsLib.I3DCoordinate[]>.NotYetConverged notYetConverged =
                    convergenceStatus as Iteration.ConvergenceStatus<Tuple<c, Tuple<PointsLib.I3DCoordinate[], d>>, Tuple<e, Tuple<PointsLib.I3DCoordinate[], f>>, PointsLib.I3DCoordinate[]>.NotYetConverged;
                Iteration.ConvergenceStatus<Tuple<c, Tuple<PointsLib.I3DCoordinate[], d>>, Tuple<e, Tuple<PointsLib.I3DCoordinate[], f>>, PointsLib.I3DCoordinate[]>.NotStarted notStarted =
                    convergenceStatus as Iteration.ConvergenceStatus<Tuple<c, Tuple<PointsLib.I3DCoordinate[], d>>, Tuple<e, Tuple<PointsLib.I3DCoordinate[], f>>, PointsLib.I3DCoordinate[]>.NotStarted;
                // Every status case carries the current point set: inside the tuple for
                // HasConverged and NotYetConverged, and directly for NotStarted.
                PointsLib.I3DCoordinate[] result;
                if (hasConverged != null)
                {
                    result = hasConverged.Item.Item2.Item1;
                }
                else if (notYetConverged != null)
                {
                    result = notYetConverged.Item.Item2.Item1;
                }
                else if (notStarted != null)
                {
                    result = notStarted.Item;
                }
                else
                {
                    throw new Exception("this should never happen");
                }
                return ZhangICP.RunSmallIterations<a>(
                    transformtype, this.lengthOfConvergenceCheckSequence, scene,
                    parameterD, initialPointsInSample, minimumPointsInSample,
                    maxSmallIterations, epsForDerivative, ran, correspondences, result,
                    transformtype.Id, 0.0, this.lengthOfConvergenceCheckSequence);
            }
        }

        /// <summary>
        /// Function object that turns one small-iteration result into the next big-iteration
        /// status. convergenceStatus is the status from before that round. It supplies the
        /// transform the result is composed onto, the point set the round started from, and the
        /// previous residual to compare against.
        /// </summary>
        [Serializable]
        internal sealed class ConvergenceStepper<a, b, c, d>
            : FSharpFunc<Iteration.IterationResult<a, Tuple<double, c>, double>, Iteration.ConvergenceStatus<Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, d>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int initialPointsInSample;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int minimumPointsInSample;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double largeStepCutoff;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ParametrizedPointTransformType<a> transformtype;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Random ran;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<I3DCoordinate> scene;

            public Iteration.ConvergenceStatus<b, Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, PointsLib.I3DCoordinate[]> convergenceStatus;

            [DebuggerNonUserCode]
            internal ConvergenceStepper(ParametrizedPointTransformType<a> transformtype, double largeStepCutoff,
                IEnumerable<I3DCoordinate> scene,
                int initialPointsInSample, int minimumPointsInSample, Random ran,
                Iteration.ConvergenceStatus<b, Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, PointsLib.I3DCoordinate[]> convergenceStatus)
            {
                this.transformtype = transformtype;
                this.largeStepCutoff = largeStepCutoff;
                this.scene = scene;
                this.initialPointsInSample = initialPointsInSample;
                this.minimumPointsInSample = minimumPointsInSample;
                this.ran = ran;
                this.convergenceStatus = convergenceStatus;
            }

            public override Iteration.ConvergenceStatus<Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, d> Invoke(
                Iteration.IterationResult<a, Tuple<double, c>, double> transformresult)
            {
                Iteration.ConvergenceStatus<b, Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, PointsLib.I3DCoordinate[]>.NotYetConverged notYetConverged =
                    convergenceStatus as Iteration.ConvergenceStatus<b, Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, PointsLib.I3DCoordinate[]>.NotYetConverged;
                Iteration.ConvergenceStatus<b, Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, PointsLib.I3DCoordinate[]>.NotStarted notStarted =
                    convergenceStatus as Iteration.ConvergenceStatus<b, Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, PointsLib.I3DCoordinate[]>.NotStarted;
                // Item3 is None (null) for NotStarted, so the first round always comes out
                // NotYetConverged. A HasConverged status is not accepted here, and
                // RunBigIterations returns before calling the stepper with one.
                Tuple<a, PointsLib.I3DCoordinate[], FSharpOption<double>> tuple;
                if (notYetConverged != null)
                {
                    tuple = new Tuple<a, PointsLib.I3DCoordinate[], FSharpOption<double>>(notYetConverged.Item.Item1,
                        notYetConverged.Item.Item2.Item1, FSharpOption<double>.Some(notYetConverged.Item.Item2.Item2));
                }
                else if (notStarted != null)
                {
                    PointsLib.I3DCoordinate[] startItem = notStarted.Item;
                    tuple = new Tuple<a, PointsLib.I3DCoordinate[], FSharpOption<double>>(transformtype.Id, startItem, null);
                }
                else
                {
                    throw new Exception("this should never happen");
                }

                PointsLib.I3DCoordinate[] item = tuple.Item2;
                FSharpOption<double> fSharpOption = tuple.Item3;
                a previousTransform = tuple.Item1;

                Iteration.IterationResult<a, Tuple<double, c>, double>.Converged converged =
                    transformresult as Iteration.IterationResult<a, Tuple<double, c>, double>.Converged;
                Iteration.IterationResult<a, Tuple<double, c>, double>.TimedOut timedOut =
                    transformresult as Iteration.IterationResult<a, Tuple<double, c>, double>.TimedOut;
                a item5;
                double residual;
                if (converged != null)
                {
                    item5 = converged.Item1;
                    residual = converged.Item2.Item1;
                }
                else if (timedOut != null)
                {
                    item5 = timedOut.Item1;
                    residual = timedOut.Item2;
                }
                else
                {
                    throw new Exception("this should never happen. the logic of the code must be broken");
                }

                Iteration.ConvergenceStatus<double, double, object> residualStatus;
                // On the first round there is no previous residual to compare with. Otherwise
                // largeStepConvergenceCriterion decides from largeStepCutoff, the previous
                // residual and the new one.
                if (fSharpOption == null)
                {
                    residualStatus = Iteration.ConvergenceStatus<double, double, object>.NewNotYetConverged(residual);
                }
                else
                {
                    residualStatus = ScanToScan.ZhangICP.largeStepConvergenceCriterion<object>(largeStepCutoff, fSharpOption.Value, residual);
                }

                // Newest transform first, then the accumulated one, as in RunSmallIterations.
                a nextIterationTransform = FSharpFunc<a, a>.InvokeFast<a>(this.transformtype.Compose, item5, previousTransform);
                PointsLib.I3DCoordinate[] array;
                // With enough points, the points the round started from are moved by the round's
                // transform only, since they already carry previousTransform. With too few, a
                // fresh untransformed scene sample is drawn and given nextIterationTransform, the
                // whole accumulated transform.
                if (item.Length >= this.minimumPointsInSample)
                {
                    array = ArrayModule.Parallel.Map<I3DCoordinate, I3DCoordinate>(transformtype.Apply.Invoke(item5), item);
                }
                else
                {
                    PointsLib.I3DCoordinate[] freshSample = ZhangICP.DrawInitialSample(scene, this.initialPointsInSample, this.ran, null);
                    FSharpFunc<I3DCoordinate, I3DCoordinate> fSharpFunc = transformtype.Apply.Invoke(nextIterationTransform);
                    if (freshSample == null)
                    {
                        throw new ArgumentNullException("array");
                    }
                    PointsLib.I3DCoordinate[] array2 = new PointsLib.I3DCoordinate[freshSample.Length];
                    for (int i = 0; i < array2.Length; i++)
                    {
                        array2[i] = fSharpFunc.Invoke(freshSample[i]);
                    }
                    array = array2;
                }

                // The new status stores the residual value returned by the criterion, together
                // with the composed transform and the moved or redrawn points.
                Iteration.ConvergenceStatus<double, double, object>.HasConverged hasConverged =
                    residualStatus as Iteration.ConvergenceStatus<double, double, object>.HasConverged;
                if (hasConverged != null)
                {
                    double item6 = hasConverged.Item;
                    return Iteration.ConvergenceStatus<Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>,
                        Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, d>.NewHasConverged(new Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>(nextIterationTransform, new Tuple<PointsLib.I3DCoordinate[], double>(array, item6)));
                }
                Iteration.ConvergenceStatus<double, double, object>.NotYetConverged notYetConverged2 =
                    residualStatus as Iteration.ConvergenceStatus<double, double, object>.NotYetConverged;
                if (notYetConverged2 != null)
                {
                    double item7 = notYetConverged2.Item;
                    return Iteration.ConvergenceStatus<Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>,
                        Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>, d>.NewNotYetConverged(new Tuple<a, Tuple<PointsLib.I3DCoordinate[], double>>(nextIterationTransform, new Tuple<PointsLib.I3DCoordinate[], double>(array, item7)));
                }
                throw new Exception("This should never happen");
            }
        }

        /// <summary>
        /// Accepts each element independently with probability stillToChoose / possible.Length,
        /// where the length comes from the array captured at construction. For 3 of 10,
        /// ran.Next(10) yields 0 to 9, and only the values 0, 1 and 2 accept.
        /// </summary>
        [Serializable]
        internal sealed class RandomSubsetPredicate<a>
            : FSharpFunc<a, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public a[] possible;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int stillToChoose;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Random ran;

            [DebuggerNonUserCode]
            internal RandomSubsetPredicate(Random ran, a[] possible, int stillToChoose)
            {
                this.ran = ran;
                this.possible = possible;
                this.stillToChoose = stillToChoose;
            }

            public override bool Invoke(a _arg1)
            {
                return this.ran.Next(this.possible.Length) < this.stillToChoose;
            }
        }

    }
}
