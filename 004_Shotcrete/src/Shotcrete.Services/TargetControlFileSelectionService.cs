/*
 * Lets the user pick one .csv target control file, validates it, reads its named points and hands
 * the file and points to a callback. The file dialog reports the chosen path through a callback
 * that fills a local, so an empty path after ShowDialog means nothing was picked. Validation runs
 * before reading, and the callback fires only when both steps succeed. An IOException is reported
 * and turned into a localised import error; other exceptions propagate to the caller.
 */
using Shotcrete.Localisation;
using PointsLib.FileTypes;
using Shotcrete.DatabaseObjects;
using Shotcrete.DTO;
using System;
using System.Collections.Generic;
using System.IO;
using UserInterfaceLibrary.WindowServices;
using UtilitiesLib.Logs;

namespace Shotcrete.Services
{
    public class TargetControlFileSelectionService
    {
        /// <summary>
        /// Builds a filter of the form '&lt;localised label&gt; (*.csv)|*.csv' from the extension
        /// constant.
        /// </summary>
        private readonly string s_CSVFileFilter = $"{UIStrings.CSV_FILES} (*{s_TargetControlFileExtension})|*{s_TargetControlFileExtension}";

        private const string s_LogSource = "TargetControlFileService";
        private const string s_TargetControlFileExtension = ".csv";

        public TargetControlFileSelectionService()
        {
        }

        /// <summary>
        /// Attempts to select a single target control file and validates its contents.
        /// </summary>
        /// <param name="onFileSelected">Optional; Triggered if a valid file is selected</param>
        /// <param name="error">The last error that occurred during selection</param>
        public bool SelectFile(Action<FileInfo, IReadOnlyList<NamedPoint>> onFileSelected, out string error)
        {
            try
            {
                string selectedFile = string.Empty;

                var fileService = WindowsServiceFactory.CreateFileDialogService(WindowsServiceConfigFactory.CreateFileDialogConfig(
                    checkFileExists: true,
                    checkPathExists: true,
                    multiSelect: false,
                    s_CSVFileFilter), path =>
                    {
                        selectedFile = path;
                    });

                fileService.ShowDialog();
                // Cancelling the dialog counts as success with an empty error and no callback, so
                // a true return does not by itself mean a file was loaded.
                if (selectedFile == string.Empty)
                {
                    Logger.Log("No target control file selected. Abandoning import.", s_LogSource, ApplicationLogType.Info);
                    error = string.Empty;

                    // Abort the import if the user doesn't select a file
                    return true;
                }

                Logger.Log("Target control file selected at path: " + selectedFile + ".", s_LogSource);

                // The user-facing error comes from ValidateFile; the reason is only written to the
                // log.
                if (!TargetControlFile.ValidateFile(selectedFile, out error, out string reason))
                {
                    Logger.Log("Selected target control file ('" + selectedFile + "') is invalid reason: " + reason, s_LogSource);
                    return false;
                }
                else
                {
                    if (!PointFileReader.TryReadCSV(selectedFile, out IReadOnlyList<NamedPoint> pointSet, out error))
                    {
                        Logger.Log("Target control file ('" + selectedFile + "') could not be loaded: " + error, s_LogSource);
                        return false;
                    }
                    else
                    {
                        // Reset because TryReadCSV may have set it; every true return leaves error
                        // empty.
                        error = string.Empty;
                        var loadedFileInfo = new FileInfo(selectedFile);

                        onFileSelected?.Invoke(loadedFileInfo, pointSet);
                        return true;
                    }
                }
            }
            catch (IOException ex)
            {
                ex.ReportAndLogException(true);
                error = Localisation.ErrorStrings.TARGET_CONTROL_FILE_FAILED_TO_IMPORT;
                return false;
            }
        }
    }
}
