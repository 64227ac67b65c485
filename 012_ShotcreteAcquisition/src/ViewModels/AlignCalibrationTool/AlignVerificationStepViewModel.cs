/*
 * Runs the verification step of the Align calibration as a chain of background tasks. A Livox scan
 * comes first, then an SR50 scan using the default project's scanner settings, then a matrix
 * calculation. Each completion handler first saves that stage's data through the step file
 * manager, and continues only if the workflow reported success and every save succeeded. Otherwise
 * it marks the stage failed, shows the reason and enables the results button. After a successful
 * calculation the results file manager stores and saves the per-run and mean difference matrices.
 * All tasks share the inherited cancellation token source, workflow runner and default project.
 */
using System.Threading.Tasks;

using Shotcrete;
using Shotcrete.Align;

using UserInterfaceLibrary.CustomWPFControls;

namespace Shotcrete_Acquisition.ViewModels.AlignCalibrationTool
{
    public class AlignVerificationStepViewModel : AlignCalibrationStepViewModel
    {
        private AlignVerificationStepFileManager m_StepFileManager;
        private AlignCalibrationResultsFileManager m_ResultsFileManager;

        /// <summary>
        /// Leaves both file managers unset; only the full constructor supplies them.
        /// </summary>
        public AlignVerificationStepViewModel(string heading)
            : base(heading)
        { }

        public AlignVerificationStepViewModel(
            string heading,
            AlignVerificationStepFileManager stepFileManager,
            AlignCalibrationResultsFileManager resultsFileManager,
            string acceptButtonLabel,
            IAlignVerificationWorkflowRunner workflowRunner,
            ShotcreteProject defaultProject)
            : base(heading, acceptButtonLabel, workflowRunner, defaultProject)
        {
            m_StepFileManager = stepFileManager;
            m_ResultsFileManager = resultsFileManager;
        }

        /// <summary>
        /// Starts a new calculation from the stored results, using whichever of the three runs are
        /// marked as included.
        /// </summary>
        public void RecalculateMeanMatrix()
        {
            ActivateAbortButton();
            MatrixCalculationState = SuccessState.InProgress;

            Task.Factory.StartNew(() =>
            {
                // The as-cast relies on the runner having been passed to the full constructor as
                // an IAlignVerificationWorkflowRunner.
                var verificationRunner = m_WorkflowRunner as IAlignVerificationWorkflowRunner;
                // Inclusion status is read inside the task, so it reflects the results file
                // manager when the task runs, not when the method was called.
                var inclusionStatus = m_ResultsFileManager.GetRunInclusionStatus();
                verificationRunner.CalculateMatrix(
                    inclusionStatus.Run1Included,
                    inclusionStatus.Run2Included,
                    inclusionStatus.Run3Included,
                    m_CancellationTokenSource.Token);
            });
        }

        protected override void OnRedoStepPressed()
        {
            // Removes the files saved by the previous attempt before the inherited redo logic
            // runs.
            m_StepFileManager.Clear();

            base.OnRedoStepPressed();
        }

        protected override void OnLivoxScanComplete(object sender, CalibrationStepFinishedEventArgs args)
        {
            // Saving runs before the success check, so it is attempted even when the scan itself
            // failed.
            var saveSucceeded = TrySaveLivoxData(out string saveError);

            if (args.Successful && saveSucceeded)
            {
                LivoxCaptureState = SuccessState.Successful;
                SmartScanCaptureState = SuccessState.InProgress;

                Task.Factory.StartNew(() =>
                {
                    var scannerSettings = m_DefaultProject.Settings.Scanner;
                    m_WorkflowRunner.DoSR50Capture(
                        m_CancellationTokenSource.Token,
                        m_DefaultProject.GetSR50FieldOfView(),
                        scannerSettings.Resolution,
                        scannerSettings.HorizontalStartAngle,
                        scannerSettings.HorizontalStopAngle);
                });
            }
            else
            {
                LivoxCaptureState = SuccessState.Failed;
                // A scan failure takes precedence: when both the scan and a save failed, the
                // dialog shows the scan's error message.
                var error = !args.Successful ? args.ErrorMessage : saveError;
                UserInterfaceLibrary.WindowServices.InformationDialogBox.Show(
                    string.Format(Localisation.UIStrings.ALIGN_SCAN_FAILED_REASON, error),
                    Localisation.UIStrings.ALIGN_CALIBRATION,
                    UserInterfaceLibrary.WindowServices.MessageType.Information);
                ActivateResultsButton();
            }
        }

