/*
 * Stands in for the calibration workflow runner without any scanner hardware. Each operation
 * blocks the calling thread for one second and then raises its completion event. A step is marked
 * failed, with the user-cancellation message, only when the token is cancelled by then. The
 * getters return fixed values: bundled placeholder images, single-point scans at the origin and
 * 4x4 identity matrices, so the raw and aligned scans match.
 */
using MathsLib;
using PointsLib;
using ScannerControl;
using Shotcrete.Localisation;
using Shotcrete.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
namespace Shotcrete.Align
{
    /// <summary>
    /// A mock implementation of the <see cref="IAlignWorkflowRunner"/>.
    /// </summary>
    public class MockAlignCalibrationPositionWorkflowRunner : IAlignWorkflowRunner
    {
        public event EventHandler<CalibrationStepFinishedEventArgs> LivoxCaptureComplete;
        public event EventHandler<CalibrationStepFinishedEventArgs> SR50CaptureComplete;
        public event EventHandler<CalibrationStepFinishedEventArgs> MatrixCalculationComplete;

        /// <summary>
        /// A placeholder image from the project resources stands in for a real capture raster.
        /// </summary>
        public Bitmap LivoxRaster => Resources.livoxCapturePlaceholder;

        public Bitmap SR50Raster => Resources.smartscanCapturePlaceholder;

        /// <summary>
        /// Each read builds a new one-point set at the origin, so two reads return distinct
        /// objects.
        /// </summary>
        public I3DPointSet<I3DIntenseTaggedPoint> RawLivoxScan => new List<I3DIntenseTaggedPoint>()
        {
            new LivoxPoint(0,0,0),
        }.AsI3DPointSet();

        public I3DPointSet<I3DIntenseTaggedPoint> AlignedLivoxScan => new List<I3DIntenseTaggedPoint>()
        {
            new LivoxPoint(0,0,0),
        }.AsI3DPointSet();

        public I3DPointSet<ISICKScannerPoint3D> RawSR50Scan => new List<ISICKScannerPoint3D>()
        {
            new SR50Point(0,0,0),
        }.AsI3DPointSet();

        public I3DPointSet<ISICKScannerPoint3D> AlignedSR50Scan => new List<ISICKScannerPoint3D>()
        {
            new SR50Point(0,0,0),
        }.AsI3DPointSet();

        /// <summary>
        /// This is an identity matrix, so applying it as a calibration leaves any transform
        /// unchanged.
        /// </summary>
        public RealMatrix CalibrationMatrix => RealMatrix.CreateIdentity(4);

        public RealMatrix LivoxGeoreferencingMatrix => RealMatrix.CreateIdentity(4);

        public RealMatrix SR50GeoreferencingMatrix => RealMatrix.CreateIdentity(4);

        /// <summary>
        /// The scan parameters are ignored; only the token affects the outcome.
        /// </summary>
        public void DoSR50Capture(CancellationToken token, IDifferentialFieldOfView fieldOfView, double resolution, double startAngle, double stopAngle)
        {
            // Simulating scan time...
            Thread.Sleep(1000);

            string errorMessage = null;
            // Cancellation is checked only after the sleep, so a cancel during the wait still
            // costs the full second.
            if(token.IsCancellationRequested)
            {
                errorMessage = ErrorStrings.REQUESTED_BY_USER;
            }

            // Success is the negation of the token state. A cancelled run reports false with the
            // cancellation message, and any other run reports true with a null message. The event
            // is raised synchronously, and the call is skipped when there are no subscribers.
            SR50CaptureComplete?.Invoke(this, new CalibrationStepFinishedEventArgs(!token.IsCancellationRequested, errorMessage));
        }

        public void DoLivoxCapture(CancellationToken token, int scanTime, double minRange, double maxRange)
        {
            // Simulating scan time...
            Thread.Sleep(1000);

            string errorMessage = null;
            if(token.IsCancellationRequested)
            {
                errorMessage = ErrorStrings.REQUESTED_BY_USER;
            }

            LivoxCaptureComplete?.Invoke(this, new CalibrationStepFinishedEventArgs(!token.IsCancellationRequested, errorMessage));
        }

        public void CalculateMatrix(CancellationToken token)
        {
            // Simulating scan time...
            Thread.Sleep(1000);

            string errorMessage = null;
            if(token.IsCancellationRequested)
            {
                errorMessage = ErrorStrings.REQUESTED_BY_USER;
            }

            MatrixCalculationComplete?.Invoke(this, new CalibrationStepFinishedEventArgs(!token.IsCancellationRequested, errorMessage));
        }      
    }
}
