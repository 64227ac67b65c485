/*
 * Holds a target control file's name and alias as database fields, each carrying the UniqueField
 * attribute, and checks a points CSV file. ValidateFile reads the file as named points and returns
 * false if the read fails or any point has a blank name. It fills a user-facing message and a log
 * message for each failure.
 */
using System.Linq;
using PointsLib.FileTypes;
using UtilitiesLib;
using UtilitiesLib.DatabaseManager;
using UtilitiesLib.Extensions;
using Shotcrete.Localisation;
using Shotcrete.DTO;

namespace Shotcrete.DatabaseObjects
{
    public class TargetControlFile : DatabaseObject<TargetControlFile>
    {
        private string m_FileName;

        [DatabaseField]
        [UniqueField]
        public virtual string FileName
        {
            get { return m_FileName; }
            set
            {
                m_FileName = value;
            }
        }

        private string m_Alias;

        [DatabaseField]
        [UniqueField]
        public virtual string Alias
        {
            get { return m_Alias; }
            set
            {
                m_Alias = value;
            }
        }

        public static bool ValidateFile(string fileToValidate, out string error, out string logError)
        {
            error = string.Empty;
            logError = string.Empty;
            
            // On a read failure, the reader's message goes into both outputs unchanged.
            if (!PointFileReader.TryReadCSV<NamedPoint>(fileToValidate, out var Points, out string readCsvError))
            {
                error = error.AppendNewLine(readCsvError);
                logError = logError.AppendNewLine(readCsvError);
                return false;
            }

            // Whitespace-only names count as missing. An empty point list passes this check, so
            // the method returns true.
            if (Points.Any(x => string.IsNullOrWhiteSpace(x.Name)))
            {
                error = error.AppendNewLine(ErrorStrings.NAME_IS_MISSING_FOR_ONE_OR_MORE_POINTS_IN_THE_TARGET_CONTROL_FILE);
                logError = logError.AppendNewLine("Name is missing for one or more points.");
                return false;
            }

            return true;
        }
    }
}
