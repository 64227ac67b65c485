using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using ScannerControl.Localisation;

namespace ScannerControl.SICK
{
    /// <summary>
    /// Generic class for establishing a TCP connection to a SICK laser scanner, and sending it telegrams.
    /// </summary>
    internal class SickTCPSession : ISickSession, IDisposable
    {
        #region Fields
        /// <summary>
        /// The TCP connection.
        /// </summary>
        private TcpClient _client;

        /// <summary>
        /// The stream from the TCP connection.
        /// </summary>
        private NetworkStream _stream;

        /// <summary>
        /// A stream to transmit commands to the scanner.
        /// </summary>
        private StreamWriter _writer;

        /// <summary>
        /// A stream to receive replies from the scanner.
        /// </summary>
        private StreamReader _reader;

        #region IDisposable Support
        /// <summary>
        /// To detect redundant calls
        /// </summary>
        private bool disposedValue = false;
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// Prepare to establish a TCP connection to a laser scanner.
        /// </summary>
        /// <param name="ip_address">The IP address of the scanner.</param>
        /// <param name="port_number">The port on which the scanner accepts commands.</param>
        internal SickTCPSession(string ip_address, int port_number)
        {
            if (ip_address == null) {
                throw new ArgumentNullException("ip_address");
            }

            // Accepted ports are 0 to 65535 inclusive.
            if (port_number > 65535) {
                throw new ArgumentOutOfRangeException("port_number", ErrorStrings.PORT_NUMBER_OUT_OF_RANGE);
            } else if (port_number < 0) {
                throw new ArgumentOutOfRangeException("port_number", ErrorStrings.PORT_NUMBER_OUT_OF_RANGE);
            }

            // The constructor connects at once; an unreachable host makes TcpClient throw here, so
            // no half-built session exists.
            _client = new TcpClient(ip_address, port_number);
            _stream = _client.GetStream();

            // The writer and reader share one network stream, each with the default UTF-8
            // encoding, which sends ASCII telegrams unchanged.
            _writer = new StreamWriter(_stream);
            _reader = new StreamReader(_stream);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Send a telegram to the scanner, and receive its response.
        /// </summary>
        /// <param name="telegram">The telegram object to transmit.</param>
        /// <returns>The string received from the laser scanner.</returns>
        public string Send(ISickTelegram telegram)
        {
            if (telegram == null) {
                throw new ArgumentNullException("telegram");
            }

            // Connected reflects the last socket operation, so a dropped link may only show up
            // below as a -1 from Read.
            if (_client == null || !_client.Connected) {
                throw new SickScannerException(ErrorStrings.SCANNER_NOT_CONNECTED);
            }

            // Each telegram is framed by STX (0x02) and ETX (0x03).
            string full_telegram = "\x2" + telegram.TelegramString + "\x3";
            int next_char;

            // send the telegram to the scanner
            _writer.Write(full_telegram);
            // StreamWriter buffers its output. Without this flush the scanner receives nothing,
            // and the read below waits for ever.
            _writer.Flush();

            // read from the scanner until terminal (\x3) reached that ends message
            StringBuilder response = new StringBuilder();
            // Anything before STX is discarded, including leftovers from an earlier reply. A -1
            // means the stream has ended.
            do {
                next_char = _reader.Read();
                if (next_char == -1) {
                    throw new SickScannerException(ErrorStrings.SCANNER_NOT_CONNECTED);
                }
            } while (next_char != '\x2');
            // Characters are collected until ETX. Neither marker appears in the returned string,
            // and no read timeout is set here.
            next_char = _reader.Read();
            while (next_char != '\x3') {
                if (next_char == -1) {
                    throw new SickScannerException(ErrorStrings.SCANNER_NOT_CONNECTED);
                }
                response.Append((char)next_char);
                next_char = _reader.Read();
            }

            return response.ToString();
        }

        /// <summary>
        /// Send a telegram to the scanner, receives its response, and parses the response into the telegram instance.
        /// </summary>
        /// <param name="telegram">The telegram object to transmit.</param>
        public void SendAndParse(ISickTelegram telegram)
        {
            if (telegram == null) {
                throw new ArgumentNullException("telegram");
            }

            string response = Send(telegram);

            // Any exception from the telegram's own parsing passes straight to the caller.
            telegram.ParseResponse(response);
        }

        /// <summary>
        /// Dispose of the Sick TCP Session.
        /// </summary>
        /// <param name="disposing">Set to true if we are disposing managed resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // Closing the writer also closes the shared network stream. If any close
                    // throws, the client is still disposed.
                    try
                    {
                        if (_writer != null)
                        {
                            _writer.Close();
                        }

                        if (_reader != null)
                        {
                            _reader.Close();
                        }

                        if (_client != null)
                        {
                            _client.Dispose();
                        }

                        _writer = null;
                        _reader = null;
                        _client = null;
                    }
                    catch
                    {
                        if (_client != null)
                        {
                            _client.Dispose();
                        }

                        _client = null;
                    }
                }

                // References are dropped on every path, so a later Send finds no client and throws
                // SCANNER_NOT_CONNECTED.
                _writer = null;
                _reader = null;
                _client = null;

                // IDisposable Support
                this.disposedValue = true;
            }
        }

        /// <summary>
        /// Implement the IDisposable Dispose method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
