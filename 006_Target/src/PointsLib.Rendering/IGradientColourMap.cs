namespace PointsLib.Rendering
{
    /// <summary>
    /// A colour map that shades values along a continuous gradient (rather than in manual bands).
    /// </summary>
    public interface IGradientColourMap : IColourMap
    {
    }
}
