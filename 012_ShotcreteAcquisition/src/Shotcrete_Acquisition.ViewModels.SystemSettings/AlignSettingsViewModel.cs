/*
 * Backs the alignment settings page. It toggles georeferencing on the shared settings object,
 * imports a system offset matrix into the calibration file, and manages the list of target control
 * files. To import a control file, it asks for an alias and a coordinate system, saves a database
 * record, rounds the points and writes a new CSV into the target control folder, then reloads the
 * list from the settings. Deleting a file removes both its file on disk and its record. The shown
 * offset file name is re-read from the offset folder after an import or when the calibration tool
 * calls back.
 */
using MathsLib;
using PointsLib.FileTypes.FlexibleCSV;
using Shotcrete;
using Shotcrete.DatabaseObjects;
using Shotcrete.DTO;
using Shotcrete_Acquisition.Services;
using Shotcrete_Acquisition.ViewModels.AlignCalibrationTool;
using Shotcrete_Acquisition.Views.SystemSettings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.WindowServices;
using UtilitiesLib;
using UtilitiesLib.DatabaseManager;
using UtilitiesLib.Extensions;
using UtilitiesLib.Files;
using UtilitiesLib.Logs;
using IO = UtilitiesLib.Files.Files;
using Logger = UtilitiesLib.Logs.Logger;
using UIS = Shotcrete_Acquisition.Localisation.UIStrings;

namespace Shotcrete_Acquisition.ViewModels.SystemSettings
{
    public class AlignSettingsViewModel : ViewModel
    {
        #region constructor

        /// <summary>
        /// Field initialisers run before this body, so s_MatrixFileFileExtensions is already set
        /// when the filter is built. RefreshFiles must fill m_AvailableFiles before anything reads
        /// the list, so the delete command is re-queried last.
        /// </summary>
        public AlignSettingsViewModel(ShotcreteAcquisitonSettings systemSettings) : base(true)
        {
            m_SystemSettings = systemSettings;
            s_OffsetFileFilter = IO.FileDialogFilterCreator(UIS.SYSTEM_OFFSET_FILE, s_MatrixFileFileExtensions);

            ImportOffsetFileCommand = new GenericCommand(() => ImportOffsetFile());
            // Directory.GetFiles throws if the folder does not exist, so construction needs
            // SystemOffsetFileFolder to be present.
            RefreshOffsetFileName();

            m_BrowseCommand = new GenericCommand(() => ImportTargetControlFile());
            // Delete is enabled only while a file is selected, and SelectedFile's setter re-raises
            // CanExecuteChanged to keep it current.
            m_DeleteFileCommand = new GenericCommand(() => DeleteProfile(), _ => IsFileSelected());
            m_RefreshFileListCommand = new GenericCommand(() => RefreshFiles());
            m_LaunchCalibrationToolCommand = new GenericCommand(() => LaunchCalibrationTool());
            RefreshFiles();
            m_DeleteFileCommand.RaiseCanExecuteChanged();
        }

        #endregion constructor

        #region events

        /// <summary>
        /// Raised with the new value each time georeferencing is toggled, so listeners can enable
        /// or disable dependent options.
        /// </summary>
        public event EventHandler<bool> EnableProcessingChanged;

        #endregion events

        #region bindings

        #region booleans

        [LoggableProperty(s_LogSource)]
        public bool GeoreferencingEnabled
        {
            // Reads and writes go straight to the shared settings object, so a toggle takes effect
            // there at once rather than in Save.
            get => m_SystemSettings.GeoreferencingEnabled;
            set
            {
                m_SystemSettings.GeoreferencingEnabled = value;
                notifyPropertyChanged(nameof(GeoreferencingEnabled));
                EnableProcessingChanged?.Invoke(this, value);
            }
        }

        #endregion booleans

        #region strings

        [LoggableProperty(s_LogSource)]
        public string CurrentOffsetFileName
        {
            get => m_CurrentOffsetFileName;
            set
            {
                m_CurrentOffsetFileName = value;
                notifyPropertyChanged(nameof(CurrentOffsetFileName));
            }
        }

        #endregion strings
        #region commands

        public ICommand ImportOffsetFileCommand { get; set; }

        public ICommand BrowseCommand => m_BrowseCommand;

        public ICommand DeleteFileCommand => m_DeleteFileCommand;

