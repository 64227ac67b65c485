/*
 * Drives a four-stage alignment calibration, with three calibration positions followed by a
 * verification stage, and then accepting or rejecting the combined results and writing a report.
 * Importing a target control file first picks a root directory with enough free space, then a file
 * and its coordinate system, and from these builds an AlignCalibrationProject. Step view models
 * are then rebuilt with runners bound to that project. Each step's AcceptResultsPressed event
 * enables the next step in OrderedSteps, and accepting the last step opens the results table. The
 * accept or reject commands mark the results, optionally update the system offset file and
 * generate the report, after which import is disabled. m_WorkflowInProgress is shared by import,
 * exit and abort, and decides when the user must confirm before a running workflow is discarded.
 */
using Shotcrete;
using Shotcrete.Align;
using Shotcrete.DTO;
using Shotcrete.Reports.AlignCalibrationReport;
using Shotcrete.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using UserInterfaceLibrary;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.WindowServices;
using UtilitiesLib;
using UtilitiesLib.Threading;
using ShotcreteResources = Shotcrete_Acquisition.Properties.Resources;
using ShotcreteSettings = Shotcrete_Acquisition.Properties.Settings;
using ShotcreteUIStrings = Shotcrete_Acquisition.Localisation.UIStrings;
using ShotcreteMessageStrings = Shotcrete_Acquisition.Localisation.MessageStrings;
using ShotcreteErrorStrings = Shotcrete_Acquisition.Localisation.ErrorStrings;
using Shotcrete_Acquisition.Services;
using Shotcrete_Acquisition.Service;

namespace Shotcrete_Acquisition.ViewModels.AlignCalibrationTool
{
    public class AlignCalibrationToolViewModel : ViewModel
    {
        #region Constants
        /// <summary>
        /// Free-space threshold in bytes, read from application settings once per instance; both
        /// drive checks in SelectRootDirectory compare against it.
        /// </summary>
        readonly long s_MinimumSpareDriveSize = ShotcreteSettings.Default.MinimumDriveSpaceForCalibrationBytes;
        readonly string s_CalibrationPosition1Header = ShotcreteUIStrings.CALIBRATION_POSITION + " 1";
        readonly string s_CalibrationPosition2Header = ShotcreteUIStrings.CALIBRATION_POSITION + " 2";
        readonly string s_CalibrationPosition3Header = ShotcreteUIStrings.CALIBRATION_POSITION + " 3";
        readonly string s_VerificationPositionHeader = ShotcreteUIStrings.VERIFICATION;
        #endregion
        #region Private Fields
        GeneralWindowService m_WindowService;
        DataStorageMethods m_DataStorageMethod;
        /// <summary>
        /// Starts true so a project can be imported straight away; DisableToolAfterCompletion is
        /// the only code here that turns it off.
        /// </summary>
        bool m_ImportButtonEnabled = true;
        bool m_ResultsTableEnabled;
        bool m_CanCreateReport;
        bool m_HighlightAcceptResultsButton;
        bool m_HighlightRejectResultsButton;
        bool m_CompleteButtonEnabled;
        /// <summary>
        /// Set by SetupProject and cleared on abort or completion; while true, import and exit ask
        /// for confirmation first.
        /// </summary>
        bool m_WorkflowInProgress;
        AlignCalibrationProject m_Project;
        Action m_OnUpdateSystemCalibrationFile;
        #endregion
        #region Private Properties
        /// <summary>
        /// Builds a new list on every access, so it always reflects the current step properties;
        /// the order here is the order in which OnAcceptPressed enables steps, and the last entry
        /// is treated as the verification stage.
        /// </summary>
        List<AlignCalibrationStepViewModel> OrderedSteps =>
            new List<AlignCalibrationStepViewModel>
            {
                AlignStep1ViewModel,
                AlignStep2ViewModel,
                AlignStep3ViewModel,
                AlignVerificationViewModel
            };
        #endregion
        #region Public Properties
        public AlignCalibrationStepViewModel AlignStep1ViewModel { get; set; }
        public AlignCalibrationStepViewModel AlignStep2ViewModel { get; set; }
        public AlignCalibrationStepViewModel AlignStep3ViewModel { get; set; }
        public AlignVerificationStepViewModel AlignVerificationViewModel { get; set; }
        public AlignCalibrationResultsViewModel AlignCalibrationResultsViewModel { get; set; }

