using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;

namespace PointsLib.Utility
{
    public static class ReflectionUtils
    {
        /// <summary>
        /// Raises an ArgumentException with the message, naming the argument that the quotation holds
        /// (<c>&lt;@ value @&gt;</c> of a named value).
        /// </summary>
        /// <typeparam name="T">The type that the raising expression stands for.</typeparam>
        public static T raiseReflectiveArgumentException<T>(FSharpExpr expression, string message)
        {
            FSharpOption<Tuple<object, Type, string>> named = PatternsModule.ValueWithNamePattern(expression);
            throw new ArgumentException(message, named == null ? expression.ToString() : named.Value.Item3);
        }
    }
}
