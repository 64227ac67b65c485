/*
 * Defines a calibration workflow that captures from two scanners and derives a calibration matrix.
 * Each of the three operations returns nothing and reports its outcome through its own completion
 * event. The scans, rasters and matrices it produces are read from the properties afterwards. Each
 * operation takes a cancellation token, and in the mock runners a cancelled step raises its event
 * with success false.
 */
using MathsLib;
using PointsLib;
using ScannerControl;
using System;
using System.Drawing;
using System.Threading;

namespace Shotcrete.Align
{
    public interface IAlignWorkflowRunner
    {
        event EventHandler<CalibrationStepFinishedEventArgs> LivoxCaptureComplete;
        event EventHandler<CalibrationStepFinishedEventArgs> SR50CaptureComplete;
        event EventHandler<CalibrationStepFinishedEventArgs> MatrixCalculationComplete;

        I3DPointSet<I3DIntenseTaggedPoint> RawLivoxScan { get; }
        I3DPointSet<I3DIntenseTaggedPoint> AlignedLivoxScan { get; }
        I3DPointSet<ISICKScannerPoint3D> RawSR50Scan { get; }
        I3DPointSet<ISICKScannerPoint3D> AlignedSR50Scan { get; }
        Bitmap LivoxRaster { get; }
        Bitmap SR50Raster { get; }
        RealMatrix CalibrationMatrix { get; }
        RealMatrix LivoxGeoreferencingMatrix { get; }
        RealMatrix SR50GeoreferencingMatrix { get; }

        void DoSR50Capture(CancellationToken token, IDifferentialFieldOfView fieldOfView, double resolution, double startAngle, double stopAngle);
        void DoLivoxCapture(CancellationToken token, int scanTime, double minRange, double maxRange);
        void CalculateMatrix(CancellationToken token);
    }
}
