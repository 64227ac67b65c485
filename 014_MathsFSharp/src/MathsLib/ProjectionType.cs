namespace MathsLib
{
    /// <summary>
    /// How a camera projects: with perspective, or orthographically (parallel rays).
    /// </summary>
    public enum ProjectionType { Perspective, Othographic }
}
