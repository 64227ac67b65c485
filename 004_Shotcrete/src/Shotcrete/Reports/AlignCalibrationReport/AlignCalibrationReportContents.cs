using System;
using System.Drawing;
using UserInterfaceLibrary.MVVMComponents;
using Shotcrete.Localisation;
using Shotcrete.Align;

namespace Shotcrete.Reports.AlignCalibrationReport
{
    /// <summary>
    /// Class to store the Align Calibration Report values for rendering.
    /// </summary>
    public class AlignCalibrationReportContents : ViewModel
    {
        /// <summary>
        /// The calibration date
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// The logo
        /// </summary>
        public Bitmap Logo { get; set; }

        /// <summary>
        /// Name of the calibration step
        /// </summary>
        public string CalibrationStep { get; set; }

        /// <summary>
        /// Rastered bitmap from a livox file
        /// </summary>
        public Bitmap LivoxCaptureImage { get; set; }

        /// <summary>
        /// Rastered bitmap from a SR50 file
        /// </summary>
        public Bitmap SmartscanCaptureImage { get; set; }

        /// <summary>
        /// Name of the target control file used for the calibration
        /// </summary>
        public string TargetControlFileName { get; set; }

        /// <summary>
        /// Name of the new calibration file
        /// </summary>
        public string CreatedCalibrationFileName { get; set; }

        /// <summary>
        /// Run 1 X Difference
        /// </summary>
        public double Run1XDiff { get; set; }
        /// <summary>
        /// Run 1 Y Difference
        /// </summary>
        public double Run1YDiff { get; set; }
        /// <summary>
        /// Run 1 Z Difference
        /// </summary>
        public double Run1ZDiff { get; set; }
        /// <summary>
        /// Run 1 Overall Difference
        /// </summary>
        public double Run1OverallDiff { get; set; }
        /// <summary>
        /// Run 2 X Difference
        /// </summary>
        public double Run2XDiff { get; set; }
        /// <summary>
        /// Run 2 Y Difference
        /// </summary>
        public double Run2YDiff { get; set; }
        /// <summary>
        /// Run 2 Z Difference
        /// </summary>
        public double Run2ZDiff { get; set; }
        /// <summary>
        /// Run 2 Overall Difference
        /// </summary>
        public double Run2OverallDiff { get; set; }
        /// <summary>
        /// Run 3 X Difference
        /// </summary>
        public double Run3XDiff { get; set; }
        /// <summary>
        /// Run 3 Y Difference
        /// </summary>
        public double Run3YDiff { get; set; }
        /// <summary>
        /// Run 3 Z Difference
        /// </summary>
        public double Run3ZDiff { get; set; }
        /// <summary>
        /// Run 3 Overall Difference
        /// </summary>
        public double Run3OverallDiff { get; set; }
        /// <summary>
        /// Mean X Difference
        /// </summary>
        public double MeanXDiff { get; set; }
        /// <summary>
        /// Mean Y Difference
        /// </summary>
        public double MeanYDiff { get; set; }
        /// <summary>
        /// Mean Z Difference
        /// </summary>
        public double MeanZDiff { get; set; }
        /// <summary>
        /// Mean Overall Difference
        /// </summary>
        public double MeanOverallDiff { get; set; }

        /// <summary>
        /// Run 1 inclusion status
        /// </summary>
        public string Run1InclusionStatus { get; set; }
        /// <summary>
        /// Run 2 inclusion status
        /// </summary>
        public string Run2InclusionStatus { get; set; }
        /// <summary>
        /// Run 3 inclusion status
        /// </summary>
        public string Run3InclusionStatus { get; set; }

        /// <summary>
        /// Mean acceptance status
        /// </summary>
        public string MeanAcceptanceStatus { get; set; }

        /// <summary>
        /// Construct an AlignCalibrationReportContents from an AlignCalibrationStepFileManager.
        /// This will generate the rasters for livox and sr50 and embed them into the class.
        /// </summary>
        /// <param name="step">The calibration step</param>
        public AlignCalibrationReportContents(AlignCalibrationStepFileManager step) : base(validate: false)
        {
            LivoxCaptureImage = step.GetLivoxRaster();
            SmartscanCaptureImage = step.GetSR50Raster();
        }

        /// <summary>
        /// Construct a AlignCalibrationReportContents from an AlignCalibrationResultsFileManager.
        /// This will construct all the report values from the given alignment file results.
        /// </summary>
        /// <param name="calibrationResults">The calibration results</param>
        public AlignCalibrationReportContents(AlignCalibrationResultsFileManager calibrationResults) : base(validate : false)
        {
            calibrationResults.Load();

            var run1 = calibrationResults.Run1DiffMatrix;
            Run1XDiff = run1.X;
            Run1YDiff = run1.Y;
            Run1ZDiff = run1.Z;
            Run1OverallDiff = run1.Overall;

            var run2 = calibrationResults.Run2DiffMatrix;
            Run2XDiff = run2.X;
            Run2YDiff = run2.Y;
            Run2ZDiff = run2.Z;
            Run2OverallDiff = run2.Overall;

            var run3 = calibrationResults.Run3DiffMatrix;
            Run3XDiff = run3.X;
            Run3YDiff = run3.Y;
            Run3ZDiff = run3.Z;
            Run3OverallDiff = run3.Overall;

            var mean = calibrationResults.MeanDiffMatrix;
            MeanXDiff = mean.X;
            MeanYDiff = mean.Y;
            MeanZDiff = mean.Z;
            MeanOverallDiff = mean.Overall;

            //Get the final included runs and their statuses
            var inclusionStatuses = calibrationResults.GetRunInclusionStatus();
            Run1InclusionStatus = ParseInclusionStatus(inclusionStatuses.Run1Included);
            Run2InclusionStatus = ParseInclusionStatus(inclusionStatuses.Run2Included);
            Run3InclusionStatus = ParseInclusionStatus(inclusionStatuses.Run3Included);

            //Get the acceptance status of the mean
            MeanAcceptanceStatus = inclusionStatuses.MeanAccepted ? ReportStrings.ACCEPTED : ReportStrings.REJECTED;

            //If the mean is accepted then fill out the created calibration file name field.
            //In this case it is the system calibration file which has been created in Align Calibration.
            if (inclusionStatuses.MeanAccepted)
            {
                var systemCalibrationFile = new AlignSystemCalibrationFile();
                if(systemCalibrationFile.LoadCurrentSystemCalibrationFile(out string errorMsg))
                {
                    CreatedCalibrationFileName = systemCalibrationFile.CurrentSystemCalibrationFileName;
                }
                else
                {
                    CreatedCalibrationFileName = errorMsg;
                }
            }
            else
            {
                CreatedCalibrationFileName = ReportStrings.N_A;
            }
        }

        private string ParseInclusionStatus(Boolean included)
        {
            if (!included)
                return ReportStrings.NOT_INCLUDED;
            return ReportStrings.INCLUDED;
        }
    }
}
