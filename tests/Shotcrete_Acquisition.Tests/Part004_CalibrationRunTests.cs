using System.Globalization;
using MathsLib;
using PointsLib;
using PointsLib.Extensions;
using PointsLib.FileTypes.FlexibleCSV;
using ScannerControl;
using Shotcrete;
using Shotcrete.Align;
using Shotcrete.DTO;
using Shotcrete.Localisation;
using Xunit;
using static Shotcrete_Acquisition.Tests.Part004.Part004Setup;

namespace Shotcrete_Acquisition.Tests.Part004
{
    /// <summary>
    /// Align calibration with the devices' stand-ins: the Livox lidar sees its six reflective discs on the arch of its
    /// tunnel; the SR50 stands beside it (turned 3° and moved by <see cref="s_SR50InLivox"/>) and its scanner, on the
    /// motor stand-in, is given the same discs in its own frame. The targets are surveyed in a mine grid.
    /// </summary>
    [Collection(Part004Setup.Collection)]
    public class CalibrationRunTests
    {
        // the discs of the Livox stand-in: distance along its tunnel, angle round the arch (radius 3 m, 0.5 m above the lidar)
        private static readonly (double x, double angle)[] s_LivoxTargets = { (5, 20), (6, 160), (7, 90), (8, 45), (9, 135), (10, -20) };

        // the SR50's frame in the Livox's (the calibration matrix to find, and the scanner screen's system offset), and the Livox's in the survey
        internal static readonly RealMatrix s_SR50InLivox = Move(3, 0.2, -0.1, -0.3);
        internal static readonly RealMatrix s_LivoxInSurvey = Move(30, 1000, 2000, 100);

        private static double[] LivoxTarget((double x, double angle) target)
        {
            double a = target.angle * Math.PI / 180;
            return new[] { target.x, 3 * Math.Cos(a), 0.5 + 3 * Math.Sin(a) };
        }

        /// <summary>The SR50's scanner on the motor, with the discs where the SR50 sees them.</summary>
        private static SR50StandIns SR50Seeing(RealMatrix sr50InLivox)
        {
            RealMatrix livoxToSR50 = sr50InLivox.Pseudoinverse();
            string discs = string.Join(";", s_LivoxTargets.Select(t => string.Join(",", Apply(livoxToSR50, LivoxTarget(t)).Select(v => v.ToString("R", CultureInfo.InvariantCulture)))));
            return new SR50StandIns("discs=" + discs);
        }

        /// <summary>The discs as surveyed: the rows of a target-control CSV (Name,X,Y,Z in the survey).</summary>
        internal static List<NamedPoint> SurveyedTargets()
        {
            return s_LivoxTargets.Select((t, i) => { var p = Apply(s_LivoxInSurvey, LivoxTarget(t)); return new NamedPoint { Name = "T" + i, X = p[0], Y = p[1], Z = p[2] }; }).ToList();
        }

        /// <summary>A calibration project made from the surveyor's target-control CSV.</summary>
        internal static AlignCalibrationProject CalibrationProject()
        {
            string file = Path.Combine(NewFolder(), "Survey.csv");
            FlexibleCSVFactory<NamedPoint>.NewTargetControlCSVFile(file).WriteFile(SurveyedTargets(), file);
            return AlignCalibrationProject.CreateNew(new DirectoryInfo(NewFolder()), new FileInfo(file), false);
        }

        // the SR50 sweeps the discs: 56° to 96° up from the vertical, 50° to 130° across, every 0.5°
        private static void CaptureWithBoth(IAlignWorkflowRunner runner, List<CalibrationStepFinishedEventArgs> steps)
        {
            runner.LivoxCaptureComplete += (sender, args) => steps.Add(args);
            runner.SR50CaptureComplete += (sender, args) => steps.Add(args);
            runner.MatrixCalculationComplete += (sender, args) => steps.Add(args);
            runner.DoLivoxCapture(CancellationToken.None, 2, 1, 40);
            runner.DoSR50Capture(CancellationToken.None, DifferentialFieldOfView.CreateFromAngles(56, 96, 50, 130, 0.5), 0.5, 50, 130);
        }

        private static void AssertSameTransform(RealMatrix expected, RealMatrix actual, double metres, double rotation)
        {
            for (int row = 0; row < 3; row++)
            {
                for (int column = 0; column < 3; column++)
                {
                    Assert.True(Math.Abs(expected[row, column] - actual[row, column]) < rotation, $"[{row},{column}] {actual[row, column]} for {expected[row, column]}");
                }
                Assert.True(Math.Abs(expected[row, 3] - actual[row, 3]) < metres, $"[{row},3] {actual[row, 3]} for {expected[row, 3]}");
            }
        }