        public ICommand AcceptAndGenerateReportCommand { get; set; }
        public ICommand RejectAndGenerateReportCommand { get; set; }
        public ICommand ExitCommand { get; set; }

        /// <summary>
        /// Null until a project exists; SetupProject and OnAbortWorkflowPressed raise change
        /// notification for it by name because it has no setter.
        /// </summary>
        public string TargetControlFileName =>
            m_Project?.OriginalTargetControlFileName;

        public bool ResultsTableEnabled
        {
            get { return m_ResultsTableEnabled; }
            set
            {
                m_ResultsTableEnabled = value;
                notifyPropertyChanged(nameof(ResultsTableEnabled));
            }
        }

        public bool CanCreateReport
        {
            get { return m_CanCreateReport; }
            set
            {
                m_CanCreateReport = value;
                notifyPropertyChanged(nameof(CanCreateReport));
            }
        }

        public bool HighlightAcceptResultsButton
        {
            get { return m_HighlightAcceptResultsButton; }
            set
            {
                m_HighlightAcceptResultsButton = value;
                notifyPropertyChanged(nameof(HighlightAcceptResultsButton));
            }
        }

        public bool HighlightRejectResultsButton
        {
            get { return m_HighlightRejectResultsButton; }
            set
            {
                m_HighlightRejectResultsButton = value;
                notifyPropertyChanged(nameof(HighlightRejectResultsButton));
            }
        }

        public bool CompleteButtonEnabled
        {
            get { return m_CompleteButtonEnabled; }
            set
            {
                m_CompleteButtonEnabled = value;
                notifyPropertyChanged(nameof(CompleteButtonEnabled));
            }
        }

        public bool ImportButtonEnabled
        {
            get { return m_ImportButtonEnabled; }
            set
            {
                m_ImportButtonEnabled = value;
                notifyPropertyChanged(nameof(ImportButtonEnabled));
            }
        }

        public ICommand ImportTargetControlFileCommand { get; set; }
        #endregion
        #region Lifecycle
        /// <summary>
        /// The commands wrap the async void handlers, so exceptions they do not catch are not
        /// observed by the command. The final call builds placeholder steps with no project, so the
        /// view has four step view models to bind to before anything is imported.
        /// </summary>
        public AlignCalibrationToolViewModel(DataStorageMethods dataStorageMethod, GeneralWindowService windowService, Action onUpdateSystemCalibrationFile = null)
            : base(false)
        {
            m_OnUpdateSystemCalibrationFile = onUpdateSystemCalibrationFile;
            ImportTargetControlFileCommand = new GenericCommand(() => ImportTargetControlFileAndSetupProject());
            ExitCommand = new GenericCommand(() => Exit());
            AcceptAndGenerateReportCommand = new GenericCommand(() => AcceptAndGenerateReportAsync());
            RejectAndGenerateReportCommand = new GenericCommand(() => RejectAndGenerateReportAsync());
            m_DataStorageMethod = dataStorageMethod;
            m_WindowService = windowService;
            SetupViewModels();
        }

        /// <summary>
        /// Runs on finalisation and detaches this instance from the steps and the results view
        /// model, deinitialising each non-null step through ClearStepEvents.
        /// </summary>
        ~AlignCalibrationToolViewModel()
        {
            ClearStepEvents();
            if (AlignCalibrationResultsViewModel != null)
                AlignCalibrationResultsViewModel.IncludedRunsChanged -= OnIncludeRunsChanged;
        }
        #endregion
        #region Private Functions
        // Workflow events        
        void ImportTargetControlFileAndSetupProject()
        {
            // The two selections are sequential and each can be cancelled; the project is only
            // created when both the directory and the target control file were chosen.
            bool selectionSuccess = SelectRootDirectory(out DirectoryInfo rootDirectory);
            if (!selectionSuccess)
                return;
            selectionSuccess = SelectTargetControlFile(out FileInfo targetControlFileName, out bool targetPointsInSurveyorCoordinates);
            if (!selectionSuccess)
                return;
            SetupProject(rootDirectory, targetControlFileName, targetPointsInSurveyorCoordinates);
        }

