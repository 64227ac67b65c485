using System.IO;

namespace Shotcrete.Align
{
    public class AlignCalibrationResultsFileManager
    {
        #region Public Properties

        public DiffMatrix Run1DiffMatrix { get; set; }

        public DiffMatrix Run2DiffMatrix { get; set; }

        public DiffMatrix Run3DiffMatrix { get; set; }

        public DiffMatrix MeanDiffMatrix { get; set; }

        #endregion

        #region Public Methods

        public DirectoryInfo ResultsDirectory => m_RootDirectory;

        #endregion

        #region Constructors

        public AlignCalibrationResultsFileManager(
            DirectoryInfo rootDirectory,
            AlignCalibrationProject parentProject)
        {
            m_RootDirectory = rootDirectory;
            m_ParentProject = parentProject;
        }

        #endregion

        #region Private Properties

        private string m_InclusionStatusFullPath => Path.Combine(m_RootDirectory.FullName, s_RunInclusionStatusName);

        #endregion

        #region Public Methods

        public AlignCalibrationRunInclusionStatus GetRunInclusionStatus()
        {
            return File.Exists(m_InclusionStatusFullPath) ? AlignCalibrationRunInclusionStatus.Load(m_InclusionStatusFullPath) : new AlignCalibrationRunInclusionStatus();
        }

        public void SaveRunInclusionStatus(AlignCalibrationRunInclusionStatus status)
        {
            status.Save(m_InclusionStatusFullPath);
        }

        public void Load()
        {
            Run1DiffMatrix = LoadMatrix(1);
            Run2DiffMatrix = LoadMatrix(2);
            Run3DiffMatrix = LoadMatrix(3);
            MeanDiffMatrix = LoadMatrix(4);
        }

        public void Save()
        {
            Save(1, Run1DiffMatrix);
            Save(2, Run2DiffMatrix);
            Save(3, Run3DiffMatrix);
            Save(4, MeanDiffMatrix);

            if (!File.Exists(m_InclusionStatusFullPath))
            {
                AlignCalibrationRunInclusionStatus runStatus = new AlignCalibrationRunInclusionStatus();
                runStatus.Save(m_InclusionStatusFullPath);
            }
        }

        public void MarkResultsAsAccepted()
        {
            MarkResultsAcceptance(true);
        }

        public void MarkResultsAsRejected()
        {
            MarkResultsAcceptance(false);
        }

        #endregion

        #region Private Methods

        private void MarkResultsAcceptance(bool accepted)
        {
            AlignCalibrationRunInclusionStatus runStatus = GetRunInclusionStatus();
            runStatus.MeanAccepted = accepted;
            runStatus.Save(m_InclusionStatusFullPath);
        }

        private DiffMatrix LoadMatrix(int run)
        {
            string path = GetFilePath(run);

            return File.Exists(path) ? new DiffMatrix(File.ReadAllText(path)) : null;
        }

        private void Save(int run, DiffMatrix matrix)
        {
            if (matrix != null)
            {
                File.WriteAllText(GetFilePath(run), matrix.ToString());
            }
        }

        private string GetFilePath(int run)
        {
            return Path.Combine(m_RootDirectory.FullName,
                string.Format(s_DiffMatrixFilename, run == 4 ? s_MeanMatrixName : run.ToString()));
        }

        #endregion

        #region Private Fields

        private const string s_DiffMatrixFilename = "CalibrationRun{0}DiffMatrix.csv";
        private const string s_RunInclusionStatusName = "AlignCalibrationRunInclusionStatus.xml";
        private const string s_MeanMatrixName = "Mean";

        private readonly DirectoryInfo m_RootDirectory;

        private readonly AlignCalibrationProject m_ParentProject;

        #endregion
    }
}
