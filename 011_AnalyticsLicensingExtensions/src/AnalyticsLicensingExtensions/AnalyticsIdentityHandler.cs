/*
 * Maps a licensing owner, server environment and secure anchoring level to the identity data byte
 * array held by one of the identity-data classes. The nested switches test the owner first, then
 * the server, then the anchor level, and return at the first match. Both server types support all
 * three anchor levels for the non-OEM owner. OEM supports only LitePlus, and its other two levels
 * throw NotSupportedException. Any enum value with no case at any level throws ArgumentException.
 */
namespace AnalyticsLicensingExtensions
{
    using AnalyticsLicensingExtensions.IdentityData;
    using System;
    using GarviTor.Licensing.IdentityData;
    using GarviTor.Licensing.Utilities;

    /// <summary>
    /// Static class to manage identity data for updating licensing libraries
    /// </summary>
    public static class AnalyticsIdentityHandler
    {

        /// <summary>
        /// Get Identity data for the licensing library
        /// </summary>
        /// <param name="type">What Licensing company to check for</param>
        /// <param name="server">Server type used</param>
        /// <param name="anchor">Secure anchoring used</param>
        /// <returns>Identity data that allows licensing library to check for feature codes</returns>
        public static Byte[] GetIdentityData(LicensingCompany type, LicensingType.FNOServerTypes server, LicensingType.SecureAnchoringTypes anchor)
        {
            // The owner picks the branch, and each branch returns or throws in every path, so
            // nothing falls through to the next case.
            switch (type)
            {
                case LicensingCompany.GarviTor:
                    // The server type chooses between the Test and Production sets of identity
                    // classes. Both sets are laid out the same way.
                    switch (server)
                    {
                        case LicensingType.FNOServerTypes.Test:
                            // The anchor level picks the exact identity class, so the three inputs
                            // together pick one of eight possible byte arrays.
                            switch (anchor)
                            {
                                case LicensingType.SecureAnchoringTypes.Off:
                                    return TestIdentityClient.IdentityData;
                                case LicensingType.SecureAnchoringTypes.LitePlus:
                                    return TestIdentityClientSecureLite.IdentityData;
                                case LicensingType.SecureAnchoringTypes.Plus:
                                    return TestIdentityClientSecure.IdentityData;
                                default:
                                    // This is reached only by an anchor value outside the three
                                    // named members, such as an out-of-range cast integer.
                                    throw new ArgumentException(nameof(anchor));
                            }
                        // The Production branch mirrors the Test branch case for case but reads
                        // the production identity classes.
                        case LicensingType.FNOServerTypes.Production:
                            switch (anchor)
                            {
                                case LicensingType.SecureAnchoringTypes.Off:
                                    return ProductionIdentityClient.IdentityData;
                                case LicensingType.SecureAnchoringTypes.LitePlus:
                                    return ProductionIdentityClientSecureLite.IdentityData;
                                case LicensingType.SecureAnchoringTypes.Plus:
                                    return ProductionIdentityClientSecure.IdentityData;
                                default:
                                    throw new ArgumentException(nameof(anchor));
                            }
                        default:
                            throw new ArgumentException(nameof(server));
                    }
                // For the OEM owner, only LitePlus yields identity data, on either server.
                case LicensingCompany.OEM:
                    switch (server)
                    {
                        case LicensingType.FNOServerTypes.Test:
                            switch (anchor)
                            {
                                case LicensingType.SecureAnchoringTypes.Off:
                                    // Off and Plus are valid enum members that this owner does not
                                    // support, so they throw NotSupportedException. An unknown
                                    // value throws ArgumentException instead, which lets callers
                                    // tell the two failures apart.
                                    throw new NotSupportedException("Combination of licensing type, server and secure anchor level is not supported");
                                case LicensingType.SecureAnchoringTypes.LitePlus:
                                    // LitePlus is the only anchor level with an OEM identity class
                                    // on the Test server.
                                    return TestOEMSecureLiteIdentityClient.IdentityData;
                                case LicensingType.SecureAnchoringTypes.Plus:
                                    throw new NotSupportedException("Combination of licensing type, server and secure anchor level is not supported");
                                default:
                                    throw new ArgumentException(nameof(anchor));
                            }
                        case LicensingType.FNOServerTypes.Production:
                            switch (anchor)
                            {
                                case LicensingType.SecureAnchoringTypes.Off:
                                    throw new NotSupportedException("Combination of licensing type, server and secure anchor level is not supported");
                                case LicensingType.SecureAnchoringTypes.LitePlus:
                                    return ProductionOEMSecureLiteIdentityClient.IdentityData;
                                case LicensingType.SecureAnchoringTypes.Plus:
                                    throw new NotSupportedException("Combination of licensing type, server and secure anchor level is not supported");
                                default:
                                    throw new ArgumentException(nameof(anchor));
                            }
                        default:
                            throw new ArgumentException(nameof(server));
                    }
                // An owner value with no case reaches this line, for example a cast integer
                // outside the enum.
                default:
                    throw new ArgumentException(nameof(type));
            }
        }
    }
}
