using MathsLib;
using PointsLib.Rendering;

namespace PointsLib.Monitoring
{
    /// <summary>
    /// A point of a scan whose surface is followed over time (3-D scanners return their scans as
    /// such points), with the colour it is shown in.
    /// </summary>
    public interface IMonitorable : IDeepCloneable3DCoordinate<IMonitorable>, I3DIntensityPoint, IColourable3DPoint
    {
    }

    public static class MonitorableFactory
    {
        public static IMonitorable CreateCartesian(Vector3d position)
        {
            return new MonitorablePoint(position.X, position.Y, position.Z);
        }

        internal class MonitorablePoint : PointXYZ, IMonitorable
        {
            public MonitorablePoint(double x, double y, double z)
                : base(x, y, z)
            {
            }

            public MonitorablePoint(double x, double y, double z, byte intensity)
                : base(x, y, z)
            {
                Intensity = intensity;
            }

            public byte Intensity { get; }

            public byte Red { get; set; }

            public byte Green { get; set; }

            public byte Blue { get; set; }
        }
    }
}
