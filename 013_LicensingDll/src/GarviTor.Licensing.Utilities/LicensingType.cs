/*
 * Bundles the server type, the anchoring type and the host ID flag into one object; only the
 * constructor sets them.
 */
using System.Management;
using System.Security.Cryptography;

namespace GarviTor.Licensing.Utilities
{
    public class LicensingType
    {
        public enum FNOServerTypes
        {
            UAT,
            Production,
            Test = UAT,
            /// <summary>
            /// This follows Test, which equals UAT (0), so it is 1, the same value as Production.
            /// </summary>
            Server6001550
        }

        public enum SecureAnchoringTypes
        {
            None,
            Full,
            Reduced,
            Off = None,
            Plus = Full,
            LitePlus = Reduced,
            /// <summary>
            /// This follows LitePlus (2), so its value is 3.
            /// </summary>
            GarviTor
        }

        public LicensingType(FNOServerTypes serverType, SecureAnchoringTypes anchoring, bool canCreateHostID)
        {
            ServerType = serverType;
            Anchoring = anchoring;
            CanCreateHostID = canCreateHostID;
        }

        public FNOServerTypes ServerType { get; private set; }

        public SecureAnchoringTypes Anchoring { get; private set; }

        public bool CanCreateHostID { get; private set; }
    }
}
