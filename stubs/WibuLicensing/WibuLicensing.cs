// STAND-IN for WibuLicensing, the product's thin wrapper over the Wibu CodeMeter runtime. CodeMeter is a licence
// server (a local runtime with its dongles or soft containers) that these machines lack. This stand-in holds only the
// members that 013_LicensingDll and 011_AnalyticsLicensingExtensions call, and it ALWAYS REFUSES: CanAccessProduct
// returns false with the reason, no product item is installed and no expiry warning is given. There is no key,
// file or setting that changes this.
using System;
using System.Collections.Generic;

namespace GarviTor.Licensing.Utilities
{
    public static class WibuLicensing
    {
        public enum Product
        {
            Invalid,
            SMARTSCAN_LIVE,
            SMARTSCAN_LIVE_ALIGN,
            SMARTSCAN_LIVE_ALIGN_VMT,
            SmartScanDesktopFeature,
            Analytics5001043GarviTorOem,
            SiteMonitorLiveShotcreteMaintenance,
            ProcessMonitorLiveAll,
            SML_VOLUMES_MAINT,
            SML_VOLUMES_DEALER_MAINT
        }

        /// <summary>CodeMeter firm codes; each value is the firm code itself.</summary>
        public enum FirmCode
        {
            Universal = 0,
            Analytics6001550 = 6001550,
            GarviTor6000010 = 6000010
        }

        public enum LicenceQueryType
        {
            IsLicenced
        }

        /// <summary>A product item found in a CodeMeter container.</summary>
        public class WibuProductItem
        {
            public string TicketId { get; set; }
            public Product ProductEnum { get; set; }
            public bool MaintenanceIsPerpetual { get; set; }
            public DateTime? MaintenanceEndDateTime { get; set; }
            public DateTime? ExpirationDateTime { get; set; }
        }

        public static bool CanAccessProduct(FirmCode firmCode, Product product, string binaryReleaseDateString, out string errorMessage)
        {
            errorMessage = $"No licence for {product} found (firm code {(int)firmCode}): the CodeMeter runtime is not available.";
            return false;
        }

        public static string GetExpirationWarningIfSoon(FirmCode firmCode, Product product, int warnIfExpiryWithinThisManyDays)
        {
            return "";
        }

        /// <param name="serverType">The licensing server type (LicensingType.FNOServerTypes of the licensing library).</param>
        public static IEnumerable<WibuProductItem> GetInstalledWibuProductItems(Enum serverType, LicenceQueryType queryType)
        {
            return new List<WibuProductItem>();
        }
    }
}
