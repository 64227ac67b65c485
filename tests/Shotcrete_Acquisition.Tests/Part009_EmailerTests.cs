using System.Collections.Concurrent;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using Shotcrete_Acquisition.Tests.Part002;
using UtilitiesLib.Emails;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part009
{
    public class EmailerTests
    {
        private class LoopbackService : IEmailService
        {
            public int Port { get; set; }
            public string Host => "127.0.0.1";
            public bool EnableSSL => false;
            public SmtpDeliveryMethod DeliveryMethod => SmtpDeliveryMethod.Network;
            public string Username => "scanner";
            public string Password => "secret";
        }

        /// <summary>
        /// A minimal SMTP server on 127.0.0.1 for the test: accepts every command and keeps the data of each mail.
        /// </summary>
        private sealed class SmtpListener : IDisposable
        {
            private readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
            public BlockingCollection<string> Mails { get; } = new BlockingCollection<string>();
            public int Port => ((IPEndPoint)m_Listener.LocalEndpoint).Port;

            public SmtpListener()
            {
                m_Listener.Start();
                Task.Run(AcceptAll);
            }

            private async Task AcceptAll()
            {
                try
                {
                    while (true)
                    {
                        var client = await m_Listener.AcceptTcpClientAsync();
                        _ = Task.Run(() => Serve(client));
                    }
                }
                catch (Exception)
                {
                }
            }

            private void Serve(TcpClient client)
            {
                using (client)
                using (var reader = new StreamReader(client.GetStream(), Encoding.ASCII))
                using (var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
                {
                    try
                    {
                        writer.WriteLine("220 localhost ready");
                        StringBuilder data = null;
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            if (data != null)
                            {
                                if (line == ".")
                                {
                                    Mails.Add(data.ToString());
                                    data = null;
                                    writer.WriteLine("250 queued");
                                }
                                else
                                    data.AppendLine(line);
                            }
                            else if (line.StartsWith("DATA", StringComparison.OrdinalIgnoreCase))
                            {
                                data = new StringBuilder();
                                writer.WriteLine("354 end with .");
                            }
                            else if (line.StartsWith("QUIT", StringComparison.OrdinalIgnoreCase))
                            {
                                writer.WriteLine("221 bye");
                                return;
                            }
                            else
                                writer.WriteLine("250 ok");
                        }
                    }
                    catch (IOException)
                    {
                    }
                }
            }

            public void Dispose()
            {
                m_Listener.Stop();
            }
        }

        [Fact]
        public void EmailerSendsMessageToServer()
        {
            using (var server = new SmtpListener())
            {
                var emailer = new Emailer(new LoopbackService { Port = server.Port });
                var message = emailer.Email;
                message.Get().From = new MailAddress("scanner@site.test");
                message.Get().To.Add("engineer@site.test");
                message.Get().Subject = "Scan 42 finished";
                message.Get().Body = "Thickness map ready.";

                emailer.Send();

                Assert.True(server.Mails.TryTake(out var mail, TimeSpan.FromSeconds(5)));
                Assert.Contains("Subject: Scan 42 finished", mail);
                Assert.Contains("Thickness map ready.", mail);
                Assert.NotSame(message, emailer.Email);
            }
        }

        [Fact]
        public void EmailerTestChecksServerThenSends()
        {
            var test = new EmailMessage();
            test.Get().From = new MailAddress("scanner@site.test");
            test.Get().To.Add("engineer@site.test");
            test.Get().Subject = "Test";

            using (var server = new SmtpListener())
            {
                Assert.True(new Emailer(new LoopbackService { Port = server.Port }).Test(test, out var error));
                Assert.Equal("", error);
                Assert.True(server.Mails.TryTake(out _, TimeSpan.FromSeconds(5)));
            }

            Assert.False(new Emailer(new LoopbackService { Port = ModbusMotorTests.FreePort() }).Test(test, out var noServer));
            Assert.Equal("Cannot contact email server.", noServer);
        }
    }
}
