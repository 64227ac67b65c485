using System.Drawing;

namespace PointsLib.Rendering
{
    /// <summary>
    /// Maps a value (a displacement, a thickness, an intensity) to the colour it is shown in.
    /// </summary>
    public interface IColourMap
    {
        double Minimum { get; }

        double Maximum { get; }

        /// <summary>
        /// Values this close to the map's neutral value are shown in its neutral colour (none by default).
        /// </summary>
        double NeutralZone => 0;

        Color GetColor(double value);
    }
}
