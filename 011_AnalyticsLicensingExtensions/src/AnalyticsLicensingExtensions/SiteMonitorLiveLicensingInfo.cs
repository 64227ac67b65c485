/*
 * Describes the licensing setup for a product with one licensable feature, built from its Wibu
 * product and a software name prefixed with the company short name.
 */
using System.Collections.Generic;
using GarviTor.Licensing.Utilities;

namespace AnalyticsLicensingExtensions
{
    public class SiteMonitorLiveLicensingInfo : AnalyticsLicensingInfo
    {
        private LicensedFeature m_SiteMonitorLiveFeature;
        private List<LicensedFeature> m_LicensableFeatures;

        public override string SoftwareName => CompanyShortName + " SITEMONITOR LIVE";
        public string SiteMonitorLiveFeatureCode => "SML_SHOTCRETE_MAINT";
        public WibuLicensing.Product SiteMonitorLiveWibuProduct => WibuLicensing.Product.SiteMonitorLiveShotcreteMaintenance;
        public LicensedFeature SiteMonitorLiveFeature => m_SiteMonitorLiveFeature;
        public List<LicensedFeature> LicensableFeatures => m_LicensableFeatures;
        /// <summary>
        /// Replaces the shared default of 21 days with 31.
        /// </summary>
        public override int MaintenancePeriodDays => 31;

        public SiteMonitorLiveLicensingInfo()
        {
            m_SiteMonitorLiveFeature = new LicensedFeature(SiteMonitorLiveWibuProduct, SoftwareName);
            // The list holds the same instance that SiteMonitorLiveFeature returns.
            m_LicensableFeatures = new List<LicensedFeature>() { m_SiteMonitorLiveFeature };
        }
    }
}
