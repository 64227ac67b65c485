/*
 * Sets up the application's language list, licence and crash handling, and runs the startup
 * checks. The static constructor builds the licensing info, the shared product terms and the
 * licence before any instance exists. The instance constructor hooks the exception handlers and
 * applies the saved language. ApplicationStartup then runs the single-instance check, the hub
 * clash check and ValidateLicence in that order, stopping at the first failure. The language and
 * georeferencing choices are written back to ShotcreteAcquisitonSettings.Current, so the settings
 * stay in step with the licence and the UI.
 */
using AnalyticsLicensingExtensions;
using GarviTor.Licensing.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.WindowServices;
using UtilitiesLib.Extensions;
using UtilitiesLib.Logs;
using Shotcrete;
using Shotcrete_Acquisition.Localisation;
using Utilities;

namespace Shotcrete_Acquisition
{
    /// <summary>
    /// One selectable UI language. CultureInfo.GetCultureInfo throws for an unknown culture name,
    /// so only valid names may be passed.
    /// </summary>
    public class LanguageDefinition : ViewModel
    {
        public LanguageDefinition(string culture) : base(false)
        {
            CultureInfo cultureInfo = CultureInfo.GetCultureInfo(culture);
            // Builds the label from the culture's native name with its first letter uppercased.
            // For example, "es" gives "Español (es)".
            DisplayText = cultureInfo.NativeName.UppercaseFirst() + " (" + cultureInfo.Name + ")";
            Name = cultureInfo.Name;
        }

        public string DisplayText { get;  }
        public string Name { get;  }
    }

    public partial class App : Application
    {
        /// <summary>
        /// Static field initializers run before this body, so the build date and the entry assembly
        /// are already set when the licence is built here.
        /// </summary>
        static App()
        {
            s_SmartScanLiveLicensingInfo = new SmartScanLiveLicensingInfo();
            
            SupportedLanguages = new LanguageDefinition[]
            {
                new LanguageDefinition("en"),
                new LanguageDefinition("es")
            };

            // The shared product terms are filled from the licensing info before any dialog uses
            // them, for example the software name in dialog titles.
            ProductTerminologies.CompanyLongName = s_SmartScanLiveLicensingInfo.CompanyLongName;
            ProductTerminologies.CompanyShortName = s_SmartScanLiveLicensingInfo.CompanyShortName;
            ProductTerminologies.SoftwareName = s_SmartScanLiveLicensingInfo.SoftwareName;
            ProductTerminologies.ProjectFilterText = s_SmartScanLiveLicensingInfo.ProjectFilterText;

            // RequestedFeatures lists every feature the program asks for. ImportantFeatures
            // decides in LicenceCheck whether startup may go on.
            Licence = new ApplicationLicence(s_SmartScanLiveLicensingInfo, Assembly.GetExecutingAssembly(), true, s_SoftwareBuildDate, null)
            {
                RequestedFeatures =
                {
                    s_SmartScanLiveLicensingInfo.SmartScanLiveFeature,
                    s_SmartScanLiveLicensingInfo.SmartScanLiveAlignFeature,
                    s_SmartScanLiveLicensingInfo.SmartScanLiveAlignVMTFeature
                },
                ImportantFeatures =
                {
                    s_SmartScanLiveLicensingInfo.SmartScanLiveFeature
                },
                FriendlyNameLookup = new LicenceFriendlyNameLookup
                (
                    s_SmartScanLiveLicensingInfo.LicensableFeatures.Select(x => x.FeatureCode),
                    s_SmartScanLiveLicensingInfo.LicensableFeatures.Select(x => x.FeatureName)
                ),
                MaintenancePeriodDays = s_SmartScanLiveLicensingInfo.MaintenancePeriodDays
            };
            Licence.LicenceManagerApplication.DisplayAlwaysOnTop = true;
            Licence.LicenceManagerApplication.FramelessWindow = true;
        }

        private const string s_LogSource = "App.xaml.cs";

