/*
 * Abstract base for one step of the alignment calibration workflow: it starts a Livox capture
 * through an IAlignWorkflowRunner, tracks the states of the capture, SmartScan capture and matrix
 * calculation stages, and switches which of the Start, Abort and View Results buttons is shown.
 * The full constructor subscribes to the runner's three completion events, whose handlers
 * subclasses implement. View Results opens AlignCalibrationStepResultsViewModel in its own window
 * and forwards accept and abort choices through the AcceptResultsPressed and AbortWorkflowPressed
 * events. Deinitialise, which the finalizer also runs, cancels pending work and unsubscribes.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Shotcrete;
using Shotcrete.Align;
using Shotcrete_Acquisition.Localisation;
using Shotcrete_Acquisition.Views.SystemSettings;
using UserInterfaceLibrary.CustomWPFControls;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.WindowServices;
using UtilitiesLib;

namespace Shotcrete_Acquisition.ViewModels.AlignCalibrationTool
{
    public abstract class AlignCalibrationStepViewModel : ViewModel
    {
        private SuccessState m_LivoxCaptureState;
        private SuccessState m_SmartScanCaptureState;
        private SuccessState m_MatrixCalculationState;

        private bool m_IsEnabled;

        protected IAlignWorkflowRunner m_WorkflowRunner;

        private string m_AcceptResultsButtonLabel;

        private bool m_AbortStepButtonEnabled;

        public string Heading { get; set; }
        public ICommand StartWorkflowCommand { get; set; }
        public ICommand AbortStepCommand { get; set; }
        public ICommand ViewResultsCommand { get; set; }

        /// <summary>
        /// Each of the three stage states raises PropertyChanged on every set, so any assignment
        /// updates the bound controls.
        /// </summary>
        public SuccessState LivoxCaptureState
        {
            get => m_LivoxCaptureState;
            set
            {
                m_LivoxCaptureState = value;
                this.notifyPropertyChanged();
            }
        }
        public SuccessState SmartScanCaptureState
        {
            get => m_SmartScanCaptureState;
            set
            {
                m_SmartScanCaptureState = value;
                this.notifyPropertyChanged();
            }
        }
        public SuccessState MatrixCalculationState
        {
            get => m_MatrixCalculationState;
            set
            {
                m_MatrixCalculationState = value;
                this.notifyPropertyChanged();
            }
        }
        public bool IsEnabled
        {
            get => m_IsEnabled;
            set
            {
                m_IsEnabled = value;
                this.notifyPropertyChanged();
            }
        }
        public bool AbortStepButtonEnabled
        {
            get => m_AbortStepButtonEnabled;
            set
            {
                m_AbortStepButtonEnabled = value;
                this.notifyPropertyChanged();
            }
        }
        /// <summary>
        /// The button visibility flags are set only by the Activate methods, which then raise their
        /// notifications together through UpdateButtons.
        /// </summary>
        public bool AbortButtonVisible { get; private set; }
        public bool ViewResultsButtonVisible { get; private set; }

        /// <summary>
        /// Start is shown at first; Abort and View Results are hidden.
        /// </summary>
        public bool StartButtonVisible { get; private set; } = true;

        protected ShotcreteProject m_DefaultProject;

        /// <summary>
        /// Public delegate fields used as events, raised when the user accepts the results or
        /// confirms aborting the workflow in the results window.
        /// </summary>
        public EventHandler AcceptResultsPressed;
        public EventHandler AbortWorkflowPressed;

        /// <summary>
        /// The heading-only constructor leaves the runner, project and commands unset, which is why
        /// RemoveEvents checks for a null runner.
        /// </summary>
        public AlignCalibrationStepViewModel(string heading) : base(false)
        {
            Heading = heading;
        }

        public AlignCalibrationStepViewModel(string heading, string acceptButtonLabel, IAlignWorkflowRunner workflowRunner, ShotcreteProject defaultProject) : base(false)
        {
            Heading = heading;
            LivoxCaptureState = SuccessState.Idle;
            SmartScanCaptureState = SuccessState.Idle;
            MatrixCalculationState = SuccessState.Idle;
            m_AcceptResultsButtonLabel = acceptButtonLabel;

            m_WorkflowRunner = workflowRunner;
            m_DefaultProject = defaultProject;

            StartWorkflowCommand = new GenericCommand(() => StartWorkflow());
            AbortStepCommand = new GenericCommand(() => AbortStep());
            ViewResultsCommand = new GenericCommand(() => ViewResults());

            // Subscribed once here; RemoveEvents, called from Deinitialise, undoes it.
            SetupWorkflowRunner(workflowRunner);
        }

        ~AlignCalibrationStepViewModel()
        {
            Deinitialise();
        }

        /// <summary>
        /// Created at construction so that AbortStep before any start still has a source to cancel;
        /// StartWorkflow replaces it because a cancelled source cannot be reset.
        /// </summary>
        protected System.Threading.CancellationTokenSource m_CancellationTokenSource = new System.Threading.CancellationTokenSource();

        public void Deinitialise()
        {
            m_CancellationTokenSource?.Cancel();
            m_DefaultProject = null;
            RemoveEvents();
        }

        /// <summary>
        /// Shows the Abort button, gives this run a fresh cancellation token and marks the Livox
        /// stage as sampling. It then runs the capture on a background task with the configured
        /// align scan time and the project's scanner minimum and maximum range.
        /// </summary>
        protected virtual void StartWorkflow()
        {
            ActivateAbortButton();
            m_CancellationTokenSource = new System.Threading.CancellationTokenSource();
            LivoxCaptureState = SuccessState.OneTimeSampling;

            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                m_WorkflowRunner.DoLivoxCapture(m_CancellationTokenSource.Token, Properties.Settings.Default.AlignScanTime, m_DefaultProject.Settings.Scanner.MinRange, m_DefaultProject.Settings.Scanner.MaxRange);
            });
        }

        private void RemoveEvents()
        {
            if (!(m_WorkflowRunner is null))
            {
                m_WorkflowRunner.LivoxCaptureComplete -= OnLivoxScanComplete;
                m_WorkflowRunner.SR50CaptureComplete -= OnSR50ScanComplete;
                m_WorkflowRunner.MatrixCalculationComplete -= OnMatrixCalculationComplete;
            }
        }

        private void SetupWorkflowRunner(IAlignWorkflowRunner workflowRunner)
        {
            workflowRunner.LivoxCaptureComplete += OnLivoxScanComplete;
            workflowRunner.SR50CaptureComplete += OnSR50ScanComplete;
            workflowRunner.MatrixCalculationComplete += OnMatrixCalculationComplete;
        }

        protected abstract void OnLivoxScanComplete(object sender, CalibrationStepFinishedEventArgs args);
        protected abstract void OnSR50ScanComplete(object sender, CalibrationStepFinishedEventArgs args);
        protected abstract void OnMatrixCalculationComplete(object sender, CalibrationStepFinishedEventArgs args);

        /// <summary>
        /// Raises the visibility notifications on the UI thread through the dispatcher, so the
        /// Activate methods can be called from a worker thread.
        /// </summary>
        private void UpdateButtons()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.notifyPropertyChanged(nameof(StartButtonVisible));
                this.notifyPropertyChanged(nameof(AbortButtonVisible));
                this.notifyPropertyChanged(nameof(ViewResultsButtonVisible));
            });
        }

        /// <summary>
        /// Disables the Abort button and cancels the token passed to the running capture; the stage
        /// states and button visibility are left as they are.
        /// </summary>
        protected virtual void AbortStep()
        {
            AbortStepButtonEnabled = false;
            m_CancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Accept is enabled in the results window only if CanAcceptResults holds when the window
        /// opens; the rasters are read from the runner at that same moment.
        /// </summary>
        protected virtual void ViewResults()
        {
            GeneralWindowService windowService = new GeneralWindowService(new AlignCalibrationStepResultsView());
            AlignCalibrationStepResultsViewModel viewModel = new AlignCalibrationStepResultsViewModel(windowService, m_AcceptResultsButtonLabel, CanAcceptResults(), OnAcceptResultsPressed, OnRedoStepPressed, OnAbortWorkflowStep, m_WorkflowRunner.LivoxRaster, m_WorkflowRunner.SR50Raster);
            windowService.ShowWindow(viewModel, UIStrings.ALIGN_RESULTS, false);
        }

        /// <summary>
        /// All three stages must be at Success; any other state disables accept.
        /// </summary>
        private bool CanAcceptResults()
        {
            return LivoxCaptureState == SuccessState.Success && SmartScanCaptureState == SuccessState.Success && MatrixCalculationState == SuccessState.Success;
        }

        private void OnAcceptResultsPressed()
        {
            AcceptResultsPressed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Resets all three stages to Idle and shows Start again so the step can be rerun;
        /// AbortStepButtonEnabled is left unchanged until the next start.
        /// </summary>
        protected virtual void OnRedoStepPressed()
        {
            SmartScanCaptureState = SuccessState.Idle;
            LivoxCaptureState = SuccessState.Idle;
            MatrixCalculationState = SuccessState.Idle;
            ActivateStartButton();
        }

        /// <summary>
        /// Shows the confirmation on the UI thread; returning true tells the results window to
        /// close, and false keeps it open.
        /// </summary>
        private bool OnAbortWorkflowStep()
        {
            return Application.Current.Dispatcher.Invoke(() =>
            {
                if (YesNoConfirmationDialogBox.Show(UIStrings.THIS_WILL_TERMINATE_THE_ALIGN_CALIBRATION_PROJECT, UIStrings.ALIGN_CALIBRATION))
                {
                    AbortWorkflowPressed?.Invoke(this, EventArgs.Empty);
                    return true;
                }

                return false;
            });
        }

        /// <summary>
        /// Used while a step runs: only Abort is shown, and it is enabled.
        /// </summary>
        protected void ActivateAbortButton()
        {
            AbortButtonVisible = true;
            AbortStepButtonEnabled = true;
            StartButtonVisible = false;
            ViewResultsButtonVisible = false;
            UpdateButtons();
        }

        protected void ActivateStartButton()
        {
            AbortButtonVisible = false;
            StartButtonVisible = true;
            ViewResultsButtonVisible = false;
            UpdateButtons();
        }

        protected void ActivateResultsButton()
        {
            AbortButtonVisible = false;
            StartButtonVisible = false;
            ViewResultsButtonVisible = true;
            UpdateButtons();
        }
    }
}
