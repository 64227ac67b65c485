namespace PointsLib
{
    /// <summary>
    /// A point with a name, e.g. a surveyed control point (target) of a target-control file.
    /// </summary>
    public interface I3DNamedMonitoringPoint : I3DCoordinate
    {
        string Name { get; }
    }

    public class NamedMonitoringPoint3D : PointXYZ, I3DNamedMonitoringPoint
    {
        public NamedMonitoringPoint3D(double x, double y, double z, string name)
            : base(x, y, z)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// A point with the intensity of its return, as a scan gives it (the Livox lidar's points, the points of a scan file).
    /// </summary>
    public interface I3DIntenseTaggedPoint : I3DIntensityPoint, IDeepCloneable3DCoordinate<I3DIntenseTaggedPoint>
    {
    }
}
