/*
 * Builds the licence handler for an application: it always returns a Wibu handler from the info's
 * Server and the release date string, whatever assembly or creation date is passed.
 */
using System;
using System.Reflection;
using GarviTor.Licensing.Utilities;

namespace AnalyticsLicensingExtensions
{
    public class AnalyticsFeatureLicenceHandlerFactory
    {
        public static AnalyticsFeatureLicenceHandler CreateHandler(AnalyticsLicensingInfo licenceInfo, Assembly applicationAssembly, DateTime? softwareCreationDate, string binaryReleaseDateString = "")
        {
            return new AnalyticsWibuFeatureLicenceHandler(licenceInfo.Server, binaryReleaseDateString);
        }
    }
}
