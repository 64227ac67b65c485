using MathsLib;

namespace PointsLib.Monitoring.Technical
{
    /// <summary>
    /// A displaced point that stands at its reference point's place and carries the displacement as an offset
    /// (the layout of a .sar file's displacement triples).
    /// </summary>
    public class MonitoringPsuedoPoint : PointXYZ, IDisplacedPoint
    {
        public MonitoringPsuedoPoint(IMonitorable reference, Vector3d offset)
            : base(reference.X, reference.Y, reference.Z)
        {
            ReferencePoint = reference;
            OffsetX = offset.X;
            OffsetY = offset.Y;
            OffsetZ = offset.Z;
        }

        public IMonitorable ReferencePoint { get; }

        public double OffsetX { get; }

        public double OffsetY { get; }

        public double OffsetZ { get; }

        public byte Intensity
        {
            get { return ReferencePoint.Intensity; }
        }

        public byte Red { get; set; }

        public byte Green { get; set; }

        public byte Blue { get; set; }

        public Vector3d GetThinknessVector()
        {
            return new Vector3d(OffsetX, OffsetY, OffsetZ);
        }

        public double GetThickness()
        {
            return GetThinknessVector().Magnitude;
        }
    }
}
