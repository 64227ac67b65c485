/*
 * Extends the calibration step file manager so a verification step can write its offset matrix
 * into the system calibration file. UpdateSystemOffsetFile reads the matrix through the inherited
 * TryGetOffsetMatrix and passes it on with the parent project's name and the given mrse value.
 */
namespace Shotcrete.Align
{
    public class AlignVerificationStepFileManager : AlignCalibrationStepFileManager
    {
        const string s_RunOffsetMatrixFileName = "CalibrationRun{0}OffsetMatrix.cal";

        public AlignVerificationStepFileManager(System.IO.DirectoryInfo rootFolder, AlignCalibrationProject parentProject) : base(rootFolder, parentProject)
        {
        }

        /// <summary>
        /// Updates the offset file of the system
        /// </summary>
        public bool UpdateSystemOffsetFile(out string error, double mrse)
        {
            if(!TryGetOffsetMatrix(out MathsLib.RealMatrix offsetMatrix, out error))
            {
                return false;
            }
            AlignSystemCalibrationFile systemCalibrationFile = new AlignSystemCalibrationFile();
            if (!systemCalibrationFile.UpdateSystemCalibrationFile(offsetMatrix, m_ParentProject.ProjectName, true, mrse, out error))
            {
                return false;
            }
            // On success the error is reset to empty, whatever the inner calls wrote to it.
            error = string.Empty;
            return true;
        }
    }
}
