using System.Reflection;
using System.Runtime.CompilerServices;
using PointsLib.FileTypes.FlexibleCSV;
using Shotcrete;
using Shotcrete.Align;
using Shotcrete.DatabaseObjects;
using Shotcrete.DTO;
using Shotcrete.Settings;
using Shotcrete_Acquisition.Localisation;
using Shotcrete_Acquisition.Services;
using Shotcrete_Acquisition.ViewModels;
using Shotcrete_Acquisition.ViewModels.SystemSettings;
using Shotcrete_Acquisition.Tests.Part004;
using Xunit;
using static Shotcrete_Acquisition.Tests.Part004.Part004Setup;

namespace Shotcrete_Acquisition.Tests.Part012
{
    /// <summary>
    /// The new-project and open-project screens. ParameterViewModel and ProjectSetUpViewModel hold WPF types and the
    /// drive list reads WMI (Windows only), so the new project is checked by the scanner set-up's validation (its
    /// Validate, on the settings the screen edits; its constructor asks the App whether georeferencing is licensed,
    /// which needs WPF, so the view model is given what that constructor sets) and by the project made from those
    /// settings; the open-project view model runs as it is.
    /// </summary>
    [Collection(Part004Setup.Collection)]
    public class ProjectScreenTests
    {
        /// <summary>The scanner set-up of the new-project screen over the settings, as its constructor leaves it.</summary>
        private static ScannerSetUpViewModel ScannerSetUp(ShotcreteProjectSettings settings, bool georeferencing)
        {
            var scannerSetUp = (ScannerSetUpViewModel)RuntimeHelpers.GetUninitializedObject(typeof(ScannerSetUpViewModel));
            typeof(ScannerSetUpViewModel).GetField("m_ProjectSettings", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(scannerSetUp, settings);
            scannerSetUp.GeoreferencingEnabled = georeferencing;
            settings.SetVerticalAngleRanges(ShotcreteAcquisitonSettings.Current);
            return scannerSetUp;
        }

        private static string[] Validate(ScannerSetUpViewModel scannerSetUp)
        {
            string error = "";
            scannerSetUp.Validate(ref error);
            return error.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }

        private static string ControlFile(string name, params NamedPoint[] points)
        {
            name = Guid.NewGuid().ToString("N") + " " + name;
            string path = Path.Combine(ShotcreteAcquisitonSettings.TargetControlFileFolder, name);
            FlexibleCSVFactory<NamedPoint>.NewTargetControlCSVFile(path).WriteFile(points.ToList(), path);
            return name;
        }

        [Fact]
        public void ANewGeoreferencedProjectIsValidatedThenMadeForTheScannerScreen()
        {
            // ParameterViewModel: a copy of the default project's settings
            Assert.True(ShotcreteProject.LoadDefaultProject(out var defaults, out string error), error);
            var settings = defaults.Settings.Copy();
            var scannerSetUp = ScannerSetUp(settings, true);
            var scanner = settings.Scanner;

            // the ranges entered: an angle beyond the motor's, a horizontal start after its stop, a minimum range over the maximum
            scanner.VerticalStartAngle = scanner.MaximumVerticalAngle + 5;
            (scanner.HorizontalStartAngle, scanner.HorizontalStopAngle) = (150, 120);
            (scanner.MinRange, scanner.MaxRange) = (50, 20);
            Assert.Equal(new[]
            {
                ErrorStrings.VERTICAL_START_ANGLE_INVALID, ErrorStrings.PROJECT_HORIZONTAL_START_HIGHER_THAN_END_ERROR,
                ErrorStrings.MINIMUM_RANGE_HIGHER_THAN_MAXIMUM_RANGE, ErrorStrings.A_TARGET_CONTROL_FILE_MUST_BE_SELECTED
            }, Validate(scannerSetUp));
            (scanner.VerticalStartAngle, scanner.VerticalStopAngle) = (-15, 15);
            (scanner.HorizontalStartAngle, scanner.HorizontalStopAngle) = (30, 150);
            (scanner.MinRange, scanner.MaxRange) = (1, 40);

            // the control file chosen must be read and name every point; one that is gone gives the reader's error alone
            scannerSetUp.SelectedTargetControlFile = new TargetControlFileViewModel(new TargetControlFile { FileName = "Gone.csv", Alias = "Gone" });
            Assert.Single(Validate(scannerSetUp));
            scannerSetUp.SelectedTargetControlFile.FileName = ControlFile("Nameless.csv", new NamedPoint { Name = "T1", X = 1 }, new NamedPoint { Name = " ", X = 2 });
            Assert.Equal(new[] { ErrorStrings.NAME_IS_MISSING_FOR_ONE_OR_MORE_POINTS_IN_THE_TARGET_CONTROL_FILE }, Validate(scannerSetUp));
            string survey = ControlFile("Survey.csv", new NamedPoint { Name = "T1", X = 1 }, new NamedPoint { Name = "T2", X = 2 });
            scannerSetUp.SelectedTargetControlFile.FileName = survey;
            Assert.Empty(Validate(scannerSetUp));
            // the project defaults screen neither shows nor asks for one
            typeof(ScannerSetUpViewModel).GetField("m_IsProjectDefaultsScreen", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(scannerSetUp, true);
            scannerSetUp.SelectedTargetControlFile = null;
            Assert.Empty(Validate(scannerSetUp));

            // georeferencing also needs the system offset (ValidateAndConfirm): refused while there is none
            ClearSystemOffsetFolder();
            var calibration = new AlignSystemCalibrationFile();
            Assert.False(calibration.LoadCurrentSystemCalibrationFile(out error));
            Assert.False(string.IsNullOrEmpty(error));
            try
            {
                var offset = Move(3, 0.2, -0.1, -0.3);
                Assert.True(calibration.UpdateSystemCalibrationFile(offset, "Offset", out error), error);
                Assert.True(calibration.LoadCurrentSystemCalibrationFile(out error), error);
                settings.Project.SetProjectOffsetMatrix(calibration.SystemCalibrationMatrix, calibration.CurrentSystemCalibrationFileName, 0);

                // then the project is made where the screen puts it (ShotcreteProject.CreateFromSettings from the start screen)
                string folder = NewFolder();
                settings.Project.TargetControlFileName = survey;
                (settings.Project.ProjectFolder, settings.Project.ProjectName) = (folder, "Ring 40");
                settings.Project.UseDefaultName = false;
                settings.Project.IsGeoreferencedProject = true;
                Assert.False(ShotcreteProject.ProjectExists(folder, "Ring 40"));
                Assert.True(ShotcreteProject.CreateFromSettings(settings, out var project, out error), error);

                // what the start screen checks before the scanner screen, and what the scanner screen scans
                Assert.True(project.ValidateGeoreferencing(out error), error);
                Assert.True(File.Exists(Path.Combine(project.TargetControlFilesDirectory.FullName, survey)));
                Assert.True(project.Settings.Project.GetProjectOffsetMatrix(out var projectOffset, out error), error);
                Assert.Equal(offset[0, 3], projectOffset[0, 3], 9);
                Assert.True(ShotcreteProject.ProjectExists(folder, "Ring 40"));
                Assert.True(ShotcreteProject.LoadProject(project.ProjectPath, out var loaded, out error), error);
                Assert.Equal((-15.0, 15.0, 30.0, 150.0, 40.0), (loaded.Settings.Scanner.VerticalStartAngle, loaded.Settings.Scanner.VerticalStopAngle,
                    loaded.Settings.Scanner.HorizontalStartAngle, loaded.Settings.Scanner.HorizontalStopAngle, loaded.Settings.Scanner.MaxRange));
            }
            finally
            {
                ClearSystemOffsetFolder();
            }
        }

        [Fact]
        public void AnExistingProjectIsOpenedFromTheFolderPicked()
        {
            string folder = NewFolder();
            ShotcreteProject.CreateNewProject("North", folder, new ShotcreteProjectInfo(DateTime.Now, "")).Save();
            ShotcreteProject.CreateNewProject("South", folder, new ShotcreteProjectInfo(DateTime.Now, "")).Save();
            var settings = ShotcreteAcquisitonSettings.Current;
            var storage = settings.DataStorageMethod;
            try
            {
                // projects kept in folders the user names: no drive list, the folder is browsed for
                settings.DataStorageMethod = DataStorageMethods.Manual;
                var screen = new ExistingProjectViewModel(new ExistingProjectViewWindowService());
                Assert.False(screen.ShowAvailableDrives);
                // the folder dialog hands its folder to SetNewPath
                typeof(ExistingProjectViewModel).GetMethod("SetNewPath", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(screen, new object[] { folder });
                Assert.Equal(new[] { "North", "South" }, screen.AvailableProjects.OrderBy(x => x));

                screen.SelectedProject = "South";
                Assert.True(screen.LoadProjectCommand.CanExecute(null));
                // loaded, then its window closed: a WPF window, whose assembly is not here
                var closing = Record.Exception(() => screen.LoadProjectCommand.Execute(null));
                Assert.StartsWith("PresentationFramework", Assert.IsType<FileNotFoundException>(closing).FileName);
                Assert.Equal("South", screen.LoadedProject.Name);
                Assert.Equal(Path.Combine(folder, "South", "South.smp"), screen.LoadedProject.ProjectPath);

                // the drive list cleared (no drive selected): no projects listed
                settings.DataStorageMethod = DataStorageMethods.Automatic;
                screen = new ExistingProjectViewModel(new ExistingProjectViewWindowService());
                Assert.True(screen.ShowAvailableDrives);
                screen.SelectedDrive = null;
                Assert.Null(screen.AvailableProjects);
            }
            finally
            {
                settings.DataStorageMethod = storage;
            }
        }
    }
}
