using System;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using Utilities.Enumerations;

namespace UtilitiesLib.Extensions
{
    /// <summary>
    /// Reads the attributes of settings elements. The settings files are written with the invariant culture,
    /// so each parser runs under the invariant culture (double.Parse and the like read "0.5" on any machine).
    /// </summary>
    public static class XElementExtensions
    {
        /// <summary>
        /// Parses the attribute into <paramref name="value"/>; a missing or unreadable attribute leaves it as it was.
        /// </summary>
        /// <returns>True if the attribute was there and parsed.</returns>
        public static bool TryGetAttributeAs<T>(this XElement element, string name, Func<string, T> parser, ref T value)
        {
            var text = element?.Attribute(name)?.Value;
            if (text == null)
                return false;

            try
            {
                value = ParseInvariant(text, parser);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the attribute's text into <paramref name="value"/>; a missing attribute leaves it as it was.
        /// </summary>
        public static bool TryGetAttributeAsString(this XElement element, string name, ref string value)
        {
            var attribute = element?.Attribute(name);
            if (attribute == null)
                return false;

            value = attribute.Value;
            return true;
        }

        /// <summary>
        /// Reads an enumeration member by its name (or by an old name its <see cref="EnumMap{T}"/> maps);
        /// a missing or unknown name leaves <paramref name="value"/> as it was.
        /// </summary>
        public static bool TryGetAttributeAsEnum<T>(this XElement element, string name, ref T value) where T : struct, Enum
        {
            var text = element?.Attribute(name)?.Value;
            if (text == null || !EnumMap<T>.TryGetValue(text, out var member))
                return false;

            value = member;
            return true;
        }

        /// <summary>
        /// Parses a required attribute.
        /// </summary>
        /// <exception cref="XmlException">The attribute is missing.</exception>
        public static T GetAttributeAs<T>(this XElement element, string name, Func<string, T> parser)
        {
            return ParseInvariant(GetRequiredAttribute(element, name), parser);
        }

        /// <summary>
        /// Reads a required enumeration attribute by member name (or old name).
        /// </summary>
        /// <exception cref="XmlException">The attribute is missing or names no member.</exception>
        public static T GetAttributeAsEnum<T>(this XElement element, string name) where T : struct, Enum
        {
            var text = GetRequiredAttribute(element, name);
            if (!EnumMap<T>.TryGetValue(text, out var value))
                throw new XmlException($"Attribute '{name}' of element '{element.Name}' holds '{text}', which is no {typeof(T).Name}.");

            return value;
        }

        private static string GetRequiredAttribute(XElement element, string name)
        {
            var attribute = element.Attribute(name);
            if (attribute == null)
                throw new XmlException($"Element '{element.Name}' has no attribute '{name}'.");

            return attribute.Value;
        }

        private static T ParseInvariant<T>(string text, Func<string, T> parser)
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                return parser(text);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
