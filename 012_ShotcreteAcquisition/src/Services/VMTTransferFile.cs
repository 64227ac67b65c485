/*
 * Represents a one-line VMT transfer file holding four comma-separated values: an integer position
 * ID, a machine ID, a date and a time. Load runs ReadFile, which checks that the file exists,
 * waits for it and enforces the line and value counts. It then runs ParseFile, which converts each
 * value, and calls the private constructor only when both succeed. Every failure returns false
 * with a localized message and writes a more detailed log entry. MoveFileToArchiveFolder later
 * moves the file under a name built from its timestamp, position and machine, and the object then
 * points at the moved file.
 */
using System;
using System.Globalization;
using System.IO;

using UserInterfaceLibrary.MVVMComponents;

using UtilitiesLib.Logs;

using DataModel;

using UtilitiesLib.Files;

using Shotcrete_Acquisition.Localisation;


namespace Shotcrete_Acquisition.Services
{
    public class VMTTransferFile : ViewModel, ICloneable, IArchivableFile
    {
        private const char s_ValueDelimiter = ',';
        private const int s_NumberOfLines = 1;
        private const int s_NumberOfValues = 4;
        private const string s_LogSource = "VMTTransferFile";
        private static readonly string[] s_DateFormats = { "d/M/yyyy", "d/M/yy", "M/d/yyyy", "M/d/yy", "d.M.yyyy", "d.M.yy", "d-M-yyyy", "d-M-yy", "yyyy-M-d", "yyyy/M/d" };
        private static readonly string[] s_TimeFormats = { "H:m", "H:m:s" };

        #region Public Properties
        public string FilePath { get; private set; }
        public int PositionID { get; private set; }
        public string MachineID { get; private set; }
        public DateTime TimeStamp { get; private set; }

        /// <summary>
        /// Set only by a successful MoveFileToArchiveFolder. Clone does not carry it over, so a
        /// clone starts unarchived.
        /// </summary>
        public bool Archived { get; private set; }
        #endregion Public Properties

        #region Constructor
        private VMTTransferFile(string filePath, int positionID, string machineID, DateTime timeStamp)
            : base(false)
        {
            this.FilePath = filePath;
            this.PositionID = positionID;
            this.MachineID = machineID;
            this.TimeStamp = timeStamp;
        }
        #endregion Constructor

        #region Clone
        public object Clone()
        {
            return new VMTTransferFile(this.FilePath, this.PositionID, this.MachineID, this.TimeStamp);
        }
        #endregion Clone

        public bool MoveFileToArchiveFolder(DirectoryInfo archiveDirectory, out string errorMessage)
        {
            // A second archive call is logged but still reported as success with an empty message.
            if (Archived == true)
            {
                Logger.Log("VMT file is already archived: " + FilePath, s_LogSource, ApplicationLogType.Error);
                errorMessage = string.Empty;
                return true;
            }

            // An object from CreateDummyFile ends here, because its path is empty and File.Exists
            // returns false for it.
            if (FilePath == null || File.Exists(FilePath) == false)
            {
                errorMessage = ErrorStrings.ATTEMPT_TO_ARCHIVE_VMT_FILE_FAILED;
                Logger.Log("Attempt to archive VMT file failed", s_LogSource, ApplicationLogType.Error);
                return false;
            }

            var fileInfo = new FileInfo(FilePath);
            // The local TimeStamp is turned back into UTC for the name, and the Z is copied
            // literally. Position 12 and machine M7 give a name of the form <UTC date>_<UTC
            // time>Z_12_M7.txt, with dashes inside the date and the time.
            string filename = string.Format(
                "{0:yyyy-MM-dd_HH-mm-ssZ}_{1}_{2}.txt",
                TimeStamp.ToUniversalTime(),
                PositionID,
                MachineID);
            // When the name is already taken a new one is generated, so finalFilePath can differ
            // from the name built above.
            if (Files.MoveFile(fileInfo, archiveDirectory.FullName, filename, FileAlreadyExistsWriteAction.GenerateNewFileName, out string finalFilePath, out errorMessage) == false)
            {
                Logger.Log("Attempt to archive VMT file failed: " + errorMessage, s_LogSource, ApplicationLogType.Error);
                return false;
            }

            // FilePath follows the file to its archive location, so later calls act on the moved
            // file.
            this.FilePath = finalFilePath;
            this.Archived = true;
            return true;
        }

        /// <summary>
        /// This method creates a VMT Transfer file that doesn't exist on disk, and is only to be used
        /// to create a dummy db entry on the server that will be overwritten as soon as an actual VMT file is found by the app.
        /// </summary>
        public static VMTTransferFile CreateDummyFile()
        {
            return new VMTTransferFile(string.Empty, 0, "00", DateTime.Now);
        }

        #region File Parsing

        /// <summary>
        /// On any failure the out object is null and errorMessage holds the message from the first
        /// step that failed.
        /// </summary>
        public static bool Load(string filePath, out VMTTransferFile vMTTransferFile, out string errorMessage)
        {
            if (ReadFile(filePath, out string[] values, out errorMessage) == false)
            {
                vMTTransferFile = null;
                return false;
            }

            if (ParseFile(values, out int positionID, out string machineID, out DateTime timeStamp, out errorMessage) == false)
            {
                vMTTransferFile = null;
                return false;
            }

            vMTTransferFile = new VMTTransferFile(
                filePath,
                positionID,
                machineID,
                timeStamp);

            return true;
        }

