/*
 * Drives the position step of the Align calibration as a chain of completion handlers. A finished
 * Livox scan is saved, and if both the scan and the saves succeeded, an SR50 capture starts on a
 * background task. A finished SR50 scan is saved the same way and starts the matrix calculation,
 * and a finished calculation saves the offset matrix. Each stage sets its own capture or
 * calculation state. Any failure marks that stage Failed, shows an error dialog and activates the
 * results button. The workflow runner supplies the data and runs the work, the file manager writes
 * it, and the cancellation token source comes from the base class.
 */
using System;
using System.Windows;
using Shotcrete;
using Shotcrete.Settings;
using Shotcrete.Align;
using Shotcrete_Acquisition.ViewModels;
using CustomWPFControls = UserInterfaceLibrary.CustomWPFControls;

namespace Shotcrete_Acquisition.ViewModels.AlignCalibrationTool
{
    public class AlignCalibrationPositionStepViewModel : AlignCalibrationStepViewModel
    {
        /// <summary>
        /// Set only by the five-argument constructor; every handler below writes its files through
        /// it.
        /// </summary>
        AlignCalibrationStepFileManager m_FileManager = null;
        public AlignCalibrationPositionStepViewModel(string heading) : base(heading)
        {
        }
        public AlignCalibrationPositionStepViewModel(
            string heading, 
            AlignCalibrationStepFileManager fileManager, 
            string acceptButtonLabel, 
            IAlignWorkflowRunner workflowRunner, 
            ShotcreteProject defaultProject) 
            : base(heading, acceptButtonLabel, workflowRunner, defaultProject)
        {
            m_FileManager = fileManager;
        }

        /// <summary>
        /// Clears the files saved for this step before the base class restarts it, so a redo does
        /// not start on top of the earlier data.
        /// </summary>
        protected override void OnRedoStepPressed()
        {
            m_FileManager.Clear();
            base.OnRedoStepPressed();
        }

