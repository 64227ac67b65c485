/*
 * Backs the VMT settings page. It toggles the feature on the shared settings object and lets the
 * user pick input and output folders through two directory dialogs, whose callbacks assign pending
 * path properties. Each pending path carries attribute validators given the AlignVMTEnabled name,
 * and toggling that flag re-runs both checks. Validate gathers missing-path and validator errors
 * into one message and dialog. Save does not validate: it copies only non-empty pending paths into
 * the settings.
 */
using Shotcrete;
using Shotcrete_Acquisition.Localisation;
using System;
using System.Windows.Input;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.WindowServices;
using UtilitiesLib;
using UtilitiesLib.Extensions;
using UtilitiesLib.Logs;
using Logger = UtilitiesLib.Logs.Logger;
using UIS = Shotcrete_Acquisition.Localisation.UIStrings;

namespace Shotcrete_Acquisition.ViewModels.SystemSettings
{
    public class AlignVMTSettingsViewModel : ValidationViewModel
    {
        private const string s_LogSource = "s_AlignSettingsVM";

        #region events

        public event EventHandler<bool> EnableProcessingChanged;

        #endregion events

        #region commands

        public ICommand BrowseForInputVMTCommand => m_BrowseForInputVMTCommand;

        public ICommand BrowseForOutputVMTCommand => m_BrowseForOutputVMTCommand;
        #endregion commands

        #region services

        private IWindowDialogService m_InputVMTBrowser;
        private IWindowDialogService m_OutputVMTBrowser;

        #endregion services

        #region constructor

        /// <summary>
        /// Both dialog services are created once and reused. Their callbacks assign through the
        /// path setters, so a picked folder is validated and notified like a typed one.
        /// ValidateModel runs last, once the settings object and commands are in place.
        /// </summary>
        public AlignVMTSettingsViewModel(ShotcreteAcquisitonSettings systemSettings) : base(true)
        {
            m_SystemSettings = systemSettings;
            m_BrowseForInputVMTCommand = new GenericCommand(() => SelectInputVMTPath());
            m_BrowseForOutputVMTCommand = new GenericCommand(() => SelectOutputVMTPath());
            m_InputVMTBrowser = WindowsServiceFactory.CreateDirectoryDialogService(WindowsServiceConfigFactory.CreateDirectoryDialogConfig(true), pth => InputVMTPath = pth);
            m_OutputVMTBrowser = WindowsServiceFactory.CreateDirectoryDialogService(WindowsServiceConfigFactory.CreateDirectoryDialogConfig(true), pth => OutputVMTPath = pth);
            ValidateModel();
        }

        #endregion constructor

        #region bindings

        #region booleans

        [LoggableProperty(s_LogSource)]
        public bool AlignVMTEnabled
        {
            // Reads and writes go straight to the shared settings object.
            get => m_SystemSettings.AlignVMTEnabled;
            set
            {
                m_SystemSettings.AlignVMTEnabled = value;
                notifyPropertyChanged(nameof(AlignVMTEnabled));
                EnableProcessingChanged?.Invoke(this, value);
                // The path validators are given AlignVMTEnabled's name, so both paths are
                // re-checked with the new flag value. Otherwise the errors from the previous state
                // would stay.
                ValidateProperty(m_InputVMTPath, nameof(InputVMTPath));
                ValidateProperty(m_OutputVMTPath, nameof(OutputVMTPath));
            }
        }

        public bool ForceVMTEveryScan
        {
            get => m_SystemSettings.ForceVMTEveryScan;
            set
            {
                m_SystemSettings.ForceVMTEveryScan = value;
                notifyPropertyChanged(nameof(ForceVMTEveryScan));
            }
        }
        #endregion booleans
        #region strings

        /// <summary>
        /// Three validators each receive the AlignVMTEnabled name and map their failure to a
        /// resource message in ErrorStrings.
        /// </summary>
        [LoggableProperty(s_LogSource)]
        [IsValidFolderName(nameof(AlignVMTEnabled), ErrorMessageResourceName = "VMT_INPUT_FILE_LOCATION_NAME_INVALID", ErrorMessageResourceType = typeof(ErrorStrings))]
        [DirectoryExists(true, null, null, nameof(AlignVMTEnabled), ErrorMessageResourceName = "VMT_INPUT_FILE_LOCATION_DOES_NOT_EXIST", ErrorMessageResourceType = typeof(ErrorStrings))]
        [DoesDirectoryHaveWritePermissions(nameof(AlignVMTEnabled), ErrorMessageResourceName = "VMT_INPUT_FILE_LOCATION_NO_WRITE_PERMISSIONS", ErrorMessageResourceType = typeof(ErrorStrings))]
        public string InputVMTPath
        {
            get => m_InputVMTPath;
            set
            {
                m_InputVMTPath = value;
                // Every assignment is validated, including those from the browse dialog callback,
                // before the view is notified.
                ValidateProperty(value, nameof(InputVMTPath));
                notifyPropertyChanged(nameof(InputVMTPath));
            }
        }

