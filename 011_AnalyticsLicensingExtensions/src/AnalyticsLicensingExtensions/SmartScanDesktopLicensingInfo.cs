/*
 * Describes the licensing setup for a product owned under the OEM company type, with two
 * licensable features: the main desktop feature and an align feature. It overrides both company
 * names, which also changes the licence folder built by the base class.
 */
using System.Collections.Generic;
using GarviTor.Licensing.Utilities;

namespace AnalyticsLicensingExtensions
{
    public class SmartScanDesktopLicensingInfo : AnalyticsLicensingInfo
    {
        private LicensedFeature m_SmartScanDesktopFeature;
        private LicensedFeature m_SmartScanDesktopAlignFeature;
        private List<LicensedFeature> m_LicensableFeatures;

        public override string SoftwareName => "SmartScan Desktop";
        public string SmartScanDesktopAlignFeatureName => SoftwareName + " Align";
        /// <summary>
        /// The base folder name uses this value, so the licence folder becomes the common
        /// application data folder joined with this short name plus " Licensing".
        /// </summary>
        public override string CompanyShortName => "Brivaria";
        public override string CompanyLongName => "Brivaria Group Oy";
        public override LicensingCompany Owner => LicensingCompany.OEM;
        public string AnalysisShotcreteFeatureCode => "SMARTSCAN_DESKTOP_M_FEATURE";
        public string SmartScanDesktopAlignFeatureCode => "SMARTSCAN_DESKTOP_ALIGN_M_FTR";
        public WibuLicensing.Product AnalysisShotcreteWibuProduct => WibuLicensing.Product.SmartScanDesktopFeature;
        public WibuLicensing.Product SmartScanDesktopAlignWibuProduct => WibuLicensing.Product.Analytics5001043GarviTorOem;
        public LicensedFeature SmartScanDesktopFeature => m_SmartScanDesktopFeature;
        public LicensedFeature SmartScanDesktopAlignFeature => m_SmartScanDesktopAlignFeature;
        public List<LicensedFeature> LicensableFeatures => m_LicensableFeatures;

        public SmartScanDesktopLicensingInfo() {
            m_SmartScanDesktopFeature = new LicensedFeature(AnalysisShotcreteWibuProduct, SoftwareName);
            // The align feature's name is the software name plus " Align", and both features go
            // into LicensableFeatures in that order.
            m_SmartScanDesktopAlignFeature = new LicensedFeature(SmartScanDesktopAlignWibuProduct, SmartScanDesktopAlignFeatureName);
            m_LicensableFeatures = new List<LicensedFeature>() { m_SmartScanDesktopFeature, m_SmartScanDesktopAlignFeature};
        }
    }
}
