/*
 * Computes medians, means, population variances and standard deviations over arrays, either of the
 * elements themselves or of a projection of each element. Each spread statistic maps the input in
 * parallel (with the projection or an identity closure), averages it with Mean, and builds a
 * closure holding that mean which squares each value's distance from it. It then averages those
 * squares with MeanBy. The nested sealed classes are these closures, and SquaredDifference does
 * their arithmetic through runtime binding, so type mismatches only show up when a statistic is
 * called. Medians instead sort, keep the first half plus one element, and hand the middle slice to
 * a closure.
 */
using System;
using System.Numerics;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra.Single;
using MathNet.Numerics.LinearAlgebra.Double;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using LocalisationLib;

namespace MathsLib
{
    [RequireQualifiedAccess]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Array
    {
        /// <summary>
        /// Sorting is by the projection, so the middle is found in projected order; for an odd
        /// length the result is the projection of the middle element, worked out by
        /// MedianByHeadFunc.
        /// </summary>
        public static B medianBy<A, B>(FSharpFunc<A, B> medianFunc, A[] array)
        {
            FSharpFunc<IEnumerable<A>, B> f1 = new MedianByFunc<A, B>(medianFunc),
                                          f2 = new MedianByHeadFunc<A, B>(medianFunc);

            // The empty check comes before sorting and indexing, so an empty array raises
            // InvalidOperationException with the library's localised message instead of failing
            // inside the slice logic.
            if (SeqModule.IsEmpty(array))
            {
                var err = new InvalidOperationException(Mathematics.MEDIAN_OF_EMPTY_SEQUENCE);
                throw err;
            }

            int n = array.Length;
            // Choice1Of2 marks an even length and Choice2Of2 an odd one; only the odd case is
            // tested below, through the type check on the next line.
            var midway = (n % 2 == 0) ? FSharpChoice<Unit, Unit>.NewChoice1Of2(null) : FSharpChoice<Unit, Unit>.NewChoice2Of2(null);

            var midwayN = midway as FSharpChoice<Unit, Unit>.Choice2Of2;
            // Keeping only the first n/2 + 1 sorted elements is enough, because nothing past the
            // upper middle is needed. For n = 5, three are kept and skipping 2 leaves sorted index
            // 2 alone. For n = 4, three are kept and skipping 1 leaves indices 1 and 2, the two
            // middle values, which go to f1.
            var truncated = SeqModule.Truncate(n / 2 + 1, SeqModule.SortBy<A, B>(medianFunc, array));
            return (midwayN != null) ? f2.Invoke(SeqModule.Skip(n / 2, truncated)) : f1.Invoke(SeqModule.Skip(n / 2 - 1, truncated));
        }
        /// <summary>
        /// Follows the same steps as medianBy, but the sort key is the element itself, so for an
        /// odd length the middle element is returned unchanged.
        /// </summary>
        public static A median<A>(A[] array)
        {
            FSharpFunc<IEnumerable<A>, A> f1 = UnspecifiedSeqFunc<A>.Instance,
                                          f2 = HeadIdentityFunc<A>.Instance;

            if (SeqModule.IsEmpty(array))
            {
                var err = new InvalidOperationException(Mathematics.MEDIAN_OF_EMPTY_SEQUENCE);
                throw err;
            }

            int n = array.Length;
            var midway = (n % 2 == 0) ? FSharpChoice<Unit, Unit>.NewChoice1Of2(null) : FSharpChoice<Unit, Unit>.NewChoice2Of2(null);

            var midwayN = midway as FSharpChoice<Unit, Unit>.Choice2Of2;
            var truncated = SeqModule.Truncate(n / 2 + 1, SeqModule.SortBy<A, A>(SortKeyIdentity<A>.Instance, array));
            return (midwayN != null) ? f2.Invoke(SeqModule.Skip(n / 2, truncated)) : f1.Invoke(SeqModule.Skip(n / 2 - 1, truncated));
        }

        /// <summary>
        /// Returns the mean of the projected values and their population variance, which divides by
        /// n rather than n - 1. For projections 1, 2, 3 the mean is 2, the squared distances are 1,
        /// 0, 1 and the variance is 2/3.
        /// </summary>
        public static Tuple<B, C> meanAndVarianceBy<A, B, C>(FSharpFunc<A, B> varianceFunc, A[] array)
        {
            // Parallel.Map may run the projection on several threads in any order, so the
            // projection should not depend on call order or shared mutable state.
            B[] arr = ArrayModule.Parallel.Map<A, B>(varianceFunc, array);

            B avg = Mean(arr);
            FSharpFunc<B, C> sqDiff = new DeviationFromMean<B, C>(avg);

            C diffsAvg = MeanBy(sqDiff, arr);

            return new Tuple<B, C>(avg, diffsAvg);
        }
        public static Tuple<A, B> meanAndVariance<A, B>(A[] array)
        {
            // The identity map yields a new array with the same elements, so Mean and MeanBy work
            // on that array rather than the caller's.
            A[] arr = ArrayModule.Parallel.Map<A, A>(MeanIdentity<A, B>.Instance, array);

            A avg = Mean(arr);
            FSharpFunc<A, B> sqDiff = new ValueFromAverage<A, B>(avg);

            B diffsAvg = MeanBy(sqDiff, arr);

            return new Tuple<A, B>(avg, diffsAvg);
        }

        public static B variance<A, B>(A[] array)
        {
            // This two-argument closure discards the mean and returns its second argument, so the
            // method's result is exactly diffsAvg.
            FSharpFunc<A, FSharpFunc<B, B>> selectVariance = VarianceAccumulator<A, B>.Instance;

            A[] arr = ArrayModule.Parallel.Map<A, A>(VarianceIdentity<A, B>.Instance, array);

            A avg = Mean(arr);
            FSharpFunc<A, B> sqDiff = new SquaredDeviation<A, B>(avg);

            B diffsAvg = MeanBy(sqDiff, arr);
            // InvokeFast calls the optimized two-argument closure directly, without building an
            // intermediate curried function.
            return FSharpFunc<A, B>.InvokeFast<B>(selectVariance, avg, diffsAvg);
        }
        public static C varianceBy<A, B, C>(FSharpFunc<A, B> varianceFunc, A[] array)
        {
            FSharpFunc<B, FSharpFunc<C, C>> selectVariance = VarianceByAccumulator<B, C>.Instance;

            B[] arr = ArrayModule.Parallel.Map<A, B>(varianceFunc, array);

            B avg = Mean(arr);
            FSharpFunc<B, C> sqDiff = new SquaredDeviationBy<B, C>(avg);

            C diffsAvg = MeanBy(sqDiff, arr);
            return FSharpFunc<B, C>.InvokeFast<C>(selectVariance, avg, diffsAvg);
        }

        /// <summary>
        /// Returns the square root of the population variance of the projected values. For values
        /// 2, 4, 4, 4, 5, 5, 7, 9 the mean is 5 and the squared distances 9, 1, 1, 1, 0, 0, 4, 16
        /// sum to 32. Dividing by 8 gives 4, whose square root is 2.
        /// </summary>
        public static D standardDeviationBy<A, B, C, D>(FSharpFunc<A, B> sdFunc, A[] array)
        {
            C diffsAvg;
            FSharpFunc<B, FSharpFunc<C, C>> selectVariance = StdDevAccumulator<B, C, D>.Instance;

            B[] arr = ArrayModule.Parallel.Map<A, B>(sdFunc, array);

            B avg = Mean(arr);
            FSharpFunc<B, C> sqDiff = new StdDevDeviation<B, C, D>(avg);

            diffsAvg = MeanBy(sqDiff, arr);
            var total = FSharpFunc<B, C>.InvokeFast<C>(selectVariance, avg, diffsAvg);
            // SqrtDynamic resolves the square root for type C at run time and yields a D, so C
            // must support it.
            return Operators.OperatorIntrinsics.SqrtDynamic<C, D>(total);
        }
        /// <summary>
        /// Follows the same path as standardDeviationBy on the elements themselves, through an
        /// identity map.
        /// </summary>
        public static C standardDeviation<A, B, C>(A[] array)
        {
            B diffsAvg;
            FSharpFunc<A, FSharpFunc<B, B>> selectVariance = StdDevAccumulatorPlain<A, B, C>.Instance;

            A[] arr = ArrayModule.Parallel.Map<A, A>(StdDevIdentity<A, B, C>.Instance, array);

            A avg = Mean(arr);
            FSharpFunc<A, B> sqDiff = new MeanDeviation<A, B, C>(avg);

            diffsAvg = MeanBy(sqDiff, arr);
            var total = FSharpFunc<A, B>.InvokeFast<B>(selectVariance, avg, diffsAvg);
            return Operators.OperatorIntrinsics.SqrtDynamic<B, C>(total);
        }

        /// <summary>
        /// Unlike standardDeviation, this skips the pass-through accumulator and takes the square
        /// root of the averaged squares directly, returning it alongside the mean.
        /// </summary>
        public static Tuple<A, C> meanAndStandardDeviation<A, B, C>(A[] array)
        {
            A[] arr = ArrayModule.Parallel.Map<A, A>(MeanStdDevIdentity<A, B, C>.Instance, array);

            A avg = Mean(arr);
            FSharpFunc<A, B> sqDiff = new MeanSquaredDeviation<A, B, C>(avg);

            B diffsAvg = MeanBy(sqDiff, arr);

            return new Tuple<A, C>(avg, Operators.OperatorIntrinsics.SqrtDynamic<B, C>(diffsAvg));
        }
        public static Tuple<B, D> meanAndStandardDeviationBy<A, B, C, D>(FSharpFunc<A, B> sdFunc, A[] array)
        {
            B[] arr = ArrayModule.Parallel.Map<A, B>(sdFunc, array);

            B avg = Mean(arr);
            FSharpFunc<B, C> sqDiff = new SquaredDeviationTerm<B, C, D>(avg);

            C diffsAvg = MeanBy(sqDiff, arr);

            return new Tuple<B, D>(avg, Operators.OperatorIntrinsics.SqrtDynamic<C, D>(diffsAvg));
        }

        /// <summary>
        /// Null and empty arrays are rejected first, so the division never sees a count of zero.
        /// The sum starts at the generic zero and uses checked addition, so integral overflow
        /// raises OverflowException instead of wrapping. For 1.0, 2.0, 6.0 the total 9.0 divided by
        /// 3 gives 3.0.
        /// </summary>
        private static T Mean<T>(T[] array)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            if (array.Length == 0)
            {
                throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputArrayEmptyString, "array");
            }

