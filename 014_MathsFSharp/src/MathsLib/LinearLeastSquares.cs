/*
 * Turns sample points into a callable polynomial least-squares fit. Numeric keys go straight to
 * PolynomialFit. Date keys are sorted, turned into offsets from the earliest date, fitted with
 * fitBy, and wrapped so the returned function takes DateTime.
 */
using System;
using System.Collections.Generic;
using MathsHelpers;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MathsLib
{
    [Serializable]
    public class LinearLeastSquares
    {
        public static Func<double, double> FitByPolynomial(IDictionary<double, double> data, int polyOrder)
        {
            return new Func<double, double>(new FitSupport.PolynomialFit(data, polyOrder).Invoke);
        }

        public static Func<DateTime, double> FitByPolynomial(IDictionary<DateTime, double> data, int polyOrder)
        {
            IEnumerable<KeyValuePair<DateTime, double>> sorted =
                SeqModule.SortBy<KeyValuePair<DateTime, double>, DateTime>(FitSupport.TimeKeySelector.Instance, data);
            // The earliest time is the origin for the offsets. Head throws if data is empty.
            DateTime start = SeqModule.Head(sorted).Key;
            FSharpMap<double, double> points = MapModule.OfSeq<double, double>(
                SeqModule.Map<KeyValuePair<DateTime, double>, Tuple<double, double>>(new FitSupport.ElapsedSecondsSelector(start), sorted));
            FSharpFunc<double, double> fit = LinearLeastSquaresFunctions.fitBy(LinearLeastSquaresFunctions.FitType.NewPolynomial(polyOrder), points);
            FSharpFunc<double, double> wrapped = new FitSupport.FunctionWrapper(fit);
            // The invoker keeps the same start, so each queried date is offset from the same
            // origin as the fitted data.
            return new Func<DateTime, double>(new FitSupport.TimedFunctionInvoker(start, wrapped).Invoke);
        }
    }
}
