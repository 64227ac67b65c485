/*
 * Lists this machine's IPv4 addresses by resolving its own host name, and returns null rather than
 * an empty sequence when no network is available.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace UtilitiesLib.TCPComms
{
    public class NetworkingFunctions
    {
        public static IEnumerable<IPAddress> GetAllLocalIPAddresses()
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
                return null;

            var host = Dns.GetHostEntry(Dns.GetHostName());
            return host.AddressList.Where(ip => ip.AddressFamily == AddressFamily.InterNetwork);
        }
    }
}
