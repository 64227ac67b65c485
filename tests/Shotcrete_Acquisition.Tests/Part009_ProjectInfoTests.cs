using NHibernate.Exceptions;
using UtilitiesLib.DatabaseManager;
using UtilitiesLib.ProjectManagement;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part009
{
    [Collection("Part009 database")]
    public class ProjectInfoTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "Part009_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void ProjectIsCreatedLoadedAndSetActive()
        {
            var database = Path.Combine(m_Folder, "SmartScanDatabase");
            DatabaseManager.SetupDefaultDatabase(database, typeof(ProjectInfo).Assembly);
            var path = Path.Combine(m_Folder, "Tunnel A");

            ProjectInfo.CreateNew(path).Save();
            Assert.False(ProjectInfo.GetProjectActive(path));

            ProjectInfo.SetProjectActive(path, true);
            ProjectInfo.SetProjectActive(Path.Combine(m_Folder, "unknown"), true);

            // The rows stay in the file for the next start.
            DatabaseManager.SetupDefaultDatabase(database, typeof(ProjectInfo).Assembly);
            Assert.True(File.Exists(database + ".db"));
            var project = ProjectInfo.LoadSingle(path);
            Assert.Equal("Tunnel A", project.ProjectName);
            Assert.True(project.IsProjectActive);
            Assert.True((DateTime.Now - project.LastAccessed).Duration() < TimeSpan.FromMinutes(1));
            Assert.Null(ProjectInfo.LoadSingle(Path.Combine(m_Folder, "unknown")));
            Assert.False(ProjectInfo.GetProjectActive(Path.Combine(m_Folder, "unknown")));

            Assert.Throws<GenericADOException>(() => ProjectInfo.CreateNew(path).Save());
        }
    }
}
