/*
 * Checks, activates and deactivates feature licences through the licensing client library for one
 * application on one machine. Each public check first rebuilds the shared licensing object through
 * InitialiseLicensing. CreateLicensingObject reads or creates a version-tagged UUID file to fix
 * the licence format, host ID and trusted storage folder before the object exists. The checks then
 * filter the library's feature collection by name, version and maintenance dates. Activation and
 * deactivation build capability requests that are either written to files for offline exchange or
 * sent to the selected server, and the reply is processed through the same licensing object. Most
 * methods report failure as a false return plus a message rather than by throwing.
 */
using FlxDotNetClient;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GarviTor.Licensing.Localisation;
using GarviTor.Licensing.IdentityData;
using GarviTor.Utilities.Extensions;
using System.IO;
using System.Text;
using System.Security;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

namespace GarviTor.Licensing.Utilities
{
    /// <summary>
    /// An instance keeps the licensing object, the established licence format, the licence folder
    /// and the host ID between calls. The order in which folder setters and checks are called on
    /// one instance therefore decides which folder and host ID are used.
    /// </summary>
    public class FlexeraUtilities
    {
        /// <summary>
        /// Picks the built-in identity data from the pair of server type and secure anchoring type;
        /// for example, UAT with Reduced anchoring takes the secure-lite test identity. An
        /// anchoring value outside the three listed throws ArgumentException. Only the UAT branch
        /// replaces the server and portal URLs; the production branch keeps the defaults set by the
        /// field initialisers.
        /// </summary>
        public FlexeraUtilities( LicensingType licensingType )
        {
            m_LicensingType = licensingType;

            switch( licensingType.ServerType )
            {
            case LicensingType.FNOServerTypes.UAT:
                m_ServerURL = s_UATServerURL;
                CustomerPortalURL = s_UATCustomerPortalURL;
                // Each anchoring value maps to a different identity blob, so the anchoring chosen
                // here must match the one the installed licences were created with.
                if( licensingType.Anchoring == LicensingType.SecureAnchoringTypes.None )
                    m_IdentityData = TestIdentityClient.IdentityData;
                else if( licensingType.Anchoring == LicensingType.SecureAnchoringTypes.Full )
                    m_IdentityData = TestIdentityClientSecure.IdentityData;
                else if( licensingType.Anchoring == LicensingType.SecureAnchoringTypes.Reduced )
                    m_IdentityData = TestIdentityClientSecureLite.IdentityData;
                else
                    throw new ArgumentException( "Unrecognised secure anchoring type." );
                break;

            case LicensingType.FNOServerTypes.Production:
                if( licensingType.Anchoring == LicensingType.SecureAnchoringTypes.None )
                    m_IdentityData = ProductionIdentityClient.IdentityData;
                else if( licensingType.Anchoring == LicensingType.SecureAnchoringTypes.Full )
                    m_IdentityData = ProductionIdentityClientSecure.IdentityData;
                else if( licensingType.Anchoring == LicensingType.SecureAnchoringTypes.Reduced )
                    m_IdentityData = ProductionIdentityClientSecureLite.IdentityData;
                else
                    throw new ArgumentException( "Unrecognised secure anchoring type." );
                break;
            }
        }

        /// <summary>
        /// Uses caller-supplied identity data instead of the built-in blobs. The server type is
        /// read only to switch the URLs to UAT; any other type keeps the production defaults from
        /// the field initialisers.
        /// </summary>
        public FlexeraUtilities( LicensingType licensingType, byte[] identityData )
        {
            m_LicensingType = licensingType;

            if( licensingType.ServerType == LicensingType.FNOServerTypes.UAT )
            {
                m_ServerURL = s_UATServerURL;
                CustomerPortalURL = s_UATCustomerPortalURL;
            }

            m_IdentityData = identityData;
        }

