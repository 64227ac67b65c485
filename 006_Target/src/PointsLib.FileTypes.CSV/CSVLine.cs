using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace PointsLib.FileTypes.CSV
{
    /// <summary>
    /// Lines of the CSV files: comma-separated fields, a field holding a comma, a quote or outer spaces written in
    /// double quotes (a quote inside doubled); values in the invariant culture, an empty field for null.
    /// </summary>
    internal static class CSVLine
    {
        internal static string[] Split(string line)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (quoted)
                {
                    if (ch == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (ch == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        field.Append(ch);
                    }
                }
                else if (ch == '"')
                {
                    quoted = true;
                }
                else if (ch == ',')
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(ch);
                }
            }
            fields.Add(field.ToString());
            return fields.ToArray();
        }

        internal static string Join(IEnumerable<string> fields)
        {
            return string.Join(",", fields.Select(f => f.IndexOfAny(new[] { ',', '"' }) >= 0 || f.Trim() != f
                ? "\"" + f.Replace("\"", "\"\"") + "\"" : f));
        }

        /// <summary>
        /// The lines of a CSV file of the objects: the header naming the columns, then a line an object.
        /// </summary>
        internal static IEnumerable<string> Lines<T>(IEnumerable<T> items, PropertyInfo[] columns, int? decimalPlaces)
        {
            yield return Join(columns.Select(p => p.Name));
            foreach (T item in items)
            {
                yield return Join(columns.Select(p => Format(p.GetValue(item), decimalPlaces)));
            }
        }

        /// <summary>
        /// The public read/write properties of the type, in the order they are declared.
        /// </summary>
        internal static PropertyInfo[] Columns(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                .OrderBy(p => p.MetadataToken)
                .ToArray();
        }

        /// <param name="decimalPlaces">Digits after the point of floating-point values; null for all that tell the value.</param>
        internal static string Format(object value, int? decimalPlaces)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (decimalPlaces.HasValue && (value is double || value is float))
            {
                return Convert.ToDouble(value).ToString("F" + decimalPlaces.Value, CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <exception cref="FormatException">The text is not a value of the type.</exception>
        internal static object Parse(string text, Type type)
        {
            text = text.Trim();
            Type underlying = Nullable.GetUnderlyingType(type);
            if (text.Length == 0 && (underlying != null || !type.IsValueType))
            {
                return type == typeof(string) ? string.Empty : null;
            }
            type = underlying ?? type;
            try
            {
                return type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                throw new FormatException(e.Message, e);
            }
        }
    }
}
