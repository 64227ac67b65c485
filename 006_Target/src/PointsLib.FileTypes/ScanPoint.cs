using System;
using PointsLib.Targets;

namespace PointsLib.FileTypes
{
    /// <summary>
    /// A point of a scan file: position, intensity, echo and scan line, measured at the file's time.
    /// </summary>
    public class ScanPoint : PointXYZ, ITargetPoint, ISICKScannerPoint3D, I3DIntenseTaggedPoint
    {
        public ScanPoint(double x, double y, double z, byte intensity, int echo_number, int scan_line, DateTime time)
            : base(x, y, z)
        {
            Intensity = intensity;
            EchoNumber = echo_number;
            ScanLine = scan_line;
            Time = time;
        }

        public byte Intensity { get; }

        public int EchoNumber { get; }

        public int ScanLine { get; }

        public DateTime Time { get; }

        public byte Red { get; set; }

        public byte Green { get; set; }

        public byte Blue { get; set; }

        /// <summary>
        /// The intensity on a 0-1 scale.
        /// </summary>
        public double Reflectance
        {
            get { return Intensity / 255.0; }
        }
    }
}
