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
    }
}
