/*
 * Shows the X, Y, Z and overall differences of three alignment calibration runs and their mean,
 * and lets the user include or exclude each run. The constructor loads the file manager, copies
 * its rounded diff values into the table properties and sets the include/exclude button flags from
 * the saved inclusion status. The include and exclude commands flip the flags for one run, write
 * them back through the file manager, raise change notifications for the whole table and then fire
 * IncludedRunsChanged. An exclusion that would leave no run included is refused with an error
 * dialog.
 */
using Shotcrete.Align;
using System;
using System.Windows;
using System.Windows.Input;
using Shotcrete_Acquisition.Localisation;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.WindowServices;
using UtilitiesLib;

namespace Shotcrete_Acquisition.ViewModels.AlignCalibrationTool
{
    public class AlignCalibrationResultsViewModel : ViewModel
    {
        /// <summary>
        /// Inclusive upper bound for the rounded mean overall difference; for example 0.6004 rounds
        /// to 0.6 and is within tolerance, while 0.6012 rounds to 0.601 and is not.
        /// </summary>
        private const double s_RecommendationThreshold = 0.6;
        private const int s_DecimalPlaces = 3;

        /// <summary>
        /// Raised after an include or exclude has been saved and the table refreshed; the
        /// constructor's initial setup does not raise it.
        /// </summary>
        public event EventHandler IncludedRunsChanged;

        public ICommand IncludeRun1Command { get; set; }
        public ICommand IncludeRun2Command { get; set; }
        public ICommand IncludeRun3Command { get; set; }
        public ICommand ExcludeRun1Command { get; set; }
        public ICommand ExcludeRun2Command { get; set; }
        public ICommand ExcludeRun3Command { get; set; }

        /// <summary>
        /// The diff properties are plain auto-properties with no change notification, so the view
        /// sees new values only through RefreshTable.
        /// </summary>
        public double Run1XDiff { get; set; }
        public double Run1YDiff { get; set; }
        public double Run1ZDiff { get; set; }
        public double Run1OverallDiff { get; set; }

        public double Run2XDiff { get; set; }
        public double Run2YDiff { get; set; }
        public double Run2ZDiff { get; set; }
        public double Run2OverallDiff { get; set; }

        public double Run3XDiff { get; set; }
        public double Run3YDiff { get; set; }
        public double Run3ZDiff { get; set; }
        public double Run3OverallDiff { get; set; }

        public double MeanXDiff { get; set; }
        public double MeanYDiff { get; set; }
        public double MeanZDiff { get; set; }
        public double MeanOverallDiff { get; set; }

        /// <summary>
        /// The methods here always set a run's Exclude and Include flags to opposite values: a
        /// visible Exclude button means the run is currently included, and SaveExclusionStatus
        /// stores that flag as the run's inclusion status. All runs start included.
        /// </summary>
        public bool ShowExcludeRun1Button { get; set; } = true;
        public bool ShowExcludeRun2Button { get; set; } = true;
        public bool ShowExcludeRun3Button { get; set; } = true;

        public bool ShowIncludeRun1Button { get; set; }
        public bool ShowIncludeRun2Button { get; set; }
        public bool ShowIncludeRun3Button { get; set; }

        /// <summary>
        /// Compares the already rounded mean, so the threshold applies at three decimal places.
        /// </summary>
        public bool MeanDiffWithinTolerance => MeanOverallDiff <= s_RecommendationThreshold;

        /// <summary>
        /// Kept so that later include and exclude changes can read and save the inclusion status.
        /// </summary>
        private readonly AlignCalibrationResultsFileManager m_Results;

        public AlignCalibrationResultsViewModel(AlignCalibrationResultsFileManager results) : base(false)
        {
            m_Results = results;
            // Loaded before the inclusion status and the diff matrices are read below.
            results.Load();

            IncludeRun1Command = new GenericCommand(() => IncludeRun(1));
            IncludeRun2Command = new GenericCommand(() => IncludeRun(2));
            IncludeRun3Command = new GenericCommand(() => IncludeRun(3));
            ExcludeRun1Command = new GenericCommand(() => ExcludeRun(1));
            ExcludeRun2Command = new GenericCommand(() => ExcludeRun(2));
            ExcludeRun3Command = new GenericCommand(() => ExcludeRun(3));

            // For runs saved as excluded, only the UI flags change here; nothing is saved back and
            // no event is raised.
            AlignCalibrationRunInclusionStatus inclusionStatus = results.GetRunInclusionStatus();
            if (!inclusionStatus.Run1Included)
            {
                ExcludeRunInUI(1);
            }
            if (!inclusionStatus.Run2Included)
            {
                ExcludeRunInUI(2);
            }
            if (!inclusionStatus.Run3Included)
            {
                ExcludeRunInUI(3);
            }

            UpdateActualValues(results);
        }