        // View model setup
        void SetupViewModels(AlignCalibrationProject project = null)
        {
            // Only a real project gets step event handlers; placeholder steps are left
            // unsubscribed, so their accept or abort events have no effect here.
            if (project != null)
            {
                SetupRealWorkflowViewModels(project);
                SetupStepEvents();
            }
            else
            {
                SetupNoWorkflowViewModels();
            }
            // The step properties are plain auto-properties, so the view learns of the replaced
            // instances only through these notifications.
            notifyPropertyChanged(nameof(AlignStep1ViewModel));
            notifyPropertyChanged(nameof(AlignStep2ViewModel));
            notifyPropertyChanged(nameof(AlignStep3ViewModel));
            notifyPropertyChanged(nameof(AlignVerificationViewModel));
        }

        /// <summary>
        /// Builds the same four steps as SetupRealWorkflowViewModels but with mock runners that
        /// take no target control points; the results object is still taken from the given project.
        /// </summary>
        void SetupMockWorkflowViewModels(AlignCalibrationProject project)
        {
            ShotcreteProject.LoadDefaultProject(out ShotcreteProject sProject, out string _);
            AlignStep1ViewModel = new AlignCalibrationPositionStepViewModel(s_CalibrationPosition1Header,
                                                                            project.Step1,
                                                                            ShotcreteUIStrings.PROCEED,
                                                                            new MockAlignCalibrationPositionWorkflowRunner(),
                                                                            sProject);
            AlignStep2ViewModel = new AlignCalibrationPositionStepViewModel(s_CalibrationPosition2Header,
                                                                            project.Step2,
                                                                            ShotcreteUIStrings.PROCEED,
                                                                            new MockAlignCalibrationPositionWorkflowRunner(),
                                                                            sProject);
            AlignStep3ViewModel = new AlignCalibrationPositionStepViewModel(s_CalibrationPosition3Header,
                                                                            project.Step3,
                                                                            ShotcreteUIStrings.VERIFY,
                                                                            new MockAlignCalibrationPositionWorkflowRunner(),
                                                                            sProject);
            AlignVerificationViewModel = new AlignVerificationStepViewModel(s_VerificationPositionHeader,
                                                                            project.VerificationStep,
                                                                            project.CalibrationResults,
                                                                            ShotcreteUIStrings.FINISH,
                                                                            new MockAlignCalibrationVerificationWorkflowRunner(),
                                                                            sProject);
        }

        void SetupRealWorkflowViewModels(AlignCalibrationProject project)
        {
            // The default ShotcreteProject is loaded once and handed to all four steps; its error
            // message output is discarded.
            ShotcreteProject.LoadDefaultProject(out ShotcreteProject sProject, out string _);
            // Target control points are read once and the same collection is passed to every
            // runner, so all four stages work against identical points.
            var targetControlPoints = project.GetTargetControlPoints();
            AlignStep1ViewModel = new AlignCalibrationPositionStepViewModel(s_CalibrationPosition1Header,
                                                                            project.Step1,
                                                                            ShotcreteUIStrings.PROCEED,
                                                                            new AlignCalibrationPositionWorkflowRunner(targetControlPoints),
                                                                            sProject);
            AlignStep2ViewModel = new AlignCalibrationPositionStepViewModel(s_CalibrationPosition2Header,
                                                                            project.Step2,
                                                                            ShotcreteUIStrings.PROCEED,
                                                                            new AlignCalibrationPositionWorkflowRunner(targetControlPoints),
                                                                            sProject);
            // Step 3 gets the VERIFY caption rather than PROCEED because accepting it leads into
            // the verification stage.
            AlignStep3ViewModel = new AlignCalibrationPositionStepViewModel(s_CalibrationPosition3Header,
                                                                            project.Step3,
                                                                            ShotcreteUIStrings.VERIFY,
                                                                            new AlignCalibrationPositionWorkflowRunner(targetControlPoints),
                                                                            sProject);
            // The verification runner also receives the project itself, unlike the position
            // runners, and the step is given the project's CalibrationResults, which later feed
            // the results table.
            AlignVerificationViewModel = new AlignVerificationStepViewModel(s_VerificationPositionHeader,
                                                                            project.VerificationStep,
                                                                            project.CalibrationResults,
                                                                            ShotcreteUIStrings.FINISH,
                                                                            new AlignCalibrationVerificationWorkflowRunner(targetControlPoints, project),
                                                                            sProject);
        }

