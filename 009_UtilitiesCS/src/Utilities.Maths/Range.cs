using System;
using System.Globalization;

namespace Utilities.Maths
{
    /// <summary>
    /// A span of values from <see cref="Minimum"/> to <see cref="Maximum"/>; an infinite end stands for "below" or "above".
    /// </summary>
    public class Range<T> where T : IComparable<T>
    {
        public Range(T minimum, T maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public T Minimum { get; }

        public T Maximum { get; }

        /// <summary>
        /// A label such as "150 - 200", "&lt; 150" or "&gt; 400", with the values multiplied by <paramref name="scale"/> (e.g. 1000 for metres to millimetres).
        /// </summary>
        public string ToString(int decimalPlaces, double scale)
        {
            var minimum = Convert.ToDouble(Minimum, CultureInfo.InvariantCulture) * scale;
            var maximum = Convert.ToDouble(Maximum, CultureInfo.InvariantCulture) * scale;
            var format = "F" + decimalPlaces;
            if (double.IsNegativeInfinity(minimum))
                return "< " + maximum.ToString(format, CultureInfo.CurrentCulture);
            if (double.IsPositiveInfinity(maximum))
                return "> " + minimum.ToString(format, CultureInfo.CurrentCulture);
            return minimum.ToString(format, CultureInfo.CurrentCulture) + " - " + maximum.ToString(format, CultureInfo.CurrentCulture);
        }
    }
}
