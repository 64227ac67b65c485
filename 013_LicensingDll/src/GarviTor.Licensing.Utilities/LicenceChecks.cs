

/*
 * Checks an application's licence through the Wibu handler, building a new handler on each call
 * and returning its single-message result.
 */
namespace GarviTor.Licensing.Utilities
{
    #region Internal utilities

    public class LicenceChecks
    {
        public static bool CheckLicensing(ApplicationLicenceInfo applicationLicenceInfo, string trustedStorageFolder, string binaryReleaseDateString, out string errorMessage)
        {
            WibuFeatureLicenceHandler licenceHandler = new WibuFeatureLicenceHandler(applicationLicenceInfo, binaryReleaseDateString);
            return licenceHandler.IsLicenceValid(out errorMessage);
        }
    }

    #endregion
}
