using System.Globalization;
using MathsLib;
using PointsLib;
using ScannerControl;
using ScannerControl.SICK;
using ScannerControl.SICK.LMS;
using ScannerControl.SICK.LMS.LMS500States;
using Shotcrete_Acquisition.Tests.Part002;
using Shotcrete_Acquisition.Tests.Part010;
using SickScannerStandIn;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part008
{
    public class LMS500Tests
    {
        internal static SickLMS500 Lms500(SickStandIn device, bool reversed = false) =>
            new SickLMS500(reversed, "127.0.0.1", ushort.Parse(device.Endpoint));

        static ProfileFieldOfView AnyFov() =>
            new ProfileFieldOfView(Angle.Zero, AngleDifference.CreateFromDegrees(180), AngleDifference.CreateFromDegrees(0.5));

        [Fact]
        public void ProfileIsTheRangesTheScannerSent()
        {
            using var device = new SickStandIn("sopas", "lms5xx", "0");
            var scanner = Lms500(device);
            var unsupported = Assert.Throws<SickScannerException>(() => scanner.SetRangeAndResolution(30, 150, 0.3));
            Assert.Equal("Scanner resolution is invalid", unsupported.Message);
            scanner.SetRangeAndResolution(30, 150, 0.5);

            List<ISICKScannerPoint2D> points;
            using (var context = scanner.CreateScanContext())
            {
                points = scanner.AcquireScan(context, AnyFov()).Cast<ISICKScannerPoint2D>().ToList();
            }

            // the stand-in measures the tunnel wall in whole millimetres at 30°, 30.5° ... 150°
            Assert.Equal(241, points.Count);
            for (int i = 0; i < points.Count; i++)
            {
                double degrees = 30 + 0.5 * i, radians = degrees * Math.PI / 180;
                double range = Math.Round(Tunnel.Range(degrees) * 1000) / 1000;
                Assert.Equal(range * Math.Sin(radians), points[i].X, 9);
                Assert.Equal(-range * Math.Cos(radians), points[i].Y, 9);
                Assert.Equal((byte)Math.Round(Tunnel.Remission(degrees) * 255), points[i].Intensity);
                Assert.Equal(1, points[i].EchoNumber);
            }

            // a scanner mounted the other way round reads the same ranges mirrored
            var reversed = Lms500(device, reversed: true);
            reversed.SetRangeAndResolution(30, 150, 0.5);
            using (var context = reversed.CreateScanContext())
            {
                var mirrored = reversed.AcquireScan(context, AnyFov()).ToList();
                Assert.Equal(points.Select(p => (Math.Round(p.X, 9), Math.Round(-p.Y, 9))), mirrored.Select(p => (Math.Round(p.X, 9), Math.Round(p.Y, 9))));
            }
        }

        [Fact]
        public void WindowContaminationAndConnectionTests()
        {
            using var device = new SickStandIn("sopas", "lms5xx", "0", "window=100,95,90,40,85,100");
            // a scanner made with its default range (the whole -5° to 185° sector)
            var scanner = (SickLMS500)SickLMS500.CreateWithTCPConnection("127.0.0.1", ushort.Parse(device.Endpoint));

            Assert.Equal(Tuple.Create(true, ""), scanner.TestConnection());
            using var context = scanner.CreateScanContextAndConnectOnly();
            scanner.ReadContaminationValues(context, out int[] readings);
            Assert.Equal(new[] { 100, 95, 90, 40, 85, 100 }, readings);
            Assert.Equal(Tuple.Create(true, ""), scanner.TestExistingConnection(context));
            Assert.Equal(Tuple.Create(false, "Invalid scan context"), Lms500(device).TestExistingConnection(context));
        }

        [Fact]
        public void ScannerNotConfiguredOrNotThere()
        {
            var scanner = new SickLMS500(false, "127.0.0.1", (ushort)ModbusMotorTests.FreePort());

            var notConfigured = Assert.Throws<SickScannerException>(() => scanner.CreateScanContext());
            Assert.Equal("Scanner has not been configured.", notConfigured.Message);

            scanner.SetRangeAndResolution(0, 180, 0.25);
            var result = scanner.TestConnection();
            Assert.False(result.Item1);
            Assert.StartsWith("A connection to the scanner could not be established.", result.Item2);
        }

        // Each resolution the scanner accepts is sent with a scan frequency the LMS500 runs it at.
        [Theory]
        [InlineData(0.1667, "+2500 +1 +1667")]
        [InlineData(0.25, "+2500 +1 +2500")]
        [InlineData(0.3333, "+5000 +1 +3333")]
        [InlineData(0.5, "+5000 +1 +5000")]
        [InlineData(0.6667, "+5000 +1 +6667")]
        [InlineData(1.0, "+5000 +1 +10000")]
        public void EveryResolutionHasAScanFrequency(double resolution, string configuration)
        {
            var scanner = new SickLMS500(false, "127.0.0.1", 0);
            scanner.SetRangeAndResolution(0, 180, resolution);

            Assert.True(scanner.IsConfigured);
            var telegram = new FrequencyAndResolutionTelegram(scanner.FrequencyState, scanner.ResolutionState, LMS500ScanAngleRange.CreateRangeForSectorConfiguration());
            Assert.Equal("sMN mLMPsetscancfg " + configuration + " -50000 +1850000", telegram.TelegramString);
        }

        [Fact]
        public void OutputRangeIsSentInWholeTenThousandthsOfADegreeInAnyCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("nb-NO");
            try
            {
                Assert.Equal("sWN LMPoutputRange 1 +5000 +300000 +1500000",
                    new ScanDataOutputTelegram(ScanAngularResFactory.CreatePt5(), new LMS500ScanAngleRange(30, 150)).TelegramString);
                Assert.Equal("sWN LMPoutputRange 1 +6667 -40000 +600000",
                    new ScanDataOutputTelegram(ScanAngularResFactory.CreatePt667(), new LMS500ScanAngleRange(-4, 60)).TelegramString);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Throws<ArgumentException>(() => new LMS500ScanAngleRange(0, 186));
            Assert.Throws<ArgumentOutOfRangeException>(() => new LMS500ScanAngleRange(-6, 90));
        }
    }
}
