using System.Drawing;

namespace PointsLib.Rendering
{
    /// <summary>
    /// Maps a value (a displacement, a thickness, an intensity) to the colour it is shown in.
    /// </summary>
    public interface IColourMap
    {
        Color GetColor(double value);
    }
}
