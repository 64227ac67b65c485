using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PointsLib.ColourMaps;

namespace PointsLib.Rendering
{
    /// <summary>
    /// A colour map over a range of values (in metres for displacements and thicknesses): its limits, a neutral zone
    /// of values shown in the neutral colour, and the nominal ranges offered as presets.
    /// </summary>
    public abstract class ColourMap : IColourMap
    {
        /// <summary>
        /// The colour of values in the neutral zone.
        /// </summary>
        public static readonly Color NeutralColour = Color.FromArgb(192, 192, 192);

        private const double s_Tolerance = 1e-9;

        protected ColourMap(ColourMapTypes type, CustomColourMapTypes allowedCustomRangeType, IEnumerable<double> presets, double range)
        {
            Type = type;
            AllowedCustomRangeType = allowedCustomRangeType;
            Presets = presets.ToList();
            ChangeRange(range);
        }

        public ColourMapTypes Type { get; }

        public CustomColourMapTypes AllowedCustomRangeType { get; }

        /// <summary>
        /// The nominal ranges offered as presets.
        /// </summary>
        public IReadOnlyList<double> Presets { get; }

        public double Minimum { get; private set; }

        public double Maximum { get; private set; }

        public double NeutralZone { get; private set; }

        /// <summary>
        /// Half the span of the map.
        /// </summary>
        public double NominalRange => (Maximum - Minimum) / 2;

        public void ChangeLimits(double minimum, double maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        /// <summary>
        /// Sets the limits for the nominal range.
        /// </summary>
        public void ChangeRange(double range)
        {
            ChangeLimits(MinimumForRange(range), MaximumForRange(range));
        }

        public void SetNeutralZone(double neutralZone)
        {
            NeutralZone = Math.Abs(neutralZone);
        }

        /// <summary>
        /// Whether the limits are those of one of the presets.
        /// </summary>
        public bool IsAPreset()
        {
            return Presets.Any(p => Math.Abs(MinimumForRange(p) - Minimum) < s_Tolerance && Math.Abs(MaximumForRange(p) - Maximum) < s_Tolerance);
        }

        public abstract Color GetColor(double value);

        /// <summary>
        /// The limits of a nominal range: from minus it to it.
        /// </summary>
        protected virtual double MinimumForRange(double range) => -range;

        protected virtual double MaximumForRange(double range) => range;

        /// <summary>
        /// The colour at the fraction (clamped to 0-1) along equally spaced colour stops, blended linearly.
        /// </summary>
        protected static Color Ramp(double fraction, params Color[] stops)
        {
            double position = Math.Max(0, Math.Min(1, double.IsNaN(fraction) ? 0 : fraction)) * (stops.Length - 1);
            int i = Math.Min((int)position, stops.Length - 2);
            double t = position - i;
            Color a = stops[i], b = stops[i + 1];
            return Color.FromArgb((int)Math.Round(a.R + (b.R - a.R) * t), (int)Math.Round(a.G + (b.G - a.G) * t), (int)Math.Round(a.B + (b.B - a.B) * t));
        }

        /// <summary>
        /// Where the value lies between two bounds (0 at the first, 1 at the second).
        /// </summary>
        protected static double Fraction(double value, double from, double to)
        {
            return to == from ? 1 : (value - from) / (to - from);
        }
    }
}
