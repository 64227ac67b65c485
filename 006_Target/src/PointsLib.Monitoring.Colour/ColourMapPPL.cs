using System;
using System.Drawing;
using PointsLib.Rendering;

namespace PointsLib.Monitoring.Colour
{
    /// <summary>
    /// A diverging colour map over a range: blue at the minimum, white half way, red at the maximum; values
    /// outside the range take the colour of its nearer end.
    /// </summary>
    public class ColourMapPPL : IColourMap
    {
        public ColourMapPPL(double minimum, double maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public double Minimum { get; }

        public double Maximum { get; }

        public Color GetColor(double value)
        {
            double t = Maximum > Minimum ? Math.Clamp((value - Minimum) / (Maximum - Minimum), 0, 1) : 0.5;
            int fade = (int)Math.Round(255 * (1 - 2 * Math.Abs(t - 0.5)));
            return t < 0.5 ? Color.FromArgb(fade, fade, 255) : Color.FromArgb(255, fade, fade);
        }
    }
}
