namespace AnalyticsLicensingExtensions
{
    using GarviTor.Licensing.Utilities;
    using System.Collections.Generic;
    using static GarviTor.Licensing.Utilities.WibuLicensing;

    /// <summary>
    /// Class to store licensing info for Volumes
    /// </summary>
    public class VolumesLicensingInfo : AnalyticsLicensingInfo
    {
        private LicensedFeature m_VolumesFeature;
        private LicensedFeature m_VolumesDealerFeature;
        private List<LicensedFeature> m_LicensableFeatures;

        /// <summary>
        /// CompanyShortName comes from the base class. A short name of "Abc" gives "Abc Volumes"
        /// and the dealer name "Abc Volumes (Dealer)".
        /// </summary>
        public override string SoftwareName => CompanyShortName + " Volumes";
        public string VolumesDealerFeatureName => SoftwareName + " (Dealer)";

        public string VolumesFeatureCode => "SML_VOLUMES_MAINT";
        public string VolumesDealerFeatureCode => "SML_VOLUMES_DEALER_MAINT";

        public WibuLicensing.Product VolumesWibuProduct => WibuLicensing.Product.SML_VOLUMES_MAINT;
        public WibuLicensing.Product VolumesDealerWibuProduct => WibuLicensing.Product.SML_VOLUMES_DEALER_MAINT;

        public LicensedFeature VolumesFeature => m_VolumesFeature;
        public LicensedFeature VolumesDealerFeature => m_VolumesDealerFeature;
        public List<LicensedFeature> LicensableFeatures => m_LicensableFeatures;

        /// <summary>
        /// Initialise Volumes licensing info
        /// </summary>
        public VolumesLicensingInfo()
        {
            // The names are read once here, so a later change in CompanyShortName does not rename
            // these features.
            m_VolumesFeature = new LicensedFeature(VolumesWibuProduct, SoftwareName);
            m_VolumesDealerFeature = new LicensedFeature(VolumesDealerWibuProduct, VolumesDealerFeatureName);

            // The standard feature comes first, then the dealer one.
            m_LicensableFeatures = new List<LicensedFeature>()
            {
                VolumesFeature,
                VolumesDealerFeature
            };
        }
    }

    /// <summary>
    /// Differs from PM_VolumesLicensingInfo only in MaintenancePeriodDays: 31 here, 14 there.
    /// </summary>
    public class GarviTorVolumesLicensingInfo : VolumesLicensingInfo
    {
        /// <summary>
        /// This specifies the length of time after maintenance activation that the software should continue to licence
        /// When enforcing form activation, this is used to make sure there is not a break when the licence is shuffled
        /// </summary>
        public override int MaintenancePeriodDays => 31;
    }

    /// <summary>
    /// Same features and names as the base, with a 14-day maintenance period.
    /// </summary>
    public class PM_VolumesLicensingInfo : VolumesLicensingInfo
    {
        /// <summary>
        /// This specifies the length of time after maintenance activation that the software should continue to licence
        /// When enforcing form activation, this is used to make sure there is not a break when the licence is shuffled
        /// </summary>
        public override int MaintenancePeriodDays => 14;
    }
}
