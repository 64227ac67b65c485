using System.Net.Sockets;
using MathsLib;
using ParsecLib;
using ScannerControl.SICK;
using Xunit;
using Data = ScannerControl.SICK.SICKScannerTelegramData;

namespace Shotcrete_Acquisition.Tests.Part010
{
    public class SopasTelegramTests
    {
        static Data.AngleRange.LMS1xxAngleRange Lms1xxRange(double start, double stop) =>
            new Data.AngleRange.LMS1xxAngleRange(Angle.CreateFromDegrees(start), Angle.CreateFromDegrees(stop));

        static Data.AngularFrequencyAndAngularResolution Lms1xxScanConfig() =>
            Data.AngularFrequencyAndAngularResolution.NewLMS1xx_AngularFrequencyAndAngularResolution(
                Data.LMS1xxScanFrequency.Freq50Hz, Data.LMS1xxAngularResolution.ZeroPt5deg, Lms1xxRange(-45, 225));

        [Fact]
        public void ScanConfigurationTelegramAndAnswer()
        {
            var config = Lms1xxScanConfig();
            Assert.Equal("sMN mLMPsetscancfg +5000 +1 +5000 -450000 +2250000", config.Telegram);
            var answer = config.Parse("sAN mLMPsetscancfg 0 1388 1 1388 FFF92230 225510");
            Assert.Equal(Tuple.Create((sbyte)0, 5000u, 5000u, -450000, 2250000), answer);
            Assert.True(config.Validate(answer));
        }

        [Theory]
        [InlineData("sAN mLMPsetscancfg 0 9C4 1 1388 FFF92230 225510", "ScanFrequency")]
        [InlineData("sAN mLMPsetscancfg 0 1388 1 9C4 FFF92230 225510", "AngularResolution")]
        public void ScanConfigurationAnswerThatDoesNotConfirmIsRefused(string answer, string field)
        {
            var config = Lms1xxScanConfig();
            var ex = Assert.Throws<Data.ParameterFailedToValidate>(() => config.Validate(config.Parse(answer)));
            Assert.Equal(field, ex.Data0);
        }

        [Fact]
        public void OutputRangePastHalfCircleAndScanDataConfigTelegrams()
        {
            var range = new Data.AngleRange.LMS5xxAngleRange(Angle.CreateFromDegrees(-5), Angle.CreateFromDegrees(185));
            var output = Data.OutputRange.NewLMS5xx_OutputRange(Data.LMS5xxAngularResolution.ZeroPt25deg, range);
            Assert.Equal("sWN LMPoutputRange 1 +2500 -50000 +1850000", output.Telegram);
            Assert.Equal("sWA LMPoutputRange", output.Parse("sWA LMPoutputRange"));
            Assert.Throws<Parsers.FailedToParse>(() => output.Parse("sFA 5"));

            var dataCfg = Data.ScanDataCfg.NewLMS1xx_ScanDataCfg(Data.LMS1xxDataChannel.Channel1, Data.SICKBool.No, Data.LMSEncoder.None,
                Data.SICKBool.No, Data.SICKBool.No, Data.SICKBool.No, Data.SICKBool.No, 1);
            Assert.Equal("sWN LMDscandatacfg 01 00 0 0 0 00 00 0 0 0 0 +1", dataCfg.Telegram);
            Assert.True(dataCfg.Validate(dataCfg.Parse("sWA LMDscandatacfg")));
        }

        [Theory]
        [InlineData(-50, 225, "start")]
        [InlineData(-45, 230, "stop")]
        [InlineData(100, 90, "start")]
        public void AngleRangeOutsideTheScannerIsRejected(double start, double stop, string parameter)
        {
            var ex = Assert.Throws<ArgumentOutOfRangeException>(() => Lms1xxRange(start, stop));
            Assert.Equal(parameter, ex.ParamName);
        }
    }