        [Fact]
        public void ACalibrationPositionGivesTheMatrixBetweenTheLivoxAndTheSR50()
        {
            using var devices = SR50Seeing(s_SR50InLivox);
            var project = CalibrationProject();
            var runner = new AlignCalibrationPositionWorkflowRunner(project.GetTargetControlPoints());
            var steps = new List<CalibrationStepFinishedEventArgs>();

            CaptureWithBoth(runner, steps);
            runner.CalculateMatrix(CancellationToken.None);

            Assert.All(steps, step => Assert.True(step.Successful, step.ErrorMessage));
            Assert.Equal(3, steps.Count);
            // each scan georeferenced on the surveyed targets, and the SR50's frame put into the Livox's
            AssertSameTransform(s_LivoxInSurvey, runner.LivoxGeoreferencingMatrix, 0.02, 0.002);
            AssertSameTransform(s_LivoxInSurvey * s_SR50InLivox, runner.SR50GeoreferencingMatrix, 0.02, 0.002);
            AssertSameTransform(s_SR50InLivox, runner.CalibrationMatrix, 0.02, 0.003);
            Assert.All(runner.RawLivoxScan, p => Assert.InRange(p.R, 1, 40));
            Assert.Equal(runner.RawSR50Scan.Count, runner.AlignedSR50Scan.Count);

            // the position's files, saved as the calibration tool saves them
            var step1 = project.Step1;
            Assert.True(step1.TrySaveRawLivoxScan(runner.RawLivoxScan, out string error), error);
            Assert.True(step1.TrySaveAlignedLivoxScan(runner.AlignedLivoxScan, out error), error);
            Assert.True(step1.TrySaveLivoxTransformationMatrix(runner.LivoxGeoreferencingMatrix, out error), error);
            Assert.True(step1.TrySaveRawSR50Scan(runner.RawSR50Scan, out error), error);
            Assert.True(step1.TrySaveAlignedSR50Scan(runner.AlignedSR50Scan, out error), error);
            Assert.True(step1.TrySaveSR50TransformationMatrix(runner.SR50GeoreferencingMatrix, out error), error);
            Assert.True(step1.TrySaveOffsetMatrix(runner.CalibrationMatrix, out error), error);
            Assert.True(step1.TryGetOffsetMatrix(out RealMatrix saved, out error), error);
            AssertSameTransform(runner.CalibrationMatrix, saved, 1e-6, 1e-6);
            Assert.True(step1.TryGetAlignedSR50Points(out var aligned, out error), error);
            Assert.Equal(runner.AlignedSR50Scan.Count, aligned.Count);
        }

        [Fact]
        public void AVerificationRunScoresTheThreePositionsAndTheirMean()
        {
            using var devices = SR50Seeing(s_SR50InLivox);
            var project = CalibrationProject();
            // the three positions' calibrations: 2 cm along X too far, turned 0.5° too far, and right
            var positions = new[] { Move(0, 0.02, 0, 0) * s_SR50InLivox, Move(0.5, 0, 0, 0) * s_SR50InLivox, s_SR50InLivox };
            var steps = new[] { project.Step1, project.Step2, project.Step3 };
            for (int i = 0; i < 3; i++)
            {
                Assert.True(steps[i].TrySaveOffsetMatrix(positions[i], out string saveError), saveError);
            }

            var runner = new AlignCalibrationVerificationWorkflowRunner(project.GetTargetControlPoints(), project);
            var finished = new List<CalibrationStepFinishedEventArgs>();
            CaptureWithBoth(runner, finished);
            runner.CalculateMatrix(true, true, true, CancellationToken.None);

            Assert.All(finished, step => Assert.True(step.Successful, step.ErrorMessage));
            Assert.Equal(3, finished.Count);
            // the SR50's targets through each calibration and the verification's Livox georeferencing, against the survey
            // (the SR50's targets, sampled every 0.5°, are found within a centimetre or two)
            Assert.True(runner.Run3DiffMatrix.Overall < 0.02, runner.Run3DiffMatrix.ToString());
            Assert.True(runner.Run1DiffMatrix.Overall > runner.Run3DiffMatrix.Overall + 0.005, runner.Run1DiffMatrix.ToString());
            Assert.True(runner.Run2DiffMatrix.Overall > runner.Run1DiffMatrix.Overall + 0.02, runner.Run2DiffMatrix.ToString());
            // the mean of the three matrices, and its score
            AssertSameTransform(positions.Mean(), runner.CalibrationMatrix, 1e-6, 1e-6);
            Assert.InRange(runner.MeanDiffMatrix.Overall, runner.Run3DiffMatrix.Overall, runner.Run2DiffMatrix.Overall);
            AssertSameTransform(runner.LivoxGeoreferencingMatrix * runner.CalibrationMatrix, runner.SR50GeoreferencingMatrix, 1e-9, 1e-9);

            // the results as the calibration tool keeps them
            var results = project.CalibrationResults;
            (results.Run1DiffMatrix, results.Run2DiffMatrix, results.Run3DiffMatrix, results.MeanDiffMatrix) = (runner.Run1DiffMatrix, runner.Run2DiffMatrix, runner.Run3DiffMatrix, runner.MeanDiffMatrix);
            results.Save();
            Assert.True(project.VerificationStep.TrySaveOffsetMatrix(runner.CalibrationMatrix, out string error), error);
            var reopened = AlignCalibrationProject.GetExisting(new DirectoryInfo(project.ProjectPath)).CalibrationResults;
            reopened.Load();
            Assert.Equal(runner.Run2DiffMatrix.ToString(), reopened.Run2DiffMatrix.ToString());
        }

        [Fact]
        public void TheRunnersRefuseAMatrixWithoutGeoreferencedCaptures()
        {
            var project = CalibrationProject();
            var results = new List<CalibrationStepFinishedEventArgs>();

            // no capture georeferenced at this position
            var position = new AlignCalibrationPositionWorkflowRunner(project.GetTargetControlPoints());
            position.MatrixCalculationComplete += (sender, args) => results.Add(args);
            position.CalculateMatrix(CancellationToken.None);
            Assert.Null(position.CalibrationMatrix);

            // no SR50 capture for the verification
            var verification = new AlignCalibrationVerificationWorkflowRunner(project.GetTargetControlPoints(), project);
            verification.MatrixCalculationComplete += (sender, args) => results.Add(args);
            verification.CalculateMatrix(true, true, true, CancellationToken.None);
            Assert.Null(verification.MeanDiffMatrix);

            Assert.All(results, args => Assert.Equal((false, ErrorStrings.GEOREFERENCING_FAILED), (args.Successful, args.ErrorMessage)));
            Assert.Equal(2, results.Count);
        }
    }
}
