/*
 * Stands in for the verification workflow runner without scanner hardware. Captures behave as in
 * the position mock: a one-second blocking wait, then a completion event whose success flag is
 * false only when the token was cancelled. Matrix calculation also replaces all four difference
 * matrices with random values, and the single-token overload includes all three runs. The scans,
 * rasters and geometric matrices are fixed placeholders.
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
    /// A mock implementation of the <see cref="IAlignVerificationWorkflowRunner"/>.
    /// </summary>
    public class MockAlignCalibrationVerificationWorkflowRunner : IAlignVerificationWorkflowRunner, IAlignWorkflowRunner
    {
        /// <summary>
        /// Random values are scaled by twice this, so each falls between 0 and 1.2 and can land on
        /// either side of 0.6.
        /// </summary>
        const double s_RecommendationThreshold = 0.6;
        const int s_DecimalPlaces = 8;

        public event EventHandler<CalibrationStepFinishedEventArgs> LivoxCaptureComplete;
        public event EventHandler<CalibrationStepFinishedEventArgs> SR50CaptureComplete;
        public event EventHandler<CalibrationStepFinishedEventArgs> MatrixCalculationComplete;

        public Bitmap LivoxRaster => Resources.livoxCapturePlaceholder;

        public Bitmap SR50Raster => Resources.smartscanCapturePlaceholder;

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

        public RealMatrix CalibrationMatrix => RealMatrix.CreateIdentity(4);

        public RealMatrix LivoxGeoreferencingMatrix => RealMatrix.CreateIdentity(4);

        public RealMatrix SR50GeoreferencingMatrix => RealMatrix.CreateIdentity(4);

        /// <summary>
        /// This starts as a matrix built from the text "0,0,0,0" and is replaced by random values
        /// whenever a matrix calculation runs.
        /// </summary>
        public DiffMatrix Run1DiffMatrix { get; private set; } = new DiffMatrix("0,0,0,0");

        public DiffMatrix Run2DiffMatrix { get; private set; } = new DiffMatrix("0,0,0,0");

        public DiffMatrix Run3DiffMatrix { get; private set; } = new DiffMatrix("0,0,0,0");

        public DiffMatrix MeanDiffMatrix { get; private set; } = new DiffMatrix("0,0,0,0");

        public void DoSR50Capture(CancellationToken token, IDifferentialFieldOfView fieldOfView, double resolution, double startAngle, double stopAngle)
        {
            // Simulating scan time...
            Thread.Sleep(1000);

            string errorMessage = null;
            if(token.IsCancellationRequested)
            {
                errorMessage = ErrorStrings.REQUESTED_BY_USER;
            }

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

        /// <summary>
        /// This is the overload from the base interface; it delegates with all three runs included.
        /// </summary>
        public void CalculateMatrix(CancellationToken token)
        {
            CalculateMatrix(true, true, true, token);
        }

        /// <summary>
        /// The inclusion flags are ignored: all four matrices are regenerated, and the mean is
        /// drawn independently rather than averaged from the runs. The matrices are replaced even
        /// when the token was cancelled, because the check comes afterwards.
        /// </summary>
        public void CalculateMatrix(bool run1Included, bool run2Included, bool run3Included, CancellationToken token)
        {
            // Simulating calculation time...
            Thread.Sleep(1000);

            // One Random per call is shared by all four matrices, so they take successive values
            // from a single sequence.
            Random random = new Random();
            Run1DiffMatrix = GenerateRandomDiffMatrix(random);
            Run2DiffMatrix = GenerateRandomDiffMatrix(random);
            Run3DiffMatrix = GenerateRandomDiffMatrix(random);
            MeanDiffMatrix = GenerateRandomDiffMatrix(random);

            string errorMessage = null;
            if(token.IsCancellationRequested)
            {
                errorMessage = ErrorStrings.REQUESTED_BY_USER;
            }

            // As in the captures, a cancelled token gives success false and the cancellation
            // message; otherwise the result is true with a null message.
            MatrixCalculationComplete?.Invoke(this, new CalibrationStepFinishedEventArgs(!token.IsCancellationRequested, errorMessage));
        }

        /// <summary>
        /// The four-value DiffMatrix constructor gets one fresh random number per component.
        /// </summary>
        DiffMatrix GenerateRandomDiffMatrix(Random random)
        {
            return new DiffMatrix(GenerateRandomNumber(random), GenerateRandomNumber(random), GenerateRandomNumber(random), GenerateRandomNumber(random));
        }

        double GenerateRandomNumber(Random random)
        {
            // NextDouble lies in [0,1); scaling by 1.2 and rounding to 8 places turns 0.5 into 0.6
            // and 0.25 into 0.3.
            return Math.Round(random.NextDouble() * s_RecommendationThreshold * 2, s_DecimalPlaces);
        }
    }
}
