/*
 * Finds an external licence manager executable through a local-machine registry value, launches it
 * with optional window flags, and keeps the launched command so later calls can act on that
 * process. CreateLicenceManager picks a subclass from the licensing info's owner, and each
 * subclass constructor sets the registry subkey. DisplayLicenceManager must run first. Until it
 * creates the command, IsRunning returns false and Close does nothing. A second
 * DisplayLicenceManager call while the process is still running brings that process to the front
 * and does not start a new one.
 */
namespace AnalyticsLicensingExtensions.Command
{
    using AnalyticsLicensingExtensions.Localisation;
    using GarviTor.Licensing.Utilities;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using UtilitiesLib.ConsoleOperations;
    using UtilitiesLib.Logs;
    using UtilitiesLib.RegistryOperations;

    /// <summary>
    /// To manage the opening of the licence manager
    /// </summary>
    public abstract class LicenceManager
    {
        private const string s_SourceName = "LicenceManager";
        /// <summary>
        /// Subclass constructors overwrite this value after this initializer has run, so the
        /// registry lookup always uses the subclass's subkey.
        /// </summary>
        protected string s_Subkey = @"SOFTWARE\GarviTor\GarviTor Licence Manager";
        private const string s_KeyName = "install_path";
        private const string s_AlwaysOnTopArg = "--window_always_on_top";
        private const string s_FramelessWindowArg = "--frameless_window";

        /// <summary>
        /// This stays null until a launch gets past the install path lookup, and each new launch
        /// replaces it.
        /// </summary>
        private IConsoleCommand m_LicenceManagerCommand;

        /// <summary>
        /// Should this be topmost
        /// </summary>
        public bool DisplayAlwaysOnTop { get; set; }

        /// <summary>
        /// Should we not display a border and titlebar
        /// </summary>
        public bool FramelessWindow { get; set; }

        /// <summary>
        /// Create the correct licence manager
        /// </summary>
        /// <param name="licensingInfo">Licensing info need to create the right manager</param>
        /// <returns>LicenceManager</returns>
        public static LicenceManager CreateLicenceManager(AnalyticsLicensingInfo licensingInfo)
        {
            switch (licensingInfo.Owner)
            {
                case LicensingCompany.GarviTor:
                    return new GarviTorLicenceManager();
                case LicensingCompany.OEM:
                    return new OEMLicenceManager();
                default:
                    throw new ArgumentException("Licensing type is not recognised");
            }
        }

        /// <summary>
        /// Display the licence manager
        /// </summary>
        /// <param name="errorMessage">Any error messages generated</param>
        /// <returns>True if Licning manager found and displayed</returns>
        public bool DisplayLicenceManager(out string errorMessage)
        {
            // Reusing the running process avoids opening a second window. This path reports
            // success with a null errorMessage, while a fresh launch reports success with an empty
            // string.
            if (IsRunning())
            {
                Logger.Log("Licence manager already open, bring to front.", s_SourceName, ApplicationLogType.General);
                m_LicenceManagerCommand.BringProcessToFront();
                errorMessage = null;
                return true;
            }

            Logger.Log("Loading licence manager screen.", s_SourceName, ApplicationLogType.General);

            string licenceManagerPath;
            // If the registry lookup fails, its errorMessage is passed straight to the caller and
            // no command is created.
            if (!GetLicenceManagerInstallPath(out licenceManagerPath, out errorMessage))
            {
                return false;
            }

            // A new command object is created for every launch, so IsRunning and Close only track
            // the most recent process.
            m_LicenceManagerCommand = new ConsoleCommand();

            List<string> args = new List<string>();

            if (DisplayAlwaysOnTop)
            {
                args.Add(s_AlwaysOnTopArg);
            }

            if (FramelessWindow)
            {
                args.Add(s_FramelessWindowArg);
            }

            // The flags are added only when their properties are true, so with both properties
            // false the executable runs with no arguments.
            var operation = m_LicenceManagerCommand.Run(licenceManagerPath, args.ToArray());
            // A null operation, a null result and a non-zero exit code all count as failure and
            // give the same error string.
            if (operation == null || operation.Result == null || operation.Result.ExitCode != 0)
            {
                errorMessage = ErrorStrings.COULD_NOT_OPEN_LICENCE_MANAGER;
                return false;
            }

            Logger.Log("Left licence manager screen", s_SourceName, ApplicationLogType.General);
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Is the Licence Manager process running?
        /// </summary>
        /// <returns>Yes/No</returns>
        public bool IsRunning()
        {
            // The null check covers calls made before any launch.
            return m_LicenceManagerCommand != null && m_LicenceManagerCommand.IsProcessRunning();
        }

        /// <summary>
        /// Close the Licence Manager if it is open
        /// </summary>
        public void Close()
        {
            if (IsRunning())
            {
                m_LicenceManagerCommand.Close();
            }
        }

        /// <summary>
        /// Reads the install folder from the local-machine registry and appends the executable
        /// name. It returns false, with a combined error message, when the value is missing or
        /// empty.
        /// </summary>
        private bool GetLicenceManagerInstallPath(out string installPath, out string errorMessage)
        {
            object registryValue;
            if (!RegistryMethods.TryGetLocalMachineRegistryKey(s_Subkey, s_KeyName, out registryValue))
            {
                installPath = null;
                errorMessage = ErrorStrings.COULD_NOT_FIND_LICENCE_MANAGER_LOCATION + " " + ErrorStrings.REGISTRY_KEY_COULD_NOT_BE_FOUND;
                return false;
            }

            // A null value stays null here, but a non-string value would throw
            // InvalidCastException.
            installPath = (string)registryValue;

            // A value that is present but empty is reported apart from a missing key, using the
            // second error string.
            if (string.IsNullOrEmpty(installPath))
            {
                errorMessage = ErrorStrings.COULD_NOT_FIND_LICENCE_MANAGER_LOCATION + " " + ErrorStrings.REGISTRY_KEY_IS_EMPTY;
                return false;
            }

            // An install_path of D:\Tools, for example, gives D:\Tools\licence-util-gui.exe.
            installPath = Path.Combine(installPath, "licence-util-gui.exe");
            errorMessage = null;
            return true;
        }
    }
}
