using MathsLib;
using PointsLib;
using PointsLib.FileTypes;
using PointsLib.Monitoring;
using Shotcrete;
using Shotcrete.Localisation;
using Xunit;
using static Shotcrete_Acquisition.Tests.Part004.Part004Setup;

namespace Shotcrete_Acquisition.Tests.Part004
{
    [Collection(Part004Setup.Collection)]
    public class ProjectTests
    {
        [Fact]
        public void AProjectIsCreatedSavedDiscoveredAndLoadedAgain()
        {
            string folder = NewFolder();
            var project = ShotcreteProject.CreateNewProject("North drive", folder, new ShotcreteProjectInfo(new DateTime(2024, 5, 1), "Ring 12"));
            project.Settings.IsFineRegistration = true;
            project.Save();

            string projectFolder = Path.Combine(folder, "North drive");
            Assert.Equal(Path.Combine(projectFolder, "North drive.smp"), project.ProjectPath);
            Assert.True(File.Exists(Path.Combine(projectFolder, "ProjectSettings.xml")));
            Assert.All(new[] { "UnprocessedData", "ProcessedData", "MatrixData" }, d => Assert.True(Directory.Exists(Path.Combine(projectFolder, d)), d));

            // a name that is taken is refused before any project is made (012's parameter screen asks ProjectExists)
            Assert.True(ShotcreteProject.ProjectExists(folder, "North drive"));
            Assert.False(ShotcreteProject.ProjectExists(folder, "South drive"));

            var discovered = ShotcreteProject.DiscoverProjects(folder).Single();
            Assert.True(ShotcreteProject.LoadProject(discovered, out var loaded, out string error), error);
            Assert.Equal(project.UniqueReference, loaded.UniqueReference);
            Assert.Equal("North drive", loaded.Name);
            Assert.Equal("Ring 12", loaded.ProjectInfo.Description);
            Assert.True(loaded.Settings.IsFineRegistration);

            // the defaults every new project starts from live in the settings folder
            Assert.True(ShotcreteProject.LoadDefaultProject(out var defaults, out error), error);
            Assert.Equal(ShotcreteProject.ProjectDefaultsFilePath, defaults.ProjectPath);
            Assert.StartsWith(SettingsFolder, defaults.ProjectPath);
        }

        [Fact]
        public void ScansAreAddedListedLoadedAndRemoved()
        {
            var project = NewProject("Scans");
            var tunnel = Tunnel(0, RealMatrix.CreateIdentity(4));
            var first = AddScan(project, "Scan 1", tunnel);

            // a .3dp file dropped into the data folder is read as ShotcreteDataProvider.ProcessIncomingData reads it, then added
            string dropped = NewFolder();
            Assert.True(new PointFileWriter(dropped, false).TryTo3dp(Tunnel(0.1, RealMatrix.CreateIdentity(4)), "Dropped.3dp", out string error), error);
            var file = PointFile.GetPointFile(new FileInfo(Path.Combine(dropped, "Dropped.3dp")));
            file.OpenForReading();
            var second = AddScan(project, "Dropped", new PointSet3D<IMonitorable>(file.Read(0).Select(p => MonitoringPointFactory.CreateMonitoringPoint(p.X, p.Y, p.Z))));

            Assert.Equal(new[] { "Scan 1", "Dropped" }, project.RawData.Select(s => s.Metadata.Name));
            Assert.All(project.RawData, s => Assert.False(s.IsCrop));
            var points = project.LoadUnprocessedData(first.Metadata);
            Assert.Equal(tunnel.Count, points.Count);
            Assert.Equal(tunnel.Last().Z, points.Last().Z, 9);
            Assert.Same(second, project.GetScanByUniqueReference(second.Metadata.UniqueReference));

            var alignA = AddAlignScan(project, "Align A", tunnel);
            var alignB = AddAlignScan(project, "Align B", tunnel);
            Assert.Equal(2, project.AlignData.Count);

            Assert.True(ShotcreteProject.LoadProject(project.ProjectPath, out var loaded, out error), error);
            Assert.Equal(project.RawData.Select(s => s.Metadata.UniqueReference), loaded.RawData.Select(s => s.Metadata.UniqueReference));
            Assert.Equal(tunnel.Count, loaded.LoadAlignData(loaded.GetAlignScanByFilename(alignA.Metadata.Filename).Metadata).Count);

            Assert.True(loaded.RemoveRawData(loaded.GetScanByFileName(first.Metadata.Filename), out error), error);
            Assert.False(loaded.RemoveRawData(first, out error));
            Assert.Equal(ErrorStrings.SCAN_IS_NOT_IN_PROJECTS_SCAN_LIST, error);
            Assert.True(loaded.RemoveAlignScan(loaded.GetAlignScanByFilename(alignA.Metadata.Filename), out error), error);
            Assert.False(loaded.RemoveAlignScan(loaded.AlignData.Single(), out error));
            Assert.Equal(ErrorStrings.CANNOT_DELETE_THE_LAST_ALIGN_SCAN_IN_A_PROJECT, error);

            Assert.True(ShotcreteProject.LoadProject(project.ProjectPath, out loaded, out error), error);
            Assert.Equal("Dropped", loaded.RawData.Single().Metadata.Name);
            Assert.Equal("Align B", loaded.AlignData.Single().Metadata.Name);
        }

        [Fact]
        public void AChangeMapMeasuresTheSprayedThicknessAndIsLoadedAgain()
        {
            var project = NewProject("Thickness");
            project.Settings.IsFineRegistration = true;
            var preSpray = AddScan(project, "Pre-spray", Tunnel(0, RealMatrix.CreateIdentity(4)));
            var postSpray = AddScan(project, "Post-spray", Tunnel(0.08, Move(1.5, 0.05, 0.15, -0.1)));
            preSpray.IsReference = true;
            postSpray.IsComparison = true;

            var map = CreateChangeMap(project, preSpray, project.SelectedComparisons.Single(), out RealMatrix alignment);

            Assert.NotNull(map);
            Assert.InRange(map.AverageThickness, 77, 83);
            Assert.True(File.Exists(Path.Combine(project.ProjectDirectory, project.ProcessedDataDirectory, map.FileName)), map.FileName);
            // the alignment moved the pre-spray axis onto the post-spray one
            var axisEnd = Apply(alignment, new double[] { 10, 0, 0 });
            var movedAxisEnd = Apply(Move(1.5, 0.05, 0.15, -0.1), new double[] { 10, 0, 0 });
            Assert.True(Math.Abs(axisEnd[1] - movedAxisEnd[1]) < 0.02 && Math.Abs(axisEnd[2] - movedAxisEnd[2]) < 0.02, string.Join(",", axisEnd));

            Assert.True(ShotcreteProject.LoadProject(project.ProjectPath, out var loaded, out string error), error);
            var loadedMap = loaded.ChangeData.Single();
            Assert.Equal(map.UniqueReference, loadedMap.UniqueReference);
            Assert.Equal(map.AverageThickness, loadedMap.AverageThickness);
            Assert.Equal(preSpray.Metadata.UniqueReference, loadedMap.ReferenceScanId);
            Assert.Equal(postSpray.Metadata.UniqueReference, loadedMap.ComparisonScanId);
            var area = loaded.LoadChangeData(loadedMap.UniqueReference);
            Assert.InRange(area.GetDisplacedPointsAtDateTime(area.SurveyTimes.First()).Average(p => p.GetThickness()) * 1000, 77, 83);
        }
    }
}
