using System.IO;
using System.IO.Ports;
using ScannerControl.SICK;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part010
{
    /// <summary>The LMS2xx code waits 100 ms for an acknowledge: these tests run alone, not beside the others.</summary>
    [CollectionDefinition("Part010 LMS2xx serial", DisableParallelization = true)]
    public class LMS2xxSerialCollection
    {
    }

    [Collection("Part010 LMS2xx serial")]
    public class LMS2xxSerialTests
    {
        static LMS2xxResponse Switch(LMS2xxSwitchOperatingMode mode, SerialPort serial, BinaryWriter writer, BinaryReader reader) =>
            SickLMS2xxControl.ApplyOperatingMode(LMS2xxCommand.NewSwitchOperatingMode(mode), serial, writer, reader, SickLMS2xxControl.RawTelegramFactory.Instance, null);

        [Fact]
        public void ConnectSetDataRateSwitchModeAndRequestMeasuredValues()
        {
            using var standIn = new SickStandIn("lms2xx");
            using var serial = new SerialPort(standIn.Endpoint, 9600);
            serial.Open();
            Assert.True(LMSConnectionType.NewSerial(serial).IsConnected());
            var writer = new BinaryWriter(serial.BaseStream);
            var reader = new BinaryReader(serial.BaseStream);

            Assert.Equal(LMS2xxResponse.OperatingModeChanged, Switch(LMS2xxSwitchOperatingMode.InstallationMode, serial, writer, reader));
            Assert.Equal(LMS2xxResponse.OperatingModeChanged, Switch(LMS2xxSwitchOperatingMode.NewSetDataRate(LMS2xxDataRate.Baud38400), serial, writer, reader));
            Assert.Equal(38400, serial.BaudRate);
            Assert.Equal(LMS2xxResponse.OperatingModeChanged, Switch(LMS2xxSwitchOperatingMode.NewMonitoringMode(LMS2xxMonitoringMode.WhenRequested), serial, writer, reader));

            var request = SickLMS2xxControl.RawTelegramFactory.Instance.Invoke(0x30, new byte[] { 0x01 });
            var values = ((LMS2xxResponse.MeasuredValues)SickLMS2xxControl.requestMeasurements(3, request, serial, writer, reader)).Item;
            // 0 to 180 degrees every 0.5 degree, in cm; straight up (90 degrees) is radius + offset = 6.5 m.
            Assert.Equal(361, values.Count);
            Assert.Equal(6.5, values.Ranges[180], 6);
        }

        [Theory]
        [InlineData(0x01, "Operating mode not changed: wrong password")]
        [InlineData(0x02, "Operating mode not changed: error in the LMS")]
        public void RefusedModeChangeIsAnError(byte result, string error)
        {
            var answer = new MemoryStream();
            answer.WriteByte(0x06);
            answer.Write(SickLMS2xxControl.getBytesForTelegram(SickLMS2xxControl.createRawTelegram(0x80, 0xA0, new byte[] { result, 0x00 })));
            answer.Position = 0;
            var sent = new MemoryStream();
            var ex = Assert.Throws<SickLMS200ScannerException>(() =>
                Switch(LMS2xxSwitchOperatingMode.NewMonitoringMode(LMS2xxMonitoringMode.Continuous), null, new BinaryWriter(sent), new BinaryReader(answer)));
            Assert.Equal(error, ex.Data0);
            Assert.Equal(new byte[] { 0x02, 0x00, 0x02, 0x00, 0x20, 0x24 }, sent.ToArray()[..6]);
        }
    }
}
