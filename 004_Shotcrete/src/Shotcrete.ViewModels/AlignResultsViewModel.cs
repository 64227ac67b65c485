/*
 * Backs a window that shows the results of aligning detected targets. The constructor loads the
 * most recent raster image and then fills the results table. Each target match result becomes a
 * row of text formatted to three decimals. The view model also computes an overall accuracy figure
 * and checks it against a fixed limit. The close command only asks the window service to close the
 * window.
 */
using PointsLib;
using PointsLib.Utility;
using Shotcrete.Align;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Input;
using UserInterfaceLibrary.WindowServices;
using UtilitiesLib;
using UtilitiesLib.Logs;

namespace Shotcrete.ViewModels
{
    public class AlignResultsViewModel
    {
        #region Const

        private const string s_LogSource = "AlignResultsVM";
        private const string s_CoordinateStringFormat = "F3";
        /// <summary>
        /// The overall RMSE passes when it is at or below this limit, so 0.020 passes and 0.030
        /// fails.
        /// </summary>
        private const double s_GoodMRSELimit = 0.025;

        #endregion

        #region Private Variables

        private GeneralWindowService m_WindowService;

        #endregion

        public ICommand CloseCommand { get; }

        public IEnumerable<TargetResultsRow> TargetResults { get; set; }

        public string LoadedXHeader { get { return string.Format(Localisation.UIStrings.LOADED_SOMETHING, "X"); } }

        public string LoadedYHeader { get { return string.Format(Localisation.UIStrings.LOADED_SOMETHING, "Y"); } }

        public string LoadedZHeader { get { return string.Format(Localisation.UIStrings.LOADED_SOMETHING, "Z"); } }

        public string CalculatedXHeader { get { return string.Format(Localisation.UIStrings.CALCULATED_SOMETHING, Localisation.UIStrings.DX); } }

        public string CalculatedYHeader { get { return string.Format(Localisation.UIStrings.CALCULATED_SOMETHING, Localisation.UIStrings.DY); } }

        public string CalculatedZHeader { get { return string.Format(Localisation.UIStrings.CALCULATED_SOMETHING, Localisation.UIStrings.DZ); } }

        public string AccuracyMRSE { get; private set; }

        /// <summary>
        /// Only true or false is ever assigned, but the value stays null when the results fail to
        /// load, because UpdateMRSE is then never reached.
        /// </summary>
        public bool? IsMRSEWithinLimits { get; private set; }

        public Bitmap Raster { get; }

        /// <summary>
        /// This is cleared when there are too few detections, so the N/A text is shown without a
        /// unit.
        /// </summary>
        public bool ShowMetresLabel { get; private set; } = true;


        public AlignResultsViewModel(ShotcreteProject project, GeneralWindowService windowService)
        {
            m_WindowService = windowService;
            CloseCommand = new GenericCommand(Close);

            // When no raster can be loaded, Raster is null and the table is still filled.
            if (AlignSharedMethods.TryLoadMostRecentRasterFile(project.TargetDetectionDirectory.FullName, project.TargetRegistrationDirectory.FullName, out Bitmap image))
            {
                Raster = image;
            }
            else
            {
                Raster = null;
            }
            LoadTableData(project);
        }

        private void LoadTableData(ShotcreteProject project)
        {
            // info in Local.Align.txt to load results
            if (!AlignSharedMethods.GetAlignTargetMatchResults(project.TargetDetectionDirectory.FullName, out CorrespondingPointSet3D<AlignTargetMatchResult> results, out string error, s_CoordinateStringFormat))
            {
                // After this early return, TargetResults stays null and the accuracy properties
                // keep their defaults.
                InformationDialogBox.Show(error, Localisation.ErrorStrings.ERROR, MessageType.Error);
                return;
            }
            // Results with a comparison point come first, ordered by largest RMSE, so the worst
            // fitting targets head the table. This is a lazy query that runs again each time the
            // rows are enumerated.
            IEnumerable<TargetResultsRow> rows = results.Where(x => x.ComparisonPoint != null).OrderByDescending(x => x.RMSE).Select(x => new TargetResultsRow(x));
            if (!rows.Any())
            {
                rows = results.Select(x => new TargetResultsRow(x));    // if there were no comparison points to order by RMSE then just use load order
            }
            TargetResults = rows;

            UpdateMRSE(results);
        }

        private void UpdateMRSE(CorrespondingPointSet3D<AlignTargetMatchResult> points)
        {
            int count = points.Count(x => x.CalculatedPoint!= null); // not counting (list.Point == null) because the id is set in the results and that check is done on calculation
            // With a minimum of 3 and only 2 calculated points, the accuracy reads N/A and the
            // flag is false.
            if (count < ShotcreteAcquisitonSettings.Current.MinimumNumberOfTargetDetectionsRequired )
            {
                IsMRSEWithinLimits = false;
                AccuracyMRSE = Localisation.UIStrings.N_A;
                ShowMetresLabel = false;
                return;
            }
            // The overall RMSE covers only the results that have a comparison point.
            double mrse = points.Where(x => x.ComparisonPoint != null).ToList().AsCorrespondingPointSet3D().OverallRMSE;
            IsMRSEWithinLimits = mrse <= s_GoodMRSELimit;
            AccuracyMRSE = mrse.ToString(s_CoordinateStringFormat);
        }

        public void Close()
        {
            m_WindowService.CloseWindow();
        }

        /// <summary>
        /// Each row is one target match, with every value held as display text.
        /// </summary>
        public class TargetResultsRow
        {
            public string TargetName { get; set; }
            public string LoadedX { get; set; }
            public string LoadedY { get; set; }
            public string LoadedZ { get; set; }
            public string CalculatedX { get; set; }
            public string CalculatedY { get; set; }
            public string CalculatedZ { get; set; }
            public string RMSE { get; set; }    // RMSE of the point if it was calibrated on it

            public TargetResultsRow(AlignTargetMatchResult match)
            {
                TargetName = match.TargetName;
                LoadedX = FormatValue(match.LoadedPoint.X);
                LoadedY = FormatValue(match.LoadedPoint.Y);
                LoadedZ = FormatValue(match.LoadedPoint.Z);
                // These columns hold the deltas, not calculated coordinates, which matches the DX,
                // DY and DZ headers.
                CalculatedX = FormatValue(match.DeltaX);
                CalculatedY = FormatValue(match.DeltaY);
                CalculatedZ = FormatValue(match.DeltaZ);
                RMSE = FormatValue(match.RMSE);
            }

            /// <summary>
            /// A null value shows N/A, and any other value goes to the double overload, so 1.23456
            /// becomes "1.235".
            /// </summary>
            private string FormatValue(double? number)
            {
                return number == null ? Localisation.UIStrings.N_A : FormatValue(number.Value);
            }

            private string FormatValue(double number)
            {
                return number.ToString(s_CoordinateStringFormat);
            }
        }
    }
}
