/*
 * Manages the single system calibration matrix file in the system offset folder, and caches the
 * file name and matrix last loaded or written. An update first moves every file already in that
 * folder to the archive folder. It then writes the new matrix as a .cal file, saves to the
 * settings whether the calibration tool produced it and its MRSE, and caches the name and matrix.
 * Loading accepts the folder only when it holds exactly one .csv or .cal file, and the archive
 * step before each write leaves only the new file there.
 */
using System;
using System.Linq;
using UtilitiesLib.Files;
using UtilitiesLib.Logs;

namespace Shotcrete
{
    public class AlignSystemCalibrationFile
    {
		private const string s_LogSource = "AlignSystemCalibrationFile";
		/// <summary>
		/// Only files with these extensions are counted and read when loading the current
		/// calibration file.
		/// </summary>
		private readonly string[] s_ValidExtensions = new[] { ".csv", ".cal" };

		/// <summary>
		///	Update the calibration matrix and create a new calibration file.
		/// </summary>
		public bool UpdateSystemCalibrationFile(MathsLib.RealMatrix matrix, string name, out string error)
		{
			// Manual updates record that the calibration tool did not produce the matrix and store
			// an MRSE of 0.
			return UpdateSystemCalibrationFile( matrix, name, false, 0, out error );
		}
		public bool UpdateSystemCalibrationFile( MathsLib.RealMatrix matrix, string name, bool generatedByCalibrationTool, double mrse, out string error )
		{
			// The extension is appended here, so a name of "site1" is written as "site1.cal", and
			// that full name is what gets cached.
			name += ".cal";

			// Archiving must come first, because the write below fails if the file already exists
			// and loading later fails when more than one calibration file is left in the folder.
			if (!ArchiveCurrentSystemCalibrationFiles(out error))
			{
				return false;
			}
			
			if (!MatrixIOUtils.Try4x4ToCAL(matrix,
					System.IO.Path.Combine(ShotcreteAcquisitonSettings.SystemOffsetFileFolder, name),
					FileAlreadyExistsWriteAction.Error,
					out error))
			{
				return false;
			}
			
			// These settings are changed and saved only after the file has been written, so a
			// failed archive or write leaves the stored tool flag and MRSE as they were.
			ShotcreteAcquisitonSettings.Current.AlignCalbrationMatrixGeneratedByCalibrationTool = generatedByCalibrationTool;
			ShotcreteAcquisitonSettings.Current.AlignCalibrationMatrixMRSE = mrse;
			ShotcreteAcquisitonSettings.Current.Save();

			UpdateCalibrationDetails(name, matrix);

			error = string.Empty;
			return true;
		}

		public string CurrentSystemCalibrationFileName { get; private set; }

		public MathsLib.RealMatrix SystemCalibrationMatrix { get; private set; }

		public bool LoadCurrentSystemCalibrationFile(out string error)
		{
			MathsLib.RealMatrix matrix;

			UtilitiesLib.Files.Files.TryGetFilesInDirectory(ShotcreteAcquisitonSettings.SystemOffsetFileFolder, out var files, s_ValidExtensions);
			// An empty folder and a folder with several calibration files are both refused, each
			// with its own error string.
			if (files.Count() == 0)
			{
				error = Localisation.ErrorStrings.NO_SYSTEM_OFFSET_FILE_FOUND;
				return false;
			}

			if (files.Count() > 1)
			{
				error = Localisation.ErrorStrings.MORE_THAN_ONE_SYSTEM_OFFSET_FILE_FOUND;
				return false;
			}

			var file = files.First();

			if (!MatrixIOUtils.TryGenericRead(file.FullName, out matrix, out error, true))
			{
				return false;
			}

			// file.Name includes the extension, which matches the name cached after an update.
			UpdateCalibrationDetails(file.Name, matrix);

			return true;
		}

		private void UpdateCalibrationDetails(string fileName, MathsLib.RealMatrix matrix)
		{
			CurrentSystemCalibrationFileName = fileName;
			SystemCalibrationMatrix = matrix;
		}

		private bool ArchiveCurrentSystemCalibrationFiles(out string error)
		{
			// With an empty folder nothing is moved and the call still succeeds.
			if (UtilitiesLib.Files.Files.GetFilesInDirectory( ShotcreteAcquisitonSettings.SystemOffsetFileFolder ).Any())
			{
				DebugAndLog("Archiving system calibration/offset files");
				if (!UtilitiesLib.Files.Files.MoveAllFilesTo(
					ShotcreteAcquisitonSettings.SystemOffsetFileFolder,
					ShotcreteAcquisitonSettings.SystemOffsetArchiveFileFolder,
					UtilitiesLib.Files.FileAlreadyExistsWriteAction.AddNumberSuffix,
					out error
				))
				{
					return false;
				}
			}

			error = string.Empty;
			return true;
		}

		private void DebugAndLog(string message, ApplicationLogType type = ApplicationLogType.Info )
		{
			Logger.Log( message, s_LogSource, type );
		}

        private void DebugAndLogException(string message, ApplicationLogType type, Exception ex)
        {
			Logger.Log(message, s_LogSource, type, ex);
        }
    }
}
