using System;
using System.Collections.Generic;
using System.Linq;
using AnalyticsLicensingExtensions;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part011.ApplicationLicenceJob
{
    public class ApplicationLicenceTests
    {
        // As 012's App builds its licence (ApplicationHelpers.cs, static App()).
        private static ApplicationLicence CreateAsTheAppDoes(SmartScanLiveLicensingInfo info, bool withImportantFeature)
        {
            var licence = new ApplicationLicence(info, typeof(ApplicationLicence).Assembly, true, new DateTime(2022, 01, 31), null)
            {
                RequestedFeatures =
                {
                    info.SmartScanLiveFeature,
                    info.SmartScanLiveAlignFeature,
                    info.SmartScanLiveAlignVMTFeature
                },
                FriendlyNameLookup = new LicenceFriendlyNameLookup
                (
                    info.LicensableFeatures.Select(x => x.FeatureCode),
                    info.LicensableFeatures.Select(x => x.FeatureName)
                ),
                MaintenancePeriodDays = info.MaintenancePeriodDays
            };
            if (withImportantFeature)
                licence.ImportantFeatures.Add(info.SmartScanLiveFeature);
            return licence;
        }

        // With no important feature the check must still need a licensed feature (all of none would pass).
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SmartScanLive_CheckFindsNoLicensedFeature_AndTheReCheckStaysRefused(bool withImportantFeature)
        {
            var info = new SmartScanLiveLicensingInfo();
            var licence = CreateAsTheAppDoes(info, withImportantFeature);

            Assert.False(licence.CheckLicence(out List<FeatureError> errors));
            Assert.Empty(licence.LicensedFeatures);
            Assert.Equal(licence.RequestedFeatures, errors.Select(x => x.Feature));
            Assert.All(errors, x => Assert.Equal(FeatureError.ErrorType.OtherError, x.Type));
            Assert.All(errors.Zip(new[] { "SMARTSCAN_LIVE", "SMARTSCAN_LIVE_ALIGN", "SMARTSCAN_LIVE_ALIGN_VMT" }),
                x => Assert.Contains(" " + x.Second + " ", x.First.ErrorMessage));

            // PromptAndRelicense first asks with a WPF dialog, then opens the licence manager, then runs this re-check;
            // the App prompts again while its condition holds.
            Assert.False(licence.FeatureCheck(out errors));
            Assert.Equal(3, errors.Count);
            Assert.False(licence.ImportantFeatures.Count == 0 ? licence.AnyFeaturesLicensed : licence.ImportantFeaturesLicensed);
        }
    }
}
