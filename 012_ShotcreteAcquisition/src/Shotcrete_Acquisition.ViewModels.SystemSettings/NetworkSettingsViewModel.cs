/*
 * Exposes the network part of the settings object to the settings screen. Each property reads and
 * writes straight through to m_SystemSettings.NetworkSettings and raises a change notice, so edits
 * alter that object at once but are written only when Save is called. Validate checks the three IP
 * addresses, gathering a localised message for the user and an English one for the log, and
 * reports every failure in a single error dialog.
 */
using System;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.WindowServices;
using UtilitiesLib.Extensions;
using ShotcreteSettings = Shotcrete.ShotcreteAcquisitonSettings;
using Localisation = Shotcrete_Acquisition.Localisation;

namespace Shotcrete_Acquisition.ViewModels.SystemSettings
{
    // Inside the namespace, so that it is found before the Utilities namespace.
    using Utilities = UtilitiesLib;

    /// <summary>
    /// The <see cref="ViewModel"/> managing the UI for network settings.
    /// </summary>
    public class NetworkSettingsViewModel : ViewModel
    {
        #region Ctor
        /// <summary>
        /// Creates a new instance of <see cref="NetworkSettingsViewModel"/>.
        /// </summary>
        public NetworkSettingsViewModel(ShotcreteSettings systemSettings) : base(validate: true)
        {
            Utilities.Logs.Logger.Log("Initialising NetworkSettingsVM.", s_LogSource);
            // Every property forwards to this settings object, and Save persists it.
            m_SystemSettings = systemSettings;
        }
        #endregion Ctor

        #region Fields
        private const String s_LogSource = "NetworkSettingsVM";

        private ShotcreteSettings m_SystemSettings;
        #endregion Fields

        #region Properties & Commands
        [LoggableProperty(s_LogSource)]
        public String MachineIPAddress
        {
            get => m_SystemSettings.NetworkSettings.HostIP;
            set
            {
                m_SystemSettings.NetworkSettings.HostIP = value;
                notifyPropertyChanged("MachineIPAddress");
            }
        }

        [LoggableProperty(s_LogSource)]
        public String MotorControllerIPAddress
        {
            get => m_SystemSettings.NetworkSettings.MotorIP;
            set
            {
                m_SystemSettings.NetworkSettings.MotorIP = value;
                notifyPropertyChanged("MotorControllerIPAddress");
            }
        }

        /// <summary>
        /// The ushort type holds only 0 to 65535, and Validate does not check the ports.
        /// </summary>
        [LoggableProperty(s_LogSource)]
        public ushort MotorControllerPort
        {
            get => m_SystemSettings.NetworkSettings.MotorPort;
            set
            {
                m_SystemSettings.NetworkSettings.MotorPort = value;
                notifyPropertyChanged("MotorControllerPort");
            }
        }
        [LoggableProperty(s_LogSource)]
        public String ScannerIPAddress
        {
            get => m_SystemSettings.NetworkSettings.ScannerIP;
            set
            {
                m_SystemSettings.NetworkSettings.ScannerIP = value;
                notifyPropertyChanged("ScannerIPAddress");
            }
        }
        [LoggableProperty(s_LogSource)]
        public ushort ScannerPort
        {
            get => m_SystemSettings.NetworkSettings.ScannerPort;
            set
            {
                m_SystemSettings.NetworkSettings.ScannerPort = value;
                notifyPropertyChanged("ScannerPort");
            }
        }
        #endregion Properties & Commands

        /// <summary>
        /// Validates the network settings.
        /// </summary>
        /// <returns>True if all the settings are in the proper format - false otherwise.</returns>
        public bool Validate()
        {
            Utilities.Logs.Logger.Log("Validating network settings.", s_LogSource);

            // Two parallel texts are built: error holds localised lines for the dialog and
            // debugError holds English lines for the log; if the machine and scanner addresses
            // both fail, each text gets two lines.
            String error = "";
            String debugError = "";

            if (!MachineIPAddress.IsValidIPAddress())
            {
                error = error.AppendNewLine(Localisation.ErrorStrings.MACHINE_IP_ADDRESS_IS_INVALID);
                debugError = debugError.AppendNewLine("Machine IP address is invalid.");
            }

            if (!MotorControllerIPAddress.IsValidIPAddress())
            {
                error = error.AppendNewLine(Localisation.ErrorStrings.MOTOR_CONTROLLER_IP_ADDRESS_IS_INVALID);
                debugError = debugError.AppendNewLine("Motor controller IP address is invalid.");
            }

            if (!ScannerIPAddress.IsValidIPAddress())
            {
                error = error.AppendNewLine(Localisation.ErrorStrings.SCANNER_IP_ADDRESS_IS_INVALID);
                debugError = debugError.AppendNewLine("Scanner IP address is invalid.");
            }

            // A non-empty error means at least one address failed, and all failures are shown
            // together.
            if (error != "")
            {
                Utilities.Logs.Logger.Log("Network settings validation unsuccessful. Error: " + debugError, s_LogSource, Utilities.Logs.ApplicationLogType.Error);
                InformationDialogBox.Show(error, Localisation.UIStrings.NETWORK_SETTINGS_VALIDATION, MessageType.Error);
                return false;
            }
            Utilities.Logs.Logger.Log("Network settings validation successful.", s_LogSource);
            return true;
        }

        /// <summary>
        /// Saves the modified network settings.
        /// </summary>
        public void Save()
        {
            // Save does not call Validate itself, so the values are written as they stand.
            m_SystemSettings.Save();
            Utilities.Logs.Logger.Log("Network settings saved.", s_LogSource);
        }
    }
}
