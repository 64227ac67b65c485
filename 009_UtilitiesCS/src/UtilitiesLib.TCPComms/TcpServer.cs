using UtilitiesLib.Logs;
using SMLIVE.Library;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UtilitiesLib.TCPComms
{
    /// <summary>
    /// Keeps one accept pending at a time, and reads one carriage-return-terminated ASCII message
    /// per connection before handing it to OnMessageReceived.
    /// </summary>
    public class TcpServer : IDisposable
    {
        private const string s_LogSource = "TcpServerRawData";

        private TcpListener m_TcpListener;

        private Thread m_StopListenerThread;

        private AutoResetEvent m_AutoResetEvent;

        private bool m_Resetting;

        /// <summary>
        /// Occurs when a TCP message is received.
        /// </summary>
        public Action<string> OnMessageReceived { get; set; }

        /// <summary>
        /// Occurs when a TCP message is received, but its payload is not a text.
        /// </summary>
        public Action<string> OnInvalidTextReceived { get; set; }

        /// <summary>
        /// The IP address that the listener will bind to.
        /// </summary>
        public string ListenerIPAddress { get; set; }

        /// <summary>
        /// Gets or sets the listener port.
        /// </summary>
        public int ListenerPort { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is active.
        /// </summary>
        public bool IsActive { get; private set; }

        public TcpServer()
        {
            IsActive = false;
            m_AutoResetEvent = new AutoResetEvent(false);
            // ListenerIPAddress is still unset here, so the listener stays null until
            // StartListener initialises it again.
            InitialiseListener();
        }

        /// <summary>
        /// Reinitialises the TCP listener.
        /// </summary>
        /// <returns>true if the vales are correct, false otherwise</returns>
        public bool InitialiseListener()
        {
            // Without a network or an address, the listener is dropped and false is returned.
            if (NetworkHelper.Instance.IsNetworkAvailable && !string.IsNullOrWhiteSpace(ListenerIPAddress))
            {
                // Only an address change rebuilds the listener. A changed ListenerPort alone keeps
                // the existing one.
                if (m_TcpListener == null || AddressHasChanged)
                    m_TcpListener = new TcpListener(IPAddress.Parse(ListenerIPAddress), ListenerPort);

                return true;
            }
            else
            {
                m_TcpListener = null;
                return false;
            }
        }

        /// <summary>
        /// Verifies if the address the listener is binded to, is the same as the one in the settings.
        /// </summary>
        public bool AddressHasChanged
        {
            get
            {
                if (m_TcpListener == null)
                    return false;

                if (((IPEndPoint)m_TcpListener.LocalEndpoint).Address.Equals(IPAddress.Parse(ListenerIPAddress)))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Starts the listener if the network is available.
        /// </summary>
        /// <returns>true</returns>
        public bool StartListener()
        {
            // A callback is required before starting, otherwise this throws.
            if (OnMessageReceived == null)
            {
                throw new NullReferenceException("No callback set in TCP listener");
            }

            if (InitialiseListener())
            {
                IsActive = true;
                m_TcpListener.Start();
                // Each callback re-arms the next accept, so exactly one accept is outstanding.
                m_TcpListener.BeginAcceptTcpClient(AcceptConnectionCallBack, m_TcpListener);
            }

            // The return value is true even when initialisation failed; IsActive tells whether
            // listening started.
            return true;
        }

        /// <summary>
        /// Stops the listener.
        /// </summary>
        /// <returns>true</returns>
        public bool StopListener()
        {
            // Change this variable immediately so we discard incomming connections before starting to close connection
            IsActive = false;
            if (m_TcpListener == null)
                return true;

            // Stopping closes the socket, which completes the pending accept one last time.
            m_TcpListener.Stop();

            // Backgroung thread =>
            // Ask if it TCPListener Socket is still alive if yes, block thread if not let it die
            m_StopListenerThread = new Thread(WaitForListenerToStop);
            m_StopListenerThread.Start();
            return true;
        }

        private void WaitForListenerToStop()
        {
            // Spins until the socket is unbound, then releases a callback blocked in WaitOne.
            do { } while (m_TcpListener.Server != null && m_TcpListener.Server.IsBound);
            m_AutoResetEvent.Set();
        }

        /// <summary>
        /// Runs on a pool thread for each accepted connection, and once more when the listener is
        /// stopped.
        /// </summary>
        private void AcceptConnectionCallBack(IAsyncResult asyncResult)
        {
            if (m_TcpListener == null) return;

            //Wait to stop listener to acknownledge and process pending connection
            if (!IsActive)
                m_AutoResetEvent.WaitOne();

            // Uses the listener the accept was started on, which can differ from m_TcpListener
            // after reinitialisation.
            TcpListener listener = (TcpListener)asyncResult.AsyncState;

            if (listener.Server == null || !listener.Server.IsBound)
            {
                if (m_Resetting)
                {
                    m_Resetting = false;
                    m_TcpListener = null;
                    InitialiseListener();
                }
                return;
            }

            string message = string.Empty;
            int bytesRead = 0;

            using (TcpClient client = listener.EndAcceptTcpClient(asyncResult))
            {
                // Start listening for connections again after accepting connection from client (not once the listener was stopped: that throws).
                if (IsActive)
                    m_TcpListener.BeginAcceptTcpClient(AcceptConnectionCallBack, m_TcpListener);

                try
                {
                    using (NetworkStream networkStream = client.GetStream())
                    {
                        // The buffer is sized to the socket's receive buffer, and a message larger
                        // than that arrives over several reads.
                        byte[] buffer = new byte[client.ReceiveBufferSize];
                        StringBuilder received = new StringBuilder();
                        // a message ends with a carriage return (as TCPClientComms sends it), or when the client closes
                        while ((received.Length == 0 || received[received.Length - 1] != '\r') &&
                               (bytesRead = networkStream.Read(buffer, 0, Convert.ToInt32(client.ReceiveBufferSize))) != 0)
                            received.Append(Encoding.ASCII.GetString(buffer, 0, bytesRead));

                        // A connection that sends nothing closes without a callback.
                        if (received.Length != 0)
                        {
                            message = received.ToString();
                            Logger.Log(message, s_LogSource, ApplicationLogType.Information);
                            OnMessageReceived?.Invoke(message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // If the read itself failed, message is still empty here. Only a failure in
                    // the callback carries the received text.
                    var errorMessage = string.Format("Invalid string {0}", message);
                    Logger.Log(errorMessage, s_LogSource, ApplicationLogType.Error, ex);
                    OnInvalidTextReceived?.Invoke($"{errorMessage}\n{ex.Message.ToString()}");
                }
            }
        }

        public void Dispose()
        {
            // Errors while stopping are swallowed, so Dispose never throws.
            try
            {
                StopListener();
            }
            catch
            {
            }
        }
    }
}