        void SetupStepEvents()
        {
            SetupStepEvents(AlignStep1ViewModel);
            SetupStepEvents(AlignStep2ViewModel);
            SetupStepEvents(AlignStep3ViewModel);
            SetupStepEvents(AlignVerificationViewModel);
        }

        /// <summary>
        /// Placeholder steps built only from their headers, shown when there is no project, both at
        /// startup and after an abort.
        /// </summary>
        void SetupNoWorkflowViewModels()
        {
            AlignStep1ViewModel = new AlignCalibrationPositionStepViewModel(s_CalibrationPosition1Header);
            AlignStep2ViewModel = new AlignCalibrationPositionStepViewModel(s_CalibrationPosition2Header);
            AlignStep3ViewModel = new AlignCalibrationPositionStepViewModel(s_CalibrationPosition3Header);
            AlignVerificationViewModel = new AlignVerificationStepViewModel(s_VerificationPositionHeader);
        }

        // View model events
        void SetupStepEvents(AlignCalibrationStepViewModel step)
        {
            step.AcceptResultsPressed += OnAcceptPressed;
            step.AbortWorkflowPressed += OnAbortWorkflowPressed;
        }

        /// <summary>
        /// Deinitialises each step as well as unsubscribing; null entries are skipped because the
        /// step properties may not have been assigned.
        /// </summary>
        void ClearStepEvents()
        {
            foreach(var step in OrderedSteps)
            {
                if (step != null)
                {                    
                    step.Deinitialise();
                    step.AcceptResultsPressed -= OnAcceptPressed;
                    step.AbortWorkflowPressed -= OnAbortWorkflowPressed;
                }
            }
        }

        void OnAcceptPressed(object sender, EventArgs e)
        {
            // Senders that are not step view models are ignored, while a step that is not one of
            // the current four is treated as an error.
            if (!(sender is AlignCalibrationStepViewModel acceptingStep))
                return;
            if (!OrderedSteps.Contains(acceptingStep))
                throw new ArgumentException(nameof(sender));

            // Accepting the verification step locks every other step, opens the results table and
            // creates a fresh results view model over the project's results, then subscribes to
            // its run-inclusion changes before highlighting the recommended button.
            if (acceptingStep == OrderedSteps.Last())
            {
                foreach (var step in OrderedSteps.Except(new List<AlignCalibrationStepViewModel> { acceptingStep }))
                {
                    step.IsEnabled = false;
                }
                ResultsTableEnabled = true;
                CanCreateReport = true;
                AlignCalibrationResultsViewModel = new AlignCalibrationResultsViewModel(m_Project.CalibrationResults);
                AlignCalibrationResultsViewModel.IncludedRunsChanged += OnIncludeRunsChanged;
                HighlightReportButtonRecommendation();
                notifyPropertyChanged(nameof(AlignCalibrationResultsViewModel));
                return;
            }

            // The last step has already returned above, so index + 1 stays in range. Accepting
            // step 2 (index 1) enables index 2, which is step 3.
            var acceptingStepIndex = OrderedSteps.IndexOf(acceptingStep);
            OrderedSteps[acceptingStepIndex + 1].IsEnabled = true;
        }

        /// <summary>
        /// Clearing step events has to happen before SetupViewModels replaces the step properties;
        /// afterwards the old steps can no longer be reached to unsubscribe or deinitialise them.
        /// </summary>
        void OnAbortWorkflowPressed(object sender, EventArgs e)
        {
            m_Project = null;
            m_WorkflowInProgress = false;
            ResultsTableEnabled = false;
            ClearStepEvents();
            notifyPropertyChanged(nameof(TargetControlFileName));
            SetupViewModels();
        }

