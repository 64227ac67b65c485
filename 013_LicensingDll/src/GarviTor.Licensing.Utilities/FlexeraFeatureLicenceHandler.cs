/*
 * Adapts Flexera licensing to the feature handler base. The constructor copies the feature name,
 * description, version, anchoring type and host ID flag from the application info, then builds a
 * FlexeraUtilities licensor from them. The folder setters and the folder property forward to that
 * licensor. Both validity checks end in its V2 feature-version query, which gets the feature code,
 * the version and the release date string held here.
 */
using System;

namespace GarviTor.Licensing.Utilities
{
    public class FlexeraFeatureLicenceHandler : FeatureLicenceHandler
    {
        public FlexeraFeatureLicenceHandler(ApplicationLicenceInfo applicationLicenceInfo, string binaryReleaseDateString = "")
        : base(applicationLicenceInfo, binaryReleaseDateString)
        {
            m_FeatureInfo = new LicensedFeature(
                applicationLicenceInfo.LicenceFeatureName,
                applicationLicenceInfo.LicenceFeatureDescription,
                applicationLicenceInfo.LicenceFeatureVersion);
            m_AnchorType = applicationLicenceInfo.AnchorType;
            m_CanCreateHostID = applicationLicenceInfo.CanCreateHostID;
            // This runs last so the licensor sees the anchor type and host ID flag set above;
            // every delegating member needs the licensor to be non-null.
            ResetLicence();
        }

        public override Implementation GetImplementation()
        {
            return Implementation.Flexera;
        }

        /// <summary>
        /// Swaps in a new licensor; folder calls made on the earlier instance are not replayed onto
        /// it.
        /// </summary>
        public void ResetLicence()
        {
            m_FlexeraLicensor = new FlexeraUtilities(new LicensingType(m_ServerType, m_AnchorType, m_CanCreateHostID));
        }

        public void SetLicenceFolderFromFileIfExists()
        {
            m_FlexeraLicensor.SetLicenceFolderFromFileIfExists();
        }

        public void SetAndStoreLicenceFolder(string licensingFolderName)
        {
            m_FlexeraLicensor.SetAndStoreLicenceFolder(licensingFolderName);
        }

        public void SetFixedLicenceFolder(string licensingFolderName)
        {
            m_FlexeraLicensor.SetFixedLicenceFolder(licensingFolderName);
        }

        public string LicensingFolder => m_FlexeraLicensor.LicensingFolder;

        public override bool IsLicenceValid(out string errorMessage)
        {
            return IsLicenceValid(out errorMessage, out _);
        }

        public override bool IsLicenceValid(out string errorMessage, out string nearlyExpiredMessage)
        {
            return m_FlexeraLicensor.IsFeatureVersionLicensedV2(m_FeatureInfo.FeatureCode, m_FeatureInfo.Version, m_BinaryReleaseDateString, out errorMessage, out nearlyExpiredMessage, 14);
        }

        private FlexeraUtilities m_FlexeraLicensor;
        private readonly LicensedFeature m_FeatureInfo;
        private readonly bool m_CanCreateHostID;
        /// <summary>
        /// The Reduced initializer runs first, but the constructor always overwrites it.
        /// </summary>
        private readonly LicensingType.SecureAnchoringTypes m_AnchorType = LicensingType.SecureAnchoringTypes.Reduced;
    }
}
