using System;
using System.Collections.Generic;
using System.Drawing;
using PointsLib.Rendering;

namespace PointsLib.Extensions
{
    /// <summary>
    /// Colours points in place, for drawing.
    /// </summary>
    public static class ColourPointsExtensions
    {
        /// <summary>
        /// Shades the points in the colour by height: a quarter of its brightness at <paramref name="minZ"/> (and
        /// below), all of it at <paramref name="maxZ"/> (and above, and everywhere when the two are equal).
        /// </summary>
        public static void ColourPointsByElevation<T>(this IEnumerable<T> points, float minZ, float maxZ, Color colour) where T : IColourable3DPoint
        {
            foreach (T pt in points)
            {
                double fraction = maxZ > minZ ? Math.Max(0, Math.Min(1, (pt.Z - minZ) / (maxZ - minZ))) : 1;
                SetColour(pt, Blend(Color.FromArgb(colour.R / 4, colour.G / 4, colour.B / 4), colour, fraction));
            }
        }

        public static void ColourPointsWhite<T>(this IEnumerable<T> points) where T : IColourable3DPoint
        {
            foreach (T pt in points)
            {
                SetColour(pt, Color.White);
            }
        }

        /// <summary>
        /// Colours the points by intensity, from the minimum colour at <paramref name="minimum"/> (and below) to the
        /// maximum colour at <paramref name="maximum"/> (and above); a point with no intensity counts as 0.
        /// </summary>
        public static void ColourPointsByIntensity<T>(this IEnumerable<T> points, ushort minimum, ushort maximum, Color minimumColour, Color maximumColour) where T : IColourable3DPoint
        {
            foreach (T pt in points)
            {
                SetColour(pt, Blend(minimumColour, maximumColour, Fraction(Intensity(pt) - minimum, maximum - minimum)));
            }
        }

        /// <summary>
        /// As <see cref="ColourPointsByIntensity"/>, on the logarithm of the intensity above the minimum (dim returns spread out).
        /// </summary>
        public static void ColourPointsByLogIntensity<T>(this IEnumerable<T> points, ushort minimum, ushort maximum, Color minimumColour, Color maximumColour) where T : IColourable3DPoint
        {
            foreach (T pt in points)
            {
                double above = Math.Max(0, Intensity(pt) - minimum);
                SetColour(pt, Blend(minimumColour, maximumColour, Fraction(Math.Log(1 + above), Math.Log(1 + Math.Max(0, maximum - minimum)))));
            }
        }

        private static double Intensity(IColourable3DPoint pt)
        {
            return pt is I3DIntensityPoint intense ? intense.Intensity : 0;
        }

        private static double Fraction(double value, double span)
        {
            return span > 0 ? Math.Max(0, Math.Min(1, value / span)) : (value > 0 ? 1 : 0);
        }

        private static Color Blend(Color from, Color to, double fraction)
        {
            return Color.FromArgb((int)Math.Round(from.R + (to.R - from.R) * fraction), (int)Math.Round(from.G + (to.G - from.G) * fraction), (int)Math.Round(from.B + (to.B - from.B) * fraction));
        }

        private static void SetColour(IColourable3DPoint pt, Color colour)
        {
            pt.Red = colour.R;
            pt.Green = colour.G;
            pt.Blue = colour.B;
        }
    }
}
