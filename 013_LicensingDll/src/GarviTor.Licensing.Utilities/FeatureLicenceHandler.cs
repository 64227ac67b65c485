/*
 * Defines the common base for per-feature licence checks. A subclass reports which licensing
 * backend it uses and overrides the validity checks. The base constructor takes the server type
 * from the application info, plus an optional release date string that subclasses pass on.
 */
using GarviTor.Utilities.Collections;

namespace GarviTor.Licensing.Utilities
{
    public abstract class FeatureLicenceHandler
    {
        public enum Implementation
        {
            Flexera,
            Wibu,
            Unknown
        };

        public FeatureLicenceHandler(ApplicationLicenceInfo applicationLicenceInfo, string binaryReleaseDateString = "")
        {
            m_BinaryReleaseDateString = binaryReleaseDateString;
            m_ServerType = applicationLicenceInfo.ServerType;
        }

        public abstract Implementation GetImplementation();

        protected readonly LicensingType.FNOServerTypes m_ServerType;
        protected readonly string m_BinaryReleaseDateString = "";

        /// <summary>
        /// Unless a subclass overrides them, both checks report an invalid licence with empty
        /// messages.
        /// </summary>
        public virtual bool IsLicenceValid(out string errorMessage)
        {
            errorMessage = "";
            return false;
        }

        public virtual bool IsLicenceValid(out string errorMessage, out string nearlyExpiredMessage)
        {
            errorMessage = "";
            nearlyExpiredMessage = "";
            return false;
        }
    }
}
