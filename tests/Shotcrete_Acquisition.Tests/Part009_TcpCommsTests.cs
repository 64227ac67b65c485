using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;
using SMLIVE.Library.XMLResponse;
using Shotcrete_Acquisition.Tests.Part002;
using UtilitiesLib.Localisation;
using UtilitiesLib.TCPComms;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part009
{
    public class TcpCommsTests
    {
        private static readonly TimeSpan s_Wait = TimeSpan.FromSeconds(5);

        [Fact]
        public async Task ClientSendsCommandToServer()
        {
            var received = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            var port = ModbusMotorTests.FreePort();
            var server = new TcpServer { ListenerIPAddress = "127.0.0.1", ListenerPort = port, OnMessageReceived = x => received.TrySetResult(x) };
            Assert.True(server.StartListener());
            try
            {
                var client = new TCPClientComms("127.0.0.1", port);
                Assert.True(client.Connect());
                Assert.True(client.SendMessage(new ControlCentreCommand("State 4", "127.0.0.1"), out var error));
                Assert.Equal(string.Empty, error);

                var message = XElement.Parse(await received.Task.WaitAsync(s_Wait));
                Assert.Equal("ScannerCommand", message.Name.LocalName);
                Assert.Equal("State 4", (string)message.Attribute("Command"));
                Assert.Equal("127.0.0.1", (string)message.Attribute("ScannerIp"));
                client.Disconnect();

                // a message that arrives in two pieces is read whole, up to its carriage return
                received = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
                var split = new TCPClientComms("127.0.0.1", port);
                Assert.True(split.Connect());
                Assert.True(split.SendMessage(Encoding.ASCII.GetBytes("<ScannerCommand Command=\"State 5\""), out _));
                Thread.Sleep(200);
                Assert.True(split.SendMessage(Encoding.ASCII.GetBytes(" ScannerIp=\"127.0.0.1\" />\r"), out _));
                Assert.Equal("State 5", (string)XElement.Parse(await received.Task.WaitAsync(s_Wait)).Attribute("Command"));
                split.Disconnect();
            }
            finally
            {
                server.StopListener();
            }
        }

        [Fact]
        public void ClientReadsOnlyTheBytesOfTheReply()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var device = new Thread(() =>
            {
                using var connection = listener.AcceptTcpClient();
                var stream = connection.GetStream();
                var request = new byte[64];
                var length = stream.Read(request);
                stream.Write(Encoding.ASCII.GetBytes("ACK " + Encoding.ASCII.GetString(request, 0, length)));
                Thread.Sleep(200);
            });
            device.Start();

            var client = new TCPClientComms("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            Assert.True(client.Connect());
            Assert.True(client.SendMessage(Encoding.ASCII.GetBytes("POS?"), out _));
            Assert.Equal("ACK POS?", Encoding.ASCII.GetString(client.SyncReadResponse()));
            client.Disconnect();
            Assert.True(device.Join(s_Wait));
            listener.Stop();
        }

        [Fact]
        public void ClientWithoutConnectionFails()
        {
            var client = new TCPClientComms("127.0.0.1", ModbusMotorTests.FreePort());
            Assert.False(client.Connect());
            Assert.False(client.SendMessage(Encoding.ASCII.GetBytes("POS?"), out var error));
            Assert.Equal(ErrorStrings.NO_TCP_CONNECTION, error);
        }
    }

    public class ControlCentreTests
    {
        private static readonly TimeSpan s_Wait = TimeSpan.FromSeconds(5);

        [Fact]
        public async Task ErrorListenerRaisesErrorAndConnectionMessages()
        {
            var listener = ControlCentreErrorListener.Instance;
            var errors = new TaskCompletionSource<ERR>(TaskCreationOptions.RunContinuationsAsynchronously);
            var connections = new TaskCompletionSource<Connection>(TaskCreationOptions.RunContinuationsAsynchronously);
            listener.OnErrorMessageReceived += (s, e) => errors.TrySetResult(e);
            listener.OnConnectionMessageReceived += (s, e) => connections.TrySetResult(e);
            listener.IPAddress = "127.0.0.1";
            Assert.True(listener.Start());
            try
            {
                Send(listener.Port, "<ERR ScannerIp=\"127.0.0.1\" Code=\"12\" Message=\"Motor stalled\" />");
                Send(listener.Port, "<Connection ScannerIp=\"127.0.0.1\" Connected=\"true\" />");

                var error = await errors.Task.WaitAsync(s_Wait);
                Assert.Equal(("127.0.0.1", "12", "Motor stalled"), (error.ScannerIp, error.Code, error.Message));
                var connection = await connections.Task.WaitAsync(s_Wait);
                Assert.True(connection.Connected);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void ErrorListenerRefusesAddressNotOfThisComputer()
        {
            var listener = ControlCentreErrorListener.Instance;
            listener.IPAddress = "203.0.113.7";
            Assert.False(listener.Start());
            Assert.False(listener.IsActive);
        }

        [Fact]
        public async Task MonitorReportsControlCentreDown()
        {
            var controlCentre = new TcpListener(IPAddress.Loopback, 0);
            controlCentre.Start();
            ControlCentreClient.Port = ((IPEndPoint)controlCentre.LocalEndpoint).Port;
            var monitor = ControlCentreMonitor.Instance;
            var down = 0;
            monitor.ControlCentreIsDown += (s, e) => Interlocked.Increment(ref down);
            monitor.ControlCentreIPAddress = "127.0.0.1";
            monitor.Interval = 50;
            monitor.Start();
            monitor.Start();
            try
            {
                await Task.Delay(300);
                Assert.Equal(0, Volatile.Read(ref down));

                controlCentre.Stop();
                var deadline = DateTime.UtcNow + s_Wait;
                while (Volatile.Read(ref down) == 0 && DateTime.UtcNow < deadline)
                    await Task.Delay(20);
                Assert.True(Volatile.Read(ref down) > 0);

                // Stop ends the polling, also after a second Start.
                monitor.Stop();
                await Task.Delay(200);
                var afterStop = Volatile.Read(ref down);
                await Task.Delay(300);
                Assert.Equal(afterStop, Volatile.Read(ref down));
            }
            finally
            {
                monitor.Stop();
                controlCentre.Stop();
            }
        }

        private static void Send(int port, string text)
        {
            var client = new TCPClientComms("127.0.0.1", port);
            Assert.True(client.Connect());
            Assert.True(client.SendMessage(Encoding.ASCII.GetBytes(text), out _));
            client.Disconnect();
        }
    }
}