        private static bool ReadFile(string filePath, out string[] values, out string errorMessage)
        {
            values = null;
            if (File.Exists(filePath) == false)
            {
                errorMessage = ErrorStrings.FILE_DOES_NOT_EXIST;
                Logger.Log("VMT transfer file could not be found at path: " + filePath, s_LogSource, ApplicationLogType.Error);
                return false;
            }

            // Any exception while waiting for the file is reported as the file being unable to
            // open.
            try
            {
                Files.WaitForFile(filePath, 30);
            }
            catch (Exception e)
            {
                errorMessage = ErrorStrings.UNABLE_TO_OPEN_FILE;
                Logger.Log("VMT transfer file could not be opened: " + filePath, s_LogSource, ApplicationLogType.Error, e);
                return false;
            }

            string[] lines;
            try
            {
                lines = File.ReadAllLines(filePath);
            }
            catch (Exception e)
            {
                errorMessage = ErrorStrings.UNABLE_TO_READ_FILE;
                Logger.Log("VMT transfer file could not be read at path: " + filePath, s_LogSource, ApplicationLogType.Error, e);
                return false;
            }

            // File.ReadAllLines ignores one trailing line break, so "1,M7,d,t" followed by a
            // newline counts as one line. An extra blank line after it makes two lines and is
            // rejected.
            if (lines.Length != s_NumberOfLines)
            {
                errorMessage = string.Format(ErrorStrings.FILE_FORMAT_IS_INCORRECT_REASON, ErrorStrings.FILE_MUST_ONLY_HAVE_ONE_LINE);
                Logger.Log(string.Format("VMT transfer file must have {0} line, path: {1}", s_NumberOfLines, filePath), s_LogSource, ApplicationLogType.Error);
                return false;
            }

            // Split keeps empty fields, so "1,,x,y" still yields four values and the empty machine
            // ID is caught in ParseFile; values are not trimmed here.
            values = lines[0].Split(s_ValueDelimiter);

            if (values.Length != s_NumberOfValues)
            {
                errorMessage = string.Format(ErrorStrings.FILE_FORMAT_IS_INCORRECT_REASON, ErrorStrings.FILE_HAS_INCORRECT_NUMBER_OF_VALUES);
                Logger.Log(string.Format("VMT transfer file must have {0} values, path: {1}", s_NumberOfValues, filePath), s_LogSource, ApplicationLogType.Error);
                return false;
            }

            errorMessage = string.Empty;
            return true;
        }

        private static bool ParseFile(string[] values, out int positionID, out string machineID, out DateTime timeStamp, out string errorMessage)
        {
            // Defaults are assigned first so every early return leaves all out parameters set;
            // positionID gets 0 from a failed TryParse.
            machineID = string.Empty;
            timeStamp = DateTime.MinValue;

            string positionIDString = values[0];
            // int.TryParse with its default style accepts surrounding whitespace, so " 12" parses
            // as 12.
            if (int.TryParse(positionIDString, out positionID) == false)
            {
                errorMessage = ErrorStrings.THE_POSITION_ID_IS_NOT_VALIID;
                Logger.Log("VMT position ID is not valid: " + positionIDString, s_LogSource, ApplicationLogType.Error);
                return false;
            }

            string machineIDString = values[1];
            if (string.IsNullOrWhiteSpace(machineIDString))
            {
                errorMessage = ErrorStrings.THE_MACHINE_ID_IS_NOT_VALIID;
                Logger.Log("VMT machine ID is not valid: " + machineIDString, s_LogSource, ApplicationLogType.Error);
                return false;
            }
            machineID = machineIDString;

            string dateString = values[2];
            //NOTE: This will parse both DDMMYY and MMDDYY (day first where both fit), whatever the machine's culture.
            if (DateTime.TryParseExact(dateString, s_DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime date) == false)
            {
                errorMessage = ErrorStrings.THE_DATE_IS_NOT_VALID;
                Logger.Log("VMT date is not valid: " + dateString, s_LogSource, ApplicationLogType.Error);
                return false;
            }

            // A time-only parse fills in the current date, which is why only TimeOfDay is used
            // below. With "H:m", "7:5" parses as 07:05.
            string timeString = values[3];
            //NOTE: This will parse both HHMM and HHMMSS.
            if (DateTime.TryParseExact(timeString, s_TimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime time) == false)
            {
                errorMessage = ErrorStrings.THE_TIME_IS_NOT_VALID;
                Logger.Log("VMT time is not valid: " + timeString, s_LogSource, ApplicationLogType.Error);
                return false;
            }

            // The file's date and time are treated as UTC and converted to local time. For
            // example, "14:30" read on a machine at UTC+2 gives a TimeStamp of 16:30 local, and
            // archiving turns it back to 14:30 in the file name.
            timeStamp = DateTime.SpecifyKind(date.Date + time.TimeOfDay, DateTimeKind.Utc).ToLocalTime();

            errorMessage = string.Empty;
            return true;
        }

        #endregion File Parsing
    }
}