            T total = LanguagePrimitives.GenericZeroDynamic<T>();
            foreach (T item in array)
            {
                total = LanguagePrimitives.CheckedAdditionDynamic<T, T, T>(total, item);
            }
            return LanguagePrimitives.DivideByIntDynamic<T>(total, array.Length);
        }

        /// <summary>
        /// Works like Mean, but sums the projection of each element, applied one at a time in array
        /// order, before dividing by the element count.
        /// </summary>
        private static U MeanBy<T, U>(FSharpFunc<T, U> projection, T[] array)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            if (array.Length == 0)
            {
                throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputArrayEmptyString, "array");
            }

            U total = LanguagePrimitives.GenericZeroDynamic<U>();
            foreach (T item in array)
            {
                total = LanguagePrimitives.CheckedAdditionDynamic<U, U, U>(total, projection.Invoke(item));
            }
            return LanguagePrimitives.DivideByIntDynamic<U>(total, array.Length);
        }

        /// <summary>
        /// Subtraction and multiplication are bound at run time on the actual value types, and the
        /// product is then converted to U. Because the difference is squared, its sign does not
        /// matter: value 5 with average 2 and value -1 with average 2 both give 9.
        /// </summary>
        private static U SquaredDifference<T, U>(T value, T avg)
        {
            dynamic diff = (dynamic)value - (dynamic)avg;
            return (U)(diff * diff);
        }

        internal sealed partial class MedianByFunc<A, B> : FSharpFunc<IEnumerable<A>, B>
        {
            /// <summary>
            /// The projection is kept so the closure can apply it to the middle slice when invoked.
            /// </summary>
            public FSharpFunc<A, B> medianFunc;

            internal MedianByFunc(FSharpFunc<A, B> medianFunc)
            {
                this.medianFunc = medianFunc;
            }
        }

        /// <summary>
        /// Projects the first element of the slice it receives; for an odd length that slice holds
        /// exactly one element, the middle one.
        /// </summary>
        internal sealed class MedianByHeadFunc<A, B> : FSharpFunc<IEnumerable<A>, B>
        {
            public FSharpFunc<A, B> medianFunc;

            internal MedianByHeadFunc(FSharpFunc<A, B> medianFunc)
            {
                this.medianFunc = medianFunc;
            }

            public override B Invoke(IEnumerable<A> x)
            {
                return medianFunc.Invoke(SeqModule.Head(x));
            }
        }

        internal sealed partial class UnspecifiedSeqFunc<A> : FSharpFunc<IEnumerable<A>, A>
        {
            internal UnspecifiedSeqFunc()
            {
            }

            internal static readonly UnspecifiedSeqFunc<A> Instance = new UnspecifiedSeqFunc<A>();
        }

        /// <summary>
        /// Returns the first element of the slice unchanged and serves as the odd-length result for
        /// median.
        /// </summary>
        internal sealed class HeadIdentityFunc<A> : FSharpFunc<IEnumerable<A>, A>
        {
            internal HeadIdentityFunc()
            {
            }

            public override A Invoke(IEnumerable<A> x)
            {
                return Operators.Identity(SeqModule.Head(x));
            }

            internal static readonly HeadIdentityFunc<A> Instance = new HeadIdentityFunc<A>();
        }

        /// <summary>
        /// Uses the element itself as the sort key, so SortBy orders elements by their own default
        /// comparison.
        /// </summary>
        internal sealed class SortKeyIdentity<A> : FSharpFunc<A, A>
        {
            internal SortKeyIdentity()
            {
            }

            public override A Invoke(A x)
            {
                return Operators.Identity(x);
            }

            internal static readonly SortKeyIdentity<A> Instance = new SortKeyIdentity<A>();
        }

        internal sealed class DeviationFromMean<B, C> : FSharpFunc<B, C>
        {
            /// <summary>
            /// The mean is fixed when the closure is built, so every element is measured against
            /// the same value during MeanBy.
            /// </summary>
            public B avg;

            internal DeviationFromMean(B avg)
            {
                this.avg = avg;
            }

            public override C Invoke(B v)
            {
                return SquaredDifference<B, C>(v, avg);
            }
        }

        /// <summary>
        /// Identity map used only to produce a fresh array of the input elements; the extra type
        /// parameter is unused by Invoke.
        /// </summary>
        internal sealed class MeanIdentity<A, B> : FSharpFunc<A, A>
        {
            internal MeanIdentity()
            {
            }

            public override A Invoke(A x)
            {
                return Operators.Identity(x);
            }

            internal static readonly MeanIdentity<A, B> Instance = new MeanIdentity<A, B>();
        }

        /// <summary>
        /// Holds the mean of the unprojected elements and returns each element's squared distance
        /// from it.
        /// </summary>
        internal sealed class ValueFromAverage<A, B> : FSharpFunc<A, B>
        {
            public A avg;

            internal ValueFromAverage(A avg)
            {
                this.avg = avg;
            }

            public override B Invoke(A v)
            {
                return SquaredDifference<A, B>(v, avg);
            }
        }

        /// <summary>
        /// Two-argument closure that ignores the mean and passes the variance through unchanged.
        /// </summary>
        internal sealed class VarianceAccumulator<A, B> : OptimizedClosures.FSharpFunc<A, B, B>
        {
            internal VarianceAccumulator()
            {
            }

            public override B Invoke(A mean, B variance)
            {
                return variance;
            }

            internal static readonly VarianceAccumulator<A, B> Instance = new VarianceAccumulator<A, B>();
        }

        internal sealed class VarianceIdentity<A, B> : FSharpFunc<A, A>
        {
            internal VarianceIdentity()
            {
            }

            public override A Invoke(A x)
            {
                return Operators.Identity(x);
            }

            internal static readonly VarianceIdentity<A, B> Instance = new VarianceIdentity<A, B>();
        }

        /// <summary>
        /// Squares each element's distance from the stored mean, for variance on unprojected
        /// elements.
        /// </summary>
        internal sealed class SquaredDeviation<A, B> : FSharpFunc<A, B>
        {
            public A avg;

            internal SquaredDeviation(A avg)
            {
                this.avg = avg;
            }

            public override B Invoke(A v)
            {
                return SquaredDifference<A, B>(v, avg);
            }
        }

        /// <summary>
        /// Pass-through like VarianceAccumulator, but typed over the projected value and its
        /// squared-distance type.
        /// </summary>
        internal sealed class VarianceByAccumulator<B, C> : OptimizedClosures.FSharpFunc<B, C, C>
        {
            internal VarianceByAccumulator()
            {
            }

            public override C Invoke(B mean, C variance)
            {
                return variance;
            }

            internal static readonly VarianceByAccumulator<B, C> Instance = new VarianceByAccumulator<B, C>();
        }

        /// <summary>
        /// Measures projected values against the mean of the projections, not of the original
        /// elements.
        /// </summary>
        internal sealed class SquaredDeviationBy<B, C> : FSharpFunc<B, C>
        {
            public B avg;

            internal SquaredDeviationBy(B avg)
            {
                this.avg = avg;
            }

            public override C Invoke(B v)
            {
                return SquaredDifference<B, C>(v, avg);
            }
        }

        /// <summary>
        /// Returns the variance unchanged, so standardDeviationBy takes the square root of diffsAvg
        /// itself.
        /// </summary>
        internal sealed class StdDevAccumulator<B, C, D> : OptimizedClosures.FSharpFunc<B, C, C>
        {
            internal StdDevAccumulator()
            {
            }

            public override C Invoke(B mean, C variance)
            {
                return variance;
            }

            internal static readonly StdDevAccumulator<B, C, D> Instance = new StdDevAccumulator<B, C, D>();
        }

        /// <summary>
        /// Produces the squared terms whose average is later square-rooted in standardDeviationBy.
        /// </summary>
        internal sealed class StdDevDeviation<B, C, D> : FSharpFunc<B, C>
        {
            public B avg;

            internal StdDevDeviation(B avg)
            {
                this.avg = avg;
            }

            public override C Invoke(B v)
            {
                return SquaredDifference<B, C>(v, avg);
            }
        }

        /// <summary>
        /// Pass-through of the variance for standardDeviation on unprojected elements.
        /// </summary>
        internal sealed class StdDevAccumulatorPlain<A, B, C> : OptimizedClosures.FSharpFunc<A, B, B>
        {
            internal StdDevAccumulatorPlain()
            {
            }

            public override B Invoke(A mean, B variance)
            {
                return variance;
            }

            internal static readonly StdDevAccumulatorPlain<A, B, C> Instance = new StdDevAccumulatorPlain<A, B, C>();
        }

        internal sealed class StdDevIdentity<A, B, C> : FSharpFunc<A, A>
        {
            internal StdDevIdentity()
            {
            }

            public override A Invoke(A x)
            {
                return Operators.Identity(x);
            }

            internal static readonly StdDevIdentity<A, B, C> Instance = new StdDevIdentity<A, B, C>();
        }

        /// <summary>
        /// Produces the squared terms that standardDeviation averages and then square-roots.
        /// </summary>
        internal sealed class MeanDeviation<A, B, C> : FSharpFunc<A, B>
        {
            public A avg;

            internal MeanDeviation(A avg)
            {
                this.avg = avg;
            }

            public override B Invoke(A v)
            {
                return SquaredDifference<A, B>(v, avg);
            }
        }

        /// <summary>
        /// Identity map that copies the elements for meanAndStandardDeviation.
        /// </summary>
        internal sealed class MeanStdDevIdentity<A, B, C> : FSharpFunc<A, A>
        {
            internal MeanStdDevIdentity()
            {
            }

            public override A Invoke(A x)
            {
                return Operators.Identity(x);
            }

            internal static readonly MeanStdDevIdentity<A, B, C> Instance = new MeanStdDevIdentity<A, B, C>();
        }

        /// <summary>
        /// Holds the mean returned by meanAndStandardDeviation and squares each element's distance
        /// from it.
        /// </summary>
        internal sealed class MeanSquaredDeviation<A, B, C> : FSharpFunc<A, B>
        {
            public A avg;

            internal MeanSquaredDeviation(A avg)
            {
                this.avg = avg;
            }

            public override B Invoke(A v)
            {
                return SquaredDifference<A, B>(v, avg);
            }
        }

        /// <summary>
        /// Holds the mean of the projections that meanAndStandardDeviationBy returns, and squares
        /// each projected value's distance from it.
        /// </summary>
        internal sealed class SquaredDeviationTerm<B, C, D> : FSharpFunc<B, C>
        {
            public B avg;

            internal SquaredDeviationTerm(B avg)
            {
                this.avg = avg;
            }

            public override C Invoke(B v)
            {
                return SquaredDifference<B, C>(v, avg);
            }
        }

        /// <summary>
        /// Nested module with no members.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Module)]
        public static class Specialised
        {
        }
    }
}
