/*
 * Lets the user pick a target-control CSV file, validates it, reads its named points and passes
 * the file and the points to a caller callback. The return value separates three outcomes. It is
 * true with an empty error when the dialog yields no path, and true after the callback has run. It
 * is false with a user-facing error when validation, reading or file I/O fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UserInterfaceLibrary.WindowServices;
using UtilitiesLib.Logs;
using Shotcrete.DTO;
using PointsLib.FileTypes;  
using Shotcrete.DatabaseObjects;
namespace Shotcrete_Acquisition.Services
{
    public class TargetControlFileSelectionService
    {
        private const string s_LogSource = "TargetControlFileService";

        private const string s_TargetControlFileExtension = ".csv";
        /// <summary>
        /// Filter text in the file-dialog form "&lt;label&gt; (*.csv)|*.csv", with the label taken
        /// from the localized strings.
        /// </summary>
        private readonly string s_CSVFileFilter = string.Format(
            "{0} (*{1})|*{1}",
            Localisation.UIStrings.CSV_FILES,
            s_TargetControlFileExtension);

        public TargetControlFileSelectionService()
        {
        }

        public bool SelectFile(Action<FileInfo, IReadOnlyList<NamedPoint>> onFileSelected, out string error)
        {
            try
            {
                var selectedFile = string.Empty;

                var fileService = WindowsServiceFactory.CreateFileDialogService(
                    WindowsServiceConfigFactory.CreateFileDialogConfig(true, true, false, s_CSVFileFilter),
                    (path) =>
                    {
                        // The dialog hands back its choice only through this callback, so
                        // selectedFile stays empty unless the callback runs.
                        selectedFile = path;
                    });
                fileService.ShowDialog();

                if (selectedFile == string.Empty)
                {
                    error = string.Empty;
                    return true;
                }

                // Only the error out-value reaches the caller; errorReason goes to the log alone.
                if (!TargetControlFile.ValidateFile(selectedFile, out error, out string errorReason))
                {
                    Logger.Log(
                        "Selected target control file ('" + selectedFile + "') is invalid reason: " + errorReason,
                        s_LogSource);
                    return false;
                }

                if (!PointFileReader.TryReadCSV(selectedFile, out IReadOnlyList<NamedPoint> targetControlPoints, out error))
                {
                    Logger.Log("Selected target control file ('" + selectedFile + "') could not be read: " + error, s_LogSource);
                    return false;
                }

                var targetControlFileInfo = new FileInfo(selectedFile);
                onFileSelected?.Invoke(targetControlFileInfo, targetControlPoints);

                return true;
            }
            catch (IOException e)
            {
                // Only IOException is turned into a localized error here; any other exception
                // propagates to the caller.
                ExceptionLogger.ReportAndLogException(e, true);
                error = Localisation.ErrorStrings.TARGET_CONTROL_FILE_FAILED_TO_IMPORT;
                return false;
            }
        }
    }
}