        /// <summary>
        /// Changing which runs are included turns off both report buttons, the highlights and the
        /// table before the verification step recalculates its mean matrix, so a report cannot be
        /// made from the previous figures.
        /// </summary>
        void OnIncludeRunsChanged(object sender, EventArgs e)
        {
            DisableResultsSection();
            AlignVerificationViewModel.RecalculateMeanMatrix();
        }

        /// <summary>
        /// Exactly one of the two buttons is highlighted. The same flags decide later whether
        /// Accept or Reject asks for confirmation: choosing the button that is not highlighted
        /// prompts the user first.
        /// </summary>
        void HighlightReportButtonRecommendation()
        {
            if (AlignCalibrationResultsViewModel.MeanDiffWithinTolerance)
            {
                HighlightAcceptResultsButton = true;
                HighlightRejectResultsButton = false;
            }
            else
            {
                HighlightAcceptResultsButton = false;
                HighlightRejectResultsButton = true;
            }
        }

        // File and directory selection
        bool SelectRootDirectory(out DirectoryInfo rootDirectory)
        {
            rootDirectory = null;
            // If the user declines to abandon the running workflow, no directory is selected and
            // the current project is kept.
            if (m_WorkflowInProgress && !YesNoConfirmationDialogBox.Show(ShotcreteMessageStrings.ALIGN_WORKFLOW_IN_PROGRESS, ShotcreteUIStrings.CONFIRM))
                return false;
            if (m_DataStorageMethod == DataStorageMethods.Automatic)
            {
                // In automatic mode the first USB drive with free space strictly above the
                // threshold is chosen without asking the user, and its root becomes the project
                // root.
                var usbDevices = DriveInfoService.GetUsbDevices();
                var driveState = usbDevices.Where(x => x.AvailableFreeSpace > s_MinimumSpareDriveSize).FirstOrDefault();
                if (driveState is null)
                {
                    InformationDialogBox.Show(ShotcreteErrorStrings.THERE_IS_NO_DRIVE_AVAILABLE_WITH_ENOUGH_SPACE_TO_PERFORM_CALIBRATION, ShotcreteErrorStrings.ERROR, MessageType.Error);
                    return false;
                }
                rootDirectory = new DirectoryInfo(driveState.Name);
            }
            else
            {
                InformationDialogBox.Show(ShotcreteMessageStrings.SELECT_THE_LOCATION_FOR_THE_ALIGN_CALIBRATION_PROJECT_FROM_THE_FOLLOWING_DIALOG, ShotcreteUIStrings.ALIGN_CALIBRATION);
                string candidateDirectory = string.Empty;
                WindowsServiceFactory.CreateDirectoryDialogService(WindowsServiceConfigFactory.CreateDirectoryDialogConfig(true),
                                                                                                                pth => candidateDirectory = pth).ShowDialog();
                // An empty or unset path means the directory dialog was cancelled.
                if (string.IsNullOrEmpty(candidateDirectory))
                    return false;
                var driveState = new DriveInfo(Path.GetPathRoot(candidateDirectory));
                // This comparison is strict in the opposite sense from the automatic branch. With
                // a 1000-byte threshold, a drive with exactly 1000 bytes free is accepted here but
                // skipped in automatic mode.
                if (driveState.AvailableFreeSpace < s_MinimumSpareDriveSize)
                {
                    InformationDialogBox.Show(ShotcreteErrorStrings.THERE_IS_NOT_ENOUGH_SPACE_ON_THE_SELECTED_DRIVE_TO_PERFORM_CALIBRATION, ShotcreteErrorStrings.ERROR, MessageType.Error);
                    return false;
                }
                rootDirectory = new DirectoryInfo(candidateDirectory);            
                // This prompt for the target control file appears only in manual mode, right
                // before SelectTargetControlFile opens its dialog.
                InformationDialogBox.Show(ShotcreteMessageStrings.SELECT_A_TARGET_CONTROL_FILE_FROM_THE_FOLLOWING_DIALOG, ShotcreteUIStrings.ALIGN_CALIBRATION);

            }
            return true;
        }

