using System;
using System.Globalization;

namespace UtilitiesLib.Parsers
{
    /// <summary>
    /// Finds a date and time written in a text, such as the time stamp in a scan name.
    /// </summary>
    public class DateTimeFromStringParser
    {
        /// <summary>
        /// Reads the date in the text by a pattern: a date format (invariant culture) with a '*' at its start and/or end
        /// standing for any other text ("*yyyy-MM-dd_HH-mm-ss" reads "Scan_2024-01-31_12-30-45").
        /// </summary>
        /// <returns>The date, or null if the text does not match.</returns>
        public DateTime? ParseDate(string text, string pattern)
        {
            if (text == null || string.IsNullOrEmpty(pattern))
                return null;

            var anyBefore = pattern.StartsWith("*");
            var anyAfter = pattern.EndsWith("*") && pattern.Length > 1;
            var format = pattern.Trim('*');

            for (var start = 0; start <= (anyBefore ? text.Length : 0); start++)
            {
                for (var end = text.Length; end >= (anyAfter ? start : text.Length); end--)
                {
                    DateTime date;
                    if (DateTime.TryParseExact(text.Substring(start, end - start), format, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                        return date;
                }
            }
            return null;
        }
    }
}
