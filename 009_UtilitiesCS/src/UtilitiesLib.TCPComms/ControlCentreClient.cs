using System;

namespace UtilitiesLib.TCPComms
{
    /// <summary>
    /// A TCP connection to Control Centre, on its command port.
    /// </summary>
    public class ControlCentreClient : IDisposable
    {
        /// <summary>
        /// The port Control Centre listens on for commands.
        /// </summary>
        public static int Port { get; set; } = 60250;

        private readonly TCPClientComms m_Comms;

        public ControlCentreClient(string controlCentreIPAddress)
        {
            m_Comms = new TCPClientComms(controlCentreIPAddress, Port);
        }

        /// <summary>
        /// Connects to Control Centre.
        /// </summary>
        /// <returns>True if Control Centre accepted the connection, false otherwise.</returns>
        public bool Connect()
        {
            return m_Comms.Connect();
        }

        public void Dispose()
        {
            m_Comms.Disconnect();
        }
    }
}
