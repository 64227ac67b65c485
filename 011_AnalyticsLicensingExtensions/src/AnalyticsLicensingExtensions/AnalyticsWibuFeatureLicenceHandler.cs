/*
 * Checks feature licences through the static WibuLicensing API, keyed by a firm code picked once
 * from the server type in the constructor. Each IsLicenceValid overload runs the same access
 * check, passing the release date string kept by the base class. The longer overloads add an
 * expiry warning that is computed separately. Licence listing queries installed products by server
 * type rather than by firm code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlxDotNetClient;
using GarviTor.Licensing.Utilities;

namespace AnalyticsLicensingExtensions
{
    public class AnalyticsWibuFeatureLicenceHandler : AnalyticsFeatureLicenceHandler
    {
        private readonly WibuLicensing.FirmCode m_ServerFirmCode;

        public AnalyticsWibuFeatureLicenceHandler(LicensingType.FNOServerTypes server, string binaryReleaseDateString = "") : base(server, binaryReleaseDateString)
        {
            // Only Server6001550 maps to Analytics6001550; any other server type gets the second
            // firm code.
            if (server == LicensingType.FNOServerTypes.Server6001550) {
                m_ServerFirmCode = WibuLicensing.FirmCode.Analytics6001550;
            }
            else {
                m_ServerFirmCode = WibuLicensing.FirmCode.GarviTor6000010;
            }
        }

        public override bool IsLicenceValid(LicensedFeature licensedFeature, out string errorMessage)
        {
            // The base release date string is passed as given, and it is empty when the handler
            // was built without one.
            var result = WibuLicensing.CanAccessProduct(m_ServerFirmCode, licensedFeature.WibuProduct, m_BinaryReleaseDateString, out errorMessage);
            return result;
        }

        public override bool IsLicenceValid(LicensedFeature licensedFeature, out string errorMessage, out string nearlyExpiredMessage)
        {
            var validity = IsLicenceValid(licensedFeature, out errorMessage);
            // The warning is fetched whether or not the access check passed, so an invalid licence
            // can still carry a warning; the window is fixed at 14 days here.
            nearlyExpiredMessage = WibuLicensing.GetExpirationWarningIfSoon(m_ServerFirmCode, licensedFeature.WibuProduct, 14);
            return validity;
        }

        public override bool IsLicenceValid(LicensedFeature licensedFeature, int warnIfExpiryWithinThisManyDays, out string errorMessage, out string nearlyExpiredMessage)
        {
            var validity = IsLicenceValid(licensedFeature, out errorMessage);
            nearlyExpiredMessage = WibuLicensing.GetExpirationWarningIfSoon(m_ServerFirmCode, licensedFeature.WibuProduct, warnIfExpiryWithinThisManyDays);
            return validity;
        }

        public override LicenceDisplayData.ActivationIDFeatures[] GetLicenceInfo(List<LicensedFeature> relevantFeatures)
        {
            // Keeps only the installed licensed products whose ProductEnum matches a requested
            // feature's WibuProduct.
            var installedWibuProducts = WibuLicensing.GetInstalledWibuProductItems(m_ServerType, WibuLicensing.LicenceQueryType.IsLicenced);
            var relevantProductEnums = relevantFeatures.Select(x => x.WibuProduct);
            return LicenceDisplayData.ActivationIDFeatures.CreateLicenceList(installedWibuProducts.Where(x => relevantProductEnums.Contains(x.ProductEnum)));
        }

        public override FeatureLicenceHandler.Implementation GetImplementation()
        {
            return FeatureLicenceHandler.Implementation.Wibu;
        }
    }
}
