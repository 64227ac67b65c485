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

        /// <summary>
        /// Raises an ArgumentNullException naming the argument that the quotation holds.
        /// </summary>
        public static T raiseReflectiveArgumentNullException<T>(FSharpExpr expression)
        {
            FSharpOption<Tuple<object, Type, string>> named = PatternsModule.ValueWithNamePattern(expression);
            throw new ArgumentNullException(named == null ? expression.ToString() : named.Value.Item3);
        }

        /// <summary>
        /// The name of the property that the quotation gets (<c>&lt;@ this.Property @&gt;</c>).
        /// </summary>
        public static string getPropertyNameFromExpression(FSharpExpr expression)
        {
            var propertyGet = PatternsModule.PropertyGetPattern(expression);
            if (propertyGet == null)
            {
                throw new ArgumentException("The expression does not get a property.", nameof(expression));
            }
            return propertyGet.Value.Item2.Name;
        }
    }
}
