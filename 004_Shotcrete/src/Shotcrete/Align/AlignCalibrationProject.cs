/*
 * Creates and reopens calibration project folders. Each folder holds subfolders for three
 * calibration positions, a verification step and results, plus a copy of the target control file.
 * CreateNew makes a time-stamped folder and copies the control file into it under a fixed suffix,
 * first converting the points from surveyor coordinates when asked. It then opens the folder the
 * same way GetExisting does. Opening creates any missing subfolder and hands each one to its own
 * file manager. GetTargetControlPoints reads the copied control file back as named monitoring
 * points.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PointsLib;
using PointsLib.FileTypes.CSV;
using PointsLib.FileTypes.FlexibleCSV;
using Shotcrete.DTO;

namespace Shotcrete.Align
{
    public class AlignCalibrationProject
    {
        private readonly DirectoryInfo m_RootDirectory;

        /// <summary>
        /// One file manager per calibration position, each working in its own PositionN subfolder.
        /// </summary>
        public AlignCalibrationStepFileManager Step1 { get; private set; }
        public AlignCalibrationStepFileManager Step2 { get; private set; }
        public AlignCalibrationStepFileManager Step3 { get; private set; }
        public AlignVerificationStepFileManager VerificationStep { get; private set; }
        public AlignCalibrationResultsFileManager CalibrationResults { get; private set; }

        public string ProjectName { get; private set; }

        public string ProjectPath
        {
            get { return m_RootDirectory.FullName; }
        }

        /// <summary>
        /// First file in the project root whose name ends with the target control suffix, or null
        /// if there is none; subfolders are not searched.
        /// </summary>
        public FileInfo TargetControlFile
        {
            get
            {
                var file = m_RootDirectory.GetFiles(s_TargetControlFileSearchPattern).FirstOrDefault();
                return file;
            }
        }

        /// <summary>
        /// Strips the suffix from the control file name, so "points_TargetControlFile.csv" gives
        /// "points"; the control file must exist.
        /// </summary>
        public string OriginalTargetControlFileName
        {
            get
            {
                return TargetControlFile.Name.Replace(s_TargetControlFileSuffix, "");
            }
        }

        /// <summary>
        /// Format of the local time stamp that begins each new project folder name, followed by
        /// s_FolderSuffix.
        /// </summary>
        private const string s_FolderDateTimeFormat = @"yyyy-MM-dd_HH-mm-ss";
        private const string s_FolderSuffix = "_Calibration";

        private const string s_CalibrationPosition1FolderName = "Position1";
        private const string s_CalibrationPosition2FolderName = "Position2";
        private const string s_CalibrationPosition3FolderName = "Position3";
        private const string s_VerificationFolderName = "Verification";
        private const string s_ResultsFolderName = "Results";

        private const string s_TargetControlFileName = "_TargetControlFile";
        private const string s_TargetControlFileExtension = ".csv";

        /// <summary>
        /// Suffix given to the copied control file, and the search pattern TargetControlFile uses
        /// to find it again.
        /// </summary>
        private const string s_TargetControlFileSuffix = s_TargetControlFileName + s_TargetControlFileExtension;
        private const string s_TargetControlFileSearchPattern = "*" + s_TargetControlFileSuffix;

        /// <summary>
        /// Private, so projects are only made through CreateNew or GetExisting. Throws
        /// ArgumentException when the root directory does not exist. Directory.CreateDirectory
        /// leaves existing subfolders alone, so reopening a project keeps its data.
        /// </summary>
        private AlignCalibrationProject(DirectoryInfo rootDirectory)
        {
            if (!Directory.Exists(rootDirectory.FullName))
            {
                throw new ArgumentException("rootDirectory");
            }

            ProjectName = rootDirectory.Name;
            m_RootDirectory = rootDirectory;

            DirectoryInfo step1Directory = Directory.CreateDirectory(Path.Combine(m_RootDirectory.FullName, s_CalibrationPosition1FolderName));
            Step1 = new AlignCalibrationStepFileManager(step1Directory, this);

            DirectoryInfo step2Directory = Directory.CreateDirectory(Path.Combine(m_RootDirectory.FullName, s_CalibrationPosition2FolderName));
            Step2 = new AlignCalibrationStepFileManager(step2Directory, this);

            DirectoryInfo step3Directory = Directory.CreateDirectory(Path.Combine(m_RootDirectory.FullName, s_CalibrationPosition3FolderName));
            Step3 = new AlignCalibrationStepFileManager(step3Directory, this);

            DirectoryInfo verificationDirectory = Directory.CreateDirectory(Path.Combine(m_RootDirectory.FullName, s_VerificationFolderName));
            VerificationStep = new AlignVerificationStepFileManager(verificationDirectory, this);

            DirectoryInfo resultsDirectory = Directory.CreateDirectory(Path.Combine(m_RootDirectory.FullName, s_ResultsFolderName));
            CalibrationResults = new AlignCalibrationResultsFileManager(resultsDirectory, this);
        }

        public static AlignCalibrationProject CreateNew(DirectoryInfo rootDirectory, FileInfo targetControlFile,
            bool targetPointsInSurveyorCoordinates)
        {
            DirectoryInfo projectDirectory = Directory.CreateDirectory(Path.Combine(rootDirectory.FullName, DateTime.Now.ToString(s_FolderDateTimeFormat) + s_FolderSuffix));
            // The source stem keeps its name and gets the suffix, so "points.csv" becomes
            // "points_TargetControlFile.csv", always with a .csv extension.
            string targetControlFilePath = Path.Combine(projectDirectory.FullName, Path.GetFileNameWithoutExtension(targetControlFile.FullName) + s_TargetControlFileSuffix);

            //Make a copy of the file with the target control suffix
            if (targetPointsInSurveyorCoordinates)
            {
                FlexibleCSVPointFile<NamedPoint> csvFile = FlexibleCSVFactory<NamedPoint>.NewTargetControlCSVFile(targetControlFile.FullName);
                // Every point is converted before writing, so the project copy already holds
                // converted coordinates and later reads need no conversion.
                IReadOnlyList<NamedPoint> points = csvFile.Read(0, true);
                foreach (NamedPoint point in points)
                {
                    point.ConvertFromSurveyorCoordinates();
                }
                csvFile.WriteFile(points, targetControlFilePath);
            }
            else
            {
                // Without conversion the file is copied unchanged.
                File.Copy(targetControlFile.FullName, targetControlFilePath);
            }
            
            return new AlignCalibrationProject(projectDirectory);
        }

        public static AlignCalibrationProject GetExisting(DirectoryInfo projectDirectory)
        {
            return new AlignCalibrationProject(projectDirectory);
        }

        public I3DPointSet<I3DNamedMonitoringPoint> GetTargetControlPoints()
        {
            // Reads the copied control file and keeps only each point's X, Y, Z and name.
            var points = FlexibleCSVFactory<NamedPoint>.NewTargetControlCSVFile(TargetControlFile.FullName).Read(0, true,null);
            return points.Select(x => new NamedMonitoringPoint3D(x.X, x.Y, x.Z, x.Name)).AsI3DPointSet();
        }
    }
}