    public class SopasOverTcpTests
    {
        [Fact]
        public void LogInConfigureAndReadAScan()
        {
            using var standIn = new SickStandIn("sopas", "lms1xx");
            using var client = new TcpClient("127.0.0.1", int.Parse(standIn.Endpoint));
            var session = new SickSession(ScannerType.LMS1xx, LMSConnectionType.NewTCP(client));

            Assert.StartsWith("sFA 1 ERROR_METHODN_ACCESSDENIED", Assert.Throws<SickScannerException>(() => SICKLMS.runTelegram("sMN LMCstartmeas", session)).Message);
            Assert.True(SICKLMS.login(Data.ClientType.Maintainence, session));
            var range = new Data.AngleRange.LMS1xxAngleRange(Angle.CreateFromDegrees(0), Angle.CreateFromDegrees(180));
            Assert.True(SICKLMS.setAngularFrequencyAndAngularResolution(Data.AngularFrequencyAndAngularResolution.NewLMS1xx_AngularFrequencyAndAngularResolution(
                Data.LMS1xxScanFrequency.Freq25Hz, Data.LMS1xxAngularResolution.ZeroPt25deg, range), session));
            Assert.True(SICKLMS.setScanDataConfig(Data.ScanDataCfg.NewLMS1xx_ScanDataCfg(Data.LMS1xxDataChannel.Channel1, Data.SICKBool.No,
                Data.LMSEncoder.None, Data.SICKBool.No, Data.SICKBool.No, Data.SICKBool.No, Data.SICKBool.No, 1), session));
            Assert.True(SICKLMS.setOutputRange(Data.OutputRange.NewLMS1xx_OutputRange(Data.LMS1xxAngularResolution.ZeroPt25deg, range), session));
            Assert.Equal("sAN LMCstartmeas 0", SICKLMS.runTelegram("sMN LMCstartmeas", session));

            // DIST1: start 0 deg, step 0.25 deg, 721 values in mm; straight up (90 deg) is radius + offset = 6.5 m.
            var scan = SICKLMS.runTelegram("sRN LMDscandata", session).Split(' ');
            int dist = System.Array.IndexOf(scan, "DIST1");
            Assert.Equal(new[] { "0", "9C4", "2D1" }, scan[(dist + 3)..(dist + 6)]);
            Assert.Equal(6500, Convert.ToInt32(scan[dist + 6 + 360], 16));
        }

        [Fact]
        public void RefusedLoginAndBadConfigurationGiveTheCodesErrors()
        {
            using var standIn = new SickStandIn("sopas", "lms5xx", "0", "03=5A3C0F11");
            using var scanner = new SICK.SICKScanner(ScannerType.LMS5xx, "127.0.0.1", int.Parse(standIn.Endpoint));

            // The device's level-03 password was changed, so the code's one is refused.
            Assert.False(scanner.Login(Data.ClientType.Maintainence));
            var refused = Assert.Throws<SickScannerException>(() => scanner.ScanDataConfig(Data.ScanDataCfg.NewLMS5xx_ScanDataCfg(Data.LMS5xxDataChannel.Default,
                Data.SICKBool.No, Data.LMSEncoder.None, Data.SICKBool.No, Data.SICKBool.No, Data.SICKBool.No, Data.SICKBool.No, 1)));
            Assert.StartsWith("sFA 10 ERROR_VARIBLE_WRITE_ACCESSDENIED", refused.Message);
            Assert.True(scanner.Login(Data.ClientType.Service));
            // 35 Hz allows 0.25 and 0.5 degree only: the scanner answers status 2 and keeps its configuration.
            var config = Data.AngularFrequencyAndAngularResolution.NewLMS5xx_AngularFrequencyAndAngularResolution(Data.LMS5xxScanFrequency.Freq35Hz,
                Data.LMS5xxAngularResolution.OneDeg, new Data.AngleRange.LMS5xxAngleRange(Angle.CreateFromDegrees(-5), Angle.CreateFromDegrees(185)));
            var ex = Assert.Throws<Data.ParameterFailedToValidate>(() => scanner.SetAngularFrequencyAndAngularResolution(config));
            Assert.Equal("Resolution error", ex.Data0);
        }

        [Fact]
        public void ClosedConnectionEndsTheExchange()
        {
            var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            using var scanner = new SICK.SICKScanner(ScannerType.LMS1xx, "127.0.0.1", ((System.Net.IPEndPoint)listener.LocalEndpoint).Port);
            using var peer = listener.AcceptTcpClient();
            listener.Stop();
            peer.Client.Shutdown(SocketShutdown.Send);
            // Bounded, so that a read loop that never ends fails the test instead of hanging the run.
            var login = Task.Run(() => scanner.Login(Data.ClientType.Installer));
            Assert.True(Task.WhenAny(login, Task.Delay(TimeSpan.FromSeconds(20))).Result == login, "the exchange did not end");
            Assert.IsType<Parsers.FailedToParse>(login.Exception?.InnerException);
        }
    }
}
