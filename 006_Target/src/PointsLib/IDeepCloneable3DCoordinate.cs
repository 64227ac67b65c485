namespace PointsLib
{
    /// <summary>
    /// A point type that scan-to-scan alignment can hand back as the set it aligned (the methodologies' type argument).
    /// </summary>
    public interface IDeepCloneable3DCoordinate<T> : I3DCoordinate
    {
    }
}