        private bool TrySaveLivoxData(out string error)
        {
            // Every save is attempted even after an earlier one fails, and error ends up holding
            // the message of the last failure. For example, if both the raw scan and the matrix
            // fail to save, the matrix's message is returned.
            var success = true;
            var fileManagerError = string.Empty;

            error = string.Empty;

            if (!m_StepFileManager.TrySaveRawLivoxScan(m_WorkflowRunner.RawLivoxScan, out fileManagerError))
            {
                error = fileManagerError;
                success = false;
            }

            if (!m_StepFileManager.TrySaveAlignedLivoxScan(m_WorkflowRunner.AlignedLivoxScan, out fileManagerError))
            {
                error = fileManagerError;
                success = false;
            }
            // The raster save reports no result of its own, so a missing raster is the only way
            // this part fails.
            if (m_WorkflowRunner.LivoxRaster != null)
            {
                m_StepFileManager.SaveLivoxRaster(m_WorkflowRunner.LivoxRaster);
            }
            else
            {
                error = Localisation.ErrorStrings.IMAGE_COULD_NOT_BE_SAVED;
                success = false;
            }
            if (!m_StepFileManager.TrySaveLivoxTransformationMatrix(m_WorkflowRunner.LivoxGeoreferencingMatrix, out fileManagerError))
            {
                error = fileManagerError;
                success = false;
            }
            return success;
        }

        protected override void OnSR50ScanComplete(object sender, CalibrationStepFinishedEventArgs args)
        {
            var saveSucceeded = TrySaveSR50Data(out string saveError);

            if (args.Successful && saveSucceeded)
            {
                SmartScanCaptureState = SuccessState.Successful;
                MatrixCalculationState = SuccessState.InProgress;

                Task.Factory.StartNew(() =>
                {
                    m_WorkflowRunner.CalculateMatrix(m_CancellationTokenSource.Token);
                });
            }
            else
            {
                // On failure the SR50 raster is still saved when present, so the image is kept
                // even though the stage failed.
                if (m_WorkflowRunner.SR50Raster != null)
                {
                    m_StepFileManager.SaveSR50Raster(m_WorkflowRunner.SR50Raster);
                }
                SmartScanCaptureState = SuccessState.Failed;
                var error = !args.Successful ? args.ErrorMessage : saveError;
                UserInterfaceLibrary.WindowServices.InformationDialogBox.Show(
                    string.Format(Localisation.UIStrings.SR50_SCAN_FAILED_REASON, error),
                    Localisation.UIStrings.ALIGN_CALIBRATION,
                    UserInterfaceLibrary.WindowServices.MessageType.Information);
                ActivateResultsButton();
            }
        }

        private bool TrySaveSR50Data(out string error)
        {
            // Only the raw SR50 scan is saved at this stage. The aligned scan, raster and matrices
            // are saved after the calculation by TrySaveMatrixCalculationData.
            return m_StepFileManager.TrySaveRawSR50Scan(m_WorkflowRunner.RawSR50Scan, out error);
        }

        protected override void OnMatrixCalculationComplete(object sender, CalibrationStepFinishedEventArgs args)
        {
            var saveSucceeded = TrySaveMatrixCalculationData(out string saveError);

            if (args.Successful && saveSucceeded)
            {
                var verificationRunner = m_WorkflowRunner as IAlignVerificationWorkflowRunner;

                // The three per-run matrices and their mean are all copied into the results file
                // manager before the single Save call.
                m_ResultsFileManager.Run1DiffMatrix = verificationRunner.Run1DiffMatrix;
                m_ResultsFileManager.Run2DiffMatrix = verificationRunner.Run2DiffMatrix;
                m_ResultsFileManager.Run3DiffMatrix = verificationRunner.Run3DiffMatrix;

                m_ResultsFileManager.MeanDiffMatrix = verificationRunner.MeanDiffMatrix;

                m_ResultsFileManager.Save();

                MatrixCalculationState = SuccessState.Successful;
                // The results button is enabled whether the calculation succeeded or failed.
                ActivateResultsButton();

            }
            else
            {
                MatrixCalculationState = SuccessState.Failed;
                var error = !args.Successful ? args.ErrorMessage : saveError;
                UserInterfaceLibrary.WindowServices.InformationDialogBox.Show(
                    string.Format(Localisation.UIStrings.MATRIX_CALCULATION_FAILED_REASON, error),
                    Localisation.UIStrings.ALIGN_CALIBRATION,
                    UserInterfaceLibrary.WindowServices.MessageType.Information);
                ActivateResultsButton();
            }
        }

        private bool TrySaveMatrixCalculationData(out string error)
        {
            // This follows the same pattern as TrySaveLivoxData: all four saves run and the last
            // failing one sets error, and a null SR50 raster counts as a failure.
            var success = true;
            var fileManagerError = string.Empty;

            error = string.Empty;

            if (!m_StepFileManager.TrySaveAlignedSR50Scan(m_WorkflowRunner.AlignedSR50Scan, out fileManagerError))
            {
                error = fileManagerError;
                success = false;
            }
            if (m_WorkflowRunner.SR50Raster != null)
            {
                m_StepFileManager.SaveSR50Raster(m_WorkflowRunner.SR50Raster);
            }
            else
            {
                error = Localisation.ErrorStrings.IMAGE_COULD_NOT_BE_SAVED;
                success = false;
            }
            if (!m_StepFileManager.TrySaveSR50TransformationMatrix(m_WorkflowRunner.SR50GeoreferencingMatrix, out fileManagerError))
            {
                error = fileManagerError;
                success = false;
            }
            if (!m_StepFileManager.TrySaveOffsetMatrix(m_WorkflowRunner.CalibrationMatrix, out fileManagerError))
            {
                error = fileManagerError;
                success = false;
            }

            return success;
        }
    }
}
