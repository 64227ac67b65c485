/*
 * Defines the common contract that ApplicationLicence uses to check feature licences and list
 * licence details, so different licensing back ends can sit behind one type. The base keeps the
 * server type and release date string for its subclasses. Only HasHubClash has a default. The
 * three IsLicenceValid overloads differ in whether an expiry warning is produced and how far ahead
 * it looks.
 */
using System.Collections.Generic;
using GarviTor.Licensing.Utilities;

namespace AnalyticsLicensingExtensions
{
    public abstract class AnalyticsFeatureLicenceHandler
    {
        /// <summary>
        /// Stays empty unless a release date string is passed; the Wibu handler forwards it to its
        /// product access check.
        /// </summary>
        protected readonly string m_BinaryReleaseDateString = "";

        protected readonly LicensingType.FNOServerTypes m_ServerType = LicensingType.FNOServerTypes.Server6001550;

        public AnalyticsFeatureLicenceHandler(LicensingType.FNOServerTypes serverType, string binaryReleaseDateString = "")
        {
            m_BinaryReleaseDateString = binaryReleaseDateString;
            m_ServerType = serverType;
        }

        public virtual bool HasHubClash()
        {
            return false;
        }

        public abstract bool IsLicenceValid(LicensedFeature licensedFeature, out string errorMessage);

        public abstract bool IsLicenceValid(LicensedFeature licensedFeature, out string errorMessage, out string nearlyExpiredMessage);

        public abstract bool IsLicenceValid(LicensedFeature licensedFeature, int warnIfExpiryWithinThisManyDays, out string errorMessage, out string nearlyExpiredMessage);

        public abstract LicenceDisplayData.ActivationIDFeatures[] GetLicenceInfo(List<LicensedFeature> relevantFeatures);

        public abstract FeatureLicenceHandler.Implementation GetImplementation();
    }
}
