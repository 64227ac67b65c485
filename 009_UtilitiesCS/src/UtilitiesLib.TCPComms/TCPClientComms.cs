/*
 * Keeps one TCP connection to a device at a fixed address and port, opened by Connect and closed
 * by Disconnect. Messages go out as ASCII with a trailing carriage return, and SyncReadResponse
 * returns whatever a single read gets from the device. SendMessage and SyncReadResponse need a
 * prior successful Connect.
 */
using System;
using System.Net.Sockets;
using System.Text;

using UtilitiesLib.Localisation;
using UtilitiesLib.Logs;

namespace UtilitiesLib.TCPComms
{
    public class TCPClientComms
    {
        /// <summary>
        /// Milliseconds a read waits for data before NetworkStream.Read gives up with an
        /// IOException.
        /// </summary>
        private const int s_ReadTimeout = 500;

        #region Local Variables

        private readonly string m_DeviceIPAddress;
        private readonly int m_PortNumber;

        private TcpClient m_TCPClient = null;
        private NetworkStream m_CommsLink = null;

        #endregion Local Variables

        #region Constructors

        public TCPClientComms(string deviceIPAddress, int portNumber)
        {
            if (deviceIPAddress == null)
                throw new ArgumentNullException("deviceIPAddress");

            if (portNumber < 0 || portNumber > 65535)
                throw new ArgumentOutOfRangeException("portNumber", "Port number out of range");

            m_DeviceIPAddress = deviceIPAddress;
            m_PortNumber = portNumber;
        }

        #endregion Constructors

        #region Public Methods

        public bool Connect()
        {
            try
            {
                // This constructor resolves the address and connects synchronously; a refused or
                // unreachable endpoint raises SocketException, which is logged and turned into
                // false.
                m_TCPClient = new TcpClient(m_DeviceIPAddress, m_PortNumber);
            }
            catch (SocketException ex)
            {
                ExceptionLogger.ReportAndLogException(ex, true);
                return false;
            }

            if (m_TCPClient.Connected)
            {
                m_CommsLink = m_TCPClient.GetStream();
                m_CommsLink.ReadTimeout = s_ReadTimeout;
                return true;
            }

            return false;
        }

        public bool Disconnect()
        {
            if (m_CommsLink != null)
                m_CommsLink.Close();

            if (m_TCPClient != null)
                m_TCPClient.Close();

            // Both fields are cleared so IsConnected reports false and a later Connect starts
            // fresh; calling Disconnect twice does no harm.
            m_CommsLink = null;
            m_TCPClient = null;
            return true;
        }

        /// <summary>
        /// Sends a TCP message.
        /// </summary>
        /// <param name="messageToSend">The ICommunicationMessage to send.</param> 
        /// <param name="errorMessage">If the function returns false, this contains the reason for the failure. Will be empty if successful</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool SendMessage(ICommunicationMessage messageToSend, out string errorMessage)
        {
            // The carriage return is the terminator that TcpServer reads up to. For example, the
            // text <ScannerCommand .../> becomes its ASCII bytes followed by byte 13, and any
            // non-ASCII character is encoded as '?'.
            var messageToWrite = Encoding.ASCII.GetBytes(messageToSend.Message + '\r');
            return SendMessage(messageToWrite, out errorMessage);
        }

        /// <summary>
        /// Sends a TCP bytearray
        /// </summary>
        /// <param name="messageToSend">The byte array containing the message.</param> 
        /// <param name="errorMessage">If the function returns false, this contains the reason for the failure. Will be empty if successful</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool SendMessage(byte[] messageToSend, out string errorMessage)
        {
            errorMessage = string.Empty;

            // A null or empty array sends nothing and returns true, even when there is no
            // connection.
            if ((messageToSend != null) && (messageToSend.Length > 0))
            {
                if (!IsConnected)
                {
                    errorMessage = ErrorStrings.NO_TCP_CONNECTION;
                    return false;
                }

                m_CommsLink.Write(messageToSend, 0, messageToSend.Length);
            }

            return true;
        }

        // Synchronous TCP Read
        public byte[] SyncReadResponse()
        {
            var response = new byte[256];
            // Reads once and gets at most 256 bytes, so a longer reply needs further calls. If the
            // peer has closed, 0 bytes are read and the result is an empty array. If 10 bytes
            // arrive, the array is cut to length 10.
            int responseLength = m_CommsLink.Read(response, 0, response.Length);
            Array.Resize(ref response, responseLength);

            return response;
        }

        #endregion Public Methods

        #region Public Properties

        public bool IsConnected
        {
            get
            {
                // TcpClient.Connected reflects the state as of the last socket operation, so this
                // can still be true after the peer has gone.
                return (m_TCPClient != null)
                    && m_TCPClient.Connected
                    && (m_CommsLink != null)
                    && m_CommsLink.CanWrite;
            }
        }

        #endregion Public Properties
    }
}
