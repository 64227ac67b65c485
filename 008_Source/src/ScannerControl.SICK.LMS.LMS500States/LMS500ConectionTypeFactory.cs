/*
 * Builds the TCP connection state after checking that the address is not null and that the port
 * lies in 0..65535, the same checks the TCPConnectionState constructor makes again.
 */
using System;
namespace ScannerControl.SICK.LMS.LMS500States
{
	internal static class LMS500ConectionTypeFactory
	{
		public static IScanConnectionType CreateTCPConnection(string IP_address, int port)
		{
			if (IP_address == null)
			{
				throw new ArgumentNullException("IP_address");
			}
			if (port < 0 || port > 65535)
			{
				throw new ArgumentOutOfRangeException("port");
			}
			return new TCPConnectionState(IP_address, port);
		}
	}
}
