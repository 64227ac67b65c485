using System.Globalization;
using System.Xml.Linq;
using MotorControl;
using PointsLib.ColourMaps;
using PointsLib.Monitoring.Colour;
using Shotcrete;
using Shotcrete.Settings;
using UserInterfaceLibrary.ColourMaps;
using Xunit;
using static Shotcrete_Acquisition.Tests.Part004.Part004Setup;

namespace Shotcrete_Acquisition.Tests.Part004
{
    [Collection(Part004Setup.Collection)]
    public class SettingsTests
    {
        private static string SettingsFile => Path.Combine(SettingsFolder, "AcquisitionSettings.xml");

        [Fact]
        public void AcquisitionSettingsAreSavedAndReadBackAfterAReload()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // a first start (no settings file) writes the defaults, and the settings stay one instance while they load
                Assert.NotNull(ShotcreteAcquisitonSettings.Current);
                File.Delete(SettingsFile);
                ShotcreteAcquisitonSettings.ReloadCurrentSettings();
                var first = ShotcreteAcquisitonSettings.Current;
                Assert.Same(first, ShotcreteAcquisitonSettings.Current);
                Assert.True(File.Exists(SettingsFile));

                // with the language App() sets from them (LoadLanguage), as the start screen saves it
                Assert.Equal("en", ShotcreteAcquisitonSettings.Default.UILanguage);
                first.UILanguage = "es";
                first.GeoreferencingEnabled = true;
                first.MinimumNumberOfTargetDetectionsRequired = 5;
                first.TargetDetectionIntensityThreshold = 200;
                first.ScannerOrientation = ScannerOrientations.InvertedDown;
                first.ParkPosition = 12.5;
                first.AlignCalibrationMatrixMRSE = 0.0125;
                first.NetworkSettings.ScannerIP = "127.0.0.1";
                first.SetColourMapRangePresets(new List<ColourMapRange> { new ColourMapRange(0, 0.12, 0.004, false) { DisplayName = "120" } });
                first.Save();

                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                ShotcreteAcquisitonSettings.ReloadCurrentSettings();
                var reloaded = ShotcreteAcquisitonSettings.Current;
                Assert.NotSame(first, reloaded);
                Assert.Equal("es", reloaded.UILanguage);
                Assert.True(reloaded.GeoreferencingEnabled);
                Assert.Equal(5, reloaded.MinimumNumberOfTargetDetectionsRequired);
                Assert.Equal(200, reloaded.TargetDetectionIntensityThreshold);
                Assert.Equal(ScannerOrientations.InvertedDown, reloaded.ScannerOrientation);
                Assert.Equal(12.5, reloaded.ParkPosition);
                Assert.Equal(0.0125, reloaded.AlignCalibrationMatrixMRSE);
                Assert.Equal("127.0.0.1", reloaded.NetworkSettings.ScannerIP);
                var preset = Assert.Single(reloaded.ColourMapRangePresets);
                Assert.Equal(new ColourMapRange(0, 0.12, 0.004, true), preset);
                Assert.False(preset.Enabled);
                Assert.Equal("120", preset.DisplayName);

                // a settings file from before the scanner orientation was a setting: it is found from the park position and written back
                var old = XDocument.Load(SettingsFile);
                var element = old.Root.Element("AcquisitionSettings");
                element.Attribute("ScannerOrientation").Remove();
                element.SetAttributeValue("ParkPosition", 90);
                old.Save(SettingsFile);
                ShotcreteAcquisitonSettings.ReloadCurrentSettings();
                Assert.Equal(ScannerOrientations.NormalUp, ShotcreteAcquisitonSettings.Current.ScannerOrientation);
                Assert.NotNull(XDocument.Load(SettingsFile).Root.Element("AcquisitionSettings").Attribute("ScannerOrientation"));
                Assert.Equal(5, ShotcreteAcquisitonSettings.Current.MinimumNumberOfTargetDetectionsRequired);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                ShotcreteAcquisitonSettings.Default.Save();
            }
        }

        [Fact]
        public void ProjectSettingsAreSavedWithTheProjectAndReadBack()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                var project = NewProject("Settings");
                var settings = project.Settings;
                settings.IsCoarseRegistration = true;
                settings.IsFineRegistration = true;
                settings.GraphDays = 30;
                settings.Project.ScanEnvironmentType = ScanEnvironmentTypes.OpenTunnel;
                settings.Project.ICPAlignmentType = ICPAlignmentTypeOptions.Unoptimised;
                settings.Project.SetProjectOffsetMatrix(Move(1, 0.25, 0.5, 0.75), "Offset.cal", 0.015);
                settings.Project.LatestAlignResult = true;
                settings.Project.ActiveAlignScanUniqueID = Guid.NewGuid();
                settings.Scanner.MaxRange = 42.5;
                settings.Scanner.ScanToScanMethod = DataModel.Settings.ScannerProcessingMethod.Fine;
                settings.GetGeneralisedICPSettings().MaxSeparation = 0.75;
                // a new project's default map (summer-cool, 0 to 0.2 m) is made; another is kept with its range and neutral zone
                Assert.Equal((ColourMapTypes.summerCool, 0.0, 0.2), (settings.Project.GetColourMap().Type, settings.Project.GetColourMap().Minimum, settings.Project.GetColourMap().Maximum));
                var thickness = ColourMapFactory.CreateColourMap(ColourMapTypes.ShotcreteThicknessColourMap);
                thickness.ChangeRange(0.075);
                thickness.SetNeutralZone(0.01);
                settings.Project.SetColourMap(thickness);
                project.Save();

                Assert.True(ShotcreteProject.LoadProject(project.ProjectPath, out var loaded, out string error), error);
                var read = loaded.Settings;
                Assert.True(read.IsCoarseRegistration && read.IsFineRegistration);
                Assert.Equal(30, read.GraphDays);
                Assert.Equal(ScanEnvironmentTypes.OpenTunnel, read.Project.ScanEnvironmentType);
                Assert.Equal(ICPAlignmentTypeOptions.Unoptimised, read.Project.ICPAlignmentType);
                Assert.True(read.Project.GetProjectOffsetMatrix(out var offset, out error), error);
                Assert.Equal(0.5, offset[1, 3], 9);
                Assert.Equal(0.015, read.Project.AlignCalibrationMatrixMRSE);
                Assert.Equal(settings.Project.ActiveAlignScanUniqueID, read.Project.ActiveAlignScanUniqueID);
                Assert.Equal(42.5, read.Scanner.MaxRange);
                Assert.Equal(DataModel.Settings.ScannerProcessingMethod.Fine, read.Scanner.ScanToScanMethod);
                Assert.Equal(0.75, read.GetGeneralisedICPSettings().MaxSeparation);
                var colourMap = Assert.IsType<ColourMapShotcreteThickness>(read.Project.GetColourMap());
                Assert.Equal((0.0, 0.15, 0.01), (colourMap.Minimum, colourMap.Maximum, colourMap.NeutralZone));

                // a copy (as the settings screens edit one) keeps all of it
                var copy = read.Copy();
                Assert.True(copy.IsFineRegistration && copy.Project.LatestAlignResult);
                Assert.Equal(30, copy.GraphDays);
                Assert.Equal(0.015, copy.Project.AlignCalibrationMatrixMRSE);
                Assert.Equal(0.75, copy.GetGeneralisedICPSettings().MaxSeparation);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
