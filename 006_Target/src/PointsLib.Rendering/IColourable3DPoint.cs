namespace PointsLib.Rendering
{
    /// <summary>
    /// A point with the colour (0-255 per channel) it is drawn in.
    /// </summary>
    public interface IColourable3DPoint : I3DCoordinate
    {
        byte Red { get; set; }

        byte Green { get; set; }

        byte Blue { get; set; }

        /// <summary>
        /// Opacity (0-255); a point that does not say is opaque, and one of opacity 0 is not drawn.
        /// </summary>
        byte Alpha
        {
            get { return 255; }
        }
    }
}
