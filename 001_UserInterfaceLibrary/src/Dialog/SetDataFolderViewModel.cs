/*
 * Edits where scan data and archives are stored, whether archiving is on, the archive scan limit
 * and an auto-resume flag, starting from the data provider's current values. The scan and archive
 * folders must differ from each other and from the project folder, so changing either folder
 * re-validates both. Archive fields are required only while IsArchiveRequired is true, which needs
 * the archive section to be both shown and enabled. Every validating change refreshes the save
 * command. Saving only closes with a true result and leaves the values on this view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Input;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.WindowServices;
using UtilitiesLib;
using UtilitiesLib.Extensions;

namespace UserInterfaceLibrary.Dialog
{
    public class SetDataFolderViewModel : ValidationViewModel
    {
        /// <summary>
        /// Upper bound of the Range check on MaxScans. RangeAttribute bounds are inclusive, so "0"
        /// and "100" pass and "101" fails.
        /// </summary>
        private const int s_MaximumAllowedScans = 100;

        // error messages
        private const string s_InvalidScanDataDirectoryMessage = "Scan data folder cannot be the same as the project folder.";
        private const string s_InvalidArchiveDirectoryMessage = "Archive folder cannot be the same as the scan data or project folders.";
        private const string s_RequiredErrorMessage = "This field is mandatory";
        private const string s_InvalidFolderNameErrorMessage = "The folder name contains invalid characters";
        private const string s_FolderDoesNotExistErrorMessage = "The folder entered does not exist";
        private const string s_BetweenZeroAnd100 = "Value must be between 0 - 100";
        private const string s_NonNumericErrorMessage = "This value must be numeric";

        private readonly IWindowDialogService m_FileBrowser;
        private readonly IWindowDialogService m_ArchiveBrowser;

        /// <summary>
        /// Rebuilt on every read, so the uniqueness check compares against the current archive
        /// folder and project directory. Project must be set whenever validation runs.
        /// </summary>
        public IEnumerable<string> InvalidScanDataFolderPaths => new List<string>() { m_DataProvider.Project.ProjectDirectory, m_ArchiveDataFolder };
        public IEnumerable<string> InvalidArchiveFolderPaths => new List<string>() { m_DataProvider.Project.ProjectDirectory, m_ScanDataFolder };

        #region view model properties

        public ICommand CloseWithoutSavingCommand => m_CloseCommand;
        public ICommand SaveAndCloseCommand => m_SaveAndCloseCommand;
        public ICommand BrowseForScanDataFolderCommand => m_BrowseForScanDataFolderCommand;
        public ICommand BrowseForArchiveDataFolderCommand => m_BrowseForArchiveDataFolderCommand;

        private string m_ScanDataFolder;

        [Required(ErrorMessage = s_RequiredErrorMessage)]
        [IsValidFolderName(ErrorMessage = s_InvalidFolderNameErrorMessage)]
        [DirectoryExists(true, ErrorMessage = s_FolderDoesNotExistErrorMessage)]
        [VerifyUniqueDirectory(nameof(InvalidScanDataFolderPaths), false, ErrorMessage = s_InvalidScanDataDirectoryMessage)]
        public string ScanDataFolder
        {
            get => m_ScanDataFolder;
            set
            {
                // An equal value is ignored, so assigning the same path again neither re-validates
                // nor notifies. ArchiveDataFolder has no such check.
                if (m_ScanDataFolder != value)
                {
                    m_ScanDataFolder = value;
                    ValidateProperty(value, nameof(ScanDataFolder));
                    // The other folder is checked again because its uniqueness rule reads this
                    // one. With both set to "D:\Data", both show errors; setting the scan folder
                    // to "D:\Scans" re-validates the archive folder and clears its error as well.
                    ValidateProperty(m_ArchiveDataFolder, nameof(ArchiveDataFolder));
                    notifyPropertyChanged(nameof(ScanDataFolder));
                    m_SaveAndCloseCommand.RaiseCanExecuteChanged();
                }
            }
        }


        private string m_ArchiveDataFolder;
        [ConditionalRequired(nameof(IsArchiveRequired), ErrorMessage = s_RequiredErrorMessage)]
        [IsValidFolderName(ErrorMessage = s_InvalidFolderNameErrorMessage)]
        [DirectoryExists(true, null, null, nameof(IsArchiveRequired), ErrorMessage = s_FolderDoesNotExistErrorMessage)]
        [VerifyUniqueDirectory(nameof(InvalidArchiveFolderPaths), false, ErrorMessage = s_InvalidArchiveDirectoryMessage)]
        public string ArchiveDataFolder
        {
            get => m_ArchiveDataFolder;
            set
            {
                m_ArchiveDataFolder = value;
                ValidateProperty(value, nameof(ArchiveDataFolder));
                ValidateProperty(m_ScanDataFolder, nameof(ScanDataFolder));
                notifyPropertyChanged(nameof(ArchiveDataFolder));
                m_SaveAndCloseCommand.RaiseCanExecuteChanged();
            }
        }

        private bool m_ShowArchiveSettings;
        private bool m_EnableArchivingSettings;
        public bool EnableArchivingSettings
        {
            get => m_EnableArchivingSettings;
            set
            {
                m_EnableArchivingSettings = value;
                // Both depend on IsArchiveRequired through their conditional attributes, so they
                // are re-validated whenever archiving is switched on or off.
                ValidateProperty(m_ArchiveDataFolder, nameof(ArchiveDataFolder));
                ValidateProperty(m_MaxScans, nameof(MaxScans));
                // IsArchiveRequired is computed, so its change is announced explicitly.
                notifyPropertyChanged(nameof(IsArchiveRequired));
                notifyPropertyChanged(nameof(EnableArchivingSettings));
                m_SaveAndCloseCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Held as text so that non-numeric input can be reported by the IsInt check.
        /// </summary>
        private string m_MaxScans;

        [ConditionalRequired(nameof(IsArchiveRequired), ErrorMessage = s_RequiredErrorMessage)]
        [IsInt(ErrorMessage = s_NonNumericErrorMessage)]
        [Range(0, s_MaximumAllowedScans, ErrorMessage = s_BetweenZeroAnd100)]
        public string MaxScans
        {
            get => m_MaxScans;
            set
            {
                m_MaxScans = value;
                ValidateProperty(value, nameof(MaxScans));
                notifyPropertyChanged(nameof(MaxScans));
                m_SaveAndCloseCommand.RaiseCanExecuteChanged();
            }
        }

        private bool m_AutoResumeEnabled;

        public bool AutoResumeEnabled
        {
            get => m_AutoResumeEnabled;
            set
            {
                // Not validated, and it does not affect the save command.
                m_AutoResumeEnabled = value;
                notifyPropertyChanged(nameof(AutoResumeEnabled));
            }
        }

        public bool IsArchiveRequired => m_ShowArchiveSettings && m_EnableArchivingSettings;

        /// <summary>
        /// Fixed at construction, and no change notification is ever raised for it.
        /// </summary>
        public Visibility ShowArchiveSettings => m_ShowArchiveSettings ? Visibility.Visible : Visibility.Collapsed;

        private readonly DataModel.IDataProvider m_DataProvider;
        private readonly GenericCommand<Window> m_SaveAndCloseCommand;
        private readonly GenericCommand<Window> m_CloseCommand;
        private readonly GenericCommand m_BrowseForScanDataFolderCommand;
        private readonly GenericCommand m_BrowseForArchiveDataFolderCommand;

        #endregion

        public SetDataFolderViewModel(DataModel.IDataProvider dataProvider, bool autoResumeEnabled) : base(validate: false)
        {
            m_DataProvider = dataProvider;
            // initialise commands
            m_SaveAndCloseCommand = new GenericCommand<Window>(win => SaveAndClose(win), _ => CanSave());
            m_CloseCommand = new GenericCommand<Window>(win => Close(win));
            m_BrowseForScanDataFolderCommand = new GenericCommand(() => SelectScanDataPath());
            m_BrowseForArchiveDataFolderCommand = new GenericCommand(() => SelectArchiveDataPath());
            // Shown by default; only the single-argument constructor turns it off.
            m_ShowArchiveSettings = true;

            // The fields are set directly, so no per-property validation runs; a single silent
            // model validation follows below.
            m_ScanDataFolder = dataProvider.DataFolder;
            m_ArchiveDataFolder = dataProvider.ArchiveFolder;
            m_EnableArchivingSettings = dataProvider.EnableArchivingSettings;
            // The numeric limit becomes text for the MaxScans field.
            m_MaxScans = dataProvider.MaxScans.ToString();
            m_AutoResumeEnabled = autoResumeEnabled;

            // Each directory dialog reports the chosen path through the matching property setter,
            // so a picked folder is validated and refreshes the save command just like a typed
            // one.
            m_FileBrowser = WindowsServiceFactory.CreateDirectoryDialogService(WindowsServiceConfigFactory.CreateDirectoryDialogConfig(true), pth => ScanDataFolder = pth);
            m_ArchiveBrowser = WindowsServiceFactory.CreateDirectoryDialogService(WindowsServiceConfigFactory.CreateDirectoryDialogConfig(true), pth => ArchiveDataFolder = pth);
            ValidateModelSilently();
            m_SaveAndCloseCommand.RaiseCanExecuteChanged();
        }

        public SetDataFolderViewModel(DataModel.IDataProvider dataProvider) : this(dataProvider, false)
        {
            // Runs after the chained constructor, including its silent validation, has finished.
            // From then on the archive section is collapsed, IsArchiveRequired is false, and
            // auto-resume starts off.
            m_ShowArchiveSettings = false;
        }

        private void SelectScanDataPath()
        {
            m_FileBrowser.ShowDialog();
        }

        private void SelectArchiveDataPath()
        {
            m_ArchiveBrowser.ShowDialog();
        }

        private void Close(Window window)
        {
            // Assigning an empty path triggers the scan folder validation and leaves
            // ScanDataFolder empty for a caller checking it after cancelling. This happens even
            // when window is null.
            ScanDataFolder = "";
            if (window is not null)
            {
                window.DialogResult = false;
                window.Close();
            }
        }

        private void SaveAndClose(Window window)
        {
            if (window is not null)
            {
                window.DialogResult = true;
                window.Close();
            }
        }
    }
}
