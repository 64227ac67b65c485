/*
 * Holds fixed licensing metadata for an OEM-owned product with a main edition and two align
 * editions. It covers company names, display names, a file-dialog filter, maintenance feature code
 * strings, licensing product enum values and a 31-day maintenance period. The constructor pairs
 * each product enum value with its display name in a LicensedFeature and gathers the three
 * features into one list. Every other member is a constant expression, so every instance holds the
 * same values.
 */
namespace AnalyticsLicensingExtensions
{
    using GarviTor.Licensing.Utilities;
    using System.Collections.Generic;
    using static GarviTor.Licensing.Utilities.WibuLicensing;

    /// <summary>
    /// Class to store licensing info for SmartScan Live
    /// </summary>
    public class SmartScanLiveLicensingInfo : AnalyticsLicensingInfo
    {
        /// <summary>
        /// The constructor assigns these feature fields once, and they are exposed only through
        /// read-only properties.
        /// </summary>
        private LicensedFeature m_SmartScanLiveFeature;
        private LicensedFeature m_SmartScanLiveAlignFeature;
        private LicensedFeature m_SmartScanLiveAlignVMTFeature;
        /// <summary>
        /// This list holds the same three LicensedFeature objects as the individual feature fields.
        /// </summary>
        private List<LicensedFeature> m_LicensableFeatures;

        /// <summary>
        /// Owner is OEM, so LicenceManager.CreateLicenceManager returns the OEM subclass for this
        /// info.
        /// </summary>
        public override LicensingCompany Owner => LicensingCompany.OEM;
        public override string CompanyLongName => "Brivaria Group Oy";
        public override string CompanyShortName => "Brivaria";
        public override string SoftwareName => "SmartScan Live";
        public string AlignSoftwareName => "SmartScan Live Align";
        public string AlignVMTSoftwareName => "SmartScan Live Align VMT";
        /// <summary>
        /// The filter uses the "description|pattern" form expected by file dialogs, here one
        /// description and one extension pattern.
        /// </summary>
        public string ProjectFilterText => "SmartScan Projects (*.smp)|*.smp";

        /// <summary>
        /// The constructor does not use these code strings. They sit beside the product enum values
        /// for callers that need the string form.
        /// </summary>
        public string SmartScanLiveFeatureCode => "SMARTSCAN_LIVE_MAINT_FEATURE";
        public string SmartScanLiveAlignFeatureCode => "SMARTSCAN_ALIGN_MAINT_FEATURE";
        public string SmartScanLiveAlignVMTFeatureCode => "SMARTSCAN_ALIGN_VMT_MAINT_FTR";

        public WibuLicensing.Product SmartScanLiveWibuProduct => WibuLicensing.Product.SMARTSCAN_LIVE;
        public WibuLicensing.Product SmartScanLiveAlignWibuProduct => WibuLicensing.Product.SMARTSCAN_LIVE_ALIGN;
        public WibuLicensing.Product SmartScanLiveAlignVMTWibuProduct => WibuLicensing.Product.SMARTSCAN_LIVE_ALIGN_VMT;

        /// <summary>
        /// This specifies the length of time after maintenance activation that the software should continue to licence
        /// When enforcing form activation, this is used to make sure there is not a break when the licence is shuffled
        /// </summary>
        public override int MaintenancePeriodDays => 31;

        public LicensedFeature SmartScanLiveFeature => m_SmartScanLiveFeature;
        public LicensedFeature SmartScanLiveAlignFeature => m_SmartScanLiveAlignFeature;
        public LicensedFeature SmartScanLiveAlignVMTFeature => m_SmartScanLiveAlignVMTFeature;
        /// <summary>
        /// This returns the list instance itself, so a caller that adds or removes items changes
        /// what every other caller sees.
        /// </summary>
        public List<LicensedFeature> LicensableFeatures => m_LicensableFeatures;

        /// <summary>
        /// Initialise SmartScan Live licensing info
        /// </summary>
        public SmartScanLiveLicensingInfo()
        {
            // The main edition's name comes from the SoftwareName override, so the feature and the
            // software share one display name.
            m_SmartScanLiveFeature = new LicensedFeature(SmartScanLiveWibuProduct, SoftwareName);
            m_SmartScanLiveAlignFeature = new LicensedFeature(SmartScanLiveAlignWibuProduct, AlignSoftwareName);
            m_SmartScanLiveAlignVMTFeature = new LicensedFeature(SmartScanLiveAlignVMTWibuProduct, AlignVMTSoftwareName);

            // The list order is main, align, then align VMT, matching the order the fields are
            // declared.
            m_LicensableFeatures = new List<LicensedFeature>()
            {
                SmartScanLiveFeature,
                SmartScanLiveAlignFeature,
                SmartScanLiveAlignVMTFeature
            };
        }
    }
}
