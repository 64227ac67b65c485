/*
 * Reads and writes one calibration step's artefacts in a single folder: raw and aligned scans, a
 * transformation matrix and a target raster for each scanner, plus one offset matrix. Scans go
 * through the PointFileWriter held in m_RootFolder. Matrices go through MatrixIOUtils with the
 * same overwrite policy, so every save replaces the file of the same name. Try methods refuse null
 * input with a localised error before touching disk and otherwise pass on the library's success
 * flag and error text. Raster methods report failure by exception instead. Control points are not
 * stored per step and come from the parent project.
 */
using System.Drawing;
using System.IO;
using MathsLib;
using PointsLib;
using PointsLib.FileTypes;
using Shotcrete.Localisation;
using UtilitiesLib.Extensions;
using UtilitiesLib.Files;

namespace Shotcrete.Align
{
    public class AlignCalibrationStepFileManager
    {
        #region Public Constructors

        /// <summary>
        /// The writer is set to overwrite existing files and to write through a temporary folder
        /// first. Its FullName is also the folder every read and matrix write combines with the
        /// fixed file names below.
        /// </summary>
        public AlignCalibrationStepFileManager(DirectoryInfo rootFolder, AlignCalibrationProject parentProject)
        {
            m_RootFolder = new PointFileWriter(rootFolder.FullName, false)
            {
                FileAlreadyExistsAction = FileAlreadyExistsWriteAction.Overwrite,
                WriteToTempFolderFirst = true
            };
            m_ParentProject = parentProject;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Only files directly in the root folder are deleted; subfolders are left.
        /// Directory.GetFiles throws if the folder is missing. A file that cannot be deleted throws
        /// mid-loop and leaves the remaining files in place.
        /// </summary>
        public void Clear()
        {
            string[] files = Directory.GetFiles(m_RootFolder.FullName, @"*.*", SearchOption.TopDirectoryOnly);

            if (files.Length > 0)
            {
                files.ForEach(File.Delete);
            }
        }

        #endregion

        #region Protected Fields

        /// <summary>
        /// Unlike the per-scanner matrices, which are written by TryToCSV and read by
        /// TryRead4x4CSV, this file is written by Try4x4ToCAL and read by TryReadCal. The runner
        /// reads it from each step when scoring the runs.
        /// </summary>
        protected const string s_OffsetMatrixName = "OffsetMatrix.cal";

        /// <summary>
        /// Its FileAlreadyExistsAction is reused for the matrix writes, so scans and matrices share
        /// one overwrite policy.
        /// </summary>
        protected readonly PointFileWriter m_RootFolder;

        protected readonly AlignCalibrationProject m_ParentProject;
        #endregion

        #region Private Fields

        /// <summary>
        /// Names are fixed, so a step folder holds at most one file of each kind, and saving again
        /// replaces it.
        /// </summary>
        private const string s_LivoxRawScanName = "LivoxRawScan.3dp";
        private const string s_LivoxAlignedScanName = "LivoxAlignedScan.3dp";
        private const string s_LivoxMatrixName = "LivoxMatrix.cal";
        private const string s_LivoxRasterName = "LivoxRaster.bmp";

        /// <summary>
        /// On disk the SR50 files carry a SmartScan prefix, so look for them under those names.
        /// </summary>
        private const string s_SR50RawScanName = "SmartScanRawScan.3dp";
        private const string s_SR50AlignedScanName = "SmartScanAlignedScan.3dp";
        private const string s_SR50MatrixName = "SmartScanMatrix.cal";
        private const string s_SR50RasterName = "SmartScanRaster.bmp";

        #endregion

        #region Public Methods

        #region Livox

        /// <summary>
        /// Delegates to the parent project, so every step sees the same control points.
        /// </summary>
        public I3DPointSet<I3DNamedMonitoringPoint> GetTargetControlPoints()
        {
            return m_ParentProject.GetTargetControlPoints();
        }

        /// <summary>
        /// A null set returns false with SCAN_COULD_NOT_BE_SAVED and writes nothing. Otherwise the
        /// result and error come from TryTo3dp.
        /// </summary>
        public bool TrySaveRawLivoxScan(I3DPointSet<I3DIntenseTaggedPoint> points, out string error)
        {
            if (points == null)
            {
                error = ErrorStrings.SCAN_COULD_NOT_BE_SAVED;
                return false;
            }

            return m_RootFolder.TryTo3dp(points, s_LivoxRawScanName, out error);
        }

        public bool TryGetRawLivoxScan(out I3DPointSet<I3DIntenseTaggedPoint> points, out string error)
        {
            // No existence check is made here; whether the file is missing or unreadable, the
            // outcome and error text come from PointFileReader.
            return PointFileReader.TryReadI3DIntenseTaggedPoint(Path.Combine(m_RootFolder.FullName, s_LivoxRawScanName), out points, out error);
        }

        public bool TrySaveAlignedLivoxScan(I3DPointSet<I3DIntenseTaggedPoint> points, out string error)
        {
            if (points == null)
            {
                error = ErrorStrings.SCAN_COULD_NOT_BE_SAVED;
                return false;
            }

            return m_RootFolder.TryTo3dp(points, s_LivoxAlignedScanName, out error);
        }

        public bool TryGetAlignedLivoxScan(out I3DPointSet<I3DIntenseTaggedPoint> points, out string error)
        {
            return PointFileReader.TryReadI3DIntenseTaggedPoint(Path.Combine(m_RootFolder.FullName, s_LivoxAlignedScanName), out points, out error);
        }

        /// <summary>
        /// A null matrix fails with the calibration error string, not the scan one.
        /// </summary>
        public bool TrySaveLivoxTransformationMatrix(RealMatrix matrix, out string error)
        {
            if (matrix == null)
            {
                error = ErrorStrings.CALIBRATION_COULD_NOT_BE_SAVED;
                return false;
            }

            return MatrixIOUtils.TryToCSV(matrix, Path.Combine(m_RootFolder.FullName, s_LivoxMatrixName), m_RootFolder.FileAlreadyExistsAction, out error);
        }

        public bool TryGetLivoxTransformationMatrix(out RealMatrix matrix, out string error)
        {
            // The reader takes folder and name separately and expects a 4x4 matrix, whereas the
            // write above passes one combined path.
            return MatrixIOUtils.TryRead4x4CSV(m_RootFolder.FullName, s_LivoxMatrixName, out matrix, out error);
        }

        /// <summary>
        /// No null check and no bool result; a null raster or a write failure surfaces as an
        /// exception to the caller.
        /// </summary>
        public void SaveLivoxRaster(Bitmap raster)
        {
            raster.Save(Path.Combine(m_RootFolder.FullName, s_LivoxRasterName));
        }

        public Bitmap GetLivoxRaster()
        {
            // The Bitmap keeps its source file open until disposed. The caller owns it and should
            // dispose it before saving a raster to the same path again.
            return new Bitmap(Path.Combine(m_RootFolder.FullName, s_LivoxRasterName));
        }

        #endregion

        #region SR50

        /// <summary>
        /// Mirrors the Livox methods, using SICK scanner point types and the SmartScan file names.
        /// </summary>
        public bool TrySaveRawSR50Scan(I3DPointSet<ISICKScannerPoint3D> points, out string error)
        {
            if (points == null)
            {
                error = ErrorStrings.SCAN_COULD_NOT_BE_SAVED;
                return false;
            }

            return m_RootFolder.TryTo3dp(points, s_SR50RawScanName, out error);
        }

        public bool TryGetRawSR50Points(out I3DPointSet<ISICKScannerPoint3D> points, out string error)
        {
            return PointFileReader.TryReadISICKScannerPoint3D(Path.Combine(m_RootFolder.FullName, s_SR50RawScanName), out points, out error);
        }

        public bool TrySaveAlignedSR50Scan(I3DPointSet<ISICKScannerPoint3D> points, out string error)
        {
            if (points == null)
            {
                error = ErrorStrings.SCAN_COULD_NOT_BE_SAVED;
                return false;
            }

            return m_RootFolder.TryTo3dp(points, s_SR50AlignedScanName, out error);
        }

        public bool TryGetAlignedSR50Points(out I3DPointSet<ISICKScannerPoint3D> points, out string error)
        {
            return PointFileReader.TryReadISICKScannerPoint3D(Path.Combine(m_RootFolder.FullName, s_SR50AlignedScanName), out points, out error);
        }

        public bool TrySaveSR50TransformationMatrix(RealMatrix matrix, out string error)
        {
            if (matrix == null)
            {
                error = ErrorStrings.CALIBRATION_COULD_NOT_BE_SAVED;
                return false;
            }

            return MatrixIOUtils.TryToCSV(matrix, Path.Combine(m_RootFolder.FullName, s_SR50MatrixName), m_RootFolder.FileAlreadyExistsAction, out error);
        }

        public bool TryGetSR50TransformationMatrix(out RealMatrix matrix, out string error)
        {
            return MatrixIOUtils.TryRead4x4CSV(m_RootFolder.FullName, s_SR50MatrixName, out matrix, out error);
        }

        public void SaveSR50Raster(Bitmap raster)
        {
            raster.Save(Path.Combine(m_RootFolder.FullName, s_SR50RasterName));
        }

        public Bitmap GetSR50Raster()
        {
            return new Bitmap(Path.Combine(m_RootFolder.FullName, s_SR50RasterName));
        }

        /// <summary>
        /// Same null rule as the scanner matrices, but written in the .cal format through
        /// Try4x4ToCAL.
        /// </summary>
        public bool TrySaveOffsetMatrix(RealMatrix matrix, out string error)
        {
            if (matrix == null)
            {
                error = ErrorStrings.CALIBRATION_COULD_NOT_BE_SAVED;
                return false;
            }

            return MatrixIOUtils.Try4x4ToCAL(matrix, Path.Combine(m_RootFolder.FullName, s_OffsetMatrixName), m_RootFolder.FileAlreadyExistsAction, out error);
        }

        public bool TryGetOffsetMatrix(out RealMatrix matrix, out string error)
        {
            // Called by the verification runner once for each of the three steps; a failure there
            // stops the matrix calculation.
            return MatrixIOUtils.TryReadCal(m_RootFolder.FullName, s_OffsetMatrixName, out matrix, out error);
        }

        #endregion

        #endregion
    }
}