        public App()
        {
            // The handlers are hooked before SetLanguage runs, so a failure while the language is
            // loaded is still reported.
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            Dispatcher.UnhandledException += OnDispatcherUnhandledException;
            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;

            // LanguageChanged has no subscribers yet at this point. A saved "es" switches from the
            // default "en" and saves the setting, but no window is reopened.
            SetLanguage(LoadLanguage());
        }

        /// <summary>
        /// This instance initializer runs after the static constructor, so SupportedLanguages is
        /// already filled.
        /// </summary>
        private LanguageDefinition m_currentLanguage = SupportedLanguages[0];

        public LanguageDefinition CurrentLanguage
        {
            get => m_currentLanguage;
            // The setter goes through SetLanguage, so assigning null keeps the current language,
            // and an unsupported culture is ignored.
            set => SetLanguage(value);
        }

        public static ApplicationLicence Licence { get; }
        public static bool IsSoftwareLicenceActive => Licence.LicensedFeatures.Contains(s_SmartScanLiveLicensingInfo.SmartScanLiveFeature);
        public static bool IsAlignLicenceActive => Licence.LicensedFeatures.Contains(s_SmartScanLiveLicensingInfo.SmartScanLiveAlignFeature);
        public static bool IsAlignVMTLicenceActive => Licence.LicensedFeatures.Contains(s_SmartScanLiveLicensingInfo.SmartScanLiveAlignVMTFeature);

        /// <summary>
        /// Both the licence feature and the user setting must be on. SetAlignStatus clears the
        /// setting whenever the align feature is not licensed.
        /// </summary>
        public static bool CanUseGeoreferencing => IsAlignLicenceActive && ShotcreteAcquisitonSettings.Current.GeoreferencingEnabled;
        public static bool CanUseAlignVMT => IsAlignVMTLicenceActive && ShotcreteAcquisitonSettings.Current.AlignVMTEnabled;

        /// <summary>
        /// Each read calls CheckIfInternalVersion again, which reads the file version info from
        /// disk.
        /// </summary>
        public static bool IsAnInternalBuild => CheckIfInternalVersion();

        public static LanguageDefinition[] SupportedLanguages { get;  }

        public event EventHandler LanguageChanged;

        private static DateTime s_SoftwareBuildDate = new DateTime(2022, 01, 31);
        private static readonly Assembly s_Assembly = Assembly.GetEntryAssembly();
        private static readonly SmartScanLiveLicensingInfo s_SmartScanLiveLicensingInfo;

        public static bool CheckIfInternalVersion()
        {
            string assemblyVersion = FileVersionInfo.GetVersionInfo(s_Assembly.Location).ProductVersion;
            Version v = s_Assembly.GetName().Version;
            return !string.Equals(string.Format("{0}.{1}.{2}", v.Major, v.Minor, v.Build), assemblyVersion);
        }

        /// <returns>False when the program is not licensed and closes.</returns>
        public static bool ValidateLicence()
        {
            // The internal-use warning is shown before any licence dialog, whether or not the
            // licence check passes.
            DisplayInternalUseWarning();
            if(!LicenceCheck())
            {
                Logger.Log("Application is not licensed, closing application", "", ApplicationLogType.Warning);
                InformationDialogBox.Show(MessageStrings.THE_SOFTWARE_WILL_CLOSE, ProductTerminologies.SoftwareName, MessageType.Warning);
                // Shutdown is marshalled onto the UI thread with exit code 0. This differs from
                // ExitApplication, which uses code 1.
                Application.Current.Dispatcher.Invoke((() =>
                {
                    Current.Shutdown(0);
                }));
                return false;
            }
            else
            {
                SetAlignStatus();
                return true;
            }        
        }

        public static void RevalidateLicence()
        {
            // A later check, run while the program is open, has no relicensing prompt. Any failure
            // closes the program.
            if (!Licence.FeatureCheck(out List<FeatureError> errors))
            {
                Logger.Log("No valid licence found. Closing program.", s_LogSource, ApplicationLogType.Information);
                InformationDialogBox.Show(MessageStrings.REQUIRED_LICENCE_NO_LONGER_FOUND + "\n" + MessageStrings.THE_SOFTWARE_WILL_CLOSE,
                    ProductTerminologies.SoftwareName, MessageType.Warning);
                Application.Current.Dispatcher.Invoke((() =>
                {
                    Current.Shutdown(0);
                }));
                return;
            }
            // On success the licensed features and any token-in-use errors are shown, and then the
            // georeferencing setting is corrected.
            ShowLicensedFeatures(errors);
            SetAlignStatus();
        }

