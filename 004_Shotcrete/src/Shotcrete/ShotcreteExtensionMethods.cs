/*
 * Recolours point collections in place by writing red, green and blue onto each point, taken from
 * a colour map of thickness or intensity, or from one fixed colour. Each loop runs in parallel
 * through PLINQ's ForAll, so GetColor and the point setters are called from several threads at
 * once. The intensity and fixed-colour methods return the same points wrapped by AsI3DPointSet.
 */
using PointsLib;
using PointsLib.Monitoring;
using System;
using System.Collections.Generic;
using System.Drawing;
using PointsLib.Rendering;
using System.Linq;
using Double = System.Double;
using Math = System.Math;

namespace Shotcrete
{
    public static class ShotcreteExtensionMethods
    {
        /// <summary>
        /// Color a set of displaced points by their thickness field.
        /// </summary>
        public static void ColourPointsByThickness(this IEnumerable<IDisplacedPoint> points, IColourMap colourMap)
        {
            if (points == null) throw new ArgumentNullException(nameof(points));
            if (colourMap == null) throw new ArgumentNullException(nameof(colourMap));

            points.AsParallel().ForAll(pt =>
            {
                var sign = Math.Sign(pt.GetThinknessVector().Dot(pt.ReferencePoint.AsVector3d()));
                // Only the map colour's R, G and B are copied; its alpha is dropped.
                Color c = colourMap.GetColor(pt.GetThickness());
                pt.Red = c.R;
                pt.Green = c.G;
                pt.Blue = c.B;
            });
        }

        public static I3DPointSet<IMonitorable> ColourPointsByIntensity<T>(
            this IEnumerable<IMonitorable> points, IColourMap colourMap)
        {
            if (points == null) throw new ArgumentNullException(nameof(points));
            if (colourMap == null) throw new ArgumentNullException(nameof(colourMap));

            points.AsParallel().ForAll(pt =>
            {
                Color c = colourMap.GetColor(pt.Intensity);
                pt.Red = c.R;
                pt.Green = c.G;
                pt.Blue = c.B;
            });
            // ForAll blocks until every point is coloured, so the returned set already holds the
            // new colours.
            return points.AsI3DPointSet();
        }

        public static I3DPointSet<IMonitorable> ColourPoints<T>(this IEnumerable<IMonitorable> points,
            System.Windows.Media.Color colour)
        {
            if (points == null) throw new ArgumentNullException(nameof(points));

            points.AsParallel().ForAll(pt =>
            {
                // Only R, G and B are copied; the colour's alpha is not stored.
                pt.Red = colour.R;
                pt.Green = colour.G;
                pt.Blue = colour.B;
            });
            return points.AsI3DPointSet();
        }
    }
}
