/*
 * Receives XML messages over TCP on a fixed port and turns those that decode to ERR or Connection
 * responses into events. TcpServer's callback passes data to OnDataReceived, which parses the text
 * as XML and feeds it to the SMLIVEMessageDecoder. The decoder's callback hands each response to
 * the matching delegate in the ResponseActionBlock, and those delegates call LoadObject before
 * raising the public event. A single lazily created instance owns the server. Its IP address can
 * only be set while the server is stopped, and it must belong to this machine before Start will
 * listen.
 */
using SMLIVE.Library;
using SMLIVE.Library.XMLResponse;
using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace UtilitiesLib.TCPComms
{
    /// <summary>
    /// Listens for error and connection messages sent to this client
    /// </summary>
    public sealed class ControlCentreErrorListener
    {
        private const int s_PortNumber = 60251;

        private static ControlCentreErrorListener m_Instance;

        #region Instance properties

        public static ControlCentreErrorListener Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new ControlCentreErrorListener();
                }
                return m_Instance;
            }
        }

        #endregion Instance properties

        #region Public properties

        public string IPAddress
        {
            get { return m_TCPServer.ListenerIPAddress; }
            set
            {
                if (IsActive)
                {
                    // The server reads the address when it starts listening, so the address can
                    // only change while the server is stopped.
                    throw new ArgumentException("Cannot change the IP address while the listener is active");
                }
                m_TCPServer.ListenerIPAddress = value;
            }
        }

        public int Port { get { return s_PortNumber; } }

        #endregion Public properties

        #region Properties

        public bool IsActive { get { return m_TCPServer.IsActive; } }

        private TcpServer m_TCPServer;
        private SMLIVEMessageDecoder m_MessageDecoder;
        private ResponseActionBlock m_ResponseActionBlock;

        #endregion Properties

        #region Events

        public event EventHandler<Connection> OnConnectionMessageReceived;
        public event EventHandler<ERR> OnErrorMessageReceived;

        #endregion Events

        #region Constructor

        private ControlCentreErrorListener()
        {
            SetupTCPServer();
        }

        #endregion Constructor

        #region Private functions

        private void SetupTCPServer()
        {
            m_TCPServer = new TcpServer();
            m_TCPServer.ListenerPort = s_PortNumber;

            m_ResponseActionBlock = new ResponseActionBlock
            {
              OnERRMessage = OnErrorReceived,
              OnConnectionMessage = OnConnectionMessage
            };

            m_MessageDecoder = new SMLIVEMessageDecoder(OnScannerResponseDecoded);

            m_TCPServer.OnMessageReceived = OnDataReceived;
        }

        private void OnScannerResponseDecoded(IScannerResponse response)
        {
            if (m_ResponseActionBlock == null)
                return;

            // Any other response type the decoder produces is dropped.
            if (response is ERR)
                m_ResponseActionBlock.OnERRMessage((ERR)response);
            else if (response is Connection)
                m_ResponseActionBlock.OnConnectionMessage((Connection)response);
        }

        private void OnDataReceived(string data)
        {
            // XElement.Parse throws on text that is not well-formed XML; the exception reaches
            // TcpServer's receive handler, which logs it.
            m_MessageDecoder.PopulatePacket(XElement.Parse(data));
        }

        public bool Start()
        {
            // Verify if we can bind to the IP Address
            System.Net.IPAddress addressToBindTo;
            // An address that does not parse, or that is not one of this machine's IPv4 addresses,
            // makes Start return false without starting; a null list means no network is
            // available.
            if (!System.Net.IPAddress.TryParse(IPAddress, out addressToBindTo))
            {
                return false;
            }

            var ipAddresses = NetworkingFunctions.GetAllLocalIPAddresses();

            if (NetworkingFunctions.GetAllLocalIPAddresses() == null || !ipAddresses.ToList().Contains(addressToBindTo))
            {
                return false;
            }

            // TcpServer.StartListener returns true even when it could not create a listener, for
            // example when no network is available; IsActive shows whether it is actually
            // listening.
            return m_TCPServer?.StartListener() == true;
        }

        public bool Stop()
        {
            return m_TCPServer?.StopListener() == true;
        }

        #endregion Private functions

        #region OnRespons functions

        private void OnErrorReceived(ERR message)
        {
            message.LoadObject();
            OnErrorMessageReceived?.Invoke(this, message);
        }

        private void OnConnectionMessage(Connection message)
        {
            message.LoadObject();
            OnConnectionMessageReceived?.Invoke(this, message);
        }

        #endregion OnRespons functions
    }
}
