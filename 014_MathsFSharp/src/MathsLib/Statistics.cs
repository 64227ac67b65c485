using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics;
using Microsoft.FSharp.Core;

namespace MathsLib
{
    public static partial class Seq
    {
        /// Mean of two values of any type with + and division by an int.
        internal static B MeanOfPair<B>(B first, B second)
        {
            return LanguagePrimitives.DivideByIntDynamic<B>(LanguagePrimitives.CheckedAdditionDynamic<B, B, B>(first, second), 2);
        }

        /// Median of an even count: the mean of f over the two middle elements (the first two of the sequence given).
        [Serializable]
        internal class MiddlePairFunc<A, B> : FSharpFunc<IEnumerable<A>, B>
        {
            public FSharpFunc<A, B> medianFunc;

            internal MiddlePairFunc(FSharpFunc<A, B> medianFunc)
            {
                this.medianFunc = medianFunc;
            }

            public override B Invoke(IEnumerable<A> middle)
            {
                A[] pair = middle.Take(2).ToArray();
                return MeanOfPair(medianFunc.Invoke(pair[0]), medianFunc.Invoke(pair[1]));
            }
        }

        /// Median of an even count: the mean of the two middle elements (the first two of the sequence given).
        [Serializable]
        internal sealed class MiddlePairSelector<A> : FSharpFunc<IEnumerable<A>, A>
        {
            internal static readonly MiddlePairSelector<A> MiddlePairSelectorInstance = new MiddlePairSelector<A>();

            public override A Invoke(IEnumerable<A> middle)
            {
                A[] pair = middle.Take(2).ToArray();
                return MeanOfPair(pair[0], pair[1]);
            }
        }

        /// The same mean of the middle pair, under the name Seq.Specialised uses.
        [Serializable]
        internal sealed class SpecialisedMiddlePairFunc<A, B> : MiddlePairFunc<A, B>
        {
            internal SpecialisedMiddlePairFunc(FSharpFunc<A, B> medianFunc) : base(medianFunc)
            {
            }
        }

        [Serializable]
        internal sealed class SpecialisedHeadMedianFunc<A, B> : FSharpFunc<IEnumerable<A>, B>
        {
            public FSharpFunc<A, B> medianFunc;

            internal SpecialisedHeadMedianFunc(FSharpFunc<A, B> medianFunc)
            {
                this.medianFunc = medianFunc;
            }

            public override B Invoke(IEnumerable<A> middle)
            {
                return medianFunc.Invoke(middle.First());
            }
        }
    }

    public static partial class Array
    {
        internal sealed partial class MedianByFunc<A, B>
        {
            public override B Invoke(IEnumerable<A> middle)
            {
                A[] pair = middle.Take(2).ToArray();
                return Seq.MeanOfPair(medianFunc.Invoke(pair[0]), medianFunc.Invoke(pair[1]));
            }
        }

        internal sealed partial class UnspecifiedSeqFunc<A>
        {
            public override A Invoke(IEnumerable<A> middle)
            {
                A[] pair = middle.Take(2).ToArray();
                return Seq.MeanOfPair(pair[0], pair[1]);
            }
        }
    }

    /// <summary>Least-squares fits of y = f(x) to (x, y) points.</summary>
    public static class LinearLeastSquaresFunctions
    {
        [Serializable]
        public abstract class FitType
        {
            internal FitType()
            {
            }

            public static FitType NewPolynomial(int item)
            {
                return new Polynomial(item);
            }

            /// y = c0 + c1 x + ... + cn x^n, n the order.
            [Serializable]
            public sealed class Polynomial : FitType
            {
                internal readonly int item;

                internal Polynomial(int item)
                {
                    this.item = item;
                }
            }
        }

        /// Returns the fitted function of the given type through the points (key x, value y).
        public static FSharpFunc<double, double> fitBy(FitType fitType, IDictionary<double, double> data)
        {
            int order = ((FitType.Polynomial)fitType).item;
            double[] coefficients = Fit.Polynomial(data.Keys.ToArray(), data.Values.ToArray(), order);
            return FuncConvert.FromFunc<double, double>(x => MathNet.Numerics.Polynomial.Evaluate(x, coefficients));
        }

        // The two fit functions FitSupport.FitFunctions lists.
        internal static class Exp
        {
            internal static readonly FSharpFunc<double, double> Function = FuncConvert.FromFunc<double, double>(Math.Exp);
        }

        internal static class Log
        {
            internal static readonly FSharpFunc<double, double> Function = FuncConvert.FromFunc<double, double>(Math.Log);
        }
    }
}
