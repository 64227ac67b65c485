namespace PointsLib.Geometry
{
    public interface IDeepCloneable<T>
    {
        T DeepClone();
    }
}
