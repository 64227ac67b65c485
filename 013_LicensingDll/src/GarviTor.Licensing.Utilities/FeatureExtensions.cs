/*
 * Extension helpers on FlxDotNetClient.IFeature that report whether a feature can be acquired and
 * read its vendor string without surrounding whitespace.
 */
namespace GarviTor.Licensing.Utilities
{
    public static class FeatureExtensions
    {
        public static bool CanBeAcquired(this FlxDotNetClient.IFeature feature)
        {
            // Acquirable only when the status check returns the default ErrorCode value.
            return feature.ValidStatusForAcquisition() == default(FlxDotNetClient.ErrorCode);
        }

        public static string TrimmedVendorString(this FlxDotNetClient.IFeature feature)
        {
            // A null VendorString yields null instead of throwing.
            return feature.VendorString?.Trim();
        }
    }
}
