/*
 * Builds display line items that group licence features under an activation ID, for either
 * licensing source. The Wibu overload converts each product item to a LicenceFeatureInfo and files
 * it under its TicketId, so items sharing a ticket share one entry. The IFeature overload wraps
 * each feature in its own entry labelled with the unknown string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataModel.Licences;
using AnalyticsLicensingExtensions.LicenceDisplayData;
using GarviTor.Licensing.Localisation;
using GarviTor.Licensing.Utilities;
using static GarviTor.Licensing.Utilities.WibuLicensing;
using FlxDotNetClient;

namespace AnalyticsLicensingExtensions.LicenceDisplayData
{
    public class ActivationIDFeatures : IPerpetualLicenceLineItem
    {
        #region Properties

        public string ActivationID { get; }
        /// <summary>
        /// Private, but GetFeatures hands out this same list, so callers can change its contents.
        /// </summary>
        private IList<IPerpetualLicensingLineItemFeature> Features { get; }
        #endregion

        #region 

        public ActivationIDFeatures(string activationID)
        {
            ActivationID = activationID;
            Features = new List<IPerpetualLicensingLineItemFeature>();
        }

        public static ActivationIDFeatures[] CreateLicenceList(IEnumerable<WibuProductItem> wibuLicences)
        {
            // Null or empty input yields null rather than an empty array, so callers must check
            // for null.
            if (wibuLicences == null || wibuLicences.Count() == 0)
                return null;

            var ret = new List<ActivationIDFeatures>();
            foreach (var wibuLicence in wibuLicences)
            {
                var featureInfo = new LicenceFeatureInfo(wibuLicence);

                // A linear lookup keeps entries in first-seen order. For example, tickets A, B, A
                // give two entries, with A holding two features. The cost grows quadratically with
                // the input size.
                var licenceDisplay = ret.FirstOrDefault(x => x.ActivationID == wibuLicence.TicketId);
                if (licenceDisplay == null)
                {
                    licenceDisplay = new ActivationIDFeatures(wibuLicence.TicketId);
                    ret.Add(licenceDisplay);
                }

                licenceDisplay.Features.Add(featureInfo);
            }
            return ret.ToArray();
        }

        public static ActivationIDFeatures[] CreateLicenceList(IEnumerable<IFeature> featureCollection)
        {
            if (featureCollection == null || featureCollection.Count() == 0)
                return null;

            var ret = new List<ActivationIDFeatures>();
            foreach (var feature in featureCollection)
            {
                var featureInfo = new LicenceFeatureInfo(feature);

                // No grouping happens here: three features give three entries, each with the same
                // unknown ID and one feature.
                var licenceDisplay = new ActivationIDFeatures(UIStrings.UNKNOWN);
                ret.Add(licenceDisplay);

                licenceDisplay.Features.Add(featureInfo);
            }
            return ret.ToArray();
        }
        public IList<IPerpetualLicensingLineItemFeature> GetFeatures() { return Features; }
        #endregion
    }
}
