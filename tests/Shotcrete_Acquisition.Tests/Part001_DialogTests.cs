using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using PointsLib;
using UserInterfaceLibrary.Dialog;
using UserInterfaceLibrary.Localisation;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.WindowServices;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part001
{
    // The dialog view models of 001 build their commands as GenericCommand<Window>, so they cannot be created where WPF
    // does not run. Their rules are checked here on view models that declare the same attributes and call the same
    // ValidationViewModel methods as NameObjectDialogViewModel, NameObjectAndSelectCoordinateSystemDialogViewModel and
    // SetDataFolderViewModel; the multi-string options, the multi-option dialog and the file dialog configs are 001's own.
    public class DialogTests
    {
        private static string[] Errors(ValidationViewModel viewModel, string propertyName)
        {
            return ((List<CustomErrorType>)viewModel.GetErrors(propertyName)).Select(e => e.ValidationMessage).ToArray();
        }

        // As NameObjectDialogViewModel: ObjectName required while renaming is allowed, unique against the names given.
        private class NameObjectRules : ValidationViewModel
        {
            private string m_ObjectName;

            public NameObjectRules(bool allowRename, IEnumerable<string> invalidStrings, string invalidStringsErrorMessage, bool ignoreCase) : base(validate: false)
            {
                AddDynamicValidationAttribute(nameof(ObjectName), new VerifyUniqueStringAttribute(nameof(InvalidNames), false, nameof(InvalidNameErrorMessage), ignoreCase)
                {
                    ErrorMessageResourceType = typeof(ErrorStrings),
                    ErrorMessageResourceName = nameof(ErrorStrings.INVALID_NAME),
                });
                AllowRename = allowRename;
                InvalidNames = invalidStrings;
                InvalidNameErrorMessage = invalidStringsErrorMessage;
                ValidateModelSilently();
            }

            public bool AllowRename { get; }
            public IEnumerable<string> InvalidNames { get; }
            public string InvalidNameErrorMessage { get; }

            [ConditionalRequired(nameof(AllowRename), ErrorMessageResourceType = typeof(ErrorStrings), ErrorMessageResourceName = nameof(ErrorStrings.NAME_CANNOT_BE_EMPTY))]
            public string ObjectName
            {
                get => m_ObjectName;
                set { m_ObjectName = value; ValidateProperty(value, nameof(ObjectName)); }
            }
        }

        [Fact]
        public void NameObject_NameMustBeGivenAndUnique_SavingWaitsWithoutShowingAnError()
        {
            var dialog = new NameObjectRules(true, new[] { "Tunnel A" }, "This name is taken", ignoreCase: true);
            Assert.False(dialog.CanSave());
            Assert.False(dialog.HasErrors);

            dialog.ObjectName = "tunnel a";
            Assert.Equal(new[] { "This name is taken" }, Errors(dialog, nameof(NameObjectRules.ObjectName)));
            Assert.False(dialog.CanSave());

            dialog.ObjectName = "";
            Assert.Equal(new[] { ErrorStrings.NAME_CANNOT_BE_EMPTY }, Errors(dialog, nameof(NameObjectRules.ObjectName)));

            dialog.ObjectName = "Tunnel B";
            Assert.True(dialog.CanSave());

            var fixedName = new NameObjectRules(false, new[] { "Tunnel A" }, null, ignoreCase: false);
            fixedName.ObjectName = null;
            Assert.True(fixedName.CanSave());
        }

        // As NameObjectAndSelectCoordinateSystemDialogViewModel (and ComboBoxDialogViewModel): the localised placeholder
        // held by the property named "Undefined" may not stay selected.
        private class CoordinateSystemRules : ValidationViewModel
        {
            private string m_SelectedCoordinateSystem;

            public CoordinateSystemRules() : base(validate: false)
            {
                SelectedCoordinateSystem = Undefined;
            }

            private string Undefined => "Non défini";
            public string UndefinedSelectedError => ErrorStrings.A_COORDINATE_SYSTEM_MUST_BE_SELECTED;

            [StringNotEqualTo("Undefined", nameof(UndefinedSelectedError))]
            public string SelectedCoordinateSystem
            {
                get => m_SelectedCoordinateSystem;
                set { m_SelectedCoordinateSystem = value; ValidateModel(); }
            }
        }

        [Fact]
        public void NameObjectWithCoordinateSystem_TheLocalisedUndefinedEntryIsRefused()
        {
            var dialog = new CoordinateSystemRules();
            Assert.Equal(new[] { ErrorStrings.A_COORDINATE_SYSTEM_MUST_BE_SELECTED }, Errors(dialog, nameof(CoordinateSystemRules.SelectedCoordinateSystem)));

            dialog.SelectedCoordinateSystem = "Undefined";
            Assert.True(dialog.CanSave());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void MultiStringSelection_RenamedOptionIsCheckedAgainstTakenNamesInTheCaseAsked(bool ignoreCase)
        {
            var option = new MultiStringSelectionDialogViewModel.Option(null, ignoreCase) { Name = "Scan 1", EditableName = "Scan 1", Index = 0 };
            option.InvalidNames = new[] { "Reference", "SCAN 1" };
            Assert.Equal(ignoreCase ? new[] { ErrorStrings.INVALID_NAME } : new string[0], Errors(option, "EditableName"));

            option.EditableName = "Reference";
            Assert.Equal(new[] { ErrorStrings.INVALID_NAME }, Errors(option, "EditableName"));

            option.EditableName = "";
            Assert.Equal(new[] { ErrorStrings.NAME_CANNOT_BE_EMPTY }, Errors(option, "EditableName"));

            option.EditableName = "Scan 2";
            Assert.False(option.HasErrors);
        }

        // As SetDataFolderViewModel, with its messages.
        private class DataFolderRules : ValidationViewModel
        {
            private string m_ScanDataFolder;
            private string m_ArchiveDataFolder;
            private string m_MaxScans;
            private bool m_EnableArchivingSettings;

            public DataFolderRules(string projectDirectory) : base(validate: false)
            {
                ProjectDirectory = projectDirectory;
                ValidateModelSilently();
            }

            public string ProjectDirectory { get; }
            public IEnumerable<string> InvalidScanDataFolderPaths => new List<string>() { ProjectDirectory, m_ArchiveDataFolder };
            public IEnumerable<string> InvalidArchiveFolderPaths => new List<string>() { ProjectDirectory, m_ScanDataFolder };
            public bool IsArchiveRequired => m_EnableArchivingSettings;

            [Required(ErrorMessage = "This field is mandatory")]
            [IsValidFolderName(ErrorMessage = "The folder name contains invalid characters")]
            [DirectoryExists(true, ErrorMessage = "The folder entered does not exist")]
            [VerifyUniqueDirectory(nameof(InvalidScanDataFolderPaths), false, ErrorMessage = "Scan data folder cannot be the same as the project folder.")]
            public string ScanDataFolder
            {
                get => m_ScanDataFolder;
                set { m_ScanDataFolder = value; ValidateProperty(value, nameof(ScanDataFolder)); ValidateProperty(m_ArchiveDataFolder, nameof(ArchiveDataFolder)); }
            }

            [ConditionalRequired(nameof(IsArchiveRequired), ErrorMessage = "This field is mandatory")]
            [IsValidFolderName(ErrorMessage = "The folder name contains invalid characters")]
            [DirectoryExists(true, null, null, nameof(IsArchiveRequired), ErrorMessage = "The folder entered does not exist")]
            [VerifyUniqueDirectory(nameof(InvalidArchiveFolderPaths), false, ErrorMessage = "Archive folder cannot be the same as the scan data or project folders.")]
            public string ArchiveDataFolder
            {
                get => m_ArchiveDataFolder;
                set { m_ArchiveDataFolder = value; ValidateProperty(value, nameof(ArchiveDataFolder)); ValidateProperty(m_ScanDataFolder, nameof(ScanDataFolder)); }
            }

            public bool EnableArchivingSettings
            {
                get => m_EnableArchivingSettings;
                set { m_EnableArchivingSettings = value; ValidateProperty(m_ArchiveDataFolder, nameof(ArchiveDataFolder)); ValidateProperty(m_MaxScans, nameof(MaxScans)); }
            }

            [ConditionalRequired(nameof(IsArchiveRequired), ErrorMessage = "This field is mandatory")]
            [IsInt(ErrorMessage = "This value must be numeric")]
            [Range(0, 100, ErrorMessage = "Value must be between 0 - 100")]
            public string MaxScans
            {
                get => m_MaxScans;
                set { m_MaxScans = value; ValidateProperty(value, nameof(MaxScans)); }
            }
        }

        [Fact]
        public void DataFolders_ScanFolderMustBeAValidExistingFolderOtherThanTheProjectFolder()
        {
            string root = Directory.CreateTempSubdirectory("part001-").FullName;
            try
            {
                string project = Directory.CreateDirectory(Path.Combine(root, "project")).FullName;
                string scans = Directory.CreateDirectory(Path.Combine(root, "scans")).FullName;
                var settings = new DataFolderRules(project);
                Assert.False(settings.CanSave());

                settings.ScanDataFolder = project + Path.DirectorySeparatorChar;
                Assert.Equal(new[] { "Scan data folder cannot be the same as the project folder." }, Errors(settings, nameof(DataFolderRules.ScanDataFolder)));

                settings.ScanDataFolder = Path.Combine(root, "missing");
                Assert.Equal(new[] { "The folder entered does not exist" }, Errors(settings, nameof(DataFolderRules.ScanDataFolder)));

                settings.ScanDataFolder = Path.Combine(root, "scans?");
                Assert.Contains("The folder name contains invalid characters", Errors(settings, nameof(DataFolderRules.ScanDataFolder)));

                settings.ScanDataFolder = scans;
                Assert.True(settings.CanSave());
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void DataFolders_ArchiveFolderAndMaxScansAreCheckedOnlyWhileArchiving()
        {
            string root = Directory.CreateTempSubdirectory("part001-").FullName;
            try
            {
                var settings = new DataFolderRules(Directory.CreateDirectory(Path.Combine(root, "project")).FullName);
                settings.ScanDataFolder = Directory.CreateDirectory(Path.Combine(root, "scans")).FullName;
                settings.ArchiveDataFolder = Path.Combine(root, "missing");
                settings.MaxScans = "";
                Assert.True(settings.CanSave());

                settings.EnableArchivingSettings = true;
                Assert.Equal(new[] { "The folder entered does not exist" }, Errors(settings, nameof(DataFolderRules.ArchiveDataFolder)));
                Assert.Equal(new[] { "This field is mandatory" }, Errors(settings, nameof(DataFolderRules.MaxScans)));

                settings.ArchiveDataFolder = settings.ScanDataFolder;
                Assert.Equal(new[] { "Archive folder cannot be the same as the scan data or project folders." }, Errors(settings, nameof(DataFolderRules.ArchiveDataFolder)));
                Assert.Equal(new[] { "Scan data folder cannot be the same as the project folder." }, Errors(settings, nameof(DataFolderRules.ScanDataFolder)));

                settings.ArchiveDataFolder = Directory.CreateDirectory(Path.Combine(root, "archive")).FullName;
                settings.MaxScans = "ten";
                Assert.Contains("This value must be numeric", Errors(settings, nameof(DataFolderRules.MaxScans)));
                settings.MaxScans = "101";
                Assert.Equal(new[] { "Value must be between 0 - 100" }, Errors(settings, nameof(DataFolderRules.MaxScans)));
                settings.MaxScans = "100";
                Assert.True(settings.CanSave());
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        // As 012's AlignVMTSettingsViewModel: the VMT exchange folders are checked only while VMT is enabled.
        private class VMTFolderRules : ValidationViewModel
        {
            private string m_InputVMTPath;
            private bool m_AlignVMTEnabled;

            public VMTFolderRules() : base(validate: false)
            {
            }

            public bool AlignVMTEnabled
            {
                get => m_AlignVMTEnabled;
                set { m_AlignVMTEnabled = value; ValidateProperty(m_InputVMTPath, nameof(InputVMTPath)); }
            }

            [IsValidFolderName(nameof(AlignVMTEnabled), ErrorMessage = "The input folder name is invalid")]
            [DirectoryExists(true, null, null, nameof(AlignVMTEnabled), ErrorMessage = "The input folder does not exist")]
            [DoesDirectoryHaveWritePermissions(nameof(AlignVMTEnabled), ErrorMessage = "The input folder cannot be written")]
            public string InputVMTPath
            {
                get => m_InputVMTPath;
                set { m_InputVMTPath = value; ValidateProperty(value, nameof(InputVMTPath)); }
            }
        }

        [Fact]
        public void VMTFolders_NameExistenceAndWritingAreCheckedOnlyWhileEnabled()
        {
            string root = Directory.CreateTempSubdirectory("part001-").FullName;
            try
            {
                var settings = new VMTFolderRules { InputVMTPath = Path.Combine(root, "in|put") };
                Assert.False(settings.HasErrors);

                settings.AlignVMTEnabled = true;
                Assert.Equal(new[] { "The input folder name is invalid", "The input folder does not exist" }, Errors(settings, nameof(VMTFolderRules.InputVMTPath)));

                settings.InputVMTPath = Directory.CreateDirectory(Path.Combine(root, "input")).FullName;
                Assert.False(settings.HasErrors);
                Assert.Empty(Directory.GetFiles(settings.InputVMTPath));

                if (OperatingSystem.IsLinux())
                {
                    // No file can be made in /proc, whoever asks.
                    settings.InputVMTPath = "/proc";
                    Assert.Equal(new[] { "The input folder cannot be written" }, Errors(settings, nameof(VMTFolderRules.InputVMTPath)));
                }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void FileDialogConfig_FilterIsTheStringOrTheFunctionsValueWhenRead()
        {
            Assert.Equal("Scans|*.rxp", WindowsServiceConfigFactory.CreateFileDialogConfig(true, true, false, "Scans|*.rxp").Filter);
            Assert.Throws<ArgumentNullException>(() => WindowsServiceConfigFactory.CreateFileDialogConfig(true, true, false, (string)null));

            int calls = 0;
            var config = WindowsServiceConfigFactory.CreateFileDialogConfig(true, true, true, () => "Files " + ++calls + "|*.*");
            Assert.Equal(0, calls);
            Assert.Equal("Files 1|*.*", config.Filter);
            Assert.Equal("Files 2|*.*", config.Filter);

            config.Filter = "Text|*.txt";
            Assert.Equal("Text|*.txt", config.Filter);
            Assert.Equal(2, calls);
        }

        [Fact]
        public void MultiOption_TheChosenButtonRunsItsActionThenClosesTheDialog()
        {
            var chosen = new List<string>();
            var options = new[] { new ActionWithLabel("Keep", () => chosen.Add("Keep")), new ActionWithLabel("Discard", () => chosen.Add("Discard")) };
            foreach (ActionWithLabel option in options)
                option.AddFurtherAction(() => chosen.Add("closed"));
            var viewModel = new MultiOptionDialogWindowViewModel("Unsaved scan", "Keep the scan?", options);

            ActionWithLabel discard = viewModel.ButtonList.Single(o => o.Label == "Discard");
            Assert.True(discard.Command.CanExecute(null));
            discard.Command.Execute(null);
            Assert.Equal(new[] { "Discard", "closed" }, chosen);
        }

        private class NotifyingViewModel : ViewModel
        {
            public NotifyingViewModel() : base(false)
            {
            }

            public int Count { get; private set; }

            public void Change()
            {
                Count++;
                notifyPropertyChanged(nameof(Count));
                notifyPropertyChanged(() => Count);
                notifyPropertyChanged();
            }
        }

        [Fact]
        public void ViewModel_NotifiesByNameByExpressionAndByCaller()
        {
            var viewModel = new NotifyingViewModel();
            var names = new List<string>();
            viewModel.PropertyChanged += (sender, e) => names.Add(e.PropertyName);
            viewModel.Change();
            Assert.Equal(new[] { "Count", "Count", "Change" }, names);

            var progress = new ProgressDialogViewModel("Loading");
            progress.PropertyChanged += (sender, e) => names.Add(e.PropertyName + "=" + progress.Progress);
            progress.Progress = 50;
            Assert.Equal("Progress=50", names.Last());
        }

        // SetGlobalShiftDialog shows SetGlobalShiftView on this view model, then reads SelectedResponse and the offsets
        // (its TranslationVector), after PerformResponseCheck when the window closed without an answer.
        [Fact]
        public void GlobalShift_OffersOffsetsToTheOrigin_YesKeepsThemNoOrClosingGivesNone()
        {
            var yes = new SetGlobalShiftViewModel(new PointXYZ(654321.2, 7012345.6, 312.4));
            Assert.Equal((-654000.0, -7012000.0, 0.0), (yes.OffsetX, yes.OffsetY, yes.OffsetZ));
            int closes = 0;
            yes.CloseRequested += (sender, e) => closes++;
            yes.OffsetZ = -300;
            yes.YesToAllCommand.Execute(null);
            Assert.Equal(1, closes);
            Assert.True(yes.DidThisWindowCloseGracefully);
            Assert.Equal(SetGlobalShiftDialog.GlobalShiftResponses.YesToAll, yes.SelectedResponse);
            Assert.Equal((-654000.0, -7012000.0, -300.0), (yes.OffsetX, yes.OffsetY, yes.OffsetZ));

            var no = new SetGlobalShiftViewModel(new PointXYZ(-2500, 10, 0));
            no.NoCommand.Execute(null);
            Assert.Equal((SetGlobalShiftDialog.GlobalShiftResponses.No, 0.0, 0.0), (no.SelectedResponse, no.OffsetX, no.OffsetY));

            var closed = new SetGlobalShiftViewModel(new PointXYZ(-2500, 10, 0));
            Assert.Equal(2000.0, closed.OffsetX);
            closed.PerformResponseCheck();
            Assert.False(closed.DidThisWindowCloseGracefully);
            Assert.Equal((SetGlobalShiftDialog.GlobalShiftResponses.No, 0.0), (closed.SelectedResponse, closed.OffsetX));
        }
    }
}
