// The steps of ZhangICP (tolerable distance, one transform, large-step convergence) and TransformGeneration's residuals.
using System;
using System.Linq;
using MathsLib;
using Microsoft.FSharp.Core;
using PointsLib;
using PointsLib.Maths;
using static MathsLib.Iteration;

namespace ScanToScan
{
    public static partial class ZhangICP
    {
        /// <summary>
        /// Zhang's adaptive cut: from the mean and standard deviation of the pairs' distances, mean + 3 sigma while
        /// the mean is under D (registration good), + 2 sigma under 3D, + sigma under 6D, else the median distance.
        /// </summary>
        internal static double maxTolerableDistance(double parameterD, Correspondence[] correspondences)
        {
            double[] distances = correspondences.Select(CorrespondenceDistance.Instance.Invoke).ToArray();
            if (distances.Length == 0)
            {
                return 0;
            }
            double mean = distances.Average();
            double sigma = Math.Sqrt(distances.Average(d => (d - mean) * (d - mean)));
            if (mean < parameterD)
            {
                return mean + 3 * sigma;
            }
            if (mean < 3 * parameterD)
            {
                return mean + 2 * sigma;
            }
            if (mean < 6 * parameterD)
            {
                return mean + sigma;
            }
            return distances.OrderBy(d => d).ElementAt(distances.Length / 2);
        }

        /// <summary>
        /// One transform of the small loop: the points paired with their nearest model points, the far pairs cut, and
        /// the transform fitted to the rest (closed form, then Gauss-Newton to the small-step criterion).
        /// </summary>
        internal static IterationResult<a, Tuple<double, int>, double> runOneTransform<a>(ParametrizedPointTransformType<a> transformtype, double parameterD,
            int maxSmallIterations, double epsForDerivative, FSharpFunc<I3DCoordinate[], Correspondence[]> correspondences, I3DCoordinate[] points)
        {
            return TransformGeneration.transformFromCorrespondences<a, double, double>(transformtype, smallStepConvergenceCriterion, epsForDerivative,
                maxSmallIterations, ToTuplePairs(parameterD, correspondences, points));
        }

        /// <summary>
        /// A large step has converged when it lowered the mean residual by no more than the fraction
        /// <paramref name="largeStepCutoff"/> of the previous one.
        /// </summary>
        internal static ConvergenceStatus<double, double, c> largeStepConvergenceCriterion<c>(double largeStepCutoff, double previousResidual, double residual)
        {
            return previousResidual - residual <= largeStepCutoff * previousResidual
                ? ConvergenceStatus<double, double, c>.NewHasConverged(residual)
                : ConvergenceStatus<double, double, c>.NewNotYetConverged(residual);
        }
    }

    public static partial class TransformGeneration
    {
        /// <summary>
        /// Where the transform of parameters <paramref name="x"/> puts the first point, less the second.
        /// </summary>
        internal static Vector3d residualFromCorrespondence<TTransform>(ParametrizedPointTransformType<TTransform> transformtype,
            FSharpFunc<TTransform, FSharpFunc<I3DCoordinate, I3DCoordinate>> apply, I3DCoordinate first, I3DCoordinate second, VectorNd x)
        {
            return CoordinateExtensionsFSharp.DisplacementToPoint(second, FSharpFunc<TTransform, I3DCoordinate>.InvokeFast(apply, transformtype.FromParameters.Invoke(x), first));
        }

        /// <summary>
        /// The X, Y and Z of a pair's residual as functions of the transform's parameters.
        /// </summary>
        internal static FSharpFunc<VectorNd, double>[] functionsToMinimizeFromCorrespondence<TTransform>(ParametrizedPointTransformType<TTransform> transformtype, I3DCoordinate first, I3DCoordinate second)
        {
            return new FSharpFunc<VectorNd, double>[]
            {
                new CorrespondenceResidualX<TTransform>(transformtype, first, second, transformtype.Apply),
                new CorrespondenceResidualY<TTransform>(transformtype, first, second, transformtype.Apply),
                new CorrespondenceResidualBase<TTransform>(transformtype, first, second, transformtype.Apply),
            };
        }

        internal sealed partial class CorrespondenceResidualBase<TTransform>
        {
            public override double Invoke(VectorNd x)
            {
                return residualFromCorrespondence<TTransform>(transformtype, apply, correspondence_0, correspondence_1, x).Z;
            }
        }
    }
}
