using System.Net.NetworkInformation;

namespace SMLIVE.Library
{
    /// <summary>
    /// Tells whether this computer has a network connection.
    /// </summary>
    public sealed class NetworkHelper
    {
        private static readonly NetworkHelper s_Instance = new NetworkHelper();

        public static NetworkHelper Instance { get { return s_Instance; } }

        public bool IsNetworkAvailable { get { return NetworkInterface.GetIsNetworkAvailable(); } }

        private NetworkHelper()
        {
        }
    }
}
