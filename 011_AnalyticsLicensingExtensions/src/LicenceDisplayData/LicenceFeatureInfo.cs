/*
 * Wraps one licence feature from either source as display data. It records a code, an expiry and a
 * maintenance end, with a perpetual flag for Wibu items.
 */
using System;
using DataModel.Licences;
using GarviTor.Licensing.Utilities;
using static GarviTor.Licensing.Utilities.WibuLicensing;
using FlxDotNetClient;
using AnalyticsLicensingExtensions.Localisation;

namespace AnalyticsLicensingExtensions.LicenceDisplayData
{
    /// <summary>
    /// Wrapper class for displaying the info about licences in datagrids
    /// </summary>
    public class LicenceFeatureInfo : IPerpetualLicensingLineItemFeature
    {
        /// <summary>
        /// Day, abbreviated month name and four-digit year; month names follow the current culture.
        /// </summary>
        private const string s_DateFormat = "dd-MMM-yyyy";
        #region Properties

        public string Code { get; }

        public DateTime? Expiry { get; }

        public DateTime? MaintenanceExpiry { get; }
        public bool MaintenanceIsPerpetual { get; }
        /// <summary>
        /// Returns the perpetual label, else the formatted date, or null when no maintenance date
        /// is known.
        /// </summary>
        public string MaintenanceExpiryDisplayInfo
        {
            get
            {
                if (MaintenanceIsPerpetual)
                    return MessageStrings.PERPETUAL;
                else
                    return MaintenanceExpiry?.ToString(s_DateFormat);
            }
        }
        #endregion

        public LicenceFeatureInfo(WibuProductItem wibuFeature)
        {
            Code = wibuFeature.ProductEnum.ToString();

            // Perpetual items never record a maintenance end date, so the display shows only the
            // label.
            if (wibuFeature.MaintenanceIsPerpetual)
                MaintenanceIsPerpetual = true;
            else
                MaintenanceExpiry = wibuFeature.MaintenanceEndDateTime;

            Expiry = wibuFeature.ExpirationDateTime;
        }

        public LicenceFeatureInfo(IFeature feature)
        {
            Code = feature.Name;

            // The version encodes a year and month, and maintenance runs to that month's last day.
            // For example, month 2 of a non-leap year gives day 28. If parsing fails, the date
            // stays null and the display shows nothing.
            if (FlexeraUtilities.GetDateFromVersion(feature.Version, out int year, out int month))
            {
                MaintenanceExpiry = new DateTime(year, month, DateTime.DaysInMonth(year, month));
            }

            Expiry = feature.Expiration;
        }
    }
}
