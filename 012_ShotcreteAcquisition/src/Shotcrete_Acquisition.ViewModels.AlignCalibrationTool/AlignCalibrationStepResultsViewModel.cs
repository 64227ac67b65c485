/*
 * Backs the results window for one calibration step: it shows the two captured rasters and routes
 * the accept, redo and abort buttons to callbacks supplied by the caller. Accept and redo close
 * the window before running their callback. Abort runs its callback first and closes the window
 * only if that callback returns true.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using Shotcrete_Acquisition.Localisation;
using UserInterfaceLibrary.CustomWPFControls;
using UserInterfaceLibrary.WindowServices;
using UtilitiesLib;

namespace Shotcrete_Acquisition.ViewModels.AlignCalibrationTool
{
    public class AlignCalibrationStepResultsViewModel
    {
        private GeneralWindowService m_WindowService;

        private Action m_OnAcceptResults;
        private Action m_OnRedoStep;
        private Func<bool> m_OnAbortWorkflow;

        public string AcceptResultsButtonLabel { get; private set; }

        public Bitmap LivoxRaster { get; private set; }
        public Bitmap SmartscanRaster { get; private set; }

        /// <summary>
        /// Passed straight through; the step view model sets it to true only when all three stages
        /// succeeded.
        /// </summary>
        public bool AcceptButtonActive { get; private set; }

        // Commands.
        public ICommand AbortWorkflowCommand => new GenericCommand(AbortWorkflow);
        /// <summary>
        /// Each get creates a new command object that wraps the same private handler.
        /// </summary>
        public ICommand RedoStepCommand => new GenericCommand(RedoStep);
        public ICommand AcceptResultsCommand => new GenericCommand(AcceptResults);

        public AlignCalibrationStepResultsViewModel(GeneralWindowService windowService, string acceptResultsButtonLabel, bool acceptButtonActive, Action onAcceptResults, Action onRedoStep, Func<bool> onAbortWorkflow, Bitmap livoxRaster, Bitmap smartscanRaster)
        {
            m_WindowService = windowService;
            AcceptResultsButtonLabel = acceptResultsButtonLabel;
            AcceptButtonActive = acceptButtonActive;
            m_OnAcceptResults = onAcceptResults;
            m_OnRedoStep = onRedoStep;
            m_OnAbortWorkflow = onAbortWorkflow;
            LivoxRaster = livoxRaster;
            SmartscanRaster = smartscanRaster;
        }

        private void AbortWorkflow()
        {
            if (m_OnAbortWorkflow())
            {
                Close();
            }
        }

        private void RedoStep()
        {
            Close();
            m_OnRedoStep();
        }

        private void AcceptResults()
        {
            Close();
            m_OnAcceptResults();
        }

        /// <summary>
        /// Does nothing when no window service was given.
        /// </summary>
        public void Close()
        {
            m_WindowService?.CloseWindow();
        }
    }
}
