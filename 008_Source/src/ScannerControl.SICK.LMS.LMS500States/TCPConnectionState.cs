/*
 * Holds the address and port of a scanner reached over TCP. Each call to CreateConnection builds a
 * new SickTCPSession to them.
 */
using System;
namespace ScannerControl.SICK.LMS.LMS500States
{
	internal class TCPConnectionState : IScanConnectionType
	{
		private string m_IPAddress;
		private int m_Port;
		public string IPAddress
		{
			get
			{
				return this.m_IPAddress;
			}
			// Unlike the constructor, this setter accepts any value, including null.
			set
			{
				this.m_IPAddress = value;
			}
		}
		public int Port
		{
			get
			{
				return this.m_Port;
			}
			// Unlike the constructor, this setter does not check the 0..65535 range.
			set
			{
				this.m_Port = value;
			}
		}
		public TCPConnectionState(string IPAddress, int port)
		{
			if (IPAddress == null)
			{
				throw new ArgumentNullException("IPAddress");
			}
			if (port < 0 || port > 65535)
			{
				throw new ArgumentOutOfRangeException("port");
			}
			this.m_IPAddress = IPAddress;
			this.m_Port = port;
		}
		public ISickSession CreateConnection()
		{
			return new SickTCPSession(this.m_IPAddress, this.m_Port);
		}
	}
}