        bool SelectTargetControlFile(out FileInfo targetControlFilePath, out bool targetPointsInSurveyorCoordinates)
        {
            targetControlFilePath = null;
            FileInfo targetControlFile = null;
            targetPointsInSurveyorCoordinates = false;

            try
            { 
                var targetControlFileSelectionService = new TargetControlFileSelectionService();
                // The callback's points argument is ignored; only the chosen file is kept, and
                // points are read again later through the project.
                bool fileSelectedSuccessfully = targetControlFileSelectionService.SelectFile((file, points) => targetControlFile = file, out string targetSelectionError);
                if (!fileSelectedSuccessfully)
                {
                    // A failed selection shows the service's own error text, whereas a null file
                    // with success is treated as a silent cancel.
                    InformationDialogBox.Show(targetSelectionError, ShotcreteErrorStrings.ERROR, MessageType.Error);
                    return false;
                }
                if (targetControlFile == null)
                    return false;
                targetControlFilePath = targetControlFile;
                string coordSystemSelection = null;
                var coordinateSelections = new List<string>() { ShotcreteUIStrings.SURVEYOR_COORDINATES_OPTION, ShotcreteUIStrings.CARTESIAN_COORDINATES_OPTION };
                WindowsServiceFactory.CreateComboBoxDialogService(ShotcreteUIStrings.COORDINATE_SYSTEM_SELECTION,
                                                                    ShotcreteUIStrings.COORDINATE_SYSTEM,
                                                                    coordinateSelections,
                                                                    true,
                                                                    selection => coordSystemSelection = selection).ShowDialog();
                // A null selection means the combo box dialog was closed without a choice; the
                // import then stops even though a file was picked.
                if (coordSystemSelection == null)
                    return false;
                // Any selection other than the surveyor option string, in practice the Cartesian
                // option, leaves the flag false.
                targetPointsInSurveyorCoordinates = coordSystemSelection == ShotcreteUIStrings.SURVEYOR_COORDINATES_OPTION;
            }
            catch(IOException)
            {
                // Only IOException is caught here; other exception types propagate to the caller.
                InformationDialogBox.Show(ShotcreteErrorStrings.ERROR_SETTING_UP_CALIBRATION_PROJECT, ShotcreteErrorStrings.ERROR, MessageType.Error);
                return false;
            }
            
            return true;
        }

        // Project setup
        void SetupProject(DirectoryInfo projectRoot, FileInfo targetControlFile, bool targetPointsInSurveyorCoordinates)
        {
            // Order matters: the project must exist before the step view models are built from it,
            // and the results section is reset after the new steps are in place. Only step 1 is
            // then enabled, and later steps are unlocked one by one by OnAcceptPressed.
            m_Project = AlignCalibrationProject.CreateNew(projectRoot, targetControlFile, targetPointsInSurveyorCoordinates);
            notifyPropertyChanged(nameof(TargetControlFileName));
            SetupViewModels(m_Project);
            InformationDialogBox.Show(string.Format(ShotcreteMessageStrings.ALIGN_CALIBRATION_PROJECT_CREATED_AT_LOCATION, m_Project.ProjectPath), ShotcreteUIStrings.ALIGN_CALIBRATION);
            DisableResultsSection();
            AlignStep1ViewModel.IsEnabled = true;
            m_WorkflowInProgress = true;
        }

        // Completion
        async void AcceptAndGenerateReportAsync()
        {
            // A missing accept highlight means the mean difference is outside tolerance, so
            // accepting needs explicit confirmation.
            if (!HighlightAcceptResultsButton)
            {
                if(!YesNoConfirmationDialogBox.Show(ShotcreteMessageStrings.RESULTS_ARE_OUTSIDE_THE_RECOMMENDED_TOLERANCE, ShotcreteUIStrings.ALIGN_CALIBRATION))
                    return;
            }
            m_Project.CalibrationResults.MarkResultsAsAccepted();
            // The offset file is updated before the report is generated, and a failed update shows
            // an error but does not stop report generation.
            UpdateSystemOffsetMatrix(AlignCalibrationResultsViewModel.MeanOverallDiff);
            var success = await GenerateReportAsync();
            if(success)
                DisableToolAfterCompletion();
        }

