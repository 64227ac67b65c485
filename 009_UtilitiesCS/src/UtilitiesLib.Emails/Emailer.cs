/*
 * Sends mail through an SmtpClient built once from an IEmailService's host, port, SSL flag,
 * delivery method and credentials. Callers fill in the message exposed by Email and then call
 * Send(), which sends it and replaces it with a fresh EmailMessage. The overloads that take a
 * message send that message and leave the current one alone. Test first probes the server with a
 * raw TCP greeting and HELO exchange, and only then tries a real send.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using Utilities.Extensions;

namespace UtilitiesLib.Emails
{
    public class Emailer
    {
        private SmtpClient m_TheClient;

        private EmailMessage m_CurrentMessage;

        public EmailMessage Email { get { return m_CurrentMessage; } }

        public Emailer(IEmailService service)
        {
            m_TheClient = new SmtpClient();

            m_TheClient.Port = service.Port;
            m_TheClient.Host = service.Host;
            m_TheClient.EnableSsl = service.EnableSSL;
            m_TheClient.DeliveryMethod = service.DeliveryMethod;
            // SmtpClient.Timeout is in milliseconds, so a synchronous Send gives up after 10
            // seconds.
            m_TheClient.Timeout = 10000;

            m_TheClient.Credentials = new NetworkCredential(service.Username, service.Password);

            m_CurrentMessage = new EmailMessage();
        }

        public void Send()
        {
            m_TheClient.Send(m_CurrentMessage.Get());
            // Runs only after Send returns; if Send throws, the same message stays current and can
            // be sent again.
            m_CurrentMessage = new EmailMessage();
        }

        public void Send(MailMessage message)
        {
            m_TheClient.Send(message);
        }

        public void Send(EmailMessage message)
        {
            m_TheClient.Send(message.Get());
        }

        /// <summary>
        /// Returns false with a text in error that tells an unreachable server apart from a refused
        /// send; SmtpException is caught before the general case so that it gets the more specific
        /// text.
        /// </summary>
        public bool Test(EmailMessage testMessage, out string error)
        {
            error = "";

            if (!TestConnection())
            {
                error = "Cannot contact email server.";
                return false;
            }

            try
            {
                m_TheClient.Send(testMessage.Get());
            }
            catch (SmtpException)
            {
                error = "Connection to server successful but could not send email.";
                return false;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
            return true;
        }
        
        public bool TestConnection()
        {
            string strHost = m_TheClient.Host;

            int intPort = m_TheClient.Port; // 0 to 65535

            IPEndPoint endPoint;

            try // Can we find an IP # for the host?
            {
                endPoint = new IPEndPoint(Dns.GetHostEntry(strHost).AddressList[0], intPort);
            }
            catch (SocketException) // no, abort and return false
            {
                return false;
            }

            // Create a TCP socket
            using (Socket tcpSocket = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp))
            {
                // Waits at most 3 seconds for the connect to finish.
                if (!tcpSocket.BeginConnect(endPoint, null, null).AsyncWaitHandle.WaitOne(3000, true))
                {
                    tcpSocket.Close();
                    return false;
                }

                // 220 is the SMTP greeting a ready server sends on connect, and 250 is the success
                // reply to HELO.
                if (!tcpSocket.CheckResponse(220))
                    return false;


                tcpSocket.SendData(string.Format("HELO {0}\r\n", Dns.GetHostName()));

                if (!tcpSocket.CheckResponse(250))
                    return false;

                return true;
            }
        }
    }
}
