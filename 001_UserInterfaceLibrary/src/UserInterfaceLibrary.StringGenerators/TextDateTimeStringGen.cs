using System;
using System.Globalization;
using UtilitiesLib.Parsers;

namespace UserInterfaceLibrary.StringGenerators
{
    /// <summary>
    /// Makes names from a prefix, the current date and time and a suffix, such as "Scan_2024-01-31_12-30-45".
    /// </summary>
    public class TextDateTimeStringGen
    {
        /// <summary>
        /// The format of the date and time in the names.
        /// </summary>
        public const string DateTimeFormat = "yyyy-MM-dd_HH-mm-ss";

        private readonly string m_Prefix;
        private readonly string m_Suffix;

        public TextDateTimeStringGen(string prefix, string suffix)
        {
            m_Prefix = prefix ?? string.Empty;
            m_Suffix = suffix ?? string.Empty;
        }

        /// <summary>
        /// The prefix, "_" and the current date and time, then the suffix.
        /// </summary>
        public string GetComposedString()
        {
            var dateTime = DateTime.Now.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
            return (m_Prefix.Length > 0 ? m_Prefix + "_" : string.Empty) + dateTime + m_Suffix;
        }

        /// <summary>
        /// The text with the last date and time in <see cref="DateTimeFormat"/> it holds rewritten in another format;
        /// the text itself if it holds none.
        /// </summary>
        public static string ChangeDateTimeFormat(string text, string newFormat)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            var parser = new DateTimeFromStringParser();
            for (var start = text.Length - DateTimeFormat.Length; start >= 0; start--)
            {
                var date = parser.ParseDate(text.Substring(start, DateTimeFormat.Length), DateTimeFormat);
                if (date.HasValue)
                {
                    return text.Substring(0, start) + date.Value.ToString(newFormat) + text.Substring(start + DateTimeFormat.Length);
                }
            }
            return text;
        }
    }
}