        async void RejectAndGenerateReportAsync()
        {
            // A missing reject highlight means the results were within tolerance, so rejecting
            // needs confirmation. Rejection never touches the system offset file.
            if (!HighlightRejectResultsButton)
            {
                if (!YesNoConfirmationDialogBox.Show(ShotcreteMessageStrings.RESULTS_ARE_WITHIN_THE_RECOMMENDED_TOLERANCE, ShotcreteUIStrings.ALIGN_CALIBRATION))
                    return;
            }
            m_Project.CalibrationResults.MarkResultsAsRejected();            
            var success = await GenerateReportAsync();
            if(success)
                DisableToolAfterCompletion();
        }

        /// <summary>
        /// After a successful report the tool is locked: Complete is enabled, verification and
        /// results are disabled, and import is turned off so this instance cannot start another
        /// project.
        /// </summary>
        void DisableToolAfterCompletion()
        {
            CompleteButtonEnabled = true;
            AlignVerificationViewModel.IsEnabled = false;
            DisableResultsSection();
            m_WorkflowInProgress = false;
            ImportButtonEnabled = false;
        }

        void DisableResultsSection()
        {
            HighlightAcceptResultsButton = false;
            HighlightRejectResultsButton = false;
            CanCreateReport = false;
            ResultsTableEnabled = false;
        }

        async System.Threading.Tasks.Task<bool> GenerateReportAsync()
        {
            // The loading dialog is closed inside the task on success and in the catch block on
            // failure, so it is closed on either path.
            LoadingDialogBox loadingWindow = new LoadingDialogBox(ShotcreteMessageStrings.GENERATING_REPORT, ShotcreteUIStrings.ALIGN_CALIBRATION);
            loadingWindow.Show();
            try
            {
                // Report generation, the closing of the loading dialog and the confirmation
                // message all run inside the task started by ThreadUtilities.StartSTATask. An
                // exception thrown there surfaces at the await and is turned into an error message
                // and a false result.
                return await ThreadUtilities.StartSTATask(() =>
                {
                    var reportGenerator = new AlignCalibrationReportGenerator(m_Project, ShotcreteResources.Brivaria_SmartScan_logo);
                    reportGenerator.SaveReport();
                    loadingWindow.Close();
                    InformationDialogBox.Show(string.Format(ShotcreteMessageStrings.REPORT_CREATED_AT, m_Project.CalibrationResults.ResultsDirectory.FullName), ShotcreteUIStrings.ALIGN_CALIBRATION);
                    return true;
                });
            }
            catch (Exception e)
            {
                loadingWindow.Close();
                InformationDialogBox.Show(string.Format(ShotcreteErrorStrings.CANNOT_GENERATE_REPORT_REASON, e.Message), ShotcreteErrorStrings.ERROR, MessageType.Error);
                return false;
            }
        }

        void UpdateSystemOffsetMatrix(double meanMRSE)
        {
            // The value passed in is the results table's MeanOverallDiff, forwarded to the
            // verification step as the meanMRSE argument.
            var result = m_Project.VerificationStep.UpdateSystemOffsetFile(out string error, meanMRSE);
            if(!result)
            {
                InformationDialogBox.Show(string.Format(ShotcreteErrorStrings.CANNOT_UPDATE_SYSTEM_OFFSET_FILE, error), ShotcreteErrorStrings.ERROR, MessageType.Error);
                return;
            }
      
            // The caller's callback runs only after a successful update, so it is skipped when
            // writing the offset file fails.
            InformationDialogBox.Show(ShotcreteMessageStrings.SYSTEM_OFFSET_FILE_UPDATED, ShotcreteUIStrings.ALIGN_CALIBRATION);
            m_OnUpdateSystemCalibrationFile?.Invoke();
        }

        void Exit()
        {
            // If a workflow is in progress and the user declines, the window stays open and
            // nothing is cleared.
            if (m_WorkflowInProgress && !YesNoConfirmationDialogBox.Show(ShotcreteUIStrings.WORKFLOW_CURRENTLY_IN_PROGRESS_EXIT, ShotcreteUIStrings.ALIGN_CALIBRATION))
                return;
            
            ClearStepEvents();
            m_WindowService.CloseWindow();            
        }
        #endregion
    }
}
