using MathsLib;

namespace PointsLib
{
    /// <summary>
    /// A point in 3-D Cartesian space; the scanner is at the origin of a scan's frame.
    /// </summary>
    public interface I3DCoordinate
    {
        double X { get; }

        double Y { get; }

        double Z { get; }

        /// <summary>
        /// Distance from the origin.
        /// </summary>
        double R { get; }

        /// <summary>
        /// Azimuth: the angle of (X, Y) from the X axis, anticlockwise about Z.
        /// </summary>
        Angle Phi { get; }
    }

    /// <summary>
    /// A point in 2-D Cartesian space.
    /// </summary>
    public interface I2DCoordinate
    {
        double X { get; }

        double Y { get; }
    }

    /// <summary>
    /// A point measured by a laser scanner, with the reflectance of its return.
    /// </summary>
    public interface ILaserPoint : I3DCoordinate
    {
        /// <summary>
        /// Reflectance of the return, from 0 (none) to 1 (the scanner's full intensity scale).
        /// </summary>
        double Reflectance { get; }
    }

    /// <summary>
    /// A point with the intensity of its return, on the scanner's 0-255 scale.
    /// </summary>
    public interface I3DIntensityPoint : I3DCoordinate
    {
        byte Intensity { get; }
    }

    /// <summary>
    /// A point of a SICK scanner's 3-D scan (e.g. the SR50's): the intensity, the echo that gave it
    /// (1 for the first) and the scan line (profile) it was measured in.
    /// </summary>
    public interface ISICKScannerPoint3D : PointsLib.Monitoring.IMonitorable, IDeepCloneable3DCoordinate<ISICKScannerPoint3D>
    {
        int EchoNumber { get; }

        int ScanLine { get; }
    }
}
