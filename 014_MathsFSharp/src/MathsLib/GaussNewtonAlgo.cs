/*
 * Solves a system of scalar functions of a vector by Gauss-Newton steps with numerically estimated
 * derivatives. partial gives a difference quotient of one function, jacobianRow collects these
 * over every coordinate, and jacobian stacks one row per function. nextEstimate subtracts a
 * correction built from the function values and the Jacobian's pseudoinverse.
 * IterateUntilConverged repeats this, passing the old and new points to a caller-supplied
 * criterion until it reports convergence or failure, or the budget runs out.
 */
namespace MathsLib
{
    using static Iteration;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Core.CompilerServices;
    using System;

    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class GaussNewton
    {
        /// <summary>
        /// Builds a step vector from kronnecherDelta for each coordinate and returns (func(point +
        /// step) - func(point)) / epsilon, a forward difference; e.g. for f(x) = x0 squared at (3)
        /// with a step of (0.01) the result is (9.0601 - 9) / 0.01 = 6.01. A negative dimension
        /// throws ArgumentException.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1 })]
        public static double partial(int dimension, double epsilon, FSharpFunc<VectorNd, double> func, VectorNd point, int j)
        {
            if (dimension < 0)
            {
                object[] args = new object[] { LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString, "count", dimension };
                string message = string.Format("{0}\n{1} = {2}", args);
                throw new ArgumentException(message, "count");
            }
            double[] array = new double[dimension];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = kronnecherDelta(epsilon, j, i);
            }
            VectorNd nd = new VectorNd(array);
            double num3 = func.Invoke(point);
            double num4 = func.Invoke(point + nd);
            return ((num4 - num3) / epsilon);
        }

