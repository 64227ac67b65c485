using System.IO;
using ScannerControl.SICK;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part010
{
    public class LMS2xxTelegramTests
    {
        [Fact]
        public void TelegramIsFramedWithItsCrcAndReadsBack()
        {
            // Switch to installation mode with the password "SICK_LMS": long enough for the CRC generator to act.
            var telegram = SickLMS2xxControl.RawTelegramFactory.Instance.Invoke(0x20, new byte[] { 0x00, 0x53, 0x49, 0x43, 0x4B, 0x5F, 0x4C, 0x4D, 0x53 });
            var bytes = SickLMS2xxControl.getBytesForTelegram(telegram);
            Assert.Equal(new byte[] { 0x02, 0x00, 0x0A, 0x00, 0x20, 0x00, 0x53, 0x49, 0x43, 0x4B, 0x5F, 0x4C, 0x4D, 0x53, 0xBE, 0xC5 }, bytes);

            var stream = new MemoryStream();
            SickLMS2xxControl.writeTelegram(new BinaryWriter(stream), telegram);
            stream.Position = 0;
            var read = SickLMS2xxControl.readTelegram(0x20, SKIPCondition.STX, SICKTimeout.NewMilliseconds(30000), new BinaryReader(stream));
            Assert.Equal(telegram, read);
        }

        [Theory]
        [InlineData(7, 0x30, "Checksum invalid")]
        [InlineData(-1, 0x31, "Unexpected response from device")]
        public void ReadTelegramRejectsBadChecksumOrWrongCommand(int corruptAt, byte expected, string error)
        {
            var bytes = SickLMS2xxControl.getBytesForTelegram(SickLMS2xxControl.RawTelegramFactory.Instance.Invoke(0x30, new byte[] { 0x01 }));
            if (corruptAt >= 0) bytes[corruptAt] ^= 0xFF;
            var ex = Assert.Throws<SickLMS200ScannerException>(() =>
                SickLMS2xxControl.readTelegram(expected, SKIPCondition.STX, SICKTimeout.NewMilliseconds(30000), new BinaryReader(new MemoryStream(bytes))));
            Assert.Equal(error, ex.Data0);
        }

        [Theory]
        [InlineData(0x0000, 0.01)]
        [InlineData(0x4000, 0.001)]
        public void MeasuredValuesDecodeToRangesInMetres(int unitFlag, double metresPerUnit)
        {
            // B0 reply: count word (3 values, unit flag), three values, status byte.
            var data = new byte[] { 0x03, (byte)(unitFlag >> 8), 0xE8, 0x03, 0x00, 0x00, 0x34, 0x12, 0x00 };
            var reply = SickLMS2xxControl.createRawTelegram(0x80, 0xB0, data);
            var values = ((LMS2xxResponse.MeasuredValues)SickLMS2xxControl.parseMeasuredValues(reply)).Item;
            Assert.Equal(3, values.Count);
            Assert.Equal(LMS2xxScanType.Complete, values.ScanType);
            Assert.Equal(new[] { 1000 * metresPerUnit, 0.0, 0x1234 * metresPerUnit }, values.Ranges);
        }

        [Fact]
        public void BaudTableListsEveryDataRate()
        {
            Assert.Equal(new[] { 9600, 19200, 38400, 500000 }, SickLMS2xxTelegrams.possibleBaudRates);
            Assert.Equal(new byte[] { 0x48 }, SickLMS2xxTelegrams.getBaudSettings(LMS2xxDataRate.Baud500000).Item1);
        }
    }
}
