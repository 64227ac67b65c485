/*
 * Extends the absolute-angle scan to return full-data points, where each 3D point also carries the
 * profiler's intensity and echo number and the index of its scan line. The acquisition loop
 * repeats the base class's motor stepping, progress reporting and cancellation handling, and it
 * numbers each profile it adds. DoFullDataProfileScan converts one profile with the base converter
 * and pairs each result with its 2D source point by index.
 */
using MathsLib;
using MotorControl;
using PointsLib;
using PointsLib.Monitoring;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ScannerControl
{
    public class SR50Scanner : AbsoluteAngleScanner, ISR50Scanner
    {
        public SR50Scanner(ScannerOrientations orientation, MotorTypes motorType, ScannerMotorMountings scannerMotorMount,
            double parkPositionInGUIDegrees, double cleaningPositionInGUIDegrees,
            AbsoluteAngleScannerNetworkSettings networkSettings, string logFolderParent)
            : base(orientation, motorType, scannerMotorMount, parkPositionInGUIDegrees, cleaningPositionInGUIDegrees, networkSettings, logFolderParent)
        {
        }

        public I3DPointSet<ISICKScannerPoint3D> AcquireFullDataScan(I3DScanContext context, IDifferentialFieldOfView fieldOfView,
            Action<double> progressUpdate, CancellationToken cancellationToken)
        {
            if (context == null) throw new ArgumentNullException("context");
            if (fieldOfView == null) throw new ArgumentNullException("fieldOfView");
            if (!context.IsValidFor(this)) throw new ThreeDScannerException("Context invalid");

            AbsoluteAngleScannerContext absoluteContext = (AbsoluteAngleScannerContext)context;

            // The start is shifted from GUI degrees to a motor angle as in AcquireScan, so both
            // methods step through the same positions.
            Angle gui_vertical_start_angle_transaltion = Angle.CreateFromDegrees(m_Motor.ShiftGUIAngleToMotorAngle(fieldOfView.Vertical.Start.InDegrees));

            IEnumerable<Angle> motorPositions = CalculateMotorPositions(
                gui_vertical_start_angle_transaltion, fieldOfView.Vertical.Move, fieldOfView.Vertical.Increment);

            ProfileFieldOfView scanFOV = new ProfileFieldOfView(fieldOfView.Horizontal.Start,
                fieldOfView.Horizontal.Move, fieldOfView.Horizontal.Increment);

            int numberOfScans = motorPositions.Count();
            double increment = 100.0 / numberOfScans;

            int percentCompleted = 0;

            List<IEnumerable<ISICKScannerPoint3D>> result = new List<IEnumerable<ISICKScannerPoint3D>>(numberOfScans);

            // Only profiles that are actually added are counted, so scan lines are numbered 0, 1,
            // 2 in motor order even when cancellation ends the loop early.
            int scanline = 0;
            foreach (Angle motorPosition in motorPositions)
            {
                if (cancellationToken.IsCancellationRequested) break;

                Angle scanner_angle = m_Motor.MoveToPosition(absoluteContext.MotorContext, motorPosition);
                Angle new_scanner_angle = Angle.CreateFromDegrees(m_Motor.ShiftMotorAngleToGUIAngle(scanner_angle.InDegrees));

                if (progressUpdate != null)
                {
                    progressUpdate.Invoke(++percentCompleted * increment);
                }

                if (cancellationToken.IsCancellationRequested) break;
            
                if (context == null) break;

                result.Add(DoFullDataProfileScan(absoluteContext.ProfilerContext, scanFOV, new_scanner_angle, scanline));
                scanline++;
            }

            I3DPointSet<ISICKScannerPoint3D> pointSet = result.SelectMany(d => d).AsI3DPointSet();

            // As in the base scan, a cancelled acquisition returns the profiles taken so far and
            // skips the scan-finished motor actions.
            if (!cancellationToken.IsCancellationRequested)
            {
                m_Motor.PerformScanFinishedActions(absoluteContext.MotorContext);
            }

            return pointSet;
        }

        public I3DPointSet<ISICKScannerPoint3D> DoFullDataProfileScan(IProfileScanContext profilerContext,
            ProfileFieldOfView fieldOfView, Angle motorAngle, int scanLine)
        {
            if (profilerContext == null) throw new ArgumentNullException("profilerContext");
            if (fieldOfView == null) throw new ArgumentNullException("fieldOfView");

            // Every 2D point must be an ISICKScannerPoint2D, or the cast throws
            // InvalidCastException. The list is materialised so the profiler's result is
            // enumerated once and can be indexed below.
            List<ISICKScannerPoint2D> twoDPoints = m_Profiler.AcquireScan(profilerContext, fieldOfView).Select((PointsLib.I2DCoordinate x) => (PointsLib.ISICKScannerPoint2D)x).ToList();

            // Conversion runs in parallel, and the indexed Select uses each point's index to fetch
            // the intensity and echo number from the matching 2D point.
            PointsLib.I3DPointSet<ISICKScannerPoint3D> output = twoDPoints.AsParallel()
                .Select(point => m_PointConverter.ConvertToScannerCoordinates(point, motorAngle))
                .Select((PointsLib.Monitoring.IMonitorable point, int index) => {
                 // X, Y and Z come from the converted point, and scanLine is the same for every
                 // point in this profile.
                 return new SR50Point(point.X, point.Y, point.Z, twoDPoints[index].Intensity, twoDPoints[index].EchoNumber, scanLine);
            }).AsI3DPointSet<ISICKScannerPoint3D>();


            return output;
        }
    }
}