        protected override void OnLivoxScanComplete(object sender, CalibrationStepFinishedEventArgs args)
        {
            // The saves run before the scan result is checked, so whatever data the runner holds
            // is written even when the scan failed.
            bool fileSave = TrySaveLivoxData(out string saveError);

            if (args.Successful && fileSave)
            {
                LivoxCaptureState = CustomWPFControls.SuccessState.Succeeded;
                SmartScanCaptureState = CustomWPFControls.SuccessState.InProgress;

                // The SR50 capture runs off the calling thread; its end arrives through
                // OnSR50ScanComplete, and the token comes from the base class's cancellation token
                // source.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    // do an SR50 scan which matches the LIDAR angles
                    var scanner = m_DefaultProject.Settings.Scanner;

                    // The capture takes the field of view from the default project and the
                    // resolution and horizontal start and stop angles from its scanner settings.
                    m_WorkflowRunner.DoSR50Capture(
                        m_CancellationTokenSource.Token,
                        m_DefaultProject.GetSR50FieldOfView(),
                        scanner.Resolution,
                        scanner.HorizontalStartAngle,
                        scanner.HorizontalStopAngle);
                });
            }
            else
            {
                LivoxCaptureState = CustomWPFControls.SuccessState.Failed;
                // A failed scan reports the scanner's own message; a successful scan whose saves
                // failed reports the save error instead.
                string reason = args.Successful == false ? args.ErrorMessage : saveError;
                UserInterfaceLibrary.WindowServices.InformationDialogBox.Show(String.Format(Localisation.UIStrings.ALIGN_SCAN_FAILED_REASON, reason),
                    Localisation.UIStrings.ALIGN_CALIBRATION,
                    UserInterfaceLibrary.WindowServices.MessageType.Error);

                ActivateResultsButton();
            }
        }

        /// <summary>
        /// Tries all four saves even after one fails, so as much data as possible is written. The
        /// error keeps only the last failure: if the raw scan save fails with A and the matrix save
        /// with B, the error is B.
        /// </summary>
        private bool TrySaveLivoxData(out string error)
        {
            bool fileSave = true;
            string fileError = string.Empty;
            error = string.Empty;

            if (!m_FileManager.TrySaveRawLivoxScan(m_WorkflowRunner.RawLivoxScan, out fileError))
            {
                error = fileError;
                fileSave = false;
            }

            if (!m_FileManager.TrySaveAlignedLivoxScan(m_WorkflowRunner.AlignedLivoxScan, out fileError))
            {
                error = fileError;
                fileSave = false;
            }

            // A missing raster counts as a failure with a fixed message instead of a save attempt.
            if (m_WorkflowRunner.LivoxRaster != null)
            {
                m_FileManager.SaveLivoxRaster(m_WorkflowRunner.LivoxRaster);
            }
            else
            {
                error = Localisation.ErrorStrings.IMAGE_COULD_NOT_BE_SAVED;
                fileSave = false;
            }

            if (!m_FileManager.TrySaveLivoxTransformationMatrix(m_WorkflowRunner.LivoxGeoreferencingMatrix, out fileError))
            {
                error = fileError;
                fileSave = false;
            }

            return fileSave;
        }

        protected override void OnSR50ScanComplete(object sender, CalibrationStepFinishedEventArgs args)
        {
            // As with the Livox data, the saves run before the scan result is checked, and the
            // scan's error takes precedence in the message.
            bool fileSave = TrySaveSR50Data(out string saveError);

            if (args.Successful && fileSave)
            {
                ////show the success state for smart scan and start the transformation calc
                SmartScanCaptureState = CustomWPFControls.SuccessState.Succeeded;
                MatrixCalculationState = CustomWPFControls.SuccessState.InProgress;

                // The matrix calculation also runs on a background task;
                // OnMatrixCalculationComplete handles its end.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    m_WorkflowRunner.CalculateMatrix(m_CancellationTokenSource.Token);
                });
            }
            else
            {
                SmartScanCaptureState = CustomWPFControls.SuccessState.Failed;
                string reason = args.Successful == false ? args.ErrorMessage : saveError;
                UserInterfaceLibrary.WindowServices.InformationDialogBox.Show(String.Format(Localisation.UIStrings.SR50_SCAN_FAILED_REASON, reason),
                    Localisation.UIStrings.ALIGN_CALIBRATION,
                    UserInterfaceLibrary.WindowServices.MessageType.Error);

                ActivateResultsButton();
            }
        }

        /// <summary>
        /// Follows the same pattern as TrySaveLivoxData for the SR50 outputs: every save is
        /// attempted, and the error holds the last failure.
        /// </summary>
        private bool TrySaveSR50Data(out string error)
        {
            bool fileSave = true;
            string fileError = string.Empty;
            error = string.Empty;

            if (!m_FileManager.TrySaveRawSR50Scan(m_WorkflowRunner.RawSR50Scan, out fileError))
            {
                error = fileError;
                fileSave = false;
            }

            if (!m_FileManager.TrySaveAlignedSR50Scan(m_WorkflowRunner.AlignedSR50Scan, out fileError))
            {
                error = fileError;
                fileSave = false;
            }

            if (m_WorkflowRunner.SR50Raster != null)
            {
                m_FileManager.SaveSR50Raster(m_WorkflowRunner.SR50Raster);
            }
            else
            {
                error = Localisation.ErrorStrings.IMAGE_COULD_NOT_BE_SAVED;
                fileSave = false;
            }

            if (!m_FileManager.TrySaveSR50TransformationMatrix(m_WorkflowRunner.SR50GeoreferencingMatrix, out fileError))
            {
                error = fileError;
                fileSave = false;
            }

            return fileSave;
        }

        protected override void OnMatrixCalculationComplete(object sender, CalibrationStepFinishedEventArgs args)
        {
            bool fileSave = TrySaveMatrixCalculationData(out string saveError);

            if (args.Successful && fileSave)
            {
                MatrixCalculationState = CustomWPFControls.SuccessState.Succeeded;
                // The results button is activated on both success and failure, so the step always
                // ends with it available.
                ActivateResultsButton();
            }
            else
            {
                MatrixCalculationState = CustomWPFControls.SuccessState.Failed;
                string reason = args.Successful == false ? args.ErrorMessage : saveError;
                UserInterfaceLibrary.WindowServices.InformationDialogBox.Show(String.Format(Localisation.UIStrings.MATRIX_CALCULATION_FAILED_REASON, reason),
                    Localisation.UIStrings.ALIGN_CALIBRATION,
                    UserInterfaceLibrary.WindowServices.MessageType.Error);

                ActivateResultsButton();
            }
        }

        private bool TrySaveMatrixCalculationData(out string error)
        {
            // At this stage only the calibration matrix is written, and its error comes straight
            // from the file manager.
            return m_FileManager.TrySaveOffsetMatrix(m_WorkflowRunner.CalibrationMatrix, out error);
        }
    }
}
