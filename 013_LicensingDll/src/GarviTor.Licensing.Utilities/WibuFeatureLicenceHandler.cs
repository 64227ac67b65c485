/*
 * Checks Wibu licences for an application that needs at least one product from a set. The
 * constructor picks the firm code from the server type and takes the product set from the
 * application info. If that set is null, it uses a one-item list holding the info's single
 * product. Both checks ask WibuLicensing about each product, passing the stored release date
 * string.
 */
using System.Collections.Generic;
using System.Linq;

using GarviTor.Utilities.Collections;

namespace GarviTor.Licensing.Utilities
{
    // V3 version of licensing using Wibu
    public class WibuFeatureLicenceHandler : FeatureLicenceHandler
    {
        public WibuFeatureLicenceHandler(ApplicationLicenceInfo applicationLicenceInfo, string binaryReleaseDateString = "")
        : base(applicationLicenceInfo, binaryReleaseDateString)
        {
            // ApplicationLicenceInfo.ServerType always returns Production, so the first value is
            // chosen and the Universal initializer is always replaced.
            m_ServerCode = (WibuLicensing.FirmCode)(m_ServerType == LicensingType.FNOServerTypes.Production ? 6001550 : 6000010);

            if (applicationLicenceInfo.WibuProductSetNeedJustOneValid != null)
                m_ProductSetNeedJustOneValid = applicationLicenceInfo.WibuProductSetNeedJustOneValid;
            else
                m_ProductSetNeedJustOneValid = new List<WibuLicensing.Product>() { applicationLicenceInfo.WibuProduct };
        }

        public override Implementation GetImplementation()
        {
            return Implementation.Wibu;
        }

        /// <summary>
        /// The loop stops at the first accessible product, so errorMessage comes from that call. If
        /// none pass, it holds the last product's message; an empty set returns false with an empty
        /// message.
        /// </summary>
        public override bool IsLicenceValid(out string errorMessage)
        {
            errorMessage = "";

            foreach (WibuLicensing.Product product in m_ProductSetNeedJustOneValid)
            {
                if (WibuLicensing.CanAccessProduct(m_ServerCode, product, m_BinaryReleaseDateString, out errorMessage))
                    return true;
            }

            return false;
        }

        public override bool IsLicenceValid(out string errorMessage, out string nearlyExpiredMessage)
        {
            errorMessage = "";
            nearlyExpiredMessage = "";

            List<string> nearlyExpiredMessageList = new List<string>();
            bool validLicenceFound = false;
            // Unlike the single-message check, this tries every product, collecting warnings from
            // each valid one: valid A and B with warnings give "A warnA" and "B warnB" joined by
            // CRLF.
            foreach (WibuLicensing.Product product in m_ProductSetNeedJustOneValid)
            {
                if (WibuLicensing.CanAccessProduct(m_ServerCode, product, m_BinaryReleaseDateString, out errorMessage))
                {
                    validLicenceFound = true;
                    string nearlyExpired = WibuLicensing.GetExpirationWarningIfSoon(m_ServerCode, product, 14);
                    if (!string.IsNullOrEmpty(nearlyExpired))
                        nearlyExpiredMessageList.Add($"{product} {nearlyExpired}");
                }
            }

            if (!nearlyExpiredMessageList.IsNullOrEmpty())
                nearlyExpiredMessage = string.Join("\r\n", nearlyExpiredMessageList);
            return validLicenceFound;
        }

        private readonly List<WibuLicensing.Product> m_ProductSetNeedJustOneValid;
        private readonly WibuLicensing.FirmCode m_ServerCode = WibuLicensing.FirmCode.Universal;
    }
}
