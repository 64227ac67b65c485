/*
 * Gives console applications a licence check. The console base gets its title from the application
 * info, and the same info object goes to the shared Wibu-based check later.
 */
using GarviTor.Utilities.ConsoleApps;

namespace GarviTor.Licensing.Utilities
{
    public class LicensedConsole : ConsoleBase
    {
        public LicensedConsole(ApplicationLicenceInfo applicationLicenceInfo)
        : base(applicationLicenceInfo.ApplicationTitle)
        {
            m_ApplicationLicenceInfo = applicationLicenceInfo;
        }

        //------------------------------------------------------------------
        /// <summary> Ensure we have the right licensing </summary>
        /// <returns> true for success </returns>
        //------------------------------------------------------------------
        protected bool CheckLicensing(string trustedStorageFolder, string binaryReleaseDateString, out string errorMessage)
        {
            // Pure delegation, so the result and error message are exactly those of
            // LicenceChecks.CheckLicensing.
            return LicenceChecks.CheckLicensing(m_ApplicationLicenceInfo, trustedStorageFolder, binaryReleaseDateString, out errorMessage);
        }

        private readonly ApplicationLicenceInfo m_ApplicationLicenceInfo;
    }
}
