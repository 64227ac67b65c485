/*
 * Tracks which of an application's requested features are licensed, and walks the user through
 * relicensing when they are not. The constructors pick a feature handler through the factory and
 * create a licence manager from the same licensing info. Callers then fill RequestedFeatures and
 * ImportantFeatures and call CheckLicence or FeatureCheck, which replaces LicensedFeatures and so
 * updates ImportantFeaturesLicensed and AnyFeaturesLicensed. PromptAndRelicense asks the user,
 * opens the licence manager and reruns the same check.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AnalyticsLicensingExtensions.Command;
using AnalyticsLicensingExtensions.Localisation;
using GarviTor.Licensing.Utilities;
using UserInterfaceLibrary.WindowServices;
using UtilitiesLib.Logs;

namespace AnalyticsLicensingExtensions
{
    public class ApplicationLicence
    {
        private readonly string m_LogSource;
        public LicenceFriendlyNameLookup FriendlyNameLookup { get; set; }
        public AnalyticsFeatureLicenceHandler Licensing { get; private set; }
        public LicenceManager LicenceManagerApplication { get; private set; }
        /// <summary>
        /// Both lists are empty until the caller fills them. FeatureCheck tests only
        /// RequestedFeatures, so an important feature that is not also requested is never marked
        /// licensed.
        /// </summary>
        public List<LicensedFeature> RequestedFeatures { get; } = new List<LicensedFeature>();
        public List<LicensedFeature> ImportantFeatures { get; } = new List<LicensedFeature>();
        /// <summary>
        /// Empty until the first FeatureCheck, so both derived flags start out false, except that
        /// ImportantFeaturesLicensed is true while ImportantFeatures is empty.
        /// </summary>
        public IReadOnlyList<LicensedFeature> LicensedFeatures { get; private set; } = new LicensedFeature[0];

        public bool ImportantFeaturesLicensed => ImportantFeatures.All(x => LicensedFeatures.Contains(x));

        public bool AnyFeaturesLicensed => RequestedFeatures.Any(x => LicensedFeatures.Contains(x));

        public LicenceDisplayData.ActivationIDFeatures[] LicenceInfo => Licensing.GetLicenceInfo(RequestedFeatures);

        /// <summary>
        /// Starts at the shared default of 21 days whatever the licensing info says; FeatureCheck
        /// passes it to the handler as the expiry warning window.
        /// </summary>
        public int MaintenancePeriodDays { get; set; } = AnalyticsLicensingInfoDefaults.MaintenancePeriodDays;

        public ApplicationLicence(AnalyticsLicensingInfo licensingInfo, Assembly applicationAssembly, bool logToDatabase, string logSource = null)
        {
            m_LogSource = logSource ?? "ApplicationLicence.cs";
            // No creation date or release date string is passed, so the handler checks access
            // without a release date.
            Licensing = AnalyticsFeatureLicenceHandlerFactory.CreateHandler(licensingInfo, applicationAssembly, null);
            LicenceManagerApplication = LicenceManager.CreateLicenceManager(licensingInfo);
        }

        public ApplicationLicence(AnalyticsLicensingInfo licensingInfo, Assembly applicationAssembly, bool logToDatabase, System.DateTime FlexeraFormatBuildDate, string logSource = null)
        {
            m_LogSource = logSource ?? "ApplicationLicence.cs";
            string build_day = FlexeraFormatBuildDate.Day.ToString();
            string build_month = FlexeraFormatBuildDate.Month.ToString();
            string build_year = FlexeraFormatBuildDate.Year.ToString();
            // Parts are not zero padded: day 5 of month 3 gives "5/3/" followed by the year.
            string build_date_flexera = build_day + "/" + build_month + "/" + build_year;
            Licensing = AnalyticsFeatureLicenceHandlerFactory.CreateHandler(licensingInfo, applicationAssembly, FlexeraFormatBuildDate,build_date_flexera);
            LicenceManagerApplication = LicenceManager.CreateLicenceManager(licensingInfo);
        }

        public bool HasHubClash()
        {
            return Licensing.HasHubClash();
        }

        public string GetLicenceFriendlyName(string code)
        {
            if (FriendlyNameLookup == null) {
                return code;
            }

            return FriendlyNameLookup.GetFriendlyName(code);
        }

        public bool CheckLicence(out List<FeatureError> errors)
        {
            Logger.Log("Checking licence.", m_LogSource);
            if (!FeatureCheck(out errors)) {
                Logger.Log("Licence check unsuccessful.", m_LogSource);
                return false;
            }

            Logger.Log("Licence check successful.", m_LogSource);
            return true;
        }

        public bool FeatureCheck(out List<FeatureError> errors)
        {
            errors = new List<FeatureError>();
            var licensedFeatures = new List<LicensedFeature>();
            foreach (var licensedFeature in RequestedFeatures) {
                Logger.Log("Checking licence for feature " + licensedFeature.FeatureName, m_LogSource);
                string errorMessage;
                string nearlyExpiredMessage;
                if (Licensing.IsLicenceValid(licensedFeature, MaintenancePeriodDays, out errorMessage, out nearlyExpiredMessage)) {
                    Logger.Log(licensedFeature.FeatureName + " has a valid licence.", m_LogSource);
                    licensedFeatures.Add(licensedFeature);
                }
                else {
                    errors.Add(new FeatureError() { Feature = licensedFeature, ErrorMessage = errorMessage });
                }

                // A nearly-expired warning adds its own entry, so a failing feature can produce
                // two FeatureError entries, one for each message.
                if (!string.IsNullOrWhiteSpace(nearlyExpiredMessage)) {
                    Logger.Log(nearlyExpiredMessage, m_LogSource, ApplicationLogType.FieldData);
                    errors.Add(new FeatureError() { Feature = licensedFeature, NearlyExpiredMessage = nearlyExpiredMessage });
                }
            }

            // Replaced on every run, so features that are no longer valid drop out.
            LicensedFeatures = licensedFeatures;
            // With no important features, any one valid feature passes; otherwise every important
            // feature must be licensed. For example, requesting A and B with B important, where A
            // is valid and B is not, gives false.
            return ImportantFeatures.Count == 0 ? licensedFeatures.Any() : ImportantFeaturesLicensed;
        }

        public bool PromptAndRelicense(string uiMessage, string uiTitle, string licenceErrorText, ref List<FeatureError> errors)
        {
            // Cleared first, so a declined prompt or a licence manager that fails to open returns
            // an empty list.
            errors = new List<FeatureError>();
            if (!YesNoConfirmationDialogBox.Show(licenceErrorText + "\n" + uiMessage, uiTitle)) {
                Logger.Log("User did not want to use the licence manager.", m_LogSource, ApplicationLogType.FieldData);
                return false;
            }

            string reason;
            if (!LicenceManagerApplication.DisplayLicenceManager(out reason)) {
                Logger.Log("Licence manager failed to open reason: " + reason, m_LogSource, ApplicationLogType.FieldData);
                InformationDialogBox.Show(reason, MessageStrings.LICENCE_MANAGER, MessageType.Error);
                return false;
            }

            if (FeatureCheck(out errors)) {
                Logger.Log("Valid licence now found.", m_LogSource);
            }
            else {
                Logger.Log("No valid licence found.", m_LogSource);
            }

            // True means the licence manager ran, not that a licence is now valid; callers read
            // errors or LicensedFeatures to learn that.
            return true;
        }
    }
}