        public ICommand RefreshFileCommand => m_RefreshFileListCommand;

        public ICommand LaunchCalibrationToolCommand => m_LaunchCalibrationToolCommand;

        #endregion commands
        #region datatables

        public ObservableCollection<TargetControlFileViewModel> AvailableFiles
        {
            // Each read builds a new collection sorted by FileName, so edits to the returned
            // collection never reach m_AvailableFiles. For the same reason, code that changes
            // m_AvailableFiles raises a change notice for AvailableFiles by hand.
            get => m_AvailableFiles.OrderBy(x => x.FileName).ToObservableCollection();
        }

        public TargetControlFileViewModel SelectedFile
        {
            get => m_SelectedFile;
            set
            {
                m_SelectedFile = value;
                notifyPropertyChanged(nameof(SelectedFile));
                m_DeleteFileCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion datatables
        #endregion bindings
        #region fields

        /// <summary>
        /// Extensions accepted by the offset file dialog, ".csv" coming from the target control
        /// constant.
        /// </summary>
        private readonly string[] s_MatrixFileFileExtensions = new[]
        { s_TargetControlFileExtension, ".txt", ".cal" };

        private readonly string s_TargetControlFullFolderPath = ShotcreteAcquisitonSettings.TargetControlFileFolder;

        private readonly string s_SurveyorCoordinates = UIS.SURVEYOR_COORDINATES_OPTION;
        private readonly string s_CartesianCoordinates = UIS.CARTESIAN_COORDINATES_OPTION;

        private const string s_LogSource = "s_AlignSettingsVM";

        private const string s_TargetControlFileExtension = ".csv";
        /// <summary>
        /// Imported coordinates are rounded to this many places, e.g. 12.34567 becomes 12.346.
        /// </summary>
        private const int s_ControlFileDecimalPlaces = 3;
        
        private ShotcreteAcquisitonSettings m_SystemSettings;
        /// <summary>
        /// Bound for the view, and also used as the alias dialog's character limit.
        /// </summary>
        public int AliasCharacterLimit { get; private set; } = s_AliasCharacterLimit;
        
        private const int s_AliasCharacterLimit = 40;
        private TargetControlFileViewModel m_SelectedFile;
        private ObservableCollection<TargetControlFileViewModel> m_AvailableFiles;
        private readonly GenericCommand m_BrowseCommand;
        private readonly GenericCommand m_DeleteFileCommand;
        private readonly GenericCommand m_RefreshFileListCommand;
        private readonly GenericCommand m_LaunchCalibrationToolCommand;
        private string m_CurrentOffsetFileName;
        private readonly string s_OffsetFileFilter;

        /// <summary>
        /// Blank aliases are checked first, so in that case no record is saved. A database
        /// exception raised while saving shows the same message, which covers both uniqueness and
        /// blank aliases. True is returned only when every Save call returns normally.
        /// </summary>
        public bool Save()
        {
            if (m_AvailableFiles.Any(x => string.IsNullOrEmpty(x.Alias)))
            { return ShowSavingAliasError(); }
            try
            {
                foreach (TargetControlFileViewModel file in m_AvailableFiles)
                {
                    file.Save();
                }
            }
            catch (NHibernate.Exceptions.GenericADOException)
            {
                return ShowSavingAliasError();
            }
            return true;
        }

        private bool ShowSavingAliasError()
        {
            InformationDialogBox.Show(Localisation.ErrorStrings.ERROR_SAVING_TARGET_CONTROL_FILES_ALIASES_MUST_BE_UNIQUE_AND_NOT_BLANK, UIS.TARGET_CONTROL_FILES, MessageType.Warning);
            return false;
        }

        #endregion fields
        #region methods

        /// <summary>
        /// SelectFile hands the chosen file and its parsed points to the callback. When it returns
        /// false, its error message is shown. An IOException from the callback or the loader is
        /// logged and reported as a failed import.
        /// </summary>
        private void ImportTargetControlFile()
        {
            try
            {
                TargetControlFileSelectionService loader = new TargetControlFileSelectionService();
                if (!loader.SelectFile(delegate (FileInfo file, IReadOnlyList<NamedPoint> points)
                {
                    if (file == null)
                    { return; }
                    TargetControlFile controlFile = new TargetControlFile();
                    string fileName = Path.GetFileNameWithoutExtension(file.FullName);
                    GiveFileAlias(controlFile, fileName, out bool useSurveyorCoordinates);
                    // An alias that is still blank means the dialog was cancelled or not created,
                    // so nothing is saved or written.
                    if (string.IsNullOrWhiteSpace(controlFile.Alias))
                    { return; }
                    // For example, source "tunnel.csv" with alias "North" becomes
                    // "tunnel_North.csv".
                    controlFile.FileName = fileName + "_" + controlFile.Alias + s_TargetControlFileExtension;
                    // The record is saved before the CSV is written, so a write failure after this
                    // point leaves a record without a file.
                    controlFile.Save();
                    foreach (NamedPoint point in points)
                    {
                        if (useSurveyorCoordinates)
                        { point.ConvertFromSurveyorCoordinates(); }
                        point.X = Math.Round(point.X, s_ControlFileDecimalPlaces);
                        point.Y = Math.Round(point.Y, s_ControlFileDecimalPlaces);
                        point.Z = Math.Round(point.Z, s_ControlFileDecimalPlaces);
                    }
                    string newTargetControlFileName = Path.Combine(s_TargetControlFullFolderPath, controlFile.FileName);
                    // The writer is built from the source file's path and writes the adjusted
                    // points to the new name in the target control folder.
                    FlexibleCSVFactory<NamedPoint>.NewTargetControlCSVFile(file.FullName).WriteFile(points, newTargetControlFileName);
                    RefreshFiles();
                }, out string errorMessage))
                { InformationDialogBox.Show(errorMessage, Localisation.ErrorStrings.ERROR, MessageType.Warning); }
            }
            catch (IOException ioEx)
            {
                _ = ExceptionLogger.ReportAndLogException(ioEx, true);
                InformationDialogBox.Show(Localisation.ErrorStrings.TARGET_CONTROL_FILE_FAILED_TO_IMPORT, Localisation.ErrorStrings.ERROR, MessageType.Warning);
            }
        }

        /// <summary>
        /// The out flag defaults to false, and the alias and flag are set only when the dialog is
        /// confirmed. If the factory does not return a NameObjectWithCoordinateSystemDialog, the
        /// alias stays unset and the import stops.
        /// </summary>
        private void GiveFileAlias(TargetControlFile file, string initialName, out bool useSurveyorCoordinates)
        {
            useSurveyorCoordinates = false;
            if (WindowsServiceFactory.CreateNameObjectWithCoordinateSystemDialogService(UIS.TARGET_CONTROL_FILE, UIS.FILE_ALIAS, string.Empty, new List<string>() { s_SurveyorCoordinates, s_CartesianCoordinates }) is NameObjectWithCoordinateSystemDialog dialogue)
            {
                dialogue.PrePopulatedName = initialName;
                dialogue.NameCaption = UIS.ALIAS;

                // Existing aliases are rejected case-insensitively, so "north" is refused when
                // "North" exists.
                dialogue.InvalidStrings = m_AvailableFiles.Select(x => x.Alias);
                dialogue.InvalidStringsErrorMessage = Localisation.ErrorStrings.TARGET_CONTROL_FILE_NAME_ALREADY_EXISTS;
                dialogue.IgnoreCase = true;
                dialogue.CharacterLimit = AliasCharacterLimit;

                dialogue.ShowDialog();
                if (dialogue.Result)
                {
                    file.Alias = dialogue.ObjectName;
                    useSurveyorCoordinates = dialogue.SelectedCoordinateSystem == s_SurveyorCoordinates;
                }
            }
        }

        #endregion methods
        #region commandFunctions

        /// <summary>
        /// The disk file is deleted first. If that throws an IOException, the record and list entry
        /// are kept. File.Delete does not throw for a missing file, so a record whose file is
        /// already gone is still removed.
        /// </summary>
        private void DeleteProfile()
        {
            if (IsFileSelected() &&
                YesNoConfirmationDialogBox.Show(Localisation.MessageStrings.ARE_YOU_SURE_YOU_WANT_TO_DELETE_THE_SELECTED_TARGET_CONTROL_FILE, UIS.DELETE_TARGET_CONTROL_FILE))
            {
                try
                {
                    File.Delete(Path.Combine(s_TargetControlFullFolderPath, m_SelectedFile.FileName));
                    m_SelectedFile.Delete();
                    m_AvailableFiles.Remove(m_SelectedFile);
                    // The assignment goes through the property so the delete command is disabled
                    // again.
                    SelectedFile = null;
                    notifyPropertyChanged(nameof(AvailableFiles));
                }
                catch (IOException e)
                {
                    _ = ExceptionLogger.ReportAndLogException(e, true);
                    InformationDialogBox.Show(Localisation.ErrorStrings.COULD_NOT_DELETE_THE_TARGET_CONTROL_FILE, Localisation.ErrorStrings.ERROR, MessageType.Warning);
                }
            }
        }

        /// <summary>
        /// The list is rebuilt with new view model instances, so the old selection is found again
        /// by FileName. If that file no longer exists, the selection becomes null.
        /// </summary>
        private void RefreshFiles()
        {
            string selectedProfileFullName = m_SelectedFile?.FileName;
            m_AvailableFiles = m_SystemSettings.GetAllTargetControlFiles()?.Select(x => new TargetControlFileViewModel(x))?.ToObservableCollection();
            if (selectedProfileFullName != null)
            {
                SelectedFile = m_AvailableFiles?.FirstOrDefault(x => x.FileName == selectedProfileFullName);
            }
            notifyPropertyChanged(nameof(AvailableFiles));
        }

        /// <summary>
        /// The dialog callback writes the chosen path, and an empty path means the dialog was
        /// cancelled. The matrix is parsed first and then passed with the file name, minus its
        /// extension, to the calibration file update. The name and success message change only when
        /// both steps succeed.
        /// </summary>
        private void ImportOffsetFile()
        {
            Logger.Log("Importing offset file.", s_LogSource, ApplicationLogType.Info);
            string offsetFilePath = "";
            WindowsServiceFactory.CreateFileDialogService(WindowsServiceConfigFactory.CreateFileDialogConfig(false, true, false, s_OffsetFileFilter), path => offsetFilePath = path).ShowDialog();
            Logger.Log($"Offset file selected at path: {offsetFilePath}.", s_LogSource, ApplicationLogType.Info);
            if (string.IsNullOrEmpty(offsetFilePath))
            {
                Logger.Log($"No offset file  selected. Abandoning import.", s_LogSource, ApplicationLogType.Warning);
                return;
            }
            if (!MatrixIOUtils.TryGenericRead(offsetFilePath, out RealMatrix offsetMatrix, out string errorMessage, true))
            {
                InformationDialogBox.Show(errorMessage, Localisation.ErrorStrings.ERROR, MessageType.Warning);
                return;
            }
            AlignSystemCalibrationFile editor = new AlignSystemCalibrationFile();
            if (!editor.UpdateSystemCalibrationFile(offsetMatrix, Path.GetFileNameWithoutExtension(offsetFilePath), out errorMessage))
            {
                InformationDialogBox.Show(errorMessage, Localisation.ErrorStrings.ERROR, MessageType.Warning);
                return;
            }
            RefreshOffsetFileName();
            Logger.Log($"Offset file imported successfully.", s_LogSource, ApplicationLogType.Info);
            InformationDialogBox.Show(Localisation.MessageStrings.IMPORT_SUCCESSFUL, UIS.SUCCESS);
        }

        private void RefreshOffsetFileName()
        {
            // The first file in the offset folder is taken. An empty folder gives null, and
            // Path.GetFileName(null) returns null, so no name is shown.
            string path = Directory.GetFiles(ShotcreteAcquisitonSettings.SystemOffsetFileFolder).FirstOrDefault();
            CurrentOffsetFileName = Path.GetFileName(path);
        }

        private bool IsFileSelected() => m_SelectedFile != null;

        private void LaunchCalibrationTool()
        {
            GeneralWindowService window = new GeneralWindowService(new AlignCalibrationToolView());
            // The callback lets the tool refresh the shown offset file name once it changes the
            // calibration.
            window.ShowWindow(new AlignCalibrationToolViewModel(ShotcreteAcquisitonSettings.Current.DataStorageMethod, window, () => RefreshOffsetFileName()), UIS.ALIGN_CALIBRATION_TOOL, false);
        }

        #endregion commandFunctions
    }
}
