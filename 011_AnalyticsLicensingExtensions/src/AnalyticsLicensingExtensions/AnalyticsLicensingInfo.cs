/*
 * Supplies per-product licensing settings: subclasses must give a software name and may override
 * any other property, and each property falls back to the shared defaults class. The folder name
 * and company long name are built from the short name, so overriding the short name also moves the
 * licence folder.
 */
using System;
using System.IO;
using GarviTor.Licensing.Utilities;

namespace AnalyticsLicensingExtensions
{
    public abstract class AnalyticsLicensingInfo
    {
        public abstract string SoftwareName { get; }
        public virtual string LicenceNotFoundErrorMessage => AnalyticsLicensingInfoDefaults.LicenceNotFoundErrorMessage;
        public virtual LicensingCompany Owner => AnalyticsLicensingInfoDefaults.Owner;
        public virtual LicensingType.FNOServerTypes Server => AnalyticsLicensingInfoDefaults.Server;
        public virtual LicensingType.SecureAnchoringTypes Anchor => AnalyticsLicensingInfoDefaults.Anchor;
        public virtual string CompanyShortName => AnalyticsLicensingInfoDefaults.CompanyShortName;
        public virtual string CompanyLongName => AnalyticsLicensingInfoDefaults.CompanyLongName;
        /// <summary>
        /// Uses the overridable CompanyShortName rather than the default one, so a product with
        /// short name X gets the common application data folder joined with "X Licensing".
        /// </summary>
        public virtual string LicenceFolderName => Path.Combine(AnalyticsLicensingInfoDefaults.LicenceFolderPath, CompanyShortName + " Licensing");
        public virtual int MaintenancePeriodDays => AnalyticsLicensingInfoDefaults.MaintenancePeriodDays;
    }

    public static class AnalyticsLicensingInfoDefaults
    {
        public static string LicenceNotFoundErrorMessage => Localisation.ErrorStrings.NO_VALID_LICENCE_FOUND;
        public static LicensingCompany Owner => LicensingCompany.GarviTor;
        public static LicensingType.FNOServerTypes Server => LicensingType.FNOServerTypes.Server6001550;
        public static LicensingType.SecureAnchoringTypes Anchor => LicensingType.SecureAnchoringTypes.GarviTor;
        /// <summary>
        /// Falls back to an empty string when the constant is null, which would make the folder
        /// name just " Licensing".
        /// </summary>
        public static string CompanyShortName => Utilities.Constants.GarviTor.Name ?? "";
        public static string CompanyLongName => CompanyShortName + " Ltd";
        public static string LicenceFolderPath => Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        public static string LicenceFolderName => Path.Combine(LicenceFolderPath, CompanyShortName + " Licensing");
        public static int MaintenancePeriodDays => 21;
    }
}
