using DataModel;
using Shotcrete;
using Xunit;
using static Shotcrete_Acquisition.Tests.Part004.Part004Setup;

namespace Shotcrete_Acquisition.Tests.Part004
{
    [Collection(Part004Setup.Collection)]
    public class ProjectPathTests
    {
        private sealed class DataProvider : IDataProvider
        {
            public IProject Project => null;
            public string DataFolder { get; set; }
            public string ArchiveFolder { get; set; }
            public bool EnableArchivingSettings { get; set; }
            public int MaxScans { get; set; }
            public bool IsAutoResumeActive { get; set; }
        }

        /// <summary>
        /// The new-project service: PickDirectoryName shows a folder dialog whose choice becomes the directory (as SetDirectory
        /// sets it here); CreateProject asks the user (a Yes/No dialog) and on yes creates the project at FullPath.
        /// </summary>
        [Fact]
        public void TheNewProjectServiceCreatesTheProjectInThePickedDirectory()
        {
            string folder = NewFolder();
            var service = new ShotcreteProjectPathService(new DataProvider()) { Name = "Decline 3", Description = "North Mine" };
            service.SetDirectory(folder);

            Assert.Equal(Path.Combine(folder, "Decline 3", "Decline 3" + ShotcreteProject.FileNameSuffix), service.FullPath);

            // what CreateProject does once the user says yes
            ShotcreteProject.CreateNewProject(service.Name, service.DirectoryString, new ShotcreteProjectInfo(DateTime.Now, service.Description));
            Assert.True(File.Exists(service.FullPath));
            Assert.True(ShotcreteProject.LoadProject(service.FullPath, out var project, out string error), error);
            Assert.Equal(("Decline 3", "North Mine"), (project.Name, project.ProjectInfo.Description));
        }
    }
}