        /// <summary>
        /// Entry i is the difference quotient of func along coordinate i, so one row costs 2 *
        /// dimension calls to func, with func(point) recomputed for every entry.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
        internal static double[] jacobianRow(int dimension, double epsilon, VectorNd point, FSharpFunc<VectorNd, double> func)
        {
            if (dimension < 0)
            {
                object[] args = new object[] { LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString, "count", dimension };
                string message = string.Format("{0}\n{1} = {2}", args);
                throw new ArgumentException(message, "count");
            }
            double[] array = new double[dimension];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = partial(dimension, epsilon, func, point, i);
            }
            return array;
        }

        /// <summary>
        /// Produces a funcs.Length by dimension matrix, one jacobianRow per function in array
        /// order; a null funcs throws ArgumentNullException.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
        internal static RealMatrix jacobian(int dimension, double epsilon, FSharpFunc<VectorNd, double>[] funcs, VectorNd point)
        {
            double[][] values;
            if (funcs == null)
            {
                throw new ArgumentNullException("array");
            }
            double[][] source = new double[funcs.Length][];
            for (int i = 0; i < source.Length; i++)
            {
                source[i] = jacobianRow(dimension, epsilon, point, funcs[i]);
            }
            values = source;
            return RealMatrix.FromRowVectors(values);
        }

        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
        internal static VectorNd nextEstimate(int dimension, double epsilon, FSharpFunc<VectorNd, double>[] funcs, VectorNd point)
        {
            RealMatrix xSource = jacobian(dimension, epsilon, funcs, point);
            if (funcs == null)
            {
                throw new ArgumentNullException("array");
            }
            double[] components = new double[funcs.Length];
            for (int i = 0; i < components.Length; i++)
            {
                components[i] = funcs[i].Invoke(point);
            }
            VectorNd nd2 = new VectorNd(components);
            // A pseudoinverse is used because the Jacobian has one row per function and one column
            // per coordinate, so it need not be square.
            RealMatrix pseudoinverse = xSource.Pseudoinverse();
            VectorNd nd3 = new VectorNd(RealMatrixOps.multiplyArray(nd2.components, pseudoinverse.matrix));
            // The correction is subtracted, and the returned point becomes point in the next
            // iteration.
            return (point - nd3);
        }

        /// <summary>
        /// Loops with point, convergedOutput and remainingIterations as its state. Each pass
        /// inspects the previous status, then computes one estimate, asks convergenceCriterion for
        /// a fresh status from funcs, the old point and the new point, and decrements the budget.
        /// The count reported on convergence is maxiterations minus remainingIterations, e.g. 10 -
        /// 7 = 3, so it equals the steps taken only when the first call passes remainingIterations
        /// equal to maxiterations.
        /// </summary>
        internal static IterationResult<VectorNd, Tuple<a, int>, b> IterateUntilConverged<a, b>(FSharpFunc<FSharpFunc<VectorNd, double>[], FSharpFunc<VectorNd, FSharpFunc<VectorNd, ConvergenceStatus<a, b, Unit>>>> convergenceCriterion, int dimension, double epsilon, int maxiterations, FSharpFunc<VectorNd, double>[] funcs, VectorNd point, ConvergenceStatus<a, b, Unit> convergedOutput, int remainingIterations)
        {
            while (true)
            {
                if (remainingIterations < 0)
                {
                    throw new ArgumentException("maxiterations canot be negative");
                }
                if (convergedOutput.IsHasConverged)
                {
                    ConvergenceStatus<a, b, Unit>.HasConverged _converged = (ConvergenceStatus<a, b, Unit>.HasConverged) convergedOutput;
                    a item = _converged.item;
                    int num = remainingIterations;
                    return IterationResult<VectorNd, Tuple<a, int>, b>.NewConverged(point, new Tuple<a, int>(item, maxiterations - num));
                }
                if (convergedOutput.IsNotYetConverged)
                {
                    ConvergenceStatus<a, b, Unit>.NotYetConverged _converged2 = (ConvergenceStatus<a, b, Unit>.NotYetConverged) convergedOutput;
                    if (remainingIterations == 0)
                    {
                        b item = _converged2.item;
                        // With the budget spent while still unconverged, the last point and the
                        // criterion's payload are returned as a timeout.
                        return IterationResult<VectorNd, Tuple<a, int>, b>.NewTimedOut(point, item);
                    }
                }
                else if (convergedOutput.IsFailedConverge)
                {
                    // A failed status discards the point and returns NotDone.
                    return IterationResult<VectorNd, Tuple<a, int>, b>.NotDone;
                }
                VectorNd xd2 = nextEstimate(dimension, epsilon, funcs, point);
                ConvergenceStatus<a, b, Unit> convergenceStatus = FSharpFunc<FSharpFunc<VectorNd, double>[], VectorNd>.InvokeFast<VectorNd, ConvergenceStatus<a, b, Unit>>(convergenceCriterion, funcs, point, xd2);
                remainingIterations--;
                convergedOutput = convergenceStatus;
                point = xd2;
            }
        }

        /// <summary>
        /// Returns the root mean square of the function values at point; e.g. values 3 and 4 give
        /// sqrt((9 + 16) / 2) ≈ 3.54. An empty funcs throws ArgumentException.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static double residual<a>(FSharpFunc<a, double>[] funcs, a point)
        {
            if (funcs == null)
            {
                throw new ArgumentNullException("array");
            }
            double[] numArray = new double[funcs.Length];
            for (int i = 0; i < numArray.Length; i++)
            {
                double num2 = funcs[i].Invoke(point);
                numArray[i] = num2 * num2;
            }
            if (numArray.Length == 0)
            {
                throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputArrayEmptyString, "array");
            }
            double num4 = 0.0;
            for (int j = 0; j < numArray.Length; j++)
            {
                num4 += numArray[j];
            }
            return Math.Sqrt(num4 / numArray.Length);
        }

        /*Checks convergence by difference between foncs at current point and foncs at next point; the change is relative to the functions evaluated at current point*/
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1 })]
        public static ConvergenceStatus<double, double, a> relativeChangeOrAbsoluteStop<a>(double relativeThreshhold, double absThreshhold, FSharpFunc<VectorNd, double>[] funcs, VectorNd point, VectorNd nextpoint)
        {
            // An invalid next point ends the iteration as a failure before any residual is
            // computed.
            if (!nextpoint.IsValidTransformationDefinition)
            {
                return ConvergenceStatus<double, double, a>.FailedConverge;
            }
            double num = residual<VectorNd>(funcs, point);
            double num2 = residual<VectorNd>(funcs, nextpoint);
            // Relative drop in residual, e.g. 2.0 to 1.9 gives 0.05; with a current residual of
            // zero the ratio is NaN or infinite and never passes the relative test, leaving only
            // the absolute threshold to stop.
            double num3 = (num - num2) / num;
            // Either test is enough to converge, and the next residual is carried in both
            // outcomes.
            if (!(Math.Abs(num3) < relativeThreshhold) && !(num2 < absThreshhold))
            {
                return ConvergenceStatus<double, double, a>.NewNotYetConverged(num2);
            }
            return ConvergenceStatus<double, double, a>.NewHasConverged(num2);
        }
    }
}