        private static void SetAlignStatus() 
        {
            // The setting is only written when it must change. This keeps the saved georeferencing
            // flag from staying on after the align feature is lost.
            if(ShotcreteAcquisitonSettings.Current.GeoreferencingEnabled && !IsAlignLicenceActive)
            {
                ShotcreteAcquisitonSettings.Current.GeoreferencingEnabled = false;
                ShotcreteAcquisitonSettings.Current.Save();
            }
        }

        void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ExceptionLogger.ReportAndLogException(e.ExceptionObject as Exception, false);
            // Each source gets its own code, shown padded to four digits (4 becomes "0004").
            // ShowMessage then ends the process, so even an unobserved task exception closes the
            // program.
            ShowMessage(e.ExceptionObject as Exception, 4);
        }

        void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            ExceptionLogger.ReportAndLogException(e.Exception, false);
            ShowMessage(e.Exception, 1);
        }

        void OnDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            ExceptionLogger.ReportAndLogException(e.Exception, false);
            ShowMessage(e.Exception, 2);
        }

        private void ShowMessage(Exception ex, int exceptionCode)
        {
            InformationDialogBox.Show($"{ErrorStrings.EXCEPTION_CODE} - {exceptionCode:0000}\n{ex.Message}", ErrorStrings.ERROR, MessageType.Error);
            // Exits with code 1 right after the dialog closes, without a normal WPF shutdown.
            Environment.Exit(1);
        }

        /// <returns>False when the program closes (another instance runs, an old hub licence, no licence): the caller stops.</returns>
        public bool ApplicationStartup()
        {
            Logger.LogApplicationVersion(s_LogSource);
            // Shutdown() only schedules the shutdown, so returning false here is what stops the
            // caller from going on.
            if (ShutdownIfRunning())
            {
                return false;
            }
            if(Licence.HasHubClash())
            {
                Logger.Log("Old Hub licence found. Closing program.", "", ApplicationLogType.Error);
                ExitApplication(ErrorStrings.INCOMPATIBLE_VERSION_OF_HUB_DETECTED);
                return false;
            }

            return ValidateLicence();
        }

        void ExitApplication(string message)
        {
            InformationDialogBox.Show(message, ProductTerminologies.SoftwareName, MessageType.Error);
            // Exit code 1 marks this error exit, unlike the licence failure path, which uses code
            // 0.
            Shutdown(1);
        }

        public static string GetLicenceFeatureFriendlyName(string code)
        {
            return Licence.GetLicenceFriendlyName(code);
        }

        private static void DisplayInternalUseWarning()
        {
            if (IsAnInternalBuild)
            {
                Logger.Log("Internal usage warning given", "MainWindow.xaml.cs", ApplicationLogType.Information);
                InformationDialogBox.Show(string.Format(MessageStrings.INTERNAL_USE_ONLY, ProductTerminologies.CompanyShortName),
                    ProductTerminologies.SoftwareName, MessageType.Information);
            }
        }

        private static bool LicenceCheck()
        {
            // A passing check can still carry errors. Activation errors and nearly expired
            // features are shown as warnings, but startup goes on and returns true.
            if(Licence.CheckLicence(out List<FeatureError> errors))
            {
                var criticalErrors = errors.Where(x => x.Type == FeatureError.ErrorType.ActivationError);

                if (criticalErrors.Any())
                {
                    string message = string.Join(Environment.NewLine, criticalErrors.Select(x => x.ToString()));
                    Logger.Log(message, s_LogSource, ApplicationLogType.Warning);
                    InformationDialogBox.Show(message, ProductTerminologies.SoftwareName, MessageType.Warning);
                }

                var expiryErrors = errors.Where(x => x.HasNearlyExpired());

                if (expiryErrors.Any())
                {
                    string message = string.Join(Environment.NewLine, expiryErrors.Select(x => x.ToString()));
                    Logger.Log("Licence is nearly expired. " + message, s_LogSource, ApplicationLogType.Warning);
                    InformationDialogBox.Show(message, ProductTerminologies.SoftwareName, MessageType.Warning);
                }
                
            }
            else
            {
                // If no features are marked important, any licensed feature is enough. Otherwise
                // the important ones must be licensed. The loop repeats the prompt until that
                // holds or the user gives up.
                while (!(Licence.ImportantFeatures.Count == 0 ? Licence.AnyFeaturesLicensed : Licence.ImportantFeaturesLicensed))
                {
                    // All() is also true for an empty list, so an empty error list gets the
                    // default not-found message as well.
                    string errorMessage = errors.All(x => x.Type == FeatureError.ErrorType.FileError) ? AnalyticsLicensingInfoDefaults.LicenceNotFoundErrorMessage : string.Join(Environment.NewLine, errors.Select(x => x.ToString()));

                    // PromptAndRelicense refreshes errors through ref, so the next pass and
                    // ShowLicensedFeatures see the result of the new licence.
                    if (!Licence.PromptAndRelicense(MessageStrings.OPEN_LICENCE_MANAGER, ProductTerminologies.SoftwareName, errorMessage, ref errors))
                    {
                        return false;
                    }
                }

                // The feature list is only shown after relicensing here, not when the first check
                // passes.
                ShowLicensedFeatures(errors);
            }
            
            return true;
        }

        private static void ShowLicensedFeatures(List<FeatureError> errors)
        {
            // Lists the names of all currently licensed features, separated by commas.
            string message = string.Format(MessageStrings.LICENSED_FEATURES,string.Join(", ", Licence.LicensedFeatures.Select(x => x.FeatureName)));
            var overuseErrors = errors.Where(x => x.Type == FeatureError.ErrorType.TokenInUseError);

            if(overuseErrors.Any())
            {
                message += "\n" + string.Join(Environment.NewLine, overuseErrors.Select(x => x.ToString()));
            }
            
            InformationDialogBox.Show(message, ProductTerminologies.SoftwareName, MessageType.Information);
        }

        private bool ShutdownIfRunning()
        {
            // Counts processes with this process's name, including itself. More than one means
            // another copy is already running.
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
            {
                Shutdown();
                return true;
            }
            return false;
        }

        private LanguageDefinition LoadLanguage()
        {
            string culture = ShotcreteAcquisitonSettings.Current.UILanguage;
            // Saved names are matched exactly against the culture names, such as "en" and "es". An
            // unmatched value falls back to the first entry.
            var languagesLookup = SupportedLanguages.ToDictionary(l => l.Name);
            if (!languagesLookup.TryGetValue(culture, out var definition))
            {
                definition = SupportedLanguages[0];
            }

            return definition;
        }

        private void SetLanguage(LanguageDefinition language)
        {
            language = language ?? CurrentLanguage;
            CultureInfo requestedCulture = CultureInfo.GetCultureInfo(language.Name);
            // Names that are not in the list are ignored, which leaves the current culture in
            // place.
            if (SupportedLanguages.Any(l => l.Name == requestedCulture.Name))
            {
                // The thread culture is set even when the language is unchanged. At startup with
                // "en" saved, this is the only effect, since the names already match.
                Thread.CurrentThread.CurrentUICulture = requestedCulture;
                Thread.CurrentThread.CurrentCulture = requestedCulture;

                // Saving and raising the event only happen on a real change. This prevents a
                // reopen loop, because the event makes Program close and rebuild the main window.
                if (m_currentLanguage.Name != language.Name)
                {
                    m_currentLanguage = language;
                    ShotcreteAcquisitonSettings languageSettings = ShotcreteAcquisitonSettings.Current;
                    languageSettings.UILanguage = language.Name;
                    languageSettings.Save();
                    LanguageChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }
}
