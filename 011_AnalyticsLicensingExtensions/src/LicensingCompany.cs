/*
 * Distinguishes the two licensing companies this code knows about.
 */
namespace AnalyticsLicensingExtensions
{
    public enum LicensingCompany
    {
        GarviTor,
        OEM,
    }
}
