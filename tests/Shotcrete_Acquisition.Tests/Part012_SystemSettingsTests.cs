using System.Security;
using System.Xml.Linq;
using MathsLib;
using PointsLib.FileTypes;
using PointsLib.FileTypes.FlexibleCSV;
using Shotcrete;
using Shotcrete.DatabaseObjects;
using Shotcrete.DTO;
using Shotcrete_Acquisition.Localisation;
using Shotcrete_Acquisition.Tests.Part004;
using Shotcrete_Acquisition.ViewModels;
using Shotcrete_Acquisition.ViewModels.SystemSettings;
using UserInterfaceLibrary.MVVMComponents;
using Utilities;
using UtilitiesLib.DatabaseManager;
using UtilitiesLib.Extensions;
using UtilitiesLib.Files;
using UtilitiesLib.UserManagement;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part012
{
    /// <summary>
    /// The system settings screen without WPF. SystemSettingsViewModel builds a colour-map view and LocalUserManagementViewModel
    /// window commands, so they cannot be made here: their tabs are (network, advanced, Align, VMT, master), and what the two
    /// do between their dialogs is done here as they do it, on the program's settings, database and folders (Part004Setup).
    /// </summary>
    [Collection(Part004Setup.Collection)]
    public class SystemSettingsTests : IDisposable
    {
        public SystemSettingsTests()
        {
            // as MainViewModel.SetupDatabase
            DatabaseManager.SetupDefaultDatabase(Path.Combine(ShotcreteProject.ProgramDataFolder, "SmartScanDatabase"), typeof(MainViewModel).Assembly);
            UserManager.InitialiseDefaultUsers();
            Assert.True(UserManager.LoginUser("admin", "admin"));
        }

        public void Dispose()
        {
            UserManager.LogoutUser();
            ShotcreteAcquisitonSettings.Default.Save();
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        }

        // Job 4: the tabs validate and take their values, Save (SystemSettingsViewModel.Save) writes them; Export writes the default
        // project's and the acquisition settings under one element and Import reads them back; a file that is not such an export is refused.
        [Fact]
        public void TheTabsAreValidatedAndSaved_TheSettingsAreExportedAndImportedAsXml()
        {
            string folder = Part004Setup.NewFolder();
            var settings = ShotcreteAcquisitonSettings.Current;
            Assert.True(ShotcreteProject.LoadDefaultProject(out var defaultProject, out string error), error);

            var network = new NetworkSettingsViewModel(settings) { MachineIPAddress = "127.0.0.1", MotorControllerIPAddress = "127.0.0.1", MotorControllerPort = 5020, ScannerIPAddress = "127.0.0.1", ScannerPort = 2111 };
            var advanced = new AdvancedSettingsViewModel(settings, defaultProject.Settings) { ForceLogin = true, UseScheduler = true };
            var master = new MasterSettingsViewModel(settings) { TestModeEnabled = true };
            var vmt = new AlignVMTSettingsViewModel(settings) { AlignVMTEnabled = true, InputVMTPath = Path.Combine(folder, "missing") };
            Assert.Contains(ErrorStrings.VMT_INPUT_FILE_LOCATION_DOES_NOT_EXIST, ((List<CustomErrorType>)vmt.GetErrors(nameof(vmt.InputVMTPath))).Select(e => e.ValidationMessage));
            vmt.InputVMTPath = Directory.CreateDirectory(Path.Combine(folder, "in")).FullName;
            vmt.OutputVMTPath = Directory.CreateDirectory(Path.Combine(folder, "out")).FullName;
            Assert.False(vmt.HasErrors);

            // Save: the advanced, network and VMT tabs are validated, the VMT folders taken, the settings written
            Assert.True(advanced.Validate());
            Assert.True(network.Validate());
            Assert.True(vmt.Validate());
            vmt.Save();
            settings.Save();
            var saved = ShotcreteAcquisitonSettings.Current;
            Assert.NotSame(settings, saved);
            Assert.Equal(("127.0.0.1", (ushort)5020, (ushort)2111), (saved.NetworkSettings.MotorIP, saved.NetworkSettings.MotorPort, saved.NetworkSettings.ScannerPort));
            Assert.True(saved.ForceLogin && saved.UseScheduler && saved.TestModeEnabled && saved.AlignVMTEnabled);
            Assert.Equal(vmt.OutputVMTPath, saved.VMTOutputFileLocation);

            // Export, as ExportSettings writes it
            defaultProject.Settings.Scanner.SiteName = "Portal";
            var export = new XElement(ProductTerminologies.SoftwareNameWithoutSpaces);
            export.Add(defaultProject.Settings.ToXML().Root, saved.ToXML().Root);
            string exported = Path.Combine(folder, "Settings.xml");
            new XDocument(export).Save(exported);

            ShotcreteAcquisitonSettings.Default.Save();
            defaultProject.Settings.Scanner.SiteName = "";
            Assert.False(ShotcreteAcquisitonSettings.Current.TestModeEnabled);

            // Import, as ImportSettings reads it
            Assert.True(SystemSettingsViewModel.TryReadSettingsFile(exported, out var projectSettings, out var imported, out error), error);
            defaultProject.Settings.Load(projectSettings);
            imported.Save();
            Assert.Equal("Portal", defaultProject.Settings.Scanner.SiteName);
            Assert.True(ShotcreteAcquisitonSettings.Current.TestModeEnabled);
            Assert.Equal("127.0.0.1", ShotcreteAcquisitonSettings.Current.NetworkSettings.ScannerIP);

            // not an export, an element missing, a value that does not load: refused with the reason
            string reason = ErrorStrings.FILE_FORMAT_IS_INCORRECT_REASON.Split('{')[0];
            string other = Path.Combine(folder, "Other.xml");
            File.WriteAllText(other, "SmartScan settings");
            Assert.False(SystemSettingsViewModel.TryReadSettingsFile(other, out _, out _, out error));
            Assert.StartsWith(reason, error);
            var withoutAcquisition = XDocument.Load(exported);
            withoutAcquisition.Root.Element("AcquisitionSettings").Remove();
            withoutAcquisition.Save(other);
            Assert.False(SystemSettingsViewModel.TryReadSettingsFile(other, out _, out var none, out error));
            Assert.Null(none);
            Assert.StartsWith(reason, error);
            var badScanner = XDocument.Load(exported);
            badScanner.Root.Element("ProjectSettings").Element("Scanner").SetAttributeValue("Resolution", "fine");
            badScanner.Save(other);
            Assert.False(SystemSettingsViewModel.TryReadSettingsFile(other, out _, out _, out error));
            Assert.StartsWith(reason, error);
        }

        // Job 5: the users tab adds a user with the password typed in its row and confirmed (both hashed with the user's name, as login
        // checks them), the user changes their own password giving the current one, an administrator edits and removes the user.
        [Fact]
        public void AUserIsAddedWithAConfirmedPasswordChangesItEditedAndRemoved()
        {
            if (User.LoadExact("surveyor") is User old)
            {
                old.Delete();
            }

            // AddUser: the new entry's row (InitialiseNewUserEntry), its password box, then the confirmation window
            var entry = new UserViewModel(User.CreateNew(string.Empty, string.Empty, string.Empty, UserTypes.User));
            int changes = 0;
            entry.UserChanged += (sender, e) => changes++;
            entry.Username = "surveyor";
            entry.DisplayName = "Surveyor";
            entry.SecuredPassword = Secure("tunnel1");
            Assert.Equal(3, changes); // CanAddUser is raised again on each
            string unconfirmed = StringExtensions.GetHashedString(SecureStringExtensions.SecureStringToString(entry.SecuredPassword), entry.Username);
            string confirmed = StringExtensions.GetHashedString(SecureStringExtensions.SecureStringToString(Secure("tunnel1")), entry.Username);
            Assert.Equal(unconfirmed, confirmed);
            entry.Password = confirmed;
            entry.IsNewEntry = false;
            entry.Save(); // Save: the users that are no new entry
            Assert.True(UserManager.LoginUser("surveyor", "tunnel1"));

            // ChangePassword on their own row: the current password is needed (SetCurrentPassword's hash), then the new one twice
            var own = new UserViewModel(User.LoadExact("surveyor"));
            Assert.True(own.CanChangePassword);
            Assert.False(own.CanEditUser);
            Assert.Equal(UserManager.CurrentUser.Username, own.Username); // RequiresCurrentPassword
            Assert.Equal(own.Password, StringExtensions.GetHashedString("tunnel1" + own.Username, ""));
            Assert.NotEqual(own.Password, StringExtensions.GetHashedString("tunnel2" + own.Username, ""));
            own.Password = StringExtensions.GetHashedString("tunnel2", own.Username);
            own.Save();
            Assert.False(UserManager.LoginUser("surveyor", "tunnel1"));
            Assert.True(UserManager.LoginUser("surveyor", "tunnel2"));

            // an administrator edits the row and removes the user (Save deletes those marked for removal in one session)
            Assert.True(UserManager.LoginUser("admin", "admin"));
            var edited = new UserViewModel(User.LoadExact("surveyor"));
            Assert.True(edited.CanEditUser);
            edited.DisplayName = "Chief surveyor";
            edited.UserTypeAsString = UserTypes.Administrator.TranslatedDescription();
            edited.Save();
            Assert.Equal(("Chief surveyor", UserTypes.Administrator), (User.LoadExact("surveyor").DisplayName, User.LoadExact("surveyor").UserType));
            using (var session = new DatabaseSession())
            {
                session.Delete(edited.UserDbObject);
            }
            Assert.Null(User.LoadExact("surveyor"));
            Assert.False(UserManager.LoginUser("surveyor", "tunnel2"));
        }

        // Job 6: a surveyor's target-control file imported under its alias (TargetControlFileSelectionService, then
        // AlignSettingsViewModel.ImportTargetControlFile), listed, its alias unique, deleted; then a system offset file imported.
        [Fact]
        public void ATargetControlFileIsImportedInCartesianCoordinatesUnderItsAliasAndDeleted_AndTheOffsetFileIsImported()
        {
            string folder = Part004Setup.NewFolder();
            string survey = Path.Combine(folder, "Tunnel survey.csv");
            File.WriteAllLines(survey, new[] { "Name,X,Y,Z", "T1,6612345.12345,2512345.67891,101.23456", "T2,6612350.5,2512347.25,102" });

            // the service: the file is a valid target-control file and is read
            Assert.True(TargetControlFile.ValidateFile(survey, out string error, out _), error);
            Assert.True(PointFileReader.TryReadCSV(survey, out IReadOnlyList<NamedPoint> points, out error), error);

            // the Align settings' callback: the alias from the dialog, the row, the points in Cartesian coordinates to 3 decimals
            var controlFile = new TargetControlFile { Alias = "North portal" };
            controlFile.FileName = Path.GetFileNameWithoutExtension(survey) + "_" + controlFile.Alias + ".csv";
            controlFile.Save();
            foreach (var point in points)
            {
                point.ConvertFromSurveyorCoordinates();
                point.X = Math.Round(point.X, 3);
                point.Y = Math.Round(point.Y, 3);
                point.Z = Math.Round(point.Z, 3);
            }
            string written = Path.Combine(ShotcreteAcquisitonSettings.TargetControlFileFolder, controlFile.FileName);
            FlexibleCSVFactory<NamedPoint>.NewTargetControlCSVFile(survey).WriteFile(points, written);

            var align = new AlignSettingsViewModel(ShotcreteAcquisitonSettings.Current);
            var listed = align.AvailableFiles.Single(x => x.FileName == "Tunnel survey_North portal.csv");
            Assert.Equal("North portal", listed.Alias);
            Assert.True(PointFileReader.TryReadCSV(written, out IReadOnlyList<NamedPoint> cartesian, out error), error);
            Assert.Equal(("T1", 2512345.679, 6612345.123, 101.235), (cartesian[0].Name, cartesian[0].X, cartesian[0].Y, cartesian[0].Z));

            // an alias is unique in the database: AlignSettingsViewModel.Save refuses on this error; a new one is saved
            Assert.Throws<NHibernate.Exceptions.GenericADOException>(() => new TargetControlFile { Alias = "North portal", FileName = "Other_North portal.csv" }.Save());
            listed.Alias = "Portal N";
            Assert.True(align.Save());
            Assert.Equal("Portal N", DatabaseObject<TargetControlFile>.Load(x => x.FileName == listed.FileName).Single().Alias);

            // DeleteProfile (after its confirmation): the file and the row
            Assert.False(align.DeleteFileCommand.CanExecute(null));
            align.SelectedFile = listed;
            Assert.True(align.DeleteFileCommand.CanExecute(null));
            File.Delete(written);
            listed.Delete();
            align.RefreshFileCommand.Execute(null);
            Assert.DoesNotContain(align.AvailableFiles, x => x.FileName == listed.FileName);
            Assert.Empty(DatabaseObject<TargetControlFile>.Load(x => x.FileName == listed.FileName));

            // ImportOffsetFile: a 4x4 matrix file becomes the system offset file the tab shows; a matrix of another size is refused
            Part004Setup.ClearSystemOffsetFolder();
            string offset = Path.Combine(folder, "Offset.csv");
            File.WriteAllLines(offset, new[] { "1,0,0,0.1", "0,1,0,0.2", "0,0,1,0.3", "0,0,0,1" });
            Assert.True(MatrixIOUtils.TryGenericRead(offset, out RealMatrix matrix, out error, true), error);
            Assert.True(new AlignSystemCalibrationFile().UpdateSystemCalibrationFile(matrix, Path.GetFileNameWithoutExtension(offset), out error), error);
            Assert.Equal("Offset.cal", new AlignSettingsViewModel(ShotcreteAcquisitonSettings.Current).CurrentOffsetFileName);
            File.WriteAllLines(offset, new[] { "1,0,0", "0,1,0", "0,0,1" });
            Assert.False(MatrixIOUtils.TryGenericRead(offset, out _, out error, true));
            Part004Setup.ClearSystemOffsetFolder();
        }

        internal static SecureString Secure(string text)
        {
            var secured = new SecureString();
            foreach (char c in text)
            {
                secured.AppendChar(c);
            }
            return secured;
        }
    }
}
