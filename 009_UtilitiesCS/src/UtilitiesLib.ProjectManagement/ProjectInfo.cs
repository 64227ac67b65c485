/*
 * Stores one record per project path through the DatabaseObject base, holding whether the project
 * is active and when it was last accessed. The static helpers find a record by path with
 * LoadSingle, and SetProjectActive changes the record and saves it. Neither helper creates a
 * record when none exists for the path.
 */
using System;
using System.IO;
using System.Linq;

using UtilitiesLib.DatabaseManager;

namespace UtilitiesLib.ProjectManagement
{
    public class ProjectInfo : DatabaseObject<ProjectInfo>
    {
        private string m_ProjectPath;
        private bool m_IsProjectActive;
        private DateTime m_LastAccessed;

        #region Public properties

        [DatabaseField(), UniqueField()]
        public virtual string ProjectPath
        {
            get { return m_ProjectPath; }
            set
            {
                m_ProjectPath = value;
            }
        }

        /// <summary>
        /// Derived from the path, not stored: a path ending in \Projects\Alpha gives Alpha.
        /// </summary>
        public virtual string ProjectName { get { return Path.GetFileName(m_ProjectPath); } }

        [DatabaseField()]
        public virtual bool IsProjectActive
        {
            get { return m_IsProjectActive; }
            set
            {
                m_IsProjectActive = value;
            }
        }

        /// <summary>
        /// The last time this project was changed (and saved).
        /// </summary>
        [DatabaseField()]
        public virtual DateTime LastAccessed
        {
            get { return m_LastAccessed; }
            set
            {
                m_LastAccessed = value;
            }
        }

        #endregion Public properties

        #region Constructor

        protected ProjectInfo()
        {
        }

        private ProjectInfo(string projectPath, bool isProjectActive, DateTime lastAccessed)
        {
            m_ProjectPath = projectPath;
            m_IsProjectActive = isProjectActive;
            m_LastAccessed = lastAccessed;
        }

        #endregion Constructor

        #region Public functions

        /// <summary>
        /// Starts inactive with LastAccessed set to the current local time; it does not call Save
        /// itself.
        /// </summary>
        public static ProjectInfo CreateNew(string projectPath)
        {
            return new ProjectInfo(projectPath, false, DateTime.Now);
        }

        public static bool GetProjectActive(string projectPath)
        {
            var projectInfo = LoadSingle(projectPath);

            // A path with no stored record counts as inactive.
            if (projectInfo == null)
                return false;

            return projectInfo.IsProjectActive;
        }

        public static void SetProjectActive(string projectPath, bool isProjectActive)
        {
            var projectInfo = LoadSingle(projectPath);

            // An unknown path is ignored rather than creating a record.
            if (projectInfo == null)
                return;
            
            projectInfo.IsProjectActive = isProjectActive;
            projectInfo.Save();
        }

        public static ProjectInfo LoadSingle(string projectPath)
        {
            // When no record matches, FirstOrDefault gives null.
            return Load(x => x.ProjectPath == projectPath).FirstOrDefault();
        }

        #endregion Public functions
    }
}
