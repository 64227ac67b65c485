namespace PointsLib
{
    /// <summary>
    /// A point of a SICK profile scanner's profile, in metres in the scanner's plane, with the
    /// intensity of its return and the echo that gave it (1 for the first).
    /// </summary>
    public interface ISICKScannerPoint2D : I2DCoordinate
    {
        byte Intensity { get; }

        int EchoNumber { get; }
    }

    public class SICKScannerPoint : ISICKScannerPoint2D
    {
        public SICKScannerPoint(double x, double y)
            : this(x, y, 0, 0)
        {
        }

        public SICKScannerPoint(double x, double y, byte intensity, int echoNumber)
        {
            X = x;
            Y = y;
            Intensity = intensity;
            EchoNumber = echoNumber;
        }

        public double X { get; }

        public double Y { get; }

        public byte Intensity { get; }

        public int EchoNumber { get; }
    }

    /// <summary>
    /// A point of the SR50's 3-D scan: the profile point turned into the scanner's frame at the
    /// motor angle of its scan line.
    /// </summary>
    public class SR50Point : PointXYZ, ISICKScannerPoint3D
    {
        public SR50Point(double x, double y, double z)
            : this(x, y, z, 0, 0, 0)
        {
        }

        public SR50Point(double x, double y, double z, byte intensity, int echoNumber, int scanLine)
            : base(x, y, z)
        {
            Intensity = intensity;
            EchoNumber = echoNumber;
            ScanLine = scanLine;
        }

        public byte Intensity { get; }

        public int EchoNumber { get; }

        public int ScanLine { get; }

        public byte Red { get; set; }

        public byte Green { get; set; }

        public byte Blue { get; set; }
    }
}