        /// <summary>
        /// Restores a folder saved earlier by SetAndStoreLicenceFolder. Only the first line of the
        /// per-user file is read, and it is applied only when it names an existing directory, so a
        /// missing, empty or stale file leaves the current folder unchanged.
        /// </summary>
        public void SetLicenceFolderFromFileIfExists()
        {
            if( File.Exists( s_FileContainingUserSetLicenceFolder ) )
            {
                using( StreamReader streamReader = new StreamReader( s_FileContainingUserSetLicenceFolder ) )
                {
                    string line = streamReader.ReadLine();
                    // Directory.Exists returns false for a null line, which covers an empty file.
                    if( Directory.Exists( line ) )
                    {
                        m_FixedLicenceFolder = line;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the folder in memory and persists it so that a later
        /// SetLicenceFolderFromFileIfExists restores it. The folder itself is neither checked nor
        /// created here.
        /// </summary>
        public void SetAndStoreLicenceFolder( string licensingFolderName )
        {
            m_FixedLicenceFolder = licensingFolderName;

            // File.WriteAllText does not create missing directories, so the settings file's
            // directory is created first.
            Directory.CreateDirectory( Path.GetDirectoryName( s_FileContainingUserSetLicenceFolder ) );
            File.WriteAllText( s_FileContainingUserSetLicenceFolder, licensingFolderName );
        }

        /// <summary>
        /// Changes the folder for this instance only; nothing is persisted. Like the other setters,
        /// it affects where licences live only when the licensing object is next created, because
        /// the folder is read during format detection.
        /// </summary>
        public void SetFixedLicenceFolder( string licensingFolderName )
        {
            m_FixedLicenceFolder = licensingFolderName;
        }

		/// <summary>
		/// Builds a fresh licensing object, registers trusted storage as a licence source and runs
		/// the clock windback check. Every public licence check calls this first, so each check
		/// starts from a newly created object. Exceptions are turned into a false return with a
		/// formatted message.
		/// </summary>
		public bool InitialiseLicensing (out string errorMessage)
        {
            errorMessage = string.Empty;

            // CreateLicensingObject builds only when the field is null, so the old object is
            // disposed and cleared here to force format detection and creation to run again.
            if (m_Licensing != null)
            {
                m_Licensing.Dispose();
                m_Licensing = null;
            }

            try
            {
                // On failure m_Licensing stays null and the message may be empty, which is why the
                // generic text is filled in below.
                CreateLicensingObject( out errorMessage );
                if( m_Licensing == null )
                {
					if (string.IsNullOrEmpty(errorMessage))
                        errorMessage = ErrorStrings.LICENSING_COULD_NOT_BE_INITIALISED;
                    return false;
                }

                // Trusted storage is added as a source before the windback check and before any
                // feature query that later callers make.
                m_Licensing.LicenseManager.AddTrustedStorageLicenseSource();

                // The result of the whole initialisation is the result of the windback check.
                return ClockWindbackCheck(m_Licensing, out errorMessage);
            }
            catch ( PublicLicensingException ple )
            {
                // Library exception messages are cut down to their readable part before being
                // placed in the localised template.
                errorMessage = string.Format (ErrorStrings.LICENSE_CHECK_FAILED_REASON, ExtractInfoFromExceptionMessage (ple));
                return false;
            }
            catch ( Exception ex )
            {
                errorMessage = string.Format( ErrorStrings.LICENSE_CHECK_FAILED_REASON, ex.Message );
                return false;
            }
        }


        /// <summary>
        /// Checks that an acquirable feature with this name, and optionally this version, exists.
        /// When a release date string parses, it also checks that the best maintenance end among
        /// the matching features is not before that date. The nearly-expired warning is filled only
        /// on success.
        /// </summary>
        public bool IsFeatureVersionLicensedV2(string featureName, string featureVersion, string compiledReleaseDateString, out string errorMessage, out string nearlyExpiredMessage, int warnIfExpiryWithinThisManyDays = s_WarnIfExpiryWithinThisManyDays)
        {
            errorMessage = "";
            nearlyExpiredMessage = "";

            if (string.IsNullOrEmpty(featureName))
            {
                errorMessage = ErrorStrings.NO_FEATURE_ID_PROVIDED;
                return false;
            }

            // "0.0" acts as the "any version" sentinel here. It is also what
            // ConvertVersionToComparableString returns for an unparseable version.
            if (string.IsNullOrEmpty(featureVersion))
                featureVersion = "0.0";

            bool useCompiledReleaseDate = false;
            DateTime compiledReleaseDate = new DateTime();
            // An unparseable date string leaves useCompiledReleaseDate false, which quietly skips
            // the maintenance-date check instead of failing.
            if (!string.IsNullOrEmpty(compiledReleaseDateString))
            {
                useCompiledReleaseDate = DateTime.TryParse (compiledReleaseDateString, out compiledReleaseDate);
            }

            if (!InitialiseLicensing (out errorMessage))
            {
                return false;
            }

			try
			{
				// The query is lazy, so each Count() and each later loop enumerates the library's
				// collection again. Only features the library reports as acquirable are kept.
				IEnumerable<IFeature> matchingFeatures = m_Licensing.LicenseManager.GetFeatureCollection(LicenseSourceOption.Auto)
					.Where( f => f.CanBeAcquired() )
					.Where( f => f.Name == featureName );

				if (matchingFeatures == null || matchingFeatures.Count() <= 0)
				{
					errorMessage = ErrorStrings.REQUESTED_FEATURE_NOT_LICENSED;
					return false;
				}

				if (featureVersion != "0.0")
				{
					// Both sides are compared in normalised form, so "2021.3" and "2021.03" both
					// become "2021.00003" and match.
					matchingFeatures = matchingFeatures.Where(f => ConvertVersionToComparableString(f.Version) == ConvertVersionToComparableString(featureVersion));
					if (matchingFeatures == null || matchingFeatures.Count() <= 0)
					{
						errorMessage = ErrorStrings.VERSION_NOT_LICENSED;
						return false;
					}
				}

                if (useCompiledReleaseDate)
                {
                    List<MaintenanceEndInfo> maintenanceEndInfoList = new List<MaintenanceEndInfo>();
                    foreach (IFeature feature in matchingFeatures)
                    {
                        // A feature with no notice, or with a notice that fails to parse,
                        // contributes an Infinite end. Such a feature therefore always lets the
                        // release pass.
                        FnoNoticeData noticeData = FnoNoticeData.FromFeature(feature);
                        maintenanceEndInfoList.Add( noticeData.MaintenanceEndInfo );
                    }

                    MaintenanceEndInfo bestMaintenanceEndInfo;

                    if (!GetBestMaintenanceEndInfo(maintenanceEndInfoList, out bestMaintenanceEndInfo))
                    {
                        errorMessage = "Unable to extract maintenance data from licence.";
                        return false;
                    }

                    // Only a dated end can reject the release. For example, an end of 2023-06-30
                    // with a release date of 2023-07-01 fails, while an equal date passes.
                    if (bestMaintenanceEndInfo.EndType == MaintenanceEndType.Date && bestMaintenanceEndInfo.EndDate < compiledReleaseDate)
                    {
                        errorMessage = String.Format ("The current release is not permitted by this licence (binary release date: {0}, licence maintenance date: {1}).", compiledReleaseDateString, bestMaintenanceEndInfo.EndDateString );
                        return false;
                    }
                }

                // The "0.0" sentinel is passed on as an empty version so that the expiry warning
                // looks at every version of the feature.
                CheckForNearlyExpired(m_Licensing, new LicensedFeature(featureName, "", featureVersion == "0.0" ? "" : featureVersion), warnIfExpiryWithinThisManyDays, out nearlyExpiredMessage);

                return true;
            }
            catch (PublicLicensingException ple)
            {
                errorMessage = string.Format( ErrorStrings.LICENSE_CHECK_FAILED_REASON , ExtractInfoFromExceptionMessage( ple ) );
                return false;
            }
            catch (Exception ex)
            {
                errorMessage = string.Format( ErrorStrings.LICENSE_CHECK_FAILED_REASON , ex.Message );
                return false;
            }
        }

        /// <summary>
        /// Picks the most generous maintenance end from the list. Any Infinite entry wins at once;
        /// otherwise the latest EndDate wins, and on a tie the earlier entry is kept. For example,
        /// [2022-01-01, 2023-06-30, Infinite] gives Infinite, and [2022-01-01, 2023-06-30] gives
        /// 2023-06-30. An empty list returns false with a default Infinite value in the out
        /// parameter.
        /// </summary>
        private bool GetBestMaintenanceEndInfo(List<MaintenanceEndInfo> maintenanceEndInfoList, out MaintenanceEndInfo bestMaintenanceEndInfo)
        {
            bestMaintenanceEndInfo = new MaintenanceEndInfo();

            if (maintenanceEndInfoList.Count <= 0)
                return false;

            bestMaintenanceEndInfo = maintenanceEndInfoList[0];
            if (bestMaintenanceEndInfo.EndType == MaintenanceEndType.Infinite)
                return true;

            for (int i = 1; i < maintenanceEndInfoList.Count; i++)
            {
                MaintenanceEndInfo maintenanceEndInfo = maintenanceEndInfoList[i];
                if (maintenanceEndInfo.EndType == MaintenanceEndType.Infinite)
                {
                    bestMaintenanceEndInfo = maintenanceEndInfo;
                    return true;
                }

                if (maintenanceEndInfo.EndDate > bestMaintenanceEndInfo.EndDate)
                    bestMaintenanceEndInfo = maintenanceEndInfo;
            }

            return true;
        }

        /// <summary>
        /// Same acquirable-feature lookup as IsFeatureVersionLicensedV2, but with no maintenance
        /// check. An empty or null version in the request means any version. The feature code is
        /// not checked up front, so an empty code simply finds no match.
        /// </summary>
        public bool IsFeatureVersionLicensed ( LicensedFeature requestedFeature, out string errorMessage, out string nearlyExpiredMessage, int warnIfExpiryWithinThisManyDays = s_WarnIfExpiryWithinThisManyDays)
        {
            errorMessage = string.Empty;
            nearlyExpiredMessage = string.Empty;

            if (!InitialiseLicensing(out errorMessage))
            {
                return false;
            }

            try
            {
				IEnumerable<IFeature> matchingFeatures = m_Licensing.LicenseManager.GetFeatureCollection( LicenseSourceOption.Auto )
                    .Where( f => f.CanBeAcquired() )
					.Where( f => f.Name == requestedFeature.FeatureCode);

				// The version filter is applied only when the request names a version; otherwise
				// every acquirable feature with the code counts.
				if (matchingFeatures != null && !string.IsNullOrEmpty (requestedFeature.Version))
					matchingFeatures = matchingFeatures.Where(f => ConvertVersionToComparableString (f.Version) == ConvertVersionToComparableString (requestedFeature.Version));

				if (matchingFeatures == null || matchingFeatures.Count() < 1)
				{
					errorMessage = ErrorStrings.REQUESTED_FEATURE_NOT_LICENSED;
					return false;
				}

                CheckForNearlyExpired(m_Licensing, requestedFeature, warnIfExpiryWithinThisManyDays, out nearlyExpiredMessage);

                return true;
            }
            catch (PublicLicensingException ple)
            {
                errorMessage = string.Format(ErrorStrings.LICENSE_CHECK_FAILED_REASON, ExtractInfoFromExceptionMessage(ple));
                return false;
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(ErrorStrings.LICENSE_CHECK_FAILED_REASON, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Treats the feature's version as a year.month maintenance end and rejects software built
        /// after the last second of that month. The newest matching version is acquired to read
        /// that version, and the licence is handed back straight away.
        /// </summary>
        public bool IsFeatureWithinMaintenancePeriod(LicensedFeature requestedFeature, DateTime? softwareCreationDate, Assembly applicationAssembly, out string errorMessage, out string nearlyExpiredMessage, int warnIfExpiryWithinThisManyDays = s_WarnIfExpiryWithinThisManyDays)
        {
            errorMessage = string.Empty;
            nearlyExpiredMessage = string.Empty;

            if (!InitialiseLicensing(out errorMessage))
            {
                return false;
            }

            try
            {
                ILicense lic = null;
                // Returns the newest version in padded comparable form, or null when the feature
                // is absent or the lookup throws. In the null case the feature is acquired without
                // a version.
                string newestVersionAcquired = GetNewestVersionNumber(m_Licensing, requestedFeature);
                if (string.IsNullOrEmpty (newestVersionAcquired)) {
                    lic = m_Licensing.LicenseManager.Acquire(requestedFeature.FeatureCode);
                } else {
                    lic = m_Licensing.LicenseManager.Acquire(requestedFeature.FeatureCode, newestVersionAcquired);
                }
                // Only the version string is needed, so the licence is returned at once and the
                // check holds no acquired licence afterwards.
                string featureVersionNumber = lic.Version;
                lic.ReturnLicense ();

                DateTime featureExpiry;
                // For example, version "2023.6" gives an expiry of 2023-06-30 23:59:59. A version
                // that is not two numbers fails with the parser's message.
                if (!GetDateFromVersionNumber(featureVersionNumber, out featureExpiry, out errorMessage))
                {
                    return false;
                }

                // When no creation date is supplied, the build time is read from the given
                // assembly's PE header.
                if (softwareCreationDate == null)
                    softwareCreationDate = GetBuildDateTime (applicationAssembly);

                var buildDateTime = softwareCreationDate.Value;
                // Software built on the last day of the expiry month still passes, because the
                // expiry is set to 23:59:59 of that day.
                if (buildDateTime > featureExpiry)
                {
                    errorMessage = string.Format(ErrorStrings.LICENCE_NOT_VALID_FOR_THIS_VERISON_MAINTENANCE_PERIOD_EXPIRED_ON_DATE, featureExpiry.ToLongDateString());
                    return false;
                }

                CheckForNearlyExpired(m_Licensing, requestedFeature, warnIfExpiryWithinThisManyDays, out nearlyExpiredMessage);

                return true;
            }
            catch (PublicLicensingException ple)
            {
                errorMessage = string.Format(ErrorStrings.LICENSE_CHECK_FAILED_REASON, ExtractInfoFromExceptionMessage(ple));
                return false;
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(ErrorStrings.LICENSE_CHECK_FAILED_REASON, ex.Message);
                return false;
            }
        }


        /// <summary>
        /// Passes when, within one vendor's acquirable features, both the requested feature and a
        /// hub licence exist and the hub maintenance expiry is not before the software build date.
        /// Vendor groups are tried in turn, and the first passing group returns true along with the
        /// nearly-expired warning.
        /// </summary>
        public bool IsFeatureLicensedInHub(LicensedFeature requestedFeature, DateTime? softwareCreationDate, Assembly applicationAssembly, out string errorMessage, out string nearlyExpiredMessage, int warnIfExpiryWithinThisManyDays = s_WarnIfExpiryWithinThisManyDays)
        {
            errorMessage = string.Empty;
            nearlyExpiredMessage = string.Empty;

            if (!InitialiseLicensing(out errorMessage))
            {
                return false;
            }

            try
            {
                var applicationFeatures = m_Licensing.LicenseManager.GetFeatureCollection(LicenseSourceOption.Auto)
                    .Where(f => f.CanBeAcquired());

                DateTime recentValidMaintenanceExpiry = DateTime.MinValue;

                // Grouping by trimmed vendor string means the requested feature and the hub
                // licence must come from the same vendor string to count together.
                var allFeaturesByVendor = applicationFeatures.GroupBy(f => f.TrimmedVendorString());
                foreach (var featuresByVendor in allFeaturesByVendor)
                {
                    var applicationFeature = featuresByVendor.Where(f => f.Name == requestedFeature.FeatureCode);
                    if (applicationFeature == null || applicationFeature.Count() < 1)
                        continue;

                    var hubFeatures = featuresByVendor.Where(f => f.Name == s_hubFeatureName);
                    DateTime hubExpiryDate;
                    string errorMsg;
                    if (hubFeatures == null || hubFeatures.Count() < 1)
                        continue;

                    // A group whose hub expiry cannot be worked out is skipped rather than failing
                    // the whole check.
                    if (!GetHubMaintenanceExpiry(featuresByVendor, out hubExpiryDate, out errorMsg))
                        continue;

                    // Keeps the latest hub expiry seen in any group. This includes groups that
                    // then fail the build-date test, so that the final message can name it.
                    if (recentValidMaintenanceExpiry < hubExpiryDate)
                        recentValidMaintenanceExpiry = hubExpiryDate;

                    // Assigning the parameter means the PE header is read at most once across all
                    // groups.
                    if (softwareCreationDate == null)
                        softwareCreationDate = GetBuildDateTime(applicationAssembly);

                    var buildDateTime = softwareCreationDate.Value;
                    var dateInvalid = buildDateTime > hubExpiryDate;
                    // The first group whose expiry is on or after the build date wins, and later
                    // groups are not examined.
                    if (!dateInvalid)
                    {
                        CheckForNearlyExpired(m_Licensing, requestedFeature, warnIfExpiryWithinThisManyDays, out nearlyExpiredMessage);
                        return true;
                    }
                }

                // A non-minimum value means at least one hub expiry was found but every one
                // predates the build. Otherwise no usable hub maintenance was found at all.
                if (recentValidMaintenanceExpiry > DateTime.MinValue)
                    errorMessage = "Licence not valid for this software version." + Environment.NewLine + string.Format("Most recent maintenance period expired on {0}.", recentValidMaintenanceExpiry.ToLongDateString());
                else
                    errorMessage = "No valid maintenance licences found.";

                return false;
            }
            catch (PublicLicensingException ple)
            {
                // Unlike the other checks, this one builds its failure text from fixed English
                // strings rather than from the localised templates.
                errorMessage = "Licence check failed. " + ExtractInfoFromExceptionMessage(ple);
                return false;
            }
            catch (Exception ex)
            {
                errorMessage = "Licence check failed. " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Works out how long hub maintenance runs for one vendor's features. With no extension
        /// features at all, the chosen hub feature's start date is the expiry. A permanent
        /// extension, or an uncounted month extension, gives DateTime.MaxValue. Otherwise the
        /// result is the latest of the start date plus the summed months and each yearly
        /// extension's version date.
        /// </summary>
        private static bool GetHubMaintenanceExpiry(IEnumerable<IFeature> allFeatures, out DateTime expiryDate, out string errorMessage)
        {
            expiryDate = DateTime.MinValue;
            errorMessage = "";

            if (allFeatures == null || allFeatures.Count () < 1)
            {
                errorMessage = "No valid licences found.";
                return false;
            }

            IEnumerable<IFeature> hubFeaturesWithLatestExpiry;

            // Chooses the hub features that later extension dates are anchored to; failure means
            // no hub feature with available seats exists.
            if (!GetHubFeatureWithLatestExpiry(allFeatures, out hubFeaturesWithLatestExpiry, out errorMessage))
                return false;

            // The three extension kinds are matched by their exact feature names.
            IEnumerable<IFeature> perpetualHubExtensionFeatures =
                allFeatures.Where(f => f.Name == "permanent_hub_updates");
            IEnumerable<IFeature> hubMonthExtensionFeatures =
                allFeatures.Where(f => f.Name == "hub_update_months");
            IEnumerable<IFeature> hubYearExtensionFeatures =
                allFeatures.Where(f => f.Name == "hub_updates");

            if ((perpetualHubExtensionFeatures == null || perpetualHubExtensionFeatures.Count() < 1) &&
                (hubMonthExtensionFeatures == null || hubMonthExtensionFeatures.Count() < 1) &&
                (hubYearExtensionFeatures == null || hubYearExtensionFeatures.Count() < 1)) 
            {
                // The start date of the first chosen hub feature is used directly as the expiry;
                // StartDate must have a value here or Value throws.
                expiryDate = hubFeaturesWithLatestExpiry.First().StartDate.Value;
                return true;
            }

            List<DateTime> validMaintenanceExpiryDates = new List<DateTime>();
            foreach (IFeature hubFeature in hubFeaturesWithLatestExpiry)
            {
                // Extensions count for a hub feature only when their vendor string matches the hub
                // feature's vendor string.
                var perpetualHubExtensions = perpetualHubExtensionFeatures == null ? null : perpetualHubExtensionFeatures.Where(ID => ID.TrimmedVendorString() == hubFeature.TrimmedVendorString());
                if (perpetualHubExtensions != null && perpetualHubExtensions.Count () > 0)
                {
                    // A permanent extension ends the search at once with an unlimited expiry.
                    expiryDate = DateTime.MaxValue;
                    return true;
                }

                var hubMonthExtensions = hubMonthExtensionFeatures == null ? null : hubMonthExtensionFeatures.Where(ID => ID.TrimmedVendorString() == hubFeature.TrimmedVendorString());
                if (hubMonthExtensions != null)
                {
                    // Available seat counts are summed as months; for example, counts of 12 and 6
                    // add 18 months to the hub start date.
                    long numberOfMonths = 0;
                    foreach (IFeature extensionFeature in hubMonthExtensions)
                    {
                        // A count at or above the uncounted marker means an unlimited extension,
                        // so the expiry becomes unlimited.
                        if (extensionFeature.AvailableAcquisitionCount >= s_UncountedValue)
                        {
                            expiryDate = DateTime.MaxValue;
                            return true;
                        }
                        numberOfMonths += extensionFeature.AvailableAcquisitionCount;
                    }

                    if (numberOfMonths > 0)
                    {
                        // The sum is cast to int before being added to the hub feature's start
                        // date.
                        validMaintenanceExpiryDates.Add(hubFeature.StartDate.Value.AddMonths((int)numberOfMonths));
                    }
                }

                // Each yearly extension's version is read as year.month and turned into the day
                // after that month's last day. Extensions whose versions do not parse are skipped.
                var hubYearExtensions = hubYearExtensionFeatures == null ? null : hubYearExtensionFeatures.Where(ID => ID.TrimmedVendorString() == hubFeature.TrimmedVendorString());
                if (hubYearExtensions != null)
                {
                    foreach (IFeature extensionFeature in hubYearExtensions)
                    {
                        DateTime yearExtensionExpiry;
                        string msg;
                        if (!GetDateFromVersionNumberHubStyle(extensionFeature.Version, out yearExtensionExpiry, out msg))
                            continue;
                        validMaintenanceExpiryDates.Add(yearExtensionExpiry);
                    }
                }
            }
            // The latest of all collected dates wins. False means extensions existed but none gave
            // a date, for example month counts summing to zero and no parseable yearly versions.
            if (validMaintenanceExpiryDates.Count > 0)
            {
                expiryDate = validMaintenanceExpiryDates.Max();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Selects hub features that still have available seats. Features without an expiration are
        /// preferred; otherwise every feature sharing the latest expiration is returned, so ties
        /// keep all of them. False means no hub feature with seats exists.
        /// </summary>
        private static bool GetHubFeatureWithLatestExpiry( IEnumerable<IFeature> allFeatures, out IEnumerable<IFeature> hubFeaturesWithLatestExpiry, out string errorMessage )
        {
            errorMessage = "";
            hubFeaturesWithLatestExpiry = null;

            // Only features with a positive available seat count are considered.
            var hubFeatures = allFeatures.Where(f => f.Name == s_hubFeatureName).Where(f => f.AvailableAcquisitionCount > 0);
            if (hubFeatures == null || hubFeatures.Count() < 1)
            {
                errorMessage = "No Hub licence found.";
                return false;
            }

            // A null expiration is treated as the longest-lived, so those features take priority.
            hubFeaturesWithLatestExpiry = hubFeatures.Where(f => (f.Expiration == null));
            
            if (hubFeaturesWithLatestExpiry == null || hubFeaturesWithLatestExpiry.Count () < 1)
            {
                // Max over the nullable dates picks the latest expiration; all values are non-null
                // here because the null case was handled above.
                DateTime? latestHubFeatureExpiry = hubFeatures.Select(f => f.Expiration).Max();
                hubFeaturesWithLatestExpiry = hubFeatures.Where(f => (f.Expiration == latestHubFeatureExpiry));
            }

            return true;
        }

        /// <summary>
        /// Accepts a code of 1 to 255 characters that contains none of the listed characters; the
        /// list includes a space, so codes with spaces are rejected.
        /// </summary>
        public static bool VerifyActivationCode( string activationCode )
        {
            const int c_MaximumCodeLength = 255;

            if ( string.IsNullOrEmpty( activationCode ) || activationCode.Length > c_MaximumCodeLength )
            {
                return false;
            }

            // not allowed special characters
            return !"&%^ ()#@!~/<>`}{=|".Any( x => activationCode.Contains( x ) );
        }

        /// <summary>
        /// Accepts exactly two dot-separated numbers, each from 0 to 65535. For example, "2021.3"
        /// passes, while "2021", "1.2.3" and "-1.2" fail with an error message.
        /// </summary>
        public static bool VerifyVersionNumber(string versionNumber, out string errorMessage)
        {
            ushort majorVersion, minorVersion;
            return ExtractVersionNumbers(versionNumber, out majorVersion, out minorVersion, out errorMessage);
        }

        /// <summary>
        /// Writes an offline activation request for the given number of copies of the activation
        /// ID.
        /// </summary>
        public bool CreateActivationRequestFile( string activationID, string deviceName, LicensedFeature[] features, string requestFilepath, int copies, out string errorMessage )
        {
            return CreateRequestFile( activationID, deviceName, features, requestFilepath, copies, out errorMessage );
        }

        /// <summary>
        /// A deactivation request is the same capability request with zero copies.
        /// </summary>
        public bool CreateDeactivationRequestFile( string activationID, string deviceName, LicensedFeature[] features, string requestFilepath, out string errorMessage )
        {
            return CreateRequestFile( activationID, deviceName, features, requestFilepath, 0, out errorMessage );
        }

        /// <summary>
        /// Builds a confirmation file in exactly the same way as a deactivation request.
        /// </summary>
        public bool CreateDeactivationConfirmationFile( string activationID, string deviceName, LicensedFeature[] features, string requestFilepath, out string errorMessage )
        {
            return CreateDeactivationRequestFile( activationID, deviceName, features, requestFilepath, out errorMessage );
        }

        /// <summary>
        /// Unlike the checks, this reuses an existing licensing object when one is present and runs
        /// no windback check. It turns any exception into a false return with the exception text.
        /// </summary>
        public bool CreateRequestFile( string activationID, string deviceName, LicensedFeature[] features, string requestFilepath, int copies, out string errorMessage )
        {
            try
            {
                CreateLicensingObject( out errorMessage );
                if( m_Licensing == null )
                {
					if (string.IsNullOrEmpty(errorMessage))
                        errorMessage = ErrorStrings.LICENSING_COULD_NOT_BE_INITIALISED;
                    return false;
                }

                // A null result here happens only when the licensing object is null.
                var requestData = CreateCapabilityRequestData( m_Licensing, activationID, deviceName, features, copies );
                if( requestData == null )
                {
                    errorMessage = ErrorStrings.COULD_NOT_CREATE_REQUEST_FILE;
                    return false;
                }

                // The serialised request bytes are written to the path, replacing any existing
                // file.
                return WriteBinaryData( requestFilepath, requestData.ToArray(), out errorMessage );
            }
            catch ( Exception ex )
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Loads an offline activation response and checks that at least one expected feature is
        /// now licensed. Some library errors count as success with a warning: an expired
        /// entitlement, an elapsed processing time limit, and a capability processing failure,
        /// which is reported as details already loaded.
        /// </summary>
        public bool UploadActivationResponseFile( string fileName, LicensedFeature[] featuresExpected, out string errorMessage, out string warningMessage )
        {
            errorMessage = string.Empty;
            warningMessage = string.Empty;

            byte[] data = null;
            bool fileExists;
            // A missing file gets its own message; other read failures keep the specific message
            // chosen by ReadBinaryData.
            if ( !ReadBinaryData( fileName, out data, out errorMessage, out fileExists ) )
            {
                if ( !fileExists )
                {
                    errorMessage = ErrorStrings.FILE_COULD_NOT_BE_FOUND;
                }
                return false;
            }

            if( data == null || data.Length < 1 )
            {
                errorMessage = ErrorStrings.SELECT_FILE_IS_EMPTY;
                return false;
            }

            // The licensing object is created only after the file has been read and found
            // non-empty.
            CreateLicensingObject( out errorMessage );
            if( m_Licensing == null )
            {
				if (string.IsNullOrEmpty(errorMessage))
                    errorMessage = ErrorStrings.LICENSING_COULD_NOT_BE_INITIALISED;
                return false;
            }

            try
            {
                string noFeaturesMessage = ErrorStrings.NO_FEATURES_IN_ACTIVATION_FILE;

                // featuresExpected must be non-empty, or ProcessAndCheckResponse throws
                // ArgumentException, which the general catch turns into a message.
                return ProcessAndCheckResponse( m_Licensing, data, noFeaturesMessage, out errorMessage, featuresExpected );
            }
            catch ( PublicLicensingException ex )
            {
                ErrorCode errorCode = ex.ErrorCode;
                switch( errorCode )
                {
                case ErrorCode.EntitlementHasExpired:
                    warningMessage = ErrorStrings.THE_REQUESTED_FEATURE_LICENCE_PERIOD_HAS_EXPIRED;
                    return true;

                case ErrorCode.MaximumElapsedTimeRestrictionViolation:
                    warningMessage = ErrorStrings.THE_TIME_ALLOWED_TO_PROCESS_THE_RESPONSE_DATA_HAS_ELAPSED;
                    return true;

                // A capability processing failure is treated as the response having been loaded
                // before, so it returns true with a warning.
                case ErrorCode.CapabilityProcessingFailed:
                    warningMessage = ErrorStrings.DETAILS_FROM_FILE_ALREADY_LOADED;
                    return true;

                // Any other library error code is a real failure, reported with the trimmed
                // exception text.
                default:
                    errorMessage = ExtractInfoFromExceptionMessage( ex );
                    return false;
                }
            }
            catch ( Exception ex )
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds an activation request, sends it to the selected server and processes the reply,
        /// requiring at least one expected feature to be licensed afterwards. Unlike the file
        /// upload, an expired entitlement counts as an error here.
        /// </summary>
        public bool AttemptOnlineActivation( string activationID, string deviceName, LicensedFeature[] featuresExpected, int copies, out string errorMessage )
        {
            CreateLicensingObject( out errorMessage );
            if( m_Licensing == null )
            {
				if (string.IsNullOrEmpty(errorMessage))
                    errorMessage = ErrorStrings.LICENSING_COULD_NOT_BE_INITIALISED;
                return false;
            }

            try
            {
                var requestData = CreateCapabilityRequestData( m_Licensing, activationID, deviceName, featuresExpected, copies );
                if( requestData == null )
                {
                    errorMessage = ErrorStrings.COULD_NOT_CREATE_ACTIVATION_REQUEST;
                    return false;
                }

                byte[] response = null;
                // The reply bytes may come back null or empty; ProcessAndCheckResponse rejects
                // both with a message.
                CommFactory.Create( m_ServerURL ).SendBinaryMessage( requestData.ToArray(), out response );

                string noFeaturesMessage = ErrorStrings.NO_FEATURES_IN_THE_RESPONSE;

                return ProcessAndCheckResponse( m_Licensing, response, noFeaturesMessage, out errorMessage, featuresExpected );
            }
            catch ( PublicLicensingException ex )
            {
                if( ex.ErrorCode == ErrorCode.EntitlementHasExpired )
                {
                    errorMessage = ErrorStrings.THE_REQUESTED_FEATURE_LICENCE_PERIOD_HAS_EXPIRED;
                    return false;
                }

                errorMessage = ExtractInfoFromExceptionMessage( ex );
                return false;
            }
            catch ( Exception ex )
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Loads an offline deactivation response. confirmationRequired reports whether the
        /// response asks for a further confirmation request. A missing or empty file fails before
        /// the licensing object is created.
        /// </summary>
        public bool UploadDeactivationResponseFile( string fileName, out bool confirmationRequired, out string errorMessage )
        {
            confirmationRequired = false;
            errorMessage = string.Empty;

            byte[] data = null;
            bool fileExists;
            if ( !ReadBinaryData( fileName, out data, out errorMessage, out fileExists ))
            {
                if ( !fileExists)
                    errorMessage = ErrorStrings.FILE_COULD_NOT_BE_FOUND;
                return false;
            }

            if( data == null || data.Length < 1 )
            {
                    errorMessage = ErrorStrings.SELECT_FILE_IS_EMPTY;
                return false;
            }

            CreateLicensingObject( out errorMessage );
            if( m_Licensing == null )
            {
				if (string.IsNullOrEmpty(errorMessage))
                    errorMessage = ErrorStrings.LICENSING_COULD_NOT_BE_INITIALISED;
                return false;
            }

            try
            {
                return ProcessAndCheckDeactivationResponse( m_Licensing, data, out confirmationRequired, out errorMessage );
            }
            catch ( PublicLicensingException ex )
            {
                if( ex.ErrorCode == ErrorCode.EntitlementHasExpired )
                {
                    errorMessage = ErrorStrings.THE_REQUESTED_FEATURE_LICENCE_PERIOD_HAS_EXPIRED;
                    return false;
                }

                errorMessage = ExtractInfoFromExceptionMessage( ex );
                return false;
            }
            catch ( Exception ex )
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Runs the deactivation as a small state machine. The first step sends the request and, if
        /// the reply asks for confirmation, the second step sends again and checks the
        /// confirmation. The loop ends after at most two successful steps, or at the first failure.
        /// </summary>
        public bool AttemptOnlineDeactivation( string activationID, string deviceName, out string errorMessage )
        {
            errorMessage = string.Empty;

            DeactivationProcessSteps deactivationProcessStep = DeactivationProcessSteps.AttemptDeactivationRequest;

            bool finished = false;
            while( !finished )
            {
                if( !AttemptOnlineDeactivationStep( activationID, deviceName, ref deactivationProcessStep, out finished, out errorMessage ) )
                {
	                return false;
				}
            }

            return true;
        }

        /// <summary>
        /// Performs one deactivation round trip for the step passed by reference, advancing it to
        /// AttemptDeactivationConfirmation when the server asks for confirmation. finished becomes
        /// true once no further step is needed; a false return means the step failed and
        /// errorMessage says why.
        /// </summary>
        public bool AttemptOnlineDeactivationStep( string activationID, string deviceName, ref DeactivationProcessSteps deactivationProcessStep, out bool finished, out string errorMessage )
        {
            errorMessage = string.Empty;
            finished = false;

            CreateLicensingObject( out errorMessage );
            if( m_Licensing == null )
            {
				if (string.IsNullOrEmpty(errorMessage))
                    errorMessage = ErrorStrings.LICENSING_COULD_NOT_BE_INITIALISED;
                return false;
            }

            try
            {
                // Both steps use the same request builder, which sends zero copies and no
                // features.
                var requestData = CreateDeactivationRequestData( m_Licensing, activationID, deviceName );
                if( requestData == null )
                {
                    // The failure message depends on which step was being attempted.
                    if( deactivationProcessStep == DeactivationProcessSteps.AttemptDeactivationConfirmation )
                    {
                        errorMessage = ErrorStrings.COULD_NOT_CREATE_DEACTIVATION_CONFIRMATION;
                        return false;
                    }

                    errorMessage = ErrorStrings.COULD_NOT_CREATE_DEACTIVATION_REQUEST;
                    return false;
                }

                byte[] response = null;
                CommFactory.Create( m_ServerURL ).SendBinaryMessage( requestData.ToArray(), out response );

                switch( deactivationProcessStep )
                {
                case DeactivationProcessSteps.AttemptDeactivationRequest:
                {
                    bool confirmationRequired;
                    if( !ProcessAndCheckDeactivationResponse( m_Licensing, response, out confirmationRequired, out errorMessage ) )
                    {
                        return false;
                    }

                    // When confirmation is needed, finished stays false so that the caller runs
                    // the confirmation step next.
                    if( confirmationRequired )
                    {
                        deactivationProcessStep = DeactivationProcessSteps.AttemptDeactivationConfirmation;
                    }
                    else
                    {
                        finished = true;
                    }

                    return true;
                }

                case DeactivationProcessSteps.AttemptDeactivationConfirmation:
                {
                    // The confirmation reply goes through a different check, which accepts only an
                    // empty reply as success.
                    if( !ProcessAndCheckDeactivationConfirmation( m_Licensing, response, out errorMessage ) )
                    {
                        return false;
                    }

                    finished = true;
                    return true;
                }

                default:
                    errorMessage = ErrorStrings.ERROR_IN_DEACTIVATION_PROCESS_STEPS;
                    return false;
                }
            }
            catch ( PublicLicensingException ex )
            {
                if( ex.ErrorCode == ErrorCode.EntitlementHasExpired )
                {
                    errorMessage = ErrorStrings.THE_REQUESTED_FEATURE_LICENCE_PERIOD_HAS_EXPIRED;
                    return false;
                }

                errorMessage = ExtractInfoFromExceptionMessage( ex );
                return false;
            }
            catch ( Exception ex )
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns a readable listing of all features, the "no licences" text for an empty
        /// collection, or an empty string on failure with errorMessage set.
        /// </summary>
        public string GetLicenceInfo( out string errorMessage )
        {
            if( GetLicenceInfo( out List<LicensedFeature> licensedFeatures, out IFeatureCollection features, out errorMessage ) )
            {
                if( features != null && features.Count > 0 )
                {
                    return GetFeatureInfo( features );
                }
                return ErrorStrings.NO_LICENSES_FOUND;

            }
            return string.Empty;
        }

		/// <summary>
		/// Convenience overload that discards the raw collection.
		/// </summary>
		public bool GetLicenceInfo(out List<LicensedFeature> licensedFeatures, out string errorMessage )
        {
            IFeatureCollection features;
            return GetLicenceInfo(out licensedFeatures, out features, out errorMessage);
        }

        /// <summary>
        /// Lists every feature from the licence manager, including status information, and wraps
        /// each in a LicensedFeature. Only PublicLicensingException is caught; other exceptions
        /// reach the caller.
        /// </summary>
        public bool GetLicenceInfo( out List<LicensedFeature> licensedFeatures, out IFeatureCollection features, out string errorMessage )
        {
            licensedFeatures = null;
            features = null;
            errorMessage = string.Empty;
            CreateLicensingObject( out errorMessage );
            if( m_Licensing == null )
            {
                errorMessage = ErrorStrings.LICENCE_INFORMATION_COULD_NOT_BE_OBTAINED_FAILED_TO_INITIALISE_LICENSING;
                return false;
            }

            try
            {
                features = m_Licensing.LicenseManager.GetFeatureCollection( LicenseSourceOption.Auto, includeStatusInformation: true );
                // A null collection yields a null list while still returning true.
                licensedFeatures = features?.Select( x => new LicensedFeature( x ) ).ToList();
                return true;
            }
            catch ( PublicLicensingException ex )
            {
                // A usage-flag mismatch is reported as a wrong server or anchoring selection,
                // since those choose the identity data the stored licences must match.
                if( ex.ErrorCode == ErrorCode.TrustedStorageUsageFlagMismatch )
                {
                    errorMessage = ErrorStrings.WRONG_FNO_SERVER_OR_SECURE_ANCHORING_SELECTION_FOR_CURRENT_LICENSES;
                }
                else
                {
                    errorMessage = ExtractInfoFromExceptionMessage( ex );
                }
            }
            return false;
        }

        /// <summary>
        /// Writes a small text file naming the customer portal address and, when given, the
        /// activation ID. The file is named from a localised string and is overwritten each time;
        /// any failure just returns false.
        /// </summary>
        public bool WriteCustomerPortalURLToFile(string folder, string activationId = "")
        {
            try
            {
                using (var file = new StreamWriter(Path.Combine(folder, Localisation.UIStrings.LICENSING_PORTAL_INFO + ".txt"), false))
                {
                    file.WriteLine (Localisation.UIStrings.LICENSING_SITE_ADDRESS);
                    file.WriteLine (CustomerPortalURL);
                    if (!string.IsNullOrEmpty (activationId)) {
                        file.WriteLine ();
                        file.WriteLine (Localisation.UIStrings.ACTIVATION_ID + ":");
                        file.WriteLine (activationId);
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads a whole file. fileExists separates a missing file, which gives an empty message,
        /// from other read failures, which each give a specific formatted message.
        /// </summary>
        private static bool ReadBinaryData( string fileName, out byte[] dataRead, out string errorMessage, out bool fileExists )
        {
			errorMessage = string.Empty;
            dataRead = null;

            fileExists = File.Exists (fileName);

            if (!fileExists)
            {
                return false;
            }
            
            try
            {
                dataRead = File.ReadAllBytes( fileName );
                return true;
            }
            catch ( Exception ex )
            {
                // The specific types are tested before IOException because PathTooLongException,
                // DirectoryNotFoundException and FileNotFoundException derive from IOException.
                // Any other exception, such as UnauthorizedAccessException, falls through to the
                // access message.
                if( ex is ArgumentException || ex is ArgumentNullException || ex is PathTooLongException
                    || ex is DirectoryNotFoundException || ex is FileNotFoundException || ex is NotSupportedException )
                {
                    errorMessage = string.Format(s_InvalidReadFile, fileName);
                }
                else if( ex is IOException )
                {
                    errorMessage = string.Format(s_ReadIOError, fileName);
                }
                else
                {
                    errorMessage = string.Format(s_AccessError, fileName);
                }
                return false;
            }
        }

        /// <summary>
        /// Writes the bytes to a new file or truncates an existing one through FileMode.Create, and
        /// maps failures to messages the same way ReadBinaryData does.
        /// </summary>
        private static bool WriteBinaryData( string fileName, byte[] dataToWrite, out string errorMessage )
        {
            errorMessage = string.Empty;
            try
            {
                using( var stream = new FileStream( fileName, FileMode.Create, FileAccess.Write ) )
                {
                    using( var binaryWriter = new BinaryWriter( stream ) )
                    {
                        binaryWriter.Write( dataToWrite );
                    }
                }

                return true;
            }
            catch ( Exception ex )
            {
                if( ex is ArgumentException || ex is ArgumentNullException || ex is PathTooLongException
                    || ex is DirectoryNotFoundException || ex is FileNotFoundException || ex is NotSupportedException )
                {
                    errorMessage = string.Format(s_InvalidWriteFile, fileName);
                }
                else if( ex is IOException )
                {

                    errorMessage = string.Format(s_WriteIOError, fileName); 
                }
                else
                {
                    errorMessage = string.Format(s_AccessError, fileName);
                }

                return false;
            }
        }

        /// <summary>
        /// Creates the licensing object only when none exists. The steps run in order: establish
        /// the licence format, which sets the format information and host UUID, then build the host
        /// ID and ensure the trusted storage folder exists. On any failure m_Licensing stays null
        /// and errorMessage explains why.
        /// </summary>
        private void CreateLicensingObject( out string errorMessage )
        {
            errorMessage = string.Empty;

            if (m_Licensing == null)
            {
                if (EstablishLicenceFormatVersion(out errorMessage))
                {
                    // The full host ID combines the format-specific rules with the UUID read from,
                    // or written to, the UUID file.
                    string hostId = m_LicenceVersionInformation.GetFullHostID(m_HostIDUuidFromFile);
                    string trustedSourcePath;
                    if (GetAndEnsureTrustedSourcePath(out trustedSourcePath, out errorMessage))
                    {
                        m_Licensing = LicensingFactory.GetLicensing(m_IdentityData, trustedSourcePath, hostId);
                    }
                }
            }
        }

        /// <summary>
        /// Tries each defined licence format from the highest enum value down, looking for an
        /// existing UUID file. A file that exists but cannot be read stops the search with an
        /// error. When no file is found and the licensing type allows it, a new newest-format UUID
        /// file is created; otherwise initialisation fails.
        /// </summary>
        private bool EstablishLicenceFormatVersion(out string errorMessage)
        {
            errorMessage = "";

            // undefined is excluded, and Reverse turns the ascending Enum.GetValues order into
            // highest-first.
            foreach( LicenceFormatVersion possibleLicenceFormat in Enum.GetValues(typeof(LicenceFormatVersion))
                .Cast<LicenceFormatVersion>().Where(x => x != LicenceFormatVersion.undefined).Reverse())
            {
                LicenceVersionInformation licenceInfo = CreateLicenceVersionFormat( possibleLicenceFormat );

                if ( CanLicenceFormatVersionBeSetFromHostIDFile( licenceInfo, out errorMessage ) )
                {
                    return true;
                }

                // An error means a UUID file was present but unreadable, so the search stops
                // instead of quietly creating a new host ID.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    return false;
                }
            }

            if (m_LicensingType.CanCreateHostID)
            {
                return SetLicenceFormatToNewestAndCreateHostID(out errorMessage);
            }
            errorMessage = ErrorStrings.LICENCE_INFORMATION_COULD_NOT_BE_OBTAINED_FAILED_TO_INITIALISE_LICENSING;
            return false;
        }

        /// <summary>
        /// Returns true when this format's UUID file exists and reads cleanly, and sets
        /// m_LicenceVersionInformation from it. A file that does not exist returns false with an
        /// empty message, so the caller moves on to the next format.
        /// </summary>
        private bool CanLicenceFormatVersionBeSetFromHostIDFile(LicenceVersionInformation currentLicenceInfo, out string errorMessage)
        {
            errorMessage = "";
            string uuidFilePath = currentLicenceInfo.UuidFilePath;

            if (File.Exists( uuidFilePath ) )
            {
                LicenceFormatVersion uuidFileVersion;
                if (ReadUuidFile(uuidFilePath, out uuidFileVersion, out errorMessage))
                {
                    if (uuidFileVersion == LicenceFormatVersion.undefined)
                    {
                        // uuid file is pre-version format - keep this licence format
                        m_LicenceVersionInformation = CreateLicenceVersionFormat( currentLicenceInfo.FormatVersion );
                    }

                    else
                    {
                        // uuid file has specified the licence format of a later file instead 
                        m_FixedLicenceFolder = currentLicenceInfo.TopLevelLicenceFolder;
                        // The format named in the file is rebuilt rooted at the folder where the
                        // file was found, because m_FixedLicenceFolder was just set to that
                        // folder.
                        m_LicenceVersionInformation = CreateLicenceVersionFormat( uuidFileVersion );
                        // Keeps the path of the file actually read rather than the default path of
                        // the newly built format.
                        m_LicenceVersionInformation.UuidFilePath = uuidFilePath;
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only v1 and v2 map to information classes; any other value, including undefined, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private LicenceVersionInformation CreateLicenceVersionFormat(LicenceFormatVersion formatVersion)
        {
            switch (formatVersion)
            {
                case LicenceFormatVersion.v1:
                    return new V1LicenceInformation( m_FixedLicenceFolder );
                case LicenceFormatVersion.v2:
                    return new V2LicenceInformation( m_FixedLicenceFolder );
                default:
                    throw new ArgumentOutOfRangeException (ErrorStrings.LICENCE_INFORMATION_COULD_NOT_BE_OBTAINED_FAILED_TO_INITIALISE_LICENSING);
            }
        }

        /// <summary>
        /// Reads the first line of the UUID file in one of two forms: a version prefix and a host
        /// UUID separated by a colon, or a bare GUID in the older form. A recognised prefix sets
        /// licenceFormatVersion; a bare GUID leaves it undefined. Either way m_HostIDUuidFromFile
        /// is set.
        /// </summary>
        private bool ReadUuidFile(string uuidFilePath, out LicenceFormatVersion licenceFormatVersion, out string errorMessage)
        {
            licenceFormatVersion = LicenceFormatVersion.undefined;
            errorMessage = "";

            try
            {
                using (var uuidFileReader = new StreamReader( uuidFilePath ) )
                {
                    string uuidFileContents = uuidFileReader.ReadLine();
                    if (UuidHasVersion(uuidFileContents))
                    {
                        if (UuidHasValidVersion(uuidFileContents))
                        {
                            // For a line "v2:abc", the version part is "v2" and the host UUID
                            // becomes "abc"; only the first colon splits.
                            string versionString = uuidFileContents.Substring(0, uuidFileContents.IndexOf(s_VersionSeparator));
                            // Enum.Parse needs an enum member named exactly like the prefix, such
                            // as v2.
                            licenceFormatVersion = (LicenceFormatVersion)Enum.Parse(typeof(LicenceFormatVersion), versionString);
                            m_HostIDUuidFromFile = uuidFileContents.Substring(uuidFileContents.IndexOf(s_VersionSeparator) + 1);
                            return true;
                        }
                        else
                        {
                            errorMessage = ErrorStrings.UNIQUE_LICENSING_ID_VERSION_IS_INVALID;
                            return false;
                        }
                    }

                    // no version specified - pre-versioning format  
                    // check HostId is a recognised ID
                    Guid hostIDGuid;
                    // Without a prefix, the whole line must parse as a GUID to be accepted.
                    if (Guid.TryParse(uuidFileContents, out hostIDGuid))
                    {
                        m_HostIDUuidFromFile = uuidFileContents;
                        return true;
                    }
                }
            }
            catch { }

            // Reached for unparseable content and for any exception. An empty file gives a null
            // line, and Regex.IsMatch throws ArgumentNullException on null, which lands here.
            errorMessage = ErrorStrings.COULD_NOT_READ_UNIQUE_LICENSING_ID_FROM_FILE;
            return false;
        }

        /// <summary>
        /// Matches a line that starts with "v", then optional digits, then a colon; "v2:x" and
        /// "v:x" match, "2:x" does not.
        /// </summary>
        private static bool UuidHasVersion(string uuid)
        {
            return Regex.IsMatch(uuid, s_HostIDUuidVersionVerificationRegex);
        }

        /// <summary>
        /// Requires one of the listed prefixes, "v1:" or "v2:", so "v3:x" or "v:x" count as an
        /// invalid version.
        /// </summary>
        private static bool UuidHasValidVersion(string uuid)
        {
            return s_ValidUuidHostVersions.Any(x => uuid.StartsWith(string.Format(s_HostIDUuidVersionIdentifierString, x)));
        }

        /// <summary>
        /// Creates a new random host UUID, writes it to the newest format's UUID file as prefix
        /// plus UUID, and makes that format current. Any failure returns false with the creation
        /// message.
        /// </summary>
        private bool SetLicenceFormatToNewestAndCreateHostID(out string errorMessage)
        {
            errorMessage = "";

            try
            {
                m_LicenceVersionInformation = CreateLicenceVersionFormat(s_NewestLicenceFormatVersion);

                m_HostIDUuidFromFile = Guid.NewGuid().ToString();
                string uuidFilePath = m_LicenceVersionInformation.UuidFilePath;

                // ensure target directory exists before writing to file
                Directory.CreateDirectory(Path.GetDirectoryName(uuidFilePath));

                using (var uuidFileWriter = new StreamWriter(uuidFilePath))
                {
                    // The content is written without a newline, for example "v2:" followed by the
                    // GUID, which ReadLine reads back as one line.
                    string uuidFileContents = string.Format("{0}{1}", s_NewestLicenceFormatVersion, s_VersionSeparator) + m_HostIDUuidFromFile;
                    uuidFileWriter.Write(uuidFileContents);
                }
            }
            catch
            {
                errorMessage = ErrorStrings.COULD_NOT_CREATE_UNIQUE_LICENSING_ID;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Takes the licence folder path from the established format and creates it if needed.
        /// Directory.CreateDirectory does nothing when the folder already exists.
        /// </summary>
        private bool GetAndEnsureTrustedSourcePath(out string trustedSourcePath, out string errorMessage)
        {
            errorMessage = "";
            trustedSourcePath = "";

            try
            {
                trustedSourcePath = m_LicenceVersionInformation.LicenceFolderPath;

                // ensure it exists before passing to FLEXera calls
                Directory.CreateDirectory(trustedSourcePath);

                return true;
            }
            catch (UnauthorizedAccessException)
            {
                errorMessage = ErrorStrings.USER_DOES_NOT_HAVE_ACCESS_TO_TRUSTED_SOURCE_FOLDER;
            }
            catch
            {
                // If reading LicenceFolderPath itself threw, trustedSourcePath is still empty in
                // this message.
                errorMessage = string.Format(ErrorStrings.INVALID_TRUSTED_STORAGE_DEFINED_REASON, trustedSourcePath);
            }

            return false;
        }

        /// <summary>
        /// Turns on windback detection and then asks whether windback has been detected; a null
        /// licensing object or a failure to enable fails the check.
        /// </summary>
        private static bool ClockWindbackCheck(ILicensing licensing, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (licensing == null)
            {
                errorMessage = ErrorStrings.LICENSING_NOT_INITIALISED;
                return false;
            }

            // One day expressed in seconds, 86400, is passed as the first detection argument.
            uint numberOfSeconds = (uint)(System.TimeSpan.FromDays(1).TotalSeconds);
            if (!licensing.LicenseManager.EnableClockWindbackDetection(numberOfSeconds, 0))
            {
                errorMessage = ErrorStrings.LICENCE_CHECK_FAILED_COULD_NOT_ENABLE_CLOCK_WINDBACK_DETECTION;
                return false;
            }

            if (licensing.LicenseManager.ClockWindbackDetected)
            {
                errorMessage = ErrorStrings.LICENCE_CHECK_FAILED_CLOCK_WINDBACK_DETECTED;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parses "year.month" into two ints, for example "2021.3" into 2021 and 3. The regex only
        /// needs a digit, a dot and a digit somewhere, so the split into exactly two parts does the
        /// real shape check. The month range is not checked, so "2021.13" succeeds.
        /// </summary>
        public static bool GetDateFromVersion(string versionNumber, out int year, out int month)
        {
            if( !string.IsNullOrEmpty( versionNumber ) && Regex.IsMatch( versionNumber, @"[0-9]\.[0-9]" ) )
            {
                string[] versionNumbers = versionNumber.Split( '.' );
                if( versionNumbers != null && versionNumbers.Length == 2 &&
                    int.TryParse( versionNumbers[0], out year ) && int.TryParse( versionNumbers[1], out month ) )
                {
                    return true;
                }
            }

            year = 0;
            month = 0;
            return false;
        }

        /// <summary>
        /// Normalises a version so that equal year.month values compare equal as strings.
        /// Unparseable input becomes "0.0".
        /// </summary>
        private static string ConvertVersionToComparableString( string versionNumber )
        {
            int year, month;
            if( GetDateFromVersion( versionNumber, out year, out month ) )
            {
                // The month is padded to five digits; for example, 2021 and 3 give "2021.00003"
                // and 2021 and 10 give "2021.00010", so months in the same year order correctly as
                // strings.
                return string.Format( "{0}.{1:00000}", year, month );
            }

            return "0.0";
        }

        /// <summary>
        /// Hands a capability response to the licence manager and decides the outcome. Any status
        /// entry is a failure; a response with no features is accepted with an informational
        /// message. Otherwise at least one expected feature must pass CheckForValidLicence, and a
        /// null or empty expected list throws ArgumentException after the response has been
        /// processed.
        /// </summary>
        private static bool ProcessAndCheckResponse( ILicensing licensing, byte[] responseData, string noFeaturesMessage, out string errorMessage, LicensedFeature[] featuresExpected )
        {
            errorMessage = string.Empty;
            if( licensing == null )
            {
                errorMessage = ErrorStrings.LICENSING_NOT_INITIALISED;
                return false;
            }

            // Empty reply data is reported with its own message.
            if( responseData == null || responseData.Length < 1 )
            {
                errorMessage = ErrorStrings.USUALLY_INDICATES_THAT_NOT_ADDITIONAL_LICENSES_ARE_AVAILABLE;
                return false;
            }

            var codeResponse = licensing.LicenseManager.ProcessCapabilityResponse( responseData );
            if( codeResponse.Status != null && codeResponse.Status.Count > 0 )
            {
                if( codeResponse.Status[0].Code == MessageStatusCode.GeneralError )
                {
                    // we can't detect whether the activation id is fully expired from the above message, as that applies when any features are expired. So the details part check is necessary
                    var details = codeResponse.Status[0].Details;
                    if( details.StartsWith( "All features of entitlement" ) && details.EndsWith( "are expired." ) )
                    {
                        errorMessage = ErrorStrings.LICENSES_FOR_THIS_ACTIVATION_ID_HAVE_ALREADY_EXPIRED;
                    }
                }
                else
                {
                    // For any status other than a general error, the library's code description is
                    // shown with a period appended.
                    errorMessage = codeResponse.Status[0].CodeDescription + ".";
                }

                return false;
            }

            // A response carrying no features returns true while errorMessage carries the supplied
            // text.
            if( codeResponse.FeatureCollection == null || codeResponse.FeatureCollection.Count < 1 )
            {
                errorMessage = noFeaturesMessage;
                return true; // this is not an actual error
            }

			// will normally only have a single feature on the response, but allow for there potentially being 
			// multiple matching features - any Valid one passes the check

            if( featuresExpected != null && featuresExpected.Length > 0 )
            {
                bool passFeatureValidation = false;
                foreach( var feature in featuresExpected )
                {
                    string requestedFeature = feature.FeatureCode;
                    string requestedVersion = feature.Version;
                    if( string.IsNullOrEmpty( requestedFeature ) )
                        continue;

                    // The OR short-circuits, so once one feature passes, the remaining ones are
                    // not checked and errorMessage keeps the reason from the last failure before
                    // the pass.
                    passFeatureValidation = passFeatureValidation || CheckForValidLicence( licensing, requestedFeature, requestedVersion, out errorMessage );
                }

                if( passFeatureValidation )
                {
                    // On success the reason left behind by earlier failed candidates is cleared.
                    errorMessage = string.Empty;
                }
                else
                {
                    // On failure the message carries the reason from the last expected feature
                    // checked.
                    errorMessage = string.Format( ErrorStrings.NO_VALID_LICENSES_FOUND_REASON, errorMessage );
                    return false;
                }
            }
            else
            {
                throw new ArgumentException( string.Format( ErrorStrings.ITEM_MUST_BE_POPULATED, "featuresExpected" ) );
            }

            return true;
        }

        /// <summary>
        /// Confirms that the feature name is present. When a version is given, it also confirms
        /// that version is present and that one licence of it can be acquired and handed back
        /// again. Without a version, presence of the name is enough.
        /// </summary>
        private static bool CheckForValidLicence( ILicensing licensing, string featureNameExpected, string featureVersionExpected, out string errorMessage )
        {
            errorMessage = string.Empty;

            if( !IsFeatureInList( licensing, featureNameExpected ) )
            {
                errorMessage = ErrorStrings.REQUESTED_FEATURE_NOT_LICENSED;
                return false;
            }

            if( !string.IsNullOrEmpty( featureVersionExpected ) )
            {
                if( !IsFeatureVersionInList( licensing, featureNameExpected, featureVersionExpected ) )
                {
                    errorMessage = ErrorStrings.VERSION_NOT_LICENSED;
                    return false;
                }

                try
                {
                    // A single licence is acquired and returned at once, only to prove that it can
                    // be checked out.
                    var license = licensing.LicenseManager.Acquire( featureNameExpected, featureVersionExpected, 1 );
                    if( !license.ReturnLicense() )
                    {
                        errorMessage = ErrorStrings.ERROR_OCCURRED_RELEASING_THE_LICENCE;
                        return false;
                    }
                }
                catch ( PublicLicensingException pex )
                {
                    errorMessage = ExtractInfoFromExceptionMessage( pex );
                    return false;
                }
                catch ( Exception ex )
                {
                    errorMessage = string.Format( ErrorStrings.COULD_NOT_ACQUIRE_REQUESTED_FEATURE_REASON, ex.Message );
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Processes a deactivation reply the same way as an activation reply for status handling,
        /// and reports whether a confirmation request is needed. Null or empty data is an
        /// empty-server-response failure.
        /// </summary>
        private static bool ProcessAndCheckDeactivationResponse( ILicensing licensing, byte[] responseData, out bool confirmationRequired, out string errorMessage )
        {
            errorMessage = string.Empty;
            confirmationRequired = false;

            if( licensing == null )
            {
                errorMessage = ErrorStrings.LICENSING_NOT_INITIALISED;
                return false;
            }
            if( responseData == null || responseData.Length < 1 )
            {
                errorMessage = ErrorStrings.EMPTY_RESPONSE_FROM_THE_SERVER;
                return false;
            }

            var codeResponse = licensing.LicenseManager.ProcessCapabilityResponse( responseData );
            if( codeResponse.Status != null && codeResponse.Status.Count > 0 )
            {
                if( codeResponse.Status[0].Code == MessageStatusCode.GeneralError )
                {
                    // we can't detect whether the activation id is fully expired from the above message, as that applies when any features are expired. So the details part check is necessary
                    var details = codeResponse.Status[0].Details;
                    if( details.StartsWith( "All features of entitlement" ) && details.EndsWith( "are expired." ) )
                    {
                        errorMessage = ErrorStrings.LICENSES_FOR_THIS_ACTIVATION_ID_HAVE_ALREADY_EXPIRED;
                    }
                } else
                {
                    errorMessage = codeResponse.Status[0].CodeDescription + ".";
                }
                return false;
            }

            // The library's flag tells the caller whether a second, confirming exchange must
            // follow.
            confirmationRequired = codeResponse.ConfirmationRequestNeeded;

            return true;
        }

        /// <summary>
        /// Checks the server's reply to a deactivation confirmation. Only an empty, non-null reply
        /// counts as success; any reply with content returns false with the status text or the
        /// unidentified-error message.
        /// </summary>
        private static bool ProcessAndCheckDeactivationConfirmation( ILicensing licensing, byte[] responseData, out string errorMessage )
        {
            errorMessage = string.Empty;

            if( licensing == null )
            {
                errorMessage = ErrorStrings.LICENSING_NOT_INITIALISED;
                return false;
            }
            if( responseData == null )
            {
                errorMessage = ErrorStrings.NO_RESPONSE_FROM_SERVER;
                return false;
            }

            if( responseData.Length == 0 )
            {
                return true;
            }

            // The reply is only inspected for details here, not processed as a capability
            // response.
            var codeResponse = licensing.LicenseManager.GetResponseDetails( responseData );
            if( codeResponse.Status != null && codeResponse.Status.Count > 0 )
            {
                if( codeResponse.Status[0].Code == MessageStatusCode.GeneralError )
                {
                    // we can't detect whether the activation id is fully expired from the above message, as that applies when any features are expired. So the details part check is necessary
                    var details = codeResponse.Status[0].Details;
                    if( details.StartsWith( "All features of entitlement" ) && details.EndsWith( "are expired." ) )
                    {
                        errorMessage = ErrorStrings.LICENSES_FOR_THIS_ACTIVATION_ID_HAVE_ALREADY_EXPIRED;
                    }
                }
                else
                {
                    errorMessage = codeResponse.Status[0].CodeDescription + ".";
                }
            }
            else
            {
                errorMessage = ErrorStrings.UNIDENTIFIED_ERROR_IN_RESPONSE;
            }
            return false;
        }

        /// <summary>
        /// True when any feature in the collection has this name, whether or not it can be
        /// acquired. Any exception gives false.
        /// </summary>
        private static bool IsFeatureInList( ILicensing licensing, string featureName )
        {
            try
            {
                var features = licensing.LicenseManager.GetFeatureCollection( LicenseSourceOption.Auto );
                if( features.Any( f => f.Name == featureName ) )
                {
                    return true;
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// True when a feature with this name has a version equal to the requested one after both
        /// are normalised. Any exception gives false.
        /// </summary>
        private static bool IsFeatureVersionInList( ILicensing licensing, string featureName, string featureVersion )
        {
            try
            {
                var features = licensing.LicenseManager.GetFeatureCollection( LicenseSourceOption.Auto )
                    .Where( f => f.Name == featureName )
                    .Select( f => ConvertVersionToComparableString( f.Version ) );

                if( features == null || features.Count() < 1 )
                {
                    return false;
                }

                string requestedVersionComparable = ConvertVersionToComparableString( featureVersion );
                if( features.Any( f => f == requestedVersionComparable ) )
                {
                    return true;
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Splits "major.minor" into two ushort values with the same loose regex as
        /// GetDateFromVersion, so values outside 0 to 65535 or a third part fail with the
        /// invalid-version message. A null or empty string fails with its own message.
        /// </summary>
        private static bool ExtractVersionNumbers(string versionNumber, out ushort majorVersion, out ushort minorVersion, out string errorMessage)
        {
            majorVersion = 0;
            minorVersion = 0;
            errorMessage = string.Empty;

            if( string.IsNullOrEmpty( versionNumber ) )
            {
                errorMessage = ErrorStrings.LICENCE_CHECK_FAILED_NO_VERSION_NUMBER_PROVIDED;
                return false;
            }

            if( Regex.IsMatch( versionNumber, @"[0-9]\.[0-9]" ) )
            {
                string[] versionNumbers = versionNumber.Split( '.' );
                if( versionNumbers != null && versionNumbers.Length == 2 &&
                    ushort.TryParse( versionNumbers[0], out majorVersion ) && ushort.TryParse( versionNumbers[1], out minorVersion ) )
                {
                    return true;
                }
            }

            errorMessage = ErrorStrings.LICENCE_CHECK_FAILED_THE_VERSION_NUMBER_IS_INVALID;
            return false;
        }

        /// <summary>
        /// Builds a capability request for the activation ID and copy count, where 0 means
        /// deactivation. A non-empty device name is applied to the licence manager first. Desired
        /// features are listed only when at least one supplied feature has a version.
        /// </summary>
        private static ICapabilityRequestData CreateCapabilityRequestData( ILicensing licensing, string activationID, string deviceName, LicensedFeature[] features, int copies = 1 )
        {
            if( licensing == null )
            {
                return null;
            }

            // An empty device name leaves whatever name the licence manager already has.
            if( deviceName.NotNullOrEmpty() )
            {
                licensing.LicenseManager.DeviceName = deviceName;
            }

            var requestOptions = licensing.LicenseManager.CreateCapabilityRequestOptions();

            requestOptions.AddRightsId( activationID, copies );

            if( features != null )
            {
                // only include desired features if a version is provided
                if( features.Any( x => x.Version.NotNullOrEmpty() ) )
                {
                    // Once any feature has a version, every supplied feature is added with a count
                    // of 1, including those without a version.
                    for( int index = 0; index < features.Length; index++ )
                    {
                        requestOptions.AddDesiredFeature( new FeatureData( features[index].FeatureCode, features[index].Version, count: 1 ) );
                    }
                }
            }

            return licensing.LicenseManager.CreateCapabilityRequest( requestOptions );
        }

        /// <summary>
        /// A deactivation request carries no features and zero copies.
        /// </summary>
        private static ICapabilityRequestData CreateDeactivationRequestData( ILicensing licensing, string activationID, string deviceName )
        {
            return CreateCapabilityRequestData( licensing, activationID, deviceName, null, 0 );
        }

        /// <summary>
        /// Produces one block per feature, such as "name  V2021.3  Count:1  Start:01-01-21
        /// End:31-12-21  Issued:... HostIDs:type (a,b)  Validity:...", followed by a blank line.
        /// Perpetual features show "permanent" instead of start and end dates.
        /// </summary>
        private static string GetFeatureInfo( IFeatureCollection featureCollection )
        {
            StringBuilder featureInfo = new StringBuilder();
            foreach( var feature in featureCollection )
            {
                featureInfo.Append( feature.Name + "  " );
                featureInfo.Append( "V" + feature.Version + "  " );
                featureInfo.Append( "Count:" + feature.Count.ToString() + "  " );
                if( feature.IsPerpetual )
                {
                    featureInfo.Append( "permanent  " );
                } else
                {
                    // A missing date prints only its label, because the null-conditional call
                    // yields null, which concatenates as an empty string.
                    featureInfo.Append( "Start:" + feature.StartDate?.ToString( "dd-MM-yy" ) + "  " );
                    featureInfo.Append( "End:" + feature.Expiration?.ToString( "dd-MM-yy" ) + "  " );

                }
                featureInfo.Append( "Issued:" + feature.Issued?.ToString( "dd-MM-yy" ) + "  " );
                if( feature.HostIds != null && feature.HostIds.Count > 0 )
                {
                    featureInfo.Append( "HostIDs:" );
                    foreach( var hostIdCollection in feature.HostIds )
                    {
                        if( hostIdCollection.Value != null && hostIdCollection.Value.Count () > 0 )
                        {
                            featureInfo.Append (hostIdCollection.Key.ToString () + " (");
                            foreach (var hostID in hostIdCollection.Value)
                            {
                                featureInfo.Append (hostID + ",");
                            }
                            // Drops the trailing comma left after the last host ID of the group.
                            featureInfo.Remove (featureInfo.Length - 1, 1);
                            featureInfo.Append (")  ");
                        }
                    }
                }
                featureInfo.Append( "Validity:" + feature.ValidStatusForAcquisition().ToString() );
                featureInfo.Append( Environment.NewLine );
                featureInfo.Append( Environment.NewLine );
            }
            return featureInfo.ToString();
        }

        /// <summary>
        /// Reads the build time of the assembly containing this class, not of the calling
        /// application.
        /// </summary>
        public static DateTime GetBuildDateTime()
        {
            return GetBuildDateTime (Assembly.GetExecutingAssembly ());
        }

        /// <summary>
        /// Reads Portable Excutable header to determine build time
        /// </summary>
        private static DateTime GetBuildDateTime(Assembly assembly)
        {
            // When the assembly has no file location on disk, File.Exists is false and the default
            // DateTime is returned. That early date never exceeds an expiry in the maintenance
            // checks.
            string assemblyPath = assembly.Location;

            if (File.Exists(assemblyPath))
            {
                // Large enough for the structure (20 bytes) and never smaller than the 4 bytes
                // used for the offset read.
                byte[] buffer = new byte[Math.Max(Marshal.SizeOf(typeof(ImageFileHeader)), 4)];

                using (FileStream fileStream = new FileStream(assemblyPath, FileMode.Open, FileAccess.Read))
                {
                    // Offset 0x3C of a PE file holds the 4-byte position of the PE signature,
                    // which the next two lines use to jump to the file header.
                    fileStream.Position = 0x3C;
                    fileStream.Read(buffer, 0, 4);
                    fileStream.Position = BitConverter.ToUInt32(buffer, 0); // COFF header offset
                    // The 4-byte signature is read and discarded so that the next read starts at
                    // the file header.
                    fileStream.Read(buffer, 0, 4); // "PE\0\0"
                    fileStream.Read(buffer, 0, buffer.Length);
                }

                // The buffer is pinned so that its address stays fixed while Marshal copies the
                // bytes into the structure.
                GCHandle pinnedPointerHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
                try
                {
                    ImageFileHeader fileHeader = (ImageFileHeader)Marshal.PtrToStructure(
                        pinnedPointerHandle.AddrOfPinnedObject(),
                        typeof(ImageFileHeader)
                    );

                    // TimeDateStamp holds seconds since 1970-01-01 UTC, and each second is
                    // 10,000,000 ticks; for example, 86400 gives 1970-01-02 00:00 UTC.
                    DateTime timeUTC = new DateTime(1970, 1, 1) + new TimeSpan(fileHeader.TimeDateStamp * 10000000L);
                    // The UTC time is converted to local time, and one more hour is added when
                    // that local time falls in daylight saving time.
                    DateTime time = System.TimeZone.CurrentTimeZone.ToLocalTime(timeUTC);
                    if (System.TimeZone.CurrentTimeZone.IsDaylightSavingTime(time))
                    {
                        time = time.AddHours(1);
                    }

                    return time;
                }
                finally
                {
                    pinnedPointerHandle.Free();
                }
            }

            return new DateTime();
        }

        /// <summary>
        /// Turns a "year.month" version into the last day of that month at 23:59:59; for example,
        /// "2023.2" gives 2023-02-28 23:59:59 through 1 March minus one day. On a parse failure
        /// featureExpiry is yesterday at the current time of day.
        /// </summary>
        private static bool GetDateFromVersionNumber(string featureVersionNumber, out DateTime featureExpiry, out string errorMessage)
        {
            ushort featureExpiryYear, featureExpiryMonth;
            DateTime result = DateTime.Now;
            featureExpiry = result.AddDays(-1);

            if (!ExtractVersionNumbers(featureVersionNumber, out featureExpiryYear, out featureExpiryMonth, out errorMessage))
            {
                return false;
            }

            // A month of 0 or above 12, or a year of 0, makes the DateTime constructor throw
            // ArgumentOutOfRangeException, which propagates to the caller's catch.
            result = new DateTime(featureExpiryYear, featureExpiryMonth, 1, 23, 59, 59);
            result = result.AddMonths(1);
            featureExpiry = result.AddDays(-1);

            return true;
        }

        /// <summary>
        /// Hub-style dates are one day later: "2023.2" gives 2023-03-01 23:59:59.
        /// </summary>
        private static bool GetDateFromVersionNumberHubStyle(string featureVersionNumber, out DateTime featureExpiry, out string errorMessage)
        {
            if (!GetDateFromVersionNumber(featureVersionNumber, out featureExpiry, out errorMessage))
            {
                return false;
            }

            featureExpiry = featureExpiry.AddDays(1);

            return true;
        }

        /// <summary>
        /// Returns the highest version of the feature in padded comparable form, for example
        /// "2021.00010" rather than "2021.00003". Ordering is plain string order, and unparseable
        /// versions become "0.0". Null means no such feature or a failed lookup.
        /// </summary>
        private static string GetNewestVersionNumber(ILicensing licensing, LicensedFeature feature)
        {
            try
            {
                return licensing.LicenseManager.GetFeatureCollection(LicenseSourceOption.Auto)
                    .Where(f => f.Name == feature.FeatureCode)
                    .Select(f => ConvertVersionToComparableString(f.Version))
                    .OrderBy(v => v).LastOrDefault();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Keeps the part of the message after the first colon, up to and including its last
        /// period, then trims spaces. For example, "E1: Feature missing. More" becomes "Feature
        /// missing.". A null exception or empty message gives an empty string.
        /// </summary>
        private static string ExtractInfoFromExceptionMessage(PublicLicensingException exception)
        {
            string infoString = string.Empty;
            if (exception != null && !string.IsNullOrEmpty(exception.Message))
            {
                infoString = exception.Message;
                int iExtractPos = infoString.IndexOf(':');
                if (iExtractPos >= 0)
                {
                    infoString = infoString.Remove(0, iExtractPos + 1);
                }

                iExtractPos = infoString.LastIndexOf('.');
                // A period at position 0 is ignored, so a message that is only "." is not cut
                // down.
                if (iExtractPos > 0)
                {
                    infoString = infoString.Remove(iExtractPos + 1);
                }

                infoString = infoString.Trim(' ');
            }
            return infoString;
        }

        /// <summary>
        /// Sets message when the latest expiration among the matching features, limited to the
        /// requested version if one is given, falls within the warning window. Features without an
        /// expiration are ignored, and any exception leaves the message empty so that the warning
        /// can never fail a check.
        /// </summary>
        private static void CheckForNearlyExpired(ILicensing licensing, LicensedFeature requestedFeature, int warnIfExpiryWithinThisManyDays, out string message)
        {
            message = string.Empty;
            try
            {
                IEnumerable<IFeature> matchingFeatures = licensing.LicenseManager.GetFeatureCollection( LicenseSourceOption.Auto)
                    .Where(f => f.Name == requestedFeature.FeatureCode);

                if (matchingFeatures == null || matchingFeatures.Count() < 1)
                {
                    return;
                }

                DateTime? expiry = null;

                if (string.IsNullOrEmpty(requestedFeature.Version))
                {
                    // The ordered list's last non-null element is the latest expiration; if no
                    // feature has one, the result stays null and no warning is given.
                    expiry = matchingFeatures.Select(f => f.Expiration).Where(d => d.HasValue).Select(x => x).OrderBy( v => v).LastOrDefault(v => v != null);
                }
                else
                {
                    string requestedVersionComparable = ConvertVersionToComparableString(requestedFeature.Version);
                    expiry = matchingFeatures.Where(f => ConvertVersionToComparableString(f.Version) == requestedVersionComparable).Select(f => (DateTime?)f.Expiration).Where(d => d.HasValue).Select(x => x).OrderBy(v => v).LastOrDefault(v => v != null);
                }
                
                if (expiry != null)
                {
                    // For example, with a 14-day window and an expiry 10 days away, now plus 14
                    // days is past the expiry, so a warning is produced.
                    if (DateTime.Now.AddDays(warnIfExpiryWithinThisManyDays) > expiry)
                    {
                        message = string.Format(MessageStrings.LICENCE_DUE_TO_EXPIRE_ON_DATE, expiry.Value.ToLongDateString());
                        // A doubled trailing period produced by the formatted text is cut down to
                        // one.
                        if (message.EndsWith(".."))
                            message = message.Substring(0, message.Length - 1);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Mirrors the PE file header as 20 bytes in file order. PtrToStructure maps the bytes by
        /// field order and size, so the fields must keep this order and these types.
        /// </summary>
        private struct ImageFileHeader
        {
            public ushort Machine;
            public ushort NumberOfSections;
            public uint TimeDateStamp;
            public uint PointerToSymbolTable;
            public uint NumberOfSymbols;
            public ushort SizeOfOptionalHeader;
            public ushort Characteristics;
        }

        /// <summary>
        /// Message templates with a {0} placeholder that the binary read and write helpers fill
        /// with the file name.
        /// </summary>
        private static readonly string s_InvalidReadFile = ErrorStrings.UNABLE_TO_FIND_FILE;
        private static readonly string s_ReadIOError = ErrorStrings.UNABLE_TO_READ_DATA_FROM_FILE;
        private static readonly string s_AccessError = ErrorStrings.UNABLE_TO_ACCESS_FILE;
        private static readonly string s_InvalidWriteFile = ErrorStrings.UNABLE_TO_OPEN_FILE;
        private static readonly string s_WriteIOError = ErrorStrings.UNABLE_TO_WRITE_DATA_TO_FILE;
        /// <summary>
        /// Name of the hub licence feature that the hub maintenance checks look for.
        /// </summary>
        private static readonly string s_hubFeatureName = "hub";
        /// <summary>
        /// The server URL is used for online activation and deactivation; the portal URL is written
        /// out by WriteCustomerPortalURLToFile. Each constructor selects the UAT or the production
        /// pair.
        /// </summary>
        private const string s_UATServerURL = @"https://fno-uat.example/flexnet/deviceservices";
        private const string s_ProductionServerURL = @"https://fno.example/flexnet/deviceservices";
        private const string s_UATCustomerPortalURL = @"https://fno-uat.example/flexnet/operationsportal";
        private const string s_ProductionCustomerPortalURL = @"https://fno.example/flexnet/operationsportal";
        /// <summary>
        /// An available count at or above Int32.MaxValue is treated as uncounted, meaning unlimited
        /// hub month extensions.
        /// </summary>
        private const int s_UncountedValue = Int32.MaxValue;
        /// <summary>
        /// Default warning window, in days, for the nearly-expired message.
        /// </summary>
        private const int s_WarnIfExpiryWithinThisManyDays = 14;
        /// <summary>
        /// These values define the versioned UUID file line, such as "v2:" followed by the host
        /// UUID. The regex only recognises that a prefix exists; the list of valid versions decides
        /// whether it is accepted. New files are written in the newest format.
        /// </summary>
        private static readonly string s_VersionSeparator = ":";
        private static readonly string s_HostIDUuidVersionIdentifierString = "v{0}:";
        private static readonly IList<int> s_ValidUuidHostVersions = new List<int>{ 1, 2 };
        private static readonly LicenceFormatVersion s_NewestLicenceFormatVersion = LicenceFormatVersion.v2;
        private const string s_HostIDUuidVersionVerificationRegex = @"^[v]\d*[:].*";

        /// <summary>
        /// Defaults to production; because the field is readonly, only the constructors can switch
        /// it to UAT.
        /// </summary>
        private readonly string m_ServerURL = s_ProductionServerURL;
        public string CustomerPortalURL { get; } = s_ProductionCustomerPortalURL;
        /// <summary>
        /// Per-user file under local application data that remembers a folder chosen through
        /// SetAndStoreLicenceFolder.
        /// </summary>
        private static readonly string s_FileContainingUserSetLicenceFolder = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "garvitor-info\\UserSetLicenceFolder.txt");

        /// <summary>
        /// Once a format has been established, reports that format's top-level folder; before that,
        /// it reports the folder set through the setters, which may be null.
        /// </summary>
        public string LicensingFolder
        {
            get
            {
                if( m_LicenceVersionInformation != null )
                {
                    return m_LicenceVersionInformation.TopLevelLicenceFolder;
                }
                return m_FixedLicenceFolder;
            }
        }

        /// <summary>
        /// Identity data passed to the library each time a licensing object is created.
        /// </summary>
        private readonly byte[] m_IdentityData;
        private readonly LicensingType m_LicensingType;

        /// <summary>
        /// The single shared licensing object. InitialiseLicensing disposes and replaces it, while
        /// the activation and info paths reuse it when present.
        /// </summary>
        private ILicensing m_Licensing;
        /// <summary>
        /// Root folder handed to the format information classes; null leaves the choice of folder
        /// to them.
        /// </summary>
        private string m_FixedLicenceFolder;
        private LicenceVersionInformation m_LicenceVersionInformation;
        /// <summary>
        /// Host UUID read from or written to the UUID file, used to build the full host ID.
        /// </summary>
        private string m_HostIDUuidFromFile = "";

        /// <summary>
        /// Steps of the online deactivation state machine, in the order AttemptOnlineDeactivation
        /// runs them.
        /// </summary>
        public enum DeactivationProcessSteps
        {
            AttemptDeactivationRequest,
            AttemptDeactivationConfirmation,
        }

        /// <summary>
        /// Units a notice may give for maintenance duration; Invalid marks an unrecognised unit
        /// string.
        /// </summary>
        enum MaintenanceDurationType
        {
            Days,
            Weeks,
            Months,
            Years,
            Invalid
        }

        public enum MaintenanceEndType
        {
            Date,
            Infinite
        }

        /// <summary>
        /// Result of reading a feature's maintenance terms. It defaults to Infinite, and EndDate is
        /// meaningful only when EndType is Date.
        /// </summary>
        public class MaintenanceEndInfo
        {
            public MaintenanceEndType EndType { get; set; } = MaintenanceEndType.Infinite;
            public DateTime EndDate { get; set; }
            /// <summary>
            /// Formats the end date as yyyy-MM-dd for messages.
            /// </summary>
            public string EndDateString { get { return EndDate.ToString("yyyy-MM-dd"); } }
        }

        /// <summary>
        /// Maintenance and ownership details parsed from a feature's notice text. Instances come
        /// only from FromFeature, because the constructor is private.
        /// </summary>
        public class FnoNoticeData
        {
            public string Json { get; set; } = "";
            public string EntitlementId { get; set; } = "";
            public string ActivationId { get; set; } = "";
            public string ProductName { get; set; } = "";
            public string SoldToId { get; set; } = "";
            public string SoldToName { get; set; } = "";
            public MaintenanceEndInfo MaintenanceEndInfo { get; set; } = new MaintenanceEndInfo();

            private FnoNoticeData() { }

            /// <summary>
            /// Builds notice data from a feature. An empty notice, or any parse error, yields
            /// default values with an Infinite maintenance end. An explicit maintenance date takes
            /// precedence over a duration counted from the feature's start date.
            /// </summary>
            public static FnoNoticeData FromFeature(IFeature feature)
            {
                if (string.IsNullOrEmpty(feature.Notice))
                    return new FnoNoticeData();

                FnoNoticeData noticeData = new FnoNoticeData();

                // The notice is treated as the inside of a JSON object; for example,
                // "maintenance_date":"2024-05-01" becomes {"maintenance_date":"2024-05-01"}.
                string noticeString = "{" + feature.Notice + "}";

                try
                {
                    // Deserialising into string values means a notice with nested objects or
                    // arrays throws, and the catch below then leaves the defaults.
                    var noticeMap = JsonConvert.DeserializeObject<Dictionary<string, string>>(noticeString);

                    noticeData.EntitlementId = LoadStringFromMap(noticeMap, "entitlement_id");
                    noticeData.ActivationId = LoadStringFromMap(noticeMap, "activation_id" );
                    noticeData.ProductName = LoadStringFromMap(noticeMap, "product_name" );
                    noticeData.SoldToId = LoadStringFromMap(noticeMap, "sold_to_id" );
                    noticeData.SoldToName = LoadStringFromMap(noticeMap, "sold_to_name" );
                    string maintenanceDate = LoadStringFromMap(noticeMap, "maintenance_date" );
                    string maintenanceDurationType = LoadStringFromMap(noticeMap, "maintenance_duration_type" );
                    string maintenanceDurationUnits = LoadStringFromMap(noticeMap, "maintenance_duration_units" );

                    noticeData.MaintenanceEndInfo.EndType = MaintenanceEndType.Infinite;
                    DateTime endDateTime = new DateTime();
                    // A parseable maintenance date makes the end a fixed date and skips the
                    // duration fields.
                    if (maintenanceDate.Length > 0 && DateTime.TryParse( maintenanceDate, out endDateTime))
                    {
                        noticeData.MaintenanceEndInfo.EndType = MaintenanceEndType.Date;
                        noticeData.MaintenanceEndInfo.EndDate = endDateTime;
                    }
                    else if (maintenanceDurationType.Length > 0 && maintenanceDurationUnits.Length > 0)
                    {
                        int maintenanceDurationTypeUnits;
                        bool maintenanceDurationTypeUnitsParsed = int.TryParse(maintenanceDurationUnits, out maintenanceDurationTypeUnits);
                        MaintenanceDurationType parsedMaintenanceDurationType = MaintenanceDurationTypeFromString(maintenanceDurationType);

                        // The duration is used only for a known unit and a whole, non-negative
                        // number; for example, "months" with "6" and a start of 2023-01-15 gives
                        // 2023-07-15.
                        if (parsedMaintenanceDurationType != MaintenanceDurationType.Invalid
                            && maintenanceDurationTypeUnitsParsed
                            && maintenanceDurationTypeUnits >= 0)
                        {
                            // Without a start date there is nothing to count from, so the end
                            // stays Infinite.
                            if (feature.StartDate.HasValue)
                            {
                                noticeData.MaintenanceEndInfo.EndType = MaintenanceEndType.Date;
                                DateTime startDate = feature.StartDate.Value;
                                switch (parsedMaintenanceDurationType)
                                {
                                    case MaintenanceDurationType.Days:
                                        noticeData.MaintenanceEndInfo.EndDate = startDate.AddDays(maintenanceDurationTypeUnits);
                                        break;
                                    case MaintenanceDurationType.Weeks:
                                        // Weeks are counted as seven days each.
                                        noticeData.MaintenanceEndInfo.EndDate = startDate.AddDays(maintenanceDurationTypeUnits * 7);
                                        break;
                                    case MaintenanceDurationType.Months:
                                        noticeData.MaintenanceEndInfo.EndDate = startDate.AddMonths(maintenanceDurationTypeUnits);
                                        break;
                                    case MaintenanceDurationType.Years:
                                        noticeData.MaintenanceEndInfo.EndDate = startDate.AddYears(maintenanceDurationTypeUnits);
                                        break;
                                }
                            }
                        }
                    }
                }
                catch(Exception )
                {

                }

                return noticeData;
            }

            /// <summary>
            /// Returns the value for the key, or an empty string when the key is absent.
            /// </summary>
            private static string LoadStringFromMap(Dictionary<string, string> map, string key)
            {
                if (map.ContainsKey(key))
                {
                    return map[key];
                }
                return "";
            }

            /// <summary>
            /// Matching is exact and lowercase, so "Months" or "month" gives Invalid.
            /// </summary>
            private static MaintenanceDurationType MaintenanceDurationTypeFromString(string value)
            {
                if (value == "days")
                    return MaintenanceDurationType.Days;
                else if (value == "weeks")
                    return MaintenanceDurationType.Weeks;
                else if (value == "months")
                    return MaintenanceDurationType.Months;
                else if (value == "years")
                    return MaintenanceDurationType.Years;
                else
                    return MaintenanceDurationType.Invalid;
            }
        }
    }
}
