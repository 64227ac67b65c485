using System.Security.Cryptography;

namespace GarviTor.Licensing.Utilities
{
    public static class GeneralLicensing
    {
        public static string GetLicensingFingerprint()
        {
            // The following 2 lines shouldn't change unless we decide to cancel support for older style licences
            string licenceLogFilePrefix = "1"; // "1" => V1 licences
            string feature = "X"; // Deprecated FNO licence no longer in use
            string product = "P"; // P - Point Cloud
            licenceLogFilePrefix = "2"; // "2" => V2 licences

            // Choose "C" for "Cloud" or "P" for "Point" based on which licensing we are testing against.
            feature = "C";

            // The earlier assignments are overwritten, so this always returns "2CP".
            return string.Format("{0}{1}{2}", licenceLogFilePrefix, feature, product);
        }
    }
}
