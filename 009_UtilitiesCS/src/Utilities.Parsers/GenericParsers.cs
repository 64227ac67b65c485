/*
 * Parses a string into one of a fixed set of types (string, int, double, bool, byte and their
 * nullable forms) and reports success, with an error message on failure. Both generic methods hand
 * the work to the Type-based overload, passing typeof(T). One discards the parsed value and only
 * validates; the other casts the boxed result back to T. Blank or whitespace input is judged by
 * nullability before the type is considered, and any type outside the list falls through to "Type
 * not recognised".
 */
using System;
using Utilities.Extensions;
using System.Linq.Expressions;
using System.Threading;

namespace Utilities.Parsers
{
	public static class GenericParsers
	{        
        /// <summary>
        /// This validation-only form runs the full parse and then discards the value, so its result
        /// and error text match GenericParser for the same inputs.
        /// </summary>
        public static bool GenericParserValidateType<T>(string value, out string errorMessage, bool areNullsAllowed = true)
        {
            object temp = null;

            var validated = GenericParser(value, typeof(T), out temp, out errorMessage, areNullsAllowed);
            return validated;
        }

        /// <summary>
        /// This function will Parse the value to the specified generic type if the value can be converted to that type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <param name="parsedOutput"></param>
        /// <param name="errorMessage"></param>
        /// <param name="areNullsAllowed"></param>
        /// <returns></returns>
        public static bool GenericParser<T>(string value, out T parsedOutput, out string errorMessage, bool areNullsAllowed = true)
        {
            object temp = null;

            var validated = GenericParser(value, typeof(T), out temp, out errorMessage, areNullsAllowed);
    
            // The cast unboxes the object built by the Type-based overload, which holds a value of
            // T or, for a nullable T, of its underlying type.
            parsedOutput = (T)temp;
            return validated;
        }

        /// <summary>
        /// This function will Parse the value to the specified type if the value can be converted to that type.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="valueType"></param>
        /// <param name="parsedOutput"></param>
        /// <param name="errorMessage"></param>
        /// <param name="areNullsAllowed"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static bool GenericParser(string value, Type valueType, out object parsedOutput, out string errorMessage, bool areNullsAllowed = true, IFormatProvider format = null)
        {
            var validated = false;
            // A null provider falls back to the thread's current culture, so for double "1,5"
            // parses to 1.5 under a culture whose decimal separator is a comma.
            var formatProvider = format ?? Thread.CurrentThread.CurrentCulture;
            errorMessage = null;

            // Blank input is settled here for every type. With nulls allowed, reference types and
            // Nullable<> types pass (string, int?), while plain value types such as int fail with
            // the null message.
            if (String.IsNullOrWhiteSpace(value))
            {
                parsedOutput = valueType.GetDefault();

                if (!areNullsAllowed)
                {
                    validated = false;
                    errorMessage = "Value cannot be null";
                }
                else if(!valueType.IsValueType || Nullable.GetUnderlyingType(valueType) != null)
                {
                    validated = true;
                }
                else
                {
                    validated = false;
                    errorMessage = "Value cannot be null";
                }
                
            }
            else if (valueType == typeof(string))
            {
                validated = true;
                parsedOutput = Convert.ChangeType(value, valueType);            //If the value is not null, then it CAN be converted to a string.
            }
            else if (valueType == typeof(int?) || valueType == typeof(int))
            {
                var convertedValue = 0;
                // The Integer style allows surrounding whitespace and a leading sign only, so "12"
                // gives 12, while "1.0" or "abc" fail and leave convertedValue at 0.
                validated = int.TryParse(value,  System.Globalization.NumberStyles.Integer, formatProvider, out convertedValue);

                // Expression.Constant accepts the int for both int and int?, so one line serves
                // both types. On failure the output is 0, not null.
                parsedOutput = Expression.Constant(convertedValue, valueType).Value;
                if (!validated)
                    errorMessage = "Value must be an integer";
            }
            else if (valueType == typeof(double?) || valueType == typeof(double))
            {
                var convertedValue = 0d;
                validated = double.TryParse(value, System.Globalization .NumberStyles.Float, formatProvider, out convertedValue);

                parsedOutput = Expression.Constant(convertedValue, valueType).Value;
                if (!validated)
                    errorMessage = "Value must be a double";
            }
            else if (valueType == typeof(bool?) || valueType == typeof(bool))
            {
                var convertedValue = false;
                // bool.TryParse takes no format provider and accepts "true" or "false" in any
                // letter case, but not "1" or "yes".
                validated = bool.TryParse(value, out convertedValue);

                parsedOutput = Expression.Constant(convertedValue, valueType).Value;
                if (!validated)
                    errorMessage = "Value must be a boolean";
            }
            else if (valueType == typeof(byte?) || valueType == typeof(Nullable<byte>) || valueType == typeof(byte) || valueType == typeof(System.Nullable<byte>))
            {
                var convertedValue = (byte) 0;
                validated = byte.TryParse(value, System.Globalization.NumberStyles.Number, formatProvider, out convertedValue);

                parsedOutput = Expression.Constant(convertedValue, valueType).Value;
                if (!validated)
                    errorMessage = "Value must be a byte in an decimal number style";
            }
            else
            {
                // The error message covers unlisted types such as long or decimal, even when the
                // text itself would parse.
                parsedOutput = valueType.GetDefault();
                validated = false;

                errorMessage = "Type not recognised";
            }

            return validated;
        }
    }
}
