using System.Drawing;

namespace PointsLib.Rendering
{
    /// <summary>
    /// A 3-D point with the colour it is drawn in.
    /// </summary>
    internal sealed class ColourablePointXYZ : PointXYZ, IColourable3DPoint
    {
        public ColourablePointXYZ(double x, double y, double z)
            : base(x, y, z)
        {
        }

        public byte Red { get; set; }

        public byte Green { get; set; }

        public byte Blue { get; set; }
    }

    public static class ColourableExtensions
    {
        /// <summary>
        /// A point at the coordinate's place, in the colour.
        /// </summary>
        public static IColourable3DPoint AsColourablePoint(this I3DCoordinate coordinate, Color colour)
        {
            return new ColourablePointXYZ(coordinate.X, coordinate.Y, coordinate.Z) { Red = colour.R, Green = colour.G, Blue = colour.B };
        }
    }
}