        [LoggableProperty(s_LogSource)]
        [IsValidFolderName(nameof(AlignVMTEnabled), ErrorMessageResourceName = "VMT_OUTPUT_FILE_LOCATION_NAME_INVALID", ErrorMessageResourceType = typeof(ErrorStrings))]
        [DirectoryExists(true, null, null, nameof(AlignVMTEnabled), ErrorMessageResourceName = "VMT_OUTPUT_FILE_LOCATION_DOES_NOT_EXIST", ErrorMessageResourceType = typeof(ErrorStrings))]
        [DoesDirectoryHaveWritePermissions(nameof(AlignVMTEnabled), ErrorMessageResourceName = "VMT_OUTPUT_FILE_LOCATION_NO_WRITE_PERMISSIONS", ErrorMessageResourceType = typeof(ErrorStrings))]
        public string OutputVMTPath
        {
            get => m_OutputVMTPath;
            set
            {
                m_OutputVMTPath = value;
                ValidateProperty(value, nameof(OutputVMTPath));
                notifyPropertyChanged(nameof(OutputVMTPath));
            }
        }

        /// <summary>
        /// The saved locations, as opposed to the pending picks in InputVMTPath and OutputVMTPath.
        /// Validate accepts either one.
        /// </summary>
        public string CurrentInputVMTPath => m_SystemSettings.VMTInputFileLocation;
        public string CurrentOutputVMTPath => m_SystemSettings.VMTOutputFileLocation;

        #endregion strings
        #endregion bindings
        #region fields

        private ShotcreteAcquisitonSettings m_SystemSettings;
        //commands
        private readonly GenericCommand m_BrowseForInputVMTCommand;
        private readonly GenericCommand m_BrowseForOutputVMTCommand;
        //fields
        private string m_InputVMTPath;
        private string m_OutputVMTPath;
        #endregion fields

        private void SelectInputVMTPath()
        {
            m_InputVMTBrowser.ShowDialog();
        }

        private void SelectOutputVMTPath()
        {
            m_OutputVMTBrowser.ShowDialog();
        }
        /// <summary>
        /// A path is required only when the feature is enabled and both its saved and pending
        /// values are blank. For example, enabled with a saved input of "" and a pending null adds
        /// the input-required message. The log and dialog texts are built in parallel with the same
        /// content. Any non-empty result is logged, shown and returns false.
        /// </summary>
        public bool Validate()
        {
            Logger.Log("Validating s_AlignSettingsVM.", s_LogSource, ApplicationLogType.Info);
            string logErrorMesssage = string.Empty;
            string errorMessage = string.Empty;
            if (AlignVMTEnabled && string.IsNullOrWhiteSpace(CurrentInputVMTPath) && string.IsNullOrWhiteSpace(InputVMTPath))
            {
                logErrorMesssage = logErrorMesssage.AppendNewLine(ErrorStrings.VMT_INPUT_FILE_LOCATION_IS_REQUIRED);
                errorMessage = errorMessage.AppendNewLine(ErrorStrings.VMT_INPUT_FILE_LOCATION_IS_REQUIRED);
            }
            if (AlignVMTEnabled && string.IsNullOrWhiteSpace(CurrentOutputVMTPath) && string.IsNullOrWhiteSpace(OutputVMTPath))
            {
                logErrorMesssage = logErrorMesssage.AppendNewLine(ErrorStrings.VMT_OUTPUT_FILE_LOCATION_IS_REQUIRED);
                errorMessage = errorMessage.AppendNewLine(ErrorStrings.VMT_OUTPUT_FILE_LOCATION_IS_REQUIRED);
            }
            if (HasErrors)
            {
                AppendErrors(nameof(InputVMTPath), ref logErrorMesssage, ref errorMessage);
                AppendErrors(nameof(OutputVMTPath), ref logErrorMesssage, ref errorMessage);
            }
            if (errorMessage != string.Empty)
            {
                Logger.Log($"Validation failed. Error: {logErrorMesssage}", s_LogSource, ApplicationLogType.Exception);
                InformationDialogBox.Show(errorMessage, UIS.VMT_SETTINGS_VALIDATION, MessageType.Warning);
                return false;
            }
            Logger.Log($"Validation successful.", s_LogSource, ApplicationLogType.Info);
            return true;
        }

        private void AppendErrors(string propertyName, ref string logErrorMessage, ref string errorMessage)
        {
            // Errors are appended only when GetErrors returns a List<CustomErrorType>. Any other
            // result adds nothing.
            if (GetErrors(propertyName) is System.Collections.Generic.List<CustomErrorType> errors)
                foreach (CustomErrorType error in errors)
                {
                    errorMessage = errorMessage.AppendNewLine(error.ValidationMessage);
                    logErrorMessage = logErrorMessage.AppendNewLine(error.ValidationMessage);
                }
        }

        /// <summary>
        /// A null or empty pending path leaves the saved location unchanged, so Save cannot clear a
        /// location.
        /// </summary>
        public void Save()
        {
            if (!string.IsNullOrEmpty(m_InputVMTPath))
                m_SystemSettings.VMTInputFileLocation = m_InputVMTPath;
            if (!string.IsNullOrEmpty(m_OutputVMTPath))
                m_SystemSettings.VMTOutputFileLocation = m_OutputVMTPath;
        }
    }
}
