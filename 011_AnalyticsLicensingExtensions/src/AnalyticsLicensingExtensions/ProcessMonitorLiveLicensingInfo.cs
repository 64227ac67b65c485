/*
 * Describes the licensing setup for one product with a single licensable feature, identified by
 * its Wibu product and a name built from the company short name.
 */
using System.Collections.Generic;
using GarviTor.Licensing.Utilities;

namespace AnalyticsLicensingExtensions
{
    public class ProcessMonitorLiveLicensingInfo : AnalyticsLicensingInfo
    {
        private LicensedFeature m_ProcessMonitorLiveFeature;
        private List<LicensedFeature> m_LicensableFeatures;

        public override string SoftwareName => CompanyShortName + " PROCESSMONITOR LIVE";
        public string ProcessMonitorLiveFeatureCode => "PML_ALL_MAINT";
        public WibuLicensing.Product ProcessMonitorLiveWibuProduct => WibuLicensing.Product.ProcessMonitorLiveAll;
        public LicensedFeature ProcessMonitorLiveFeature => m_ProcessMonitorLiveFeature;
        public List<LicensedFeature> LicensableFeatures => m_LicensableFeatures;
        /// <summary>
        /// Replaces the shared default of 21 days.
        /// </summary>
        public override int MaintenancePeriodDays => 31;

        public ProcessMonitorLiveLicensingInfo()
        {
            // Calls the virtual SoftwareName during construction, so the feature name follows any
            // CompanyShortName override.
            m_ProcessMonitorLiveFeature = new LicensedFeature(ProcessMonitorLiveWibuProduct, SoftwareName);
            m_LicensableFeatures = new List<LicensedFeature>() { m_ProcessMonitorLiveFeature };
        }
    }
}
