using System.Collections.Generic;
using System.Xml.Linq;

namespace UserInterfaceLibrary.ColourMaps
{
    /// <summary>
    /// A colour-map range offered to the user (in metres): its limits, its neutral zone, whether it is offered, and the
    /// name it is shown by. Ranges are equal when their limits and neutral zones are.
    /// </summary>
    public class ColourMapRange
    {
        private static readonly double[] s_DefaultMaxima = { 0.05, 0.1, 0.15, 0.2, 0.3 };
        private const double s_DefaultNeutralZone = 0.005;

        public ColourMapRange(double minimum, double maximum, double neutralZone, bool enabled)
        {
            Minimum = minimum;
            Maximum = maximum;
            NeutralZone = neutralZone;
            Enabled = enabled;
        }

        /// <summary>
        /// A range saved by <see cref="ToXML"/> (a ColourMapPresetRange element of the acquisition settings).
        /// </summary>
        public ColourMapRange(XElement xml)
            : this((double)xml.Attribute(XMLNames.Minimum), (double)xml.Attribute(XMLNames.Maximum), (double)xml.Attribute(XMLNames.NeutralZone), (bool)xml.Attribute(XMLNames.Enabled))
        {
            DisplayName = (string)xml.Attribute(XMLNames.DisplayName);
        }

        private static class XMLNames
        {
            public const string Element = "ColourMapPresetRange";
            public const string Minimum = "Minimum";
            public const string Maximum = "Maximum";
            public const string NeutralZone = "NeutralZone";
            public const string Enabled = "Enabled";
            public const string DisplayName = "DisplayName";
        }

        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public double NeutralZone { get; set; }

        public bool Enabled { get; set; }

        public string DisplayName { get; set; }

        public XElement ToXML()
        {
            return new XElement(XMLNames.Element,
                new XAttribute(XMLNames.Minimum, Minimum),
                new XAttribute(XMLNames.Maximum, Maximum),
                new XAttribute(XMLNames.NeutralZone, NeutralZone),
                new XAttribute(XMLNames.Enabled, Enabled),
                DisplayName == null ? null : new XAttribute(XMLNames.DisplayName, DisplayName));
        }

        public ColourMapRange Clone()
        {
            return new ColourMapRange(Minimum, Maximum, NeutralZone, Enabled) { DisplayName = DisplayName };
        }

        /// <summary>
        /// The ranges offered when none are set: from 0 to 50, 100, 150, 200 and 300 mm, with a 5 mm neutral zone.
        /// </summary>
        public static List<ColourMapRange> GetDefaults()
        {
            var ranges = new List<ColourMapRange>();
            foreach (double maximum in s_DefaultMaxima)
            {
                ranges.Add(new ColourMapRange(0, maximum, s_DefaultNeutralZone, true));
            }
            return ranges;
        }

        public override bool Equals(object obj)
        {
            return obj is ColourMapRange other && other.Minimum == Minimum && other.Maximum == Maximum && other.NeutralZone == NeutralZone;
        }

        public override int GetHashCode()
        {
            return System.HashCode.Combine(Minimum, Maximum, NeutralZone);
        }
    }
}
