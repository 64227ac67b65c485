using MathsLib;

namespace PointsLib.Monitoring
{
    /// <summary>
    /// A point of a scan whose surface is followed over time (3-D scanners return their scans as
    /// such points).
    /// </summary>
    public interface IMonitorable : IDeepCloneable3DCoordinate<IMonitorable>
    {
    }

    public static class MonitorableFactory
    {
        public static IMonitorable CreateCartesian(Vector3d position)
        {
            return new MonitorablePoint(position.X, position.Y, position.Z);
        }

        private class MonitorablePoint : PointXYZ, IMonitorable
        {
            public MonitorablePoint(double x, double y, double z)
                : base(x, y, z)
            {
            }
        }
    }
}
