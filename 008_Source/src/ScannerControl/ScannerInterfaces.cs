using MathsLib;
using PointsLib;
using PointsLib.Acquisition;
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace ScannerControl
{
    /// <summary>
    /// Description of a two-dimensional field of view. (The usual analogy for this is a visual field of view, where the vector 
    /// EXTERIOR--->Start is the line of sight of the observer, Exterior--->Move/2 is the direction one looks to see the individual ends
    /// of the field of view.)
    /// </summary>
    public interface IProfileFieldOfView
    {
        Angle Start { get; }   // Where profile starts / How much move is left/right of zero.

        AngleDifference Move { get; }  // How much is it moved up/down?

        AngleDifference Increment { get; } // How fast is it moved from Start?

    }

    /// <summary>
    /// A scanner that only acquires two dimensional (i.e. scan line) data.  
    /// </summary>
    public interface ILaserScanner
    {
        string Manufacturer { get; } // This along with Model should uniquely identify the scanner.
        string Model { get; }
        I3DPointSet<ILaserPoint> AcquireScan(ScanFieldOfView fov);
        I3DPointSet<ILaserPoint> AcquireScan(ScanFieldOfView fov, double approx_range);
        LaserScanMetadata AcquireScan(string directory, ScanFieldOfView fov, double approx_range);
    }

    #region 3D Scanner Interface Components
    /// <summary>
    /// Differential field of view for a 3D scanner. Not all have a differential field, but we typically think of the vertical as being comperatively static while
    /// a gimbal mount is being moved to scan in the horizontal plane.
    /// 
    /// This is in effect a combination of two Profile Fields of View, one for each axis. These must have validators as well. 
    /// </summary>
    public interface IDifferentialFieldOfView
    {
        IProfileFieldOfView Vertical { get; }

        IProfileFieldOfView Horizontal { get; }
    }

    /// <summary>
    /// Validator for a 3D scanner.
    /// </summary> 
    public interface IDifferentialFieldOfViewValidator
    {
        bool IsValid { get; }

        IProfileFieldOfViewValidator Vertical { get; }

        IProfileFieldOfViewValidator Horizontal { get; }
    }
    #endregion 3D Scanners Components

    /// <summary>
    /// API for three dimensional scanner that returns the geometric point data of the scan.
    /// </summary>
    public interface I3DScanner
    {
        string Manufacturer { get; }
        string Model { get; }
        /// <summary>
        /// The result holds a validator for each axis as well as the overall IsValid, so a caller
        /// can tell which axis is at fault.
        /// </summary>
        IDifferentialFieldOfViewValidator ValidateFov(IDifferentialFieldOfView fov);
        /// <summary>
        /// The context passed here should come from CreateScanContext on this same scanner.
        /// </summary>
        I3DPointSet<PointsLib.Monitoring.IMonitorable> AcquireScan(
            I3DScanContext context,
            IDifferentialFieldOfView fov,
            Action<double> progressUpdate,
            CancellationToken cancellationToken);

        /// <summary>
        /// The returned context is IDisposable and belongs to the caller, who disposes it when
        /// scanning and motion calls are finished.
        /// </summary>
        I3DScanContext CreateScanContext();
        Tuple<bool,string> TestConnection();
        Tuple<bool,string> TestExistingConnection(I3DScanContext scanContext);

        bool IsConfigured { get; }
        /// <summary>
        /// These are plain doubles, so unlike Angle and AngleDifference the type does not enforce a
        /// unit.
        /// </summary>
        void SetHorizontalRangeAndResolution(double horizontalStartAngle, double horizontalStopAngle, double horizontalResolution);

        bool IsScannerPositionOutOfRange(I3DScanContext context, out string message);

        // These functions are part of the 3D scanner API because it is going to be necessary to ask
        // the scanner to move even outside of an acquisistion for setup and motion capture scenarios.
        // They should probably not return anything given the results should be instantaneous.
        void GoToParkedPosition(I3DScanContext context);
        void ApplyMotorBrake(I3DScanContext context);
        void InterruptMovement(I3DScanContext context);
    }

    /// <summary>
    /// Extended API for a three dimensional scanner that returns both the geometric point data of the 
    /// scan and the full range calibrated data that this scanner will produce.
    /// </summary>
    public interface ISR50Scanner : I3DScanner
    {
        I3DPointSet<ISICKScannerPoint3D> DoFullDataProfileScan(IProfileScanContext profilerContext, ProfileFieldOfView fieldOfView, MathsLib.Angle motorAngle, int scanLineNumber);
        I3DPointSet<ISICKScannerPoint3D> AcquireFullDataScan(I3DScanContext context, IDifferentialFieldOfView fieldOfView, Action<double> progressUpdate, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Something that can contain context to destopy after a scan.
    /// </summary> 
    public interface I3DScanContext : IDisposable
    {
        /// <summary>
        /// Lets a scanner refuse a context that was created for a different scanner.
        /// </summary>
        bool IsValidFor(I3DScanner scanner);
    }

    #region 2D Raw Scanner

    /// <summary>
    /// Validation for a field of view. Attempts to encapsulate as many potential issues for a profile scanner as possible
    /// in its validator.
    /// </summary>
    public interface IProfileFieldOfViewValidator
    {
        Angle Min { get; }
        Angle Max { get; }

        bool IsValid { get; }
        bool IsStartTooSmall { get; }
        bool IsStartToLarge { get; }
        bool IsMovementTooBig { get; }
    }

    /// <summary>
    /// API for an two-dimensional profile scanner.
    /// </summary>
    public interface IProfileScanner
    {
        string Manufacturer { get; }
        string Model { get; }

        IProfileFieldOfViewValidator ValidateFov(IProfileFieldOfView fov);

        Angle MinimumAngle { get; }
        Angle MaximumAngle { get; }

        AngleDifference AnglularResolution { get; }
        string IPAddress { get; set; }

        ushort Port { get; set; }

        IProfileScanContext CreateScanContext();

        bool IsConfigured { get; }

        /// <summary>
        /// The context should come from CreateScanContext on this same scanner.
        /// </summary>
        I2DPointSet<I2DCoordinate> AcquireScan(IProfileScanContext context, IProfileFieldOfView fov);

        Tuple<bool, string> TestConnection();

        Tuple<bool,string> TestExistingConnection(IProfileScanContext scanContext);

        void SetRangeAndResolution(double startAngle, double stopAngle, double resolution);
    }

    public interface IProfileScanContext : IDisposable
    {
        /// <summary>
        /// Lets a profile scanner refuse a context that was created for a different scanner.
        /// </summary>
        bool IsValidFor(IProfileScanner scanner);
    }

    #endregion

}
