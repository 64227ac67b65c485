/*
 * Reads, rebuilds and writes the transformation matrix files and result folders that
 * georeferencing uses for one project. Matrices are loaded from subfolders of the project's
 * transformation matrix directory. A flat older layout of .csv files directly in that directory is
 * also read when no subfolder exists. Target detection and target registration results go into
 * timestamped "Results" folders. Missing georeferencing and align matrix files can be regenerated
 * in each subfolder from the Euler file and the project offset matrix. Earlier result folders can
 * be moved into an "Archive" subfolder, optionally keeping the newest one in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MathsLib;
using PointsLib;
using PointsLib.FileTypes;
using PointsLib.Images.ImageProcessing;
using PointsLib.Utility;
using Shotcrete.Align;
using Shotcrete.Localisation;
using UtilitiesLib.Extensions;
using UtilitiesLib.Files;
using UtilitiesLib.Logs;
using Utilities.Directories;
using Settings = Shotcrete.Settings;

namespace Shotcrete
{
	/// <summary>
	///  Handles creating directories and writing to directories that
	/// are required from georeferencing
	/// </summary>
	internal class GeoreferencingFolderOperations
	{
		private const string s_GeoreferencingTransformationMatrixFileName = "GeoreferencingTransformationMatrix.csv";
		private const string s_AlignTransformationMatrixFileName = "AlignTransformationMatrix.csv";
		private const string s_BaseEulerTransformationFileNameAndExtension = "EulerTransformationMatrix.csv";
		private const string s_ArchiveFolderName = "Archive";

		private readonly ShotcreteProject m_Project;

		public GeoreferencingFolderOperations(ShotcreteProject project)
		{
			m_Project = project;
		}

		public bool LoadLatestAlignTransformationMatrix(out RealMatrix transformationMatrix, out DirectoryInfo directory, out string error)
		{
			// Align matrices are only looked up in the subfolder layout; the flat layout is never
			// searched for them.
			return LoadGeoreferencingTransformationMatrixUsingCurrentFolderStructure(s_AlignTransformationMatrixFileName, out transformationMatrix, out directory, out error);
		}

		public bool LoadLatestGeoreferencingTransformationMatrix(out RealMatrix transformationMatrix, out DirectoryInfo directory, out string error)
		{
			// Any subfolder at all in the transformation matrix directory selects the subfolder
			// layout, even one that lacks the requested file.
			if (IsNewGeoreferencingFileStructure())
			{
				return LoadGeoreferencingTransformationMatrixUsingCurrentFolderStructure(s_GeoreferencingTransformationMatrixFileName, out transformationMatrix, out directory, out error);
			}
			else
			{
				return LoadGeoreferencingTransformationMatrixUsingOldFolderStructure(out transformationMatrix, out directory, out error);
			}
		}

		public bool AddMissingAlignAndGeoreferencingTransformationMatrices(out string error)
		{
			RealMatrix projectOffsetMatrix;
			// The project offset matrix is passed on as the calibration matrix used to recover
			// each folder's align matrix.
			if (!m_Project.Settings.Project.GetProjectOffsetMatrix(out projectOffsetMatrix, out error))
			{
				return false;
			}

			IOrderedEnumerable<DirectoryInfo> folders;
			if (!Directories.GetSubFoldersOrderedByName(m_Project.GeoreferencingTransformationMatrixDirectory.FullName, out folders, false, out error))
			{
				return false;
			}

			// Each folder is handled on its own; per-folder errors are dropped and the method
			// still returns true after the loop.
			foreach (var folder in folders)
			{
				string guiError;
				
				bool geoFileExists = File.Exists(Path.Combine(folder.FullName, s_GeoreferencingTransformationMatrixFileName));
				if (!geoFileExists)
				{
					// If the georeferencing file can't be rebuilt from the Euler file, this folder
					// is skipped, because the align matrix is derived from the georeferencing
					// file.
					if (!RecreateGeoreferencingTransformationMatrix(folder, out guiError))
					{
						continue;
					}
				}

				// Returns false both on failure and when nothing was needed, for example when the
				// align file already exists; either way the result is ignored here.
				RecreateAlignTransformationMatrix(folder, projectOffsetMatrix, out guiError);
			}

			error = string.Empty;
			return true;
		}


		public void TargetDetectionWrites(GeoreferencingResults georeferencing, Settings::GeoreferencingMetaData metaData)
		{
			// Each call writes to a new timestamped folder under TargetDetection/Results, with a
			// number suffix if that name is taken.
			var pointFileWriter = new PointFileWriter(Path.Combine(m_Project.TargetDetectionDirectory.FullName, "Results"), appendTimeStamp: true)
			{
				FileAlreadyExistsAction = FileAlreadyExistsWriteAction.AddNumberSuffix,
				WriteToTempFolderFirst = true
			};

			try
			{
				// A failed metadata save is swallowed so that the raster and CSV outputs are still
				// written.
				XMLIOUtils.Save(Path.Combine(pointFileWriter.FullName, "MetaData.xml"), metaData);
			}
			catch { /* ignored */ }

			if (georeferencing.GetDetectedTargetsRaster(out var raster))
			{
				raster.Save(Path.Combine(pointFileWriter.FullName, "DetectedTargetsRaster.bmp"));
			}

			// This error string is handed on by ref to the flexible CSV writers below.
			string error = null;
			if (georeferencing.HaveAnyTargetsBeenFound)
			{
				// Centroids are only written when at least one target was found.
				pointFileWriter.TryToCSV(georeferencing.Centroids, "LocallyAlignedDetectedCentroids", out error);
			}

			// Without a successful detection or a transformation matrix, the control points are
			// written as they are, with no transform applied, and the method stops.
			if (!georeferencing.WasTargetDetectionSuccessful
					|| georeferencing.TransformationMatrix == null)
			{
				pointFileWriter.TryToFlexibleCSV(AlignSharedMethods.ToMatchedDTO(georeferencing.TargetControlPoints), ShotcreteProject.MatchedTargetsFileName, ref error);
				return;
			}

			// Matched comparison points are moved by the transformation matrix, and the reference
			// points that found no match are added so the file lists every control target.
			var matchesWithUnmatchedReferencePoints = georeferencing.TargetControlPoints.AddTheUnmatchedReferencePoints(georeferencing.Matches.TransformComparisonBy(georeferencing.TransformationMatrix).ToList());
			pointFileWriter.TryToFlexibleCSV(matchesWithUnmatchedReferencePoints, ShotcreteProject.MatchedTargetsFileName, ref error);
		}

		public void TargetRegistrationWrites(GeoreferencingResults georeferencing, I3DPointSet<I3DIntensityPoint> alignScanPoints, RealMatrix calibrationMatrix, Settings::GeoreferencingMetaData metaData, bool debug)
		{
			// Nothing at all is written, not even metadata, when registration produced no
			// transformation matrix.
			if (georeferencing.TransformationMatrix != null)
			{
				var pointFileWriter = new PointFileWriter(Path.Combine(m_Project.TargetRegistrationDirectory.FullName, "Results"), appendTimeStamp: true)
				{
					FileAlreadyExistsAction = FileAlreadyExistsWriteAction.AddNumberSuffix,
					WriteToTempFolderFirst = true
				};

				try
				{
					XMLIOUtils.Save(Path.Combine(pointFileWriter.FullName, "MetaData.xml"), metaData);
				}
				catch { /* ignored */ }

				if (georeferencing.GetAlignedRaster(out var raster))
				{
					raster.Save(Path.Combine(pointFileWriter.FullName, "LoadedTargetsRaster.bmp"));
				}

				// Debug products are written with a number suffix on any name clash, and each
				// call's error message is discarded.
				if (debug)
				{
					string discardedMessage;
					// Geo-registration debug products
					MatrixIOUtils.TryToCSV(georeferencing.FineAlignmentMatrix, Path.Combine(pointFileWriter.FullName, "fineTargetAlignmentMatrix"), FileAlreadyExistsWriteAction.AddNumberSuffix, out discardedMessage);
					MatrixIOUtils.TryToCSV(georeferencing.CoarseAlignmentMatrix, Path.Combine(pointFileWriter.FullName, "coarseTargetAlignmentMatrix"), FileAlreadyExistsWriteAction.AddNumberSuffix, out discardedMessage);
					MatrixIOUtils.Try4x4ToCAL(calibrationMatrix, Path.Combine(pointFileWriter.FullName, "CalibrationMatrix"), FileAlreadyExistsWriteAction.AddNumberSuffix, out discardedMessage);
					MatrixIOUtils.Try4x4ToEuler(calibrationMatrix, Path.Combine(pointFileWriter.FullName, "CalibrationMatrixEuler"), FileAlreadyExistsWriteAction.AddNumberSuffix, ref discardedMessage);
					pointFileWriter.TryToCSV(georeferencing.Matches.Select(x => x.ComparisonPoint).TransformBy(georeferencing.TransformationMatrix).AsI3DPointSet(), "GeoreferencedMatchedDetectedCentroids", out discardedMessage);
					pointFileWriter.TryTo3dp(alignScanPoints.TransformBy(georeferencing.TransformationMatrix).AsI3DPointSet(), "GeoreferencedAlignScan", out discardedMessage);
					pointFileWriter.TryToCSV(georeferencing.Centroids.TransformBy(georeferencing.TransformationMatrix).AsI3DPointSet(), "GeoreferencedDetectedCentroids", out discardedMessage);
				}

				// The calibration matrix is applied to the registration transform. That result
				// goes to the georeferencing and Euler files, and the unmodified transform goes to
				// the align file. RecreateAlignTransformationMatrix later rebuilds the align file
				// from the georeferencing file by way of RecoverAlignMatrix.
				var justTheAlignStageMatrixTransform = georeferencing.TransformationMatrix.ApplyCalibrationMatrix(calibrationMatrix);
				MatrixIOUtils.TryToCSV( georeferencing.TransformationMatrix, Path.Combine( pointFileWriter.FullName, s_AlignTransformationMatrixFileName ), FileAlreadyExistsWriteAction.AddNumberSuffix, out var temp );
				MatrixIOUtils.TryToCSV( justTheAlignStageMatrixTransform, Path.Combine( pointFileWriter.FullName, s_GeoreferencingTransformationMatrixFileName), FileAlreadyExistsWriteAction.AddNumberSuffix, out temp );
				MatrixIOUtils.Try4x4ToEuler(justTheAlignStageMatrixTransform, Path.Combine(pointFileWriter.FullName, s_BaseEulerTransformationFileNameAndExtension), FileAlreadyExistsWriteAction.AddNumberSuffix, ref temp);
			}
		}

		public void ArchiveGeoreferencingFolders(bool keepMostRecent)
		{
			// Target detection folders are archived before registration folders; both use the same
			// rules.
			ArchiveTargetDetectionFolders(keepMostRecent);
			ArchiveRegistrationFolders(keepMostRecent);
		}

		/// <summary>
		/// This currently handles both Align and Geo RMCP transformation matrix files
		/// </summary>
		private bool LoadGeoreferencingTransformationMatrixUsingCurrentFolderStructure(string filename, out RealMatrix transformationMatrix, out DirectoryInfo directory, out string error)
		{
			IOrderedEnumerable<DirectoryInfo> folders;
			if (!Directories.GetSubFoldersOrderedByName(m_Project.GeoreferencingTransformationMatrixDirectory.FullName, out folders, false, out error))
			{
				// The helper's own error is replaced with the common "alignment file not found"
				// message.
				error = ErrorStrings.COULD_NOT_FIND_GEOREFERENCING_ALIGNMENT_FILE;
				directory = null;
				transformationMatrix = null;
				return false;
			}

			FileInfo alignmentFile;
			// The first ordered folder that contains the file wins, even if a later folder also
			// holds one.
			if (!Files.GetFirstFileInOrderedDirectories(folders, filename, out alignmentFile, out directory))
			{
				error = ErrorStrings.COULD_NOT_FIND_GEOREFERENCING_ALIGNMENT_FILE;
				transformationMatrix = null;
				return false;
			}

			return MatrixIOUtils.TryGenericRead(alignmentFile.FullName, out transformationMatrix, out error, true);
		}

		private bool LoadGeoreferencingTransformationMatrixUsingOldFolderStructure(out RealMatrix transformationMatrix, out DirectoryInfo directory, out string error)
		{
			var adjustmentFileSearchDirectoryName = m_Project.GeoreferencingTransformationMatrixDirectory.FullName;

			string[] validExtensions = { ".csv" };
			IEnumerable<FileInfo> files;
			if (!Files.TryGetFilesInDirectory(adjustmentFileSearchDirectoryName, out files, validExtensions))
			{
				directory = null;
				transformationMatrix = null;
				error = ErrorStrings.COULD_NOT_FIND_GEOREFERENCING_ALIGNMENT_FILE;
				return false;
			}
			
			// In the flat layout the returned directory is the transformation matrix directory
			// itself.
			directory = new DirectoryInfo(adjustmentFileSearchDirectoryName);
			// The .csv with the newest last-write time is used; for example, of files written at
			// 10:00 and 11:00, the 11:00 one is read.
			return MatrixIOUtils.TryGenericRead(files.OrderByDescending(x => x.LastWriteTimeUtc).First().FullName, out transformationMatrix, out error, true);
		}

		private bool IsNewGeoreferencingFileStructure()
		{
			var directory = new DirectoryInfo(m_Project.GeoreferencingTransformationMatrixDirectory.FullName);
			var subDirectories = directory.GetDirectories();

			if (subDirectories == null || subDirectories.Count() < 1)
			{
				return false;
			}

			return true;
		}

		private bool RecreateGeoreferencingTransformationMatrix(DirectoryInfo directory, out string error)
		{
			// The Euler file is the only source here; without it the folder can't be repaired.
			if (!File.Exists(Path.Combine(directory.FullName, s_BaseEulerTransformationFileNameAndExtension)))
			{
				error = ErrorStrings.COULD_NOT_FIND_GEOREFERENCING_ALIGNMENT_FILE;
				return false;
			}

			RealMatrix eulerMatrix;
			if (!MatrixIOUtils.TryGenericRead(Path.Combine(directory.FullName, s_BaseEulerTransformationFileNameAndExtension), out eulerMatrix, out error, true))
			{
				return false;
			}

			// The matrix read from the Euler file is written unchanged under the georeferencing
			// file name, and an existing file is never overwritten.
			if (!MatrixIOUtils.TryToCSV(eulerMatrix, Path.Combine(directory.FullName, s_GeoreferencingTransformationMatrixFileName), FileAlreadyExistsWriteAction.Error, out error))
			{
				return false;
			}
			
			error = string.Empty;
			return true;
		}

		private bool RecreateAlignTransformationMatrix(DirectoryInfo directory, RealMatrix calibrationMatrix, out string error)
		{
			// Work is done only when the georeferencing file exists and the align file does not;
			// otherwise the method falls through to the not-found error.
			if (File.Exists(Path.Combine(directory.FullName, s_GeoreferencingTransformationMatrixFileName))
				&& !File.Exists(Path.Combine(directory.FullName, s_AlignTransformationMatrixFileName)))
			{
				IEnumerable<FileInfo> filesInDirectory;
				if (Files.GetFilesInDirectory(directory, x => x.Name == s_GeoreferencingTransformationMatrixFileName, out filesInDirectory))
				{
					RealMatrix geoTransformMatrix;
					if (MatrixIOUtils.TryGenericRead(filesInDirectory.First().FullName, out geoTransformMatrix, out error, true))
					{
						// Writing fails rather than overwriting if an align file appears in the
						// meantime.
						return MatrixIOUtils.TryToCSV(geoTransformMatrix.RecoverAlignMatrix(calibrationMatrix), Path.Combine(directory.FullName, s_AlignTransformationMatrixFileName), FileAlreadyExistsWriteAction.Error, out error);
					}
				}
			}

			error = ErrorStrings.COULD_NOT_FIND_GEOREFERENCING_ALIGNMENT_FILE;
			return false;
		}

		private void ArchiveTargetDetectionFolders(bool keepMostRecent)
		{
			ArchiveSubFolders(m_Project.TargetDetectionDirectory.FullName, keepMostRecent);
		}

		private void ArchiveRegistrationFolders(bool keepMostRecent)
		{
			ArchiveSubFolders(m_Project.TargetRegistrationDirectory.FullName, keepMostRecent);
		}

		private void ArchiveSubFolders(string containingDirectory, bool keepMostRecent)
		{
			// The Archive folder lives inside the directory being archived and is created on first
			// use.
			var archiveFolder = Path.Combine(containingDirectory, s_ArchiveFolderName);
			if (!Directory.Exists(archiveFolder))
			{
				Directory.CreateDirectory(archiveFolder);
			}

			// The Archive folder itself is excluded. The rest are sorted oldest first by creation
			// time, so the newest folder comes last.
			var subFolderList = Directory.GetDirectories(containingDirectory)
				?.Select(x => new DirectoryInfo(x))
				.Where(x => x.Name != s_ArchiveFolderName)
				.OrderBy(x => x.CreationTimeUtc)
				.Select(x => x.FullName);

			var subFoldersToArchive = subFolderList;
			if (keepMostRecent)
			{
				// Leaves out only the newest folder; with 3 folders the 2 oldest are moved, and
				// with none, Take(-1) yields nothing.
				subFoldersToArchive = subFoldersToArchive.Take(subFoldersToArchive.Count() - 1);
			}

			foreach (var folder in subFoldersToArchive)
			{
				// A clash with a folder already in the archive gets an incremented name instead of
				// failing the move.
				var finalDestination = Path.Combine(archiveFolder, folder.GetHeadFolderName()).IncrementDirectoryNameIfExists();
				try
				{
					Directory.Move(folder, finalDestination);
				}
				catch (Exception ex)
				{
					Logger.Log($"Could not archive georeferencing folder '{folder}' to archive folder '{finalDestination}'",
						typeof(GeoreferencingFolderOperations).Name,
						ApplicationLogType.Warning,
						ex);
				}
			}
		}
	}
}
