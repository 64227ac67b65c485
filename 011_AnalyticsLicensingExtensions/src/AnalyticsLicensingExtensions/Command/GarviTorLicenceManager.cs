namespace AnalyticsLicensingExtensions.Command
{
    /// <summary>
    /// To manage the opening of the licence manager
    /// </summary>
    public class GarviTorLicenceManager : LicenceManager
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GarviTorLicenceManager()
        {
            // Sets the same registry key as the base default, so the install path is read from
            // this key.
            s_Subkey = @"SOFTWARE\GarviTor\GarviTor Licence Manager";
        }
    }
}
