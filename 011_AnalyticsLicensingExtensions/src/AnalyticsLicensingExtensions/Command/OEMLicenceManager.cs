namespace AnalyticsLicensingExtensions.Command
{
    /// <summary>
    /// To manage the opening of the licence manager
    /// </summary>
    public class OEMLicenceManager : LicenceManager
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public OEMLicenceManager()
        {
            // Overrides the base default, so the install path is read from this key instead.
            s_Subkey = @"SOFTWARE\Brivaria\Brivaria Licence Manager";
        }
    }
}
