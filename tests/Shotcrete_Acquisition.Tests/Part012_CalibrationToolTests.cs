using MathsLib;
using Shotcrete;
using Shotcrete.Align;
using Shotcrete_Acquisition.Tests.Part004;
using Shotcrete_Acquisition.ViewModels.AlignCalibrationTool;
using UserInterfaceLibrary.CustomWPFControls;
using Xunit;
using static Shotcrete_Acquisition.Tests.Part004.Part004Setup;

namespace Shotcrete_Acquisition.Tests.Part012
{
    /// <summary>
    /// The Align calibration tool's end (AlignCalibrationToolViewModel): the verification step's results in the results table,
    /// runs excluded from the mean, then accept or reject. The step view models and the tool wait on WPF (dispatcher, dialogs,
    /// the report's pages); their captures are the runners' (Part004_CalibrationRunTests). Here what they save and read is taken
    /// as they take it.
    /// </summary>
    [Collection(Part004Setup.Collection)]
    public class CalibrationToolTests
    {
        // as AlignVerificationStepViewModel.OnMatrixCalculationComplete keeps the runner's scores and mean (metres)
        private static AlignCalibrationProject VerifiedProject(RealMatrix mean)
        {
            var project = CalibrationRunTests.CalibrationProject();
            var results = project.CalibrationResults;
            results.Run1DiffMatrix = new DiffMatrix(0.0041, 0.0032, 0.0023, 0.00561);
            results.Run2DiffMatrix = new DiffMatrix(0.0302, 0.0104, 0.0026, 0.03204);
            results.Run3DiffMatrix = new DiffMatrix(0.0021, 0.0017, 0.0012, 0.00296);
            results.MeanDiffMatrix = new DiffMatrix(0.0104, 0.0043, 0.0014, 0.01134);
            results.Save();
            Assert.True(project.VerificationStep.TrySaveOffsetMatrix(mean, out string error), error);
            return project;
        }

        [Fact]
        public void TheResultsTableExcludesRunsAndAcceptWritesTheSystemOffsetFileWhereRejectDoesNot()
        {
            // each step's results window enables Accept when its three states are Success: the positions set Succeeded, the verification Successful
            Assert.Equal((SuccessState.Success, SuccessState.Success), (SuccessState.Succeeded, SuccessState.Successful));

            var mean = Move(3, 0.21, -0.1, -0.3);
            var project = VerifiedProject(mean);

            // the verification step accepted: the tool's results table, read from the results' files
            var table = new AlignCalibrationResultsViewModel(project.CalibrationResults);
            Assert.Equal((0.004, 0.032, 0.003, 0.011), (table.Run1XDiff, table.Run2OverallDiff, table.Run3OverallDiff, table.MeanOverallDiff));
            Assert.True(table.MeanDiffWithinTolerance);

            // a run excluded: kept in the inclusion status that the verification step's mean is recalculated from
            int changes = 0;
            table.IncludedRunsChanged += (sender, args) => changes++;
            table.ExcludeRun2Command.Execute(null);
            var status = project.CalibrationResults.GetRunInclusionStatus();
            Assert.Equal((true, false, true, 1), (status.Run1Included, status.Run2Included, status.Run3Included, changes));
            Assert.True(table.ShowIncludeRun2Button && !table.ShowExcludeRun2Button);
            table.IncludeRun2Command.Execute(null);
            Assert.True(project.CalibrationResults.GetRunInclusionStatus().Run2Included);

            // Accept: the results marked accepted, the verification's mean becomes the system offset file with the table's mean difference
            ClearSystemOffsetFolder();
            project.CalibrationResults.MarkResultsAsAccepted();
            Assert.True(project.VerificationStep.UpdateSystemOffsetFile(out string error, table.MeanOverallDiff), error);
            var system = new AlignSystemCalibrationFile();
            Assert.True(system.LoadCurrentSystemCalibrationFile(out error), error);
            Assert.Equal(project.ProjectName + ".cal", system.CurrentSystemCalibrationFileName);
            Assert.Equal(mean[0, 3], system.SystemCalibrationMatrix[0, 3], 6);
            Assert.Equal(0.011, ShotcreteAcquisitonSettings.Current.AlignCalibrationMatrixMRSE);
            Assert.True(ShotcreteAcquisitonSettings.Current.AlignCalbrationMatrixGeneratedByCalibrationTool);
            Assert.True(project.CalibrationResults.GetRunInclusionStatus().MeanAccepted);

            // Reject of another calibration: marked rejected, the system offset file left as it was
            var rejected = VerifiedProject(Move(5, 1, 1, 1));
            rejected.CalibrationResults.MarkResultsAsRejected();
            Assert.False(rejected.CalibrationResults.GetRunInclusionStatus().MeanAccepted);
            Assert.Equal(new[] { project.ProjectName + ".cal" }, Directory.GetFiles(ShotcreteAcquisitonSettings.SystemOffsetFileFolder).Select(Path.GetFileName));
            ClearSystemOffsetFolder();
        }
    }
}