        /// <summary>
        /// Marks the run included, saves all three flags and then notifies; a run number other than
        /// 1 to 3 changes no flag but still saves and notifies.
        /// </summary>
        private void IncludeRun(int run)
        {
            switch (run)
            {
                case 1:
                    ShowIncludeRun1Button = false;
                    ShowExcludeRun1Button = true;
                    break;
                case 2:
                    ShowIncludeRun2Button = false;
                    ShowExcludeRun2Button = true;
                    break;
                case 3:
                    ShowIncludeRun3Button = false;
                    ShowExcludeRun3Button = true;
                    break;
            }

            SaveExclusionStatus();
            RefreshTable();
            IncludedRunsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ExcludeRun(int run)
        {
            // Checked before any flag changes, so a refused exclusion leaves both the UI and the
            // saved status untouched.
            if (CheckForAllExcluded(run))
            {
                InformationDialogBox.Show(ErrorStrings.AT_LEAST_ONE_CALIBRATION_RUN_MUST_BE_INCLUDED, UIStrings.ALIGN_CALIBRATION, MessageType.Error);
                return;
            }

            ExcludeRunInUI(run);
            SaveExclusionStatus();
            RefreshTable();
            IncludedRunsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ExcludeRunInUI(int run)
        {
            switch (run)
            {
                case 1:
                    ShowIncludeRun1Button = true;
                    ShowExcludeRun1Button = false;
                    break;
                case 2:
                    ShowIncludeRun2Button = true;
                    ShowExcludeRun2Button = false;
                    break;
                case 3:
                    ShowIncludeRun3Button = true;
                    ShowExcludeRun3Button = false;
                    break;
            }
        }

        /// <summary>
        /// Starts from the status object held by the file manager and overwrites its three run
        /// flags from the Exclude-button flags before saving it.
        /// </summary>
        private void SaveExclusionStatus()
        {
            AlignCalibrationRunInclusionStatus inclusionStatus = m_Results.GetRunInclusionStatus();
            inclusionStatus.Run1Included = ShowExcludeRun1Button;
            inclusionStatus.Run2Included = ShowExcludeRun2Button;
            inclusionStatus.Run3Included = ShowExcludeRun3Button;
            m_Results.SaveRunInclusionStatus(inclusionStatus);
        }

        /// <summary>
        /// Returns true when the other two runs already show Include, meaning this exclusion would
        /// leave none. Example: with runs 2 and 3 excluded, excluding run 1 returns true and is
        /// refused; with only run 3 excluded it returns false. The state of the run being excluded
        /// is not consulted.
        /// </summary>
        private bool CheckForAllExcluded(int runToExclude)
        {
            switch (runToExclude)
            {
                case 1:
                    return (ShowIncludeRun2Button && ShowIncludeRun3Button);
                case 2:
                    return (ShowIncludeRun1Button && ShowIncludeRun3Button);
                case 3:
                    return (ShowIncludeRun1Button && ShowIncludeRun2Button);
                default:
                    // Only runs 1 to 3 exist; any other number throws.
                    throw new ArgumentException(nameof(runToExclude));
            }
        }

        /// <summary>
        /// Copies the X, Y, Z and overall diff of each run and of the mean from the file manager,
        /// rounded; called once, from the constructor.
        /// </summary>
        private void UpdateActualValues(AlignCalibrationResultsFileManager results)
        {
            Run1XDiff = Round(results.Run1DiffMatrix.X);
            Run1YDiff = Round(results.Run1DiffMatrix.Y);
            Run1ZDiff = Round(results.Run1DiffMatrix.Z);
            Run1OverallDiff = Round(results.Run1DiffMatrix.Overall);

            Run2XDiff = Round(results.Run2DiffMatrix.X);
            Run2YDiff = Round(results.Run2DiffMatrix.Y);
            Run2ZDiff = Round(results.Run2DiffMatrix.Z);
            Run2OverallDiff = Round(results.Run2DiffMatrix.Overall);

            Run3XDiff = Round(results.Run3DiffMatrix.X);
            Run3YDiff = Round(results.Run3DiffMatrix.Y);
            Run3ZDiff = Round(results.Run3DiffMatrix.Z);
            Run3OverallDiff = Round(results.Run3DiffMatrix.Overall);

            MeanXDiff = Round(results.MeanDiffMatrix.X);
            MeanYDiff = Round(results.MeanDiffMatrix.Y);
            MeanZDiff = Round(results.MeanDiffMatrix.Z);
            MeanOverallDiff = Round(results.MeanDiffMatrix.Overall);
        }

        /// <summary>
        /// Raises PropertyChanged for every table value and all six button flags, because their
        /// setters do not raise it.
        /// </summary>
        private void RefreshTable()
        {
            notifyPropertyChanged(nameof(Run1XDiff));
            notifyPropertyChanged(nameof(Run1YDiff));
            notifyPropertyChanged(nameof(Run1ZDiff));
            notifyPropertyChanged(nameof(Run1OverallDiff));

            notifyPropertyChanged(nameof(Run2XDiff));
            notifyPropertyChanged(nameof(Run2YDiff));
            notifyPropertyChanged(nameof(Run2ZDiff));
            notifyPropertyChanged(nameof(Run2OverallDiff));

            notifyPropertyChanged(nameof(Run3XDiff));
            notifyPropertyChanged(nameof(Run3YDiff));
            notifyPropertyChanged(nameof(Run3ZDiff));
            notifyPropertyChanged(nameof(Run3OverallDiff));

            notifyPropertyChanged(nameof(MeanXDiff));
            notifyPropertyChanged(nameof(MeanYDiff));
            notifyPropertyChanged(nameof(MeanZDiff));
            notifyPropertyChanged(nameof(MeanOverallDiff));

            notifyPropertyChanged(nameof(ShowExcludeRun1Button));
            notifyPropertyChanged(nameof(ShowExcludeRun2Button));
            notifyPropertyChanged(nameof(ShowExcludeRun3Button));
            notifyPropertyChanged(nameof(ShowIncludeRun1Button));
            notifyPropertyChanged(nameof(ShowIncludeRun2Button));
            notifyPropertyChanged(nameof(ShowIncludeRun3Button));
        }

        /// <summary>
        /// Math.Round with its default to-even midpoint rule; for example 1.23456 becomes 1.235.
        /// </summary>
        private double Round(double value)
        {
            return Math.Round(value, s_DecimalPlaces);
        }
    }
}
