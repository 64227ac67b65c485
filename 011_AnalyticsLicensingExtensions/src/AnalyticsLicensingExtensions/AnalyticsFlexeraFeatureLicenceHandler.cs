/*
 * Checks feature licences through FlexeraUtilities, judging each feature against a maintenance
 * period from the software creation date and application assembly. The constructor builds the
 * licensor from the info's server, anchor and owner identity and pins its licence folder, and
 * every later call goes through that one licensor. It also reports a clash when a hub licence
 * history file exists in local application data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FlxDotNetClient;
using GarviTor.Licensing.Utilities;

namespace AnalyticsLicensingExtensions
{
    public class AnalyticsFlexeraFeatureLicenceHandler : AnalyticsFeatureLicenceHandler
    {
        private const bool s_CanCreateHostID = true;
        private readonly Assembly m_ApplicationAssembly;
        private readonly DateTime? m_SoftwareCreationDate;
        private readonly FlexeraUtilities m_FlexeraLicensor;
        public string LicensingFolder => m_FlexeraLicensor.LicensingFolder;
        /// <summary>
        /// Two candidate locations under the user's local application data; finding either one
        /// counts as a hub clash.
        /// </summary>
        private readonly string[] s_FilesToCheckForOldHubLicence = {
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "garvitor-data/config/licence_history.json"),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "garvitor-data/config/GarviTor Hub/licence_history.json")
        };

        public AnalyticsFlexeraFeatureLicenceHandler(AnalyticsLicensingInfo licenceInfo, Assembly applicationAssembly, DateTime? softwareCreationDate, string binaryReleaseDateString = "") :
            base(licenceInfo.Server, binaryReleaseDateString)
        {
            m_ApplicationAssembly = applicationAssembly;
            m_SoftwareCreationDate = softwareCreationDate;
            m_FlexeraLicensor = new FlexeraUtilities(new LicensingType(licenceInfo.Server, licenceInfo.Anchor, s_CanCreateHostID),
                AnalyticsIdentityHandler.GetIdentityData(licenceInfo.Owner, licenceInfo.Server, licenceInfo.Anchor));

            // Pins the licensor to the folder from the info: by default, the common application
            // data folder joined with the company short name plus " Licensing".
            m_FlexeraLicensor.SetFixedLicenceFolder(licenceInfo.LicenceFolderName);
        }

        public override bool IsLicenceValid(LicensedFeature licensedFeature, out string errorMessage)
        {
            // The warning is discarded, so callers of this overload get only the validity and the
            // error text.
            string nearlyExpiredMessage;
            return IsLicenceValid(licensedFeature, out errorMessage, out nearlyExpiredMessage);
        }

        public override bool IsLicenceValid(LicensedFeature licensedFeature, out string errorMessage, out string nearlyExpiredMessage)
        {
            // Uses a fixed 14-day warning window; the four-argument overload lets the caller
            // choose it.
            return m_FlexeraLicensor.IsFeatureWithinMaintenancePeriod(licensedFeature, m_SoftwareCreationDate, m_ApplicationAssembly, out errorMessage, out nearlyExpiredMessage, 14);
        }

        public override bool IsLicenceValid(LicensedFeature licensedFeature, int warnIfExpiryWithinThisManyDays, out string errorMessage, out string nearlyExpiredMessage)
        {
            return m_FlexeraLicensor.IsFeatureWithinMaintenancePeriod(licensedFeature, m_SoftwareCreationDate, m_ApplicationAssembly, out errorMessage, out nearlyExpiredMessage, warnIfExpiryWithinThisManyDays);
        }

        public override bool HasHubClash()
        {
            return s_FilesToCheckForOldHubLicence.Any(x => File.Exists(x));
        }

        public override LicenceDisplayData.ActivationIDFeatures[] GetLicenceInfo(List<LicensedFeature> relevantFeatures)
        {
            IFeatureCollection featureCollection;
            string localHostID;
            List<LicensedFeature> licensedFeatures;

            // Returns null rather than an empty array when the licensor cannot read licence info,
            // so callers must check for null.
            if (!m_FlexeraLicensor.GetLicenceInfo(out licensedFeatures, out featureCollection, out localHostID)) {
                return null;
            }

            // Features are matched by their FeatureCode against each collection entry's Name, so a
            // requested feature with no matching entry is left out of the display list.
            var relevantFeatureCodes = relevantFeatures.Select(x => x.FeatureCode);
            return LicenceDisplayData.ActivationIDFeatures.CreateLicenceList(featureCollection.Where(x => relevantFeatureCodes.Contains(x.Name)));
        }

        public override FeatureLicenceHandler.Implementation GetImplementation()
        {
            return FeatureLicenceHandler.Implementation.Flexera;
        }
    }
}
