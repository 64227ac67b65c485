using System;
using System.Collections.Generic;
using System.Linq;
using AnalyticsLicensingExtensions;
using AnalyticsLicensingExtensions.Command;
using AnalyticsLicensingExtensions.LicenceDisplayData;
using AnalyticsLicensingExtensions.Localisation;
using FlxDotNetClient;
using GarviTor.Licensing.Utilities;
using Xunit;
using static GarviTor.Licensing.Utilities.WibuLicensing;

namespace Shotcrete_Acquisition.Tests.Part011
{
    internal class TestServerLicensingInfo : SmartScanLiveLicensingInfo
    {
        public override LicensingType.FNOServerTypes Server => LicensingType.FNOServerTypes.Test;
    }

    internal class TestFeature : IFeature
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public string VendorString { get; set; }
        public string Notice => null;
        public DateTime? StartDate => null;
        public DateTime? Expiration { get; set; }
        public DateTime? Issued => null;
        public int Count => 1;
        public bool IsPerpetual => false;
        public int AvailableAcquisitionCount => 1;
        public IDictionary<string, IEnumerable<string>> HostIds => null;
        public ErrorCode Status { get; set; }
        public ErrorCode ValidStatusForAcquisition() => Status;
    }

    public class FeatureCheckTests
    {
        [Theory]
        [InlineData(false, "6001550")]
        [InlineData(true, "6000010")]
        public void FactoryHandler_RefusesSmartScanLive_WithTheReason(bool testServer, string firmCode)
        {
            var info = testServer ? new TestServerLicensingInfo() : new SmartScanLiveLicensingInfo();
            var handler = AnalyticsFeatureLicenceHandlerFactory.CreateHandler(info, typeof(FeatureCheckTests).Assembly, null);

            Assert.Equal(FeatureLicenceHandler.Implementation.Wibu, handler.GetImplementation());
            Assert.False(handler.IsLicenceValid(info.SmartScanLiveFeature, info.MaintenancePeriodDays, out string error, out string nearlyExpired));
            Assert.Contains("SMARTSCAN_LIVE", error);
            Assert.Contains(firmCode, error);
            Assert.Equal("", nearlyExpired);
        }

        [Theory]
        [InlineData("No valid licence found.", null, FeatureError.ErrorType.NotFound, "SmartScan Live: No valid licence found.")]
        [InlineData("Refused.", null, FeatureError.ErrorType.OtherError, "SmartScan Live: Refused.")]
        [InlineData(null, "Expires soon.", FeatureError.ErrorType.NearlyExpired, "SmartScan Live: Expires soon.")]
        public void FeatureError_TypeAndText(string error, string nearlyExpired, FeatureError.ErrorType type, string text)
        {
            var featureError = new FeatureError { Feature = new SmartScanLiveLicensingInfo().SmartScanLiveFeature, ErrorMessage = error, NearlyExpiredMessage = nearlyExpired };

            Assert.Equal(type, featureError.Type);
            Assert.Equal(text, featureError.ToString());
        }
    }

    public class AboutScreenLicenceTests
    {
        [Fact]
        public void FriendlyNames_FromTheLicensableFeatures_AsTheAppBuildsThem()
        {
            var info = new SmartScanLiveLicensingInfo();
            var lookup = new LicenceFriendlyNameLookup(info.LicensableFeatures.Select(x => x.FeatureCode), info.LicensableFeatures.Select(x => x.FeatureName));

            Assert.Equal("SmartScan Live Align VMT", lookup.GetFriendlyName("SMARTSCAN_LIVE_ALIGN_VMT"));
            Assert.Equal("OTHER_CODE", lookup.GetFriendlyName("OTHER_CODE"));
            Assert.Throws<InvalidOperationException>(() => new LicenceFriendlyNameLookup(new[] { "A" }, new string[0]));
        }

        [Fact]
        public void WibuHandler_HasNoLicenceRows_WhenNothingIsInstalled()
        {
            var info = new SmartScanLiveLicensingInfo();

            Assert.Null(AnalyticsFeatureLicenceHandlerFactory.CreateHandler(info, null, null).GetLicenceInfo(info.LicensableFeatures));
        }

        [Fact]
        public void WibuLicenceRows_AreGroupedByTicket_WithTheirMaintenance()
        {
            var maintenanceEnd = new DateTime(2025, 3, 31);
            var rows = ActivationIDFeatures.CreateLicenceList(new[]
            {
                new WibuProductItem { TicketId = "T1", ProductEnum = Product.SMARTSCAN_LIVE, MaintenanceIsPerpetual = true },
                new WibuProductItem { TicketId = "T2", ProductEnum = Product.SMARTSCAN_LIVE_ALIGN, MaintenanceEndDateTime = maintenanceEnd },
                new WibuProductItem { TicketId = "T1", ProductEnum = Product.SMARTSCAN_LIVE_ALIGN_VMT },
            });

            Assert.Equal(new[] { "T1", "T2" }, rows.Select(x => x.ActivationID));
            Assert.Equal(new[] { "SMARTSCAN_LIVE", "SMARTSCAN_LIVE_ALIGN_VMT" }, rows[0].GetFeatures().Select(x => x.Code));
            Assert.Equal(new[] { MessageStrings.PERPETUAL, null }, rows[0].GetFeatures().Select(x => x.MaintenanceExpiryDisplayInfo));
            Assert.Equal(maintenanceEnd.ToString("dd-MMM-yyyy"), rows[1].GetFeatures().Single().MaintenanceExpiryDisplayInfo);
        }

        [Theory]
        [InlineData("2024.2", "2024-02-29")]
        [InlineData("1", null)]
        public void FlexeraLicenceRows_TakeTheMaintenanceEndFromTheVersion(string version, string expectedEnd)
        {
            var feature = new TestFeature { Name = "SMARTSCAN_LIVE_MAINT_FEATURE", Version = version };

            var row = ActivationIDFeatures.CreateLicenceList(new IFeature[] { feature }).Single();
            var info = (LicenceFeatureInfo)row.GetFeatures().Single();

            Assert.Equal(GarviTor.Licensing.Localisation.UIStrings.UNKNOWN, row.ActivationID);
            Assert.Equal(expectedEnd == null ? (DateTime?)null : DateTime.Parse(expectedEnd), info.MaintenanceExpiry);
        }

        [Theory]
        [InlineData(ErrorCode.NoError, " Vendor A ", true, "Vendor A")]
        [InlineData(ErrorCode.EntitlementHasExpired, null, false, null)]
        public void FeatureExtensions_AcquirableOnlyOnNoError_AndTrimVendor(ErrorCode status, string vendor, bool acquirable, string trimmed)
        {
            var feature = new TestFeature { Status = status, VendorString = vendor };

            Assert.Equal(acquirable, feature.CanBeAcquired());
            Assert.Equal(trimmed, feature.TrimmedVendorString());
        }
    }

    public class LicenceManagerTests
    {
        [Theory]
        [InlineData(false, typeof(OEMLicenceManager))]
        [InlineData(true, typeof(GarviTorLicenceManager))]
        public void OpenLicenceManager_WithoutRegistryEntry_ReportsIt(bool garviTorOwned, Type managerType)
        {
            AnalyticsLicensingInfo info = garviTorOwned ? new SiteMonitorLiveLicensingInfo() : new SmartScanLiveLicensingInfo();
            var manager = LicenceManager.CreateLicenceManager(info);

            Assert.IsType(managerType, manager);
            Assert.False(manager.DisplayLicenceManager(out string error));
            Assert.Equal(ErrorStrings.COULD_NOT_FIND_LICENCE_MANAGER_LOCATION + " " + ErrorStrings.REGISTRY_KEY_COULD_NOT_BE_FOUND, error);
            Assert.False(manager.IsRunning());
        }
    }
}
