using System.Collections.Generic;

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

        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public double NeutralZone { get; set; }

        public bool Enabled { get; set; }

        public string DisplayName { get; set; }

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
