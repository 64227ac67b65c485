using System.Net;
using System.Net.Sockets;

namespace UtilitiesLib.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// True if the string is an IPv4 address in dotted form (four numbers from 0 to 255).
        /// </summary>
        public static bool IsValidIPAddress(this string value)
        {
            if (string.IsNullOrWhiteSpace(value) || value.Split('.').Length != 4)
                return false;

            IPAddress address;
            return IPAddress.TryParse(value, out address) && address.AddressFamily == AddressFamily.InterNetwork;
        }
    }
}
