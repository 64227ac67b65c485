/*
 * Encodes and exchanges binary telegrams with a laser scanner over a serial port, and decodes its
 * measurement replies into distances. createRawTelegram frames the fields through
 * TelegramBytesSequence and adds a CRC, and writeTelegram sends the result. readTelegram first
 * skips to the frame start with skipUntil, then reads the header, payload and CRC, and recomputes
 * the checksum over the same framing. requestMeasurements and ApplyOperatingMode each pair one
 * write with one read on a shared reader and writer, and treat the next frame on the stream as the
 * reply. Measurement payloads become a value count, scan type, units and distances in metres.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace ScannerControl.SICK
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class SickLMS2xxControl
    {
        /// <summary>
        /// Concatenates the STX byte 0x02, the address, two length bytes in BitConverter's machine
        /// byte order, the command and the data. The two checksum bytes are appended only for a
        /// Checked telegram, so an Unchecked one yields exactly the bytes the CRC is computed over.
        /// For address 0x00, command 0x20 and data [0x25], the body is 02 00 02 00 20 25.
        /// </summary>
        internal static byte[] getBytesForTelegram(LMS2xxTelegram telegram)
        {
            var body = ArrayModule.Concat(new TelegramBytesSequence(telegram, 0, null));
            Checksum checksum = telegram.checksum;
            if (checksum is Checksum.Checked)
            {
                ushort item = ((Checksum.Checked)checksum).item;
                return ArrayModule.Append(body, BitConverter.GetBytes(item));
            }
            return body;
        }
        /// <summary>
        /// Reads one byte at a time, each read bounded by timeout milliseconds, and discards bytes
        /// until one equals value. A read that does not finish in time makes RunSynchronously throw
        /// TimeoutException. A steady stream of other bytes keeps the loop going with no overall
        /// limit.
        /// </summary>
        internal static void awaitVal(int timeout, byte value, BinaryReader reader)
        {
            while (true)
            {
                byte result = SeqModule.Head(FSharpAsync.RunSynchronously(CommonExtensions.AsyncReadBytes(reader.BaseStream, 1), FSharpOption<int>.Some(timeout), null));
                if (result == value)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// STX waits up to 60 s per byte for 0x02. Every other condition waits for ACK 0x06 and
        /// then 0x02, with 100 ms per byte, so any bytes before either one are dropped.
        /// </summary>
        internal static void skipUntil(SKIPCondition skipCondition, BinaryReader reader)
        {
            switch (skipCondition.Tag)
            {
                case SKIPCondition.Tags.STX:
                    {
                        awaitVal(60000, 0x02, reader);
                        break;
                    }
                default:
                    {
                        awaitVal(100, 0x06, reader);
                        awaitVal(100, 0x02, reader);
                        break;
                    }
            }
        }
        /// <summary>
        /// The length field counts the command byte plus the data, so data [0x25] gives length 2.
        /// The telegram is first built Unchecked so that getBytesForTelegram leaves out the
        /// checksum. The CRC is taken over those bytes and the telegram is rebuilt as Checked,
        /// which writeTelegram requires.
        /// </summary>
        internal static LMS2xxTelegram createRawTelegram(byte addr, byte command, byte[] data)
        {
            var len = (ushort)(data.Length + 1);
            var telegram = new LMS2xxTelegram(addr, len, command, data, Checksum.Unchecked);
            var checksum = CRC.computeChecksum(getBytesForTelegram(telegram));
            return new LMS2xxTelegram(addr, len, command, data, Checksum.NewChecked(checksum));
        }
        /// <summary>
        /// A Milliseconds timeout bounds the whole read of count bytes; any other timeout value
        /// waits without limit.
        /// </summary>
        internal static byte[] readBytesAsync(int count, SICKTimeout timeout, BinaryReader reader)
        {
            if (timeout is SICKTimeout.Milliseconds)
            {
                var ms = ((SICKTimeout.Milliseconds)timeout).item;
                return FSharpAsync.RunSynchronously(CommonExtensions.AsyncReadBytes(reader.BaseStream, count), FSharpOption<int>.Some(ms), null);
            }
            return FSharpAsync.RunSynchronously(CommonExtensions.AsyncReadBytes(reader.BaseStream, count), null, null);
        }
        /// <summary>
        /// After the start byte, the frame holds the address, a 16-bit length, the command, length
        /// − 1 data bytes and 2 CRC bytes. The CRC is recomputed over STX plus these fields,
        /// matching createRawTelegram. Three messages separate a wrong command, a bad checksum, or
        /// both. Timeouts from the reads propagate as TimeoutException.
        /// </summary>
        internal static LMS2xxTelegram readTelegram(byte expectedCommand, SKIPCondition skipCondition, SICKTimeout timeout, BinaryReader reader)
        {
            skipUntil(skipCondition, reader);
            var header = readBytesAsync(4, timeout, reader);
            byte addr = header[0];
            var len = BitConverter.ToUInt16(header, 1);
            byte command = header[3];
            // The length already includes the command byte read in the header, hence the minus
            // one.
            var contents = readBytesAsync(len - 1, timeout, reader);
            var bytesCRC = readBytesAsync(2, timeout, reader);
            var retChecksum = BitConverter.ToUInt16(bytesCRC, 0);
            var receivedTelegramUnchecked = new LMS2xxTelegram(addr, len, command, contents, Checksum.Unchecked);
            var actualChecksum = CRC.computeChecksum(getBytesForTelegram(receivedTelegramUnchecked));
            var isChecksumValid = retChecksum == actualChecksum;
            var isExpectedCommand = command == expectedCommand;
            if (isChecksumValid && isExpectedCommand)
            {
                return new LMS2xxTelegram(addr, len, command, contents, Checksum.NewChecked(actualChecksum));
            }
            if (isChecksumValid)
            {
                throw new SickLMS200ScannerException("Unexpected response from device");
            }
            if (isExpectedCommand)
            {
                throw new SickLMS200ScannerException("Checksum invalid");
            }
            throw new SickLMS200ScannerException("Unexpected response with invalid checksum");
        }
        internal static void writeTelegram(BinaryWriter writer, LMS2xxTelegram telegram)
        {
            if (telegram.checksum is Checksum._Unchecked)
            {
                throw new System.Exception("Cannot write unchecksummed telegram");
            }
            var bytesToWrite = getBytesForTelegram(telegram);
            writer.Write(bytesToWrite);
            writer.Flush();
        }
        /// <summary>
        /// The first two data bytes form a status word. Bits 0–8 (mask 511) give the value count,
        /// bits 11–13 (mask 14336) the partial-scan offset, and bit 14 (16384) selects millimetres.
        /// A word of 24937 (16384 + 8192 + 361) gives 361 values, Partial00 and millimetres.
        /// </summary>
        internal static LMS2xxResponse parseMeasuredValues(LMS2xxTelegram values)
        {
            ushort content = BitConverter.ToUInt16(values.data, 0);
            var noOfValues = content & 511;
            LMS2xxScanType scanType;
            // Only the four listed patterns pick a partial scan; masked values 0, 2048, 4096 and
            // 6144 all fall through to Complete.
            uint rest = (uint)(content & 14336);
            if (rest == 8192)
            {
                scanType = LMS2xxScanType.Partial00;
            }
            else if (rest == 10240)
            {
                scanType = LMS2xxScanType.Partial25;
            }
            else if (rest == 12288)
            {
                scanType = LMS2xxScanType.Partial50;
            }
            else if (rest == 14336)
            {
                scanType = LMS2xxScanType.Partial75;
            }
            else
            {
                scanType = LMS2xxScanType.Complete;
            }
            LMS2xxScanUnits scanUnits;
            uint actualUnit = (uint)(content & 16384);
            if (actualUnit != 0)
            {
                scanUnits = LMS2xxScanUnits.Millimetres;
            }
            else
            {
                scanUnits = LMS2xxScanUnits.Centimetres;
            }

            var measurements = ListModule.Initialize(noOfValues, new MeasuredValueMapper(values, scanUnits));
            return LMS2xxResponse.NewMeasuredValues(new LMS2xxMeasuredValues(noOfValues, scanType, measurements));
        }
        /// <summary>
        /// Sends the request and expects an ACK-framed reply with command 0xB0, reading each part
        /// within 200 ms. On a timeout or scanner exception, it discards pending input so a stale
        /// or partial reply is not read as the next answer, then calls itself with count + 1. It
        /// rethrows only once count exceeds maxCount, so maxCount 2 allows attempts at counts 0 to
        /// 3, four sends in all. Other exception types are not caught.
        /// </summary>
        internal static LMS2xxResponse ReadMeasurementsWithRetry(int count, int maxCount, LMS2xxTelegram telegram, SerialPort serial, BinaryWriter writer, BinaryReader reader)
        {
            try
            {
                writeTelegram(writer, telegram);
                return parseMeasuredValues(readTelegram(0xB0, SKIPCondition.ACKSTX, SICKTimeout.NewMilliseconds(200), reader));
            }
            catch (TimeoutException)
            {
                if (count > maxCount)
                {
                    throw;
                }
                serial.DiscardInBuffer();
                return ReadMeasurementsWithRetry(count + 1, maxCount, telegram, serial, writer, reader);
            }
            catch (SickLMS200ScannerException)
            {
                if (count > maxCount)
                {
                    throw;
                }
                serial.DiscardInBuffer();
                return ReadMeasurementsWithRetry(count + 1, maxCount, telegram, serial, writer, reader);
            }
        }
        /// <summary>
        /// Starts the retry counter at zero; ReadMeasurementsWithRetry decides how maxCount bounds
        /// the attempts.
        /// </summary>
        internal static LMS2xxResponse requestMeasurements(int maxCount, LMS2xxTelegram telegram, SerialPort serial, BinaryWriter writer, BinaryReader reader)
        {
            return ReadMeasurementsWithRetry(0, maxCount, telegram, serial, writer, reader);
        }
        /// <summary>
        /// command must be the SwitchOperatingMode case, or the cast throws InvalidCastException.
        /// Every telegram here is built by the supplied function with 0x20 as its first argument.
        /// Each branch then waits up to 3 s per read for an ACK-framed 0xA0 reply, which
        /// checkModeChanged checks.
        /// </summary>
        internal static LMS2xxResponse ApplyOperatingMode(LMS2xxCommand command, SerialPort serial, BinaryWriter writer, BinaryReader reader, FSharpFunc<byte, FSharpFunc<byte[], LMS2xxTelegram>> createRawWithAddress, Unit unitVar)
        {
            var opMode = ((LMS2xxCommand.SwitchOperatingMode)command).item;
            var createRawTelegram = createRawWithAddress.Invoke((byte)0x20);
            if (opMode is LMS2xxSwitchOperatingMode.MonitoringMode)
            {
                // WhenRequested sends 0x25; every other monitoring mode sends 0x24.
                if (((LMS2xxSwitchOperatingMode.MonitoringMode)opMode).item.Tag == LMS2xxMonitoringMode.Tags.WhenRequested)
                {
                    writeTelegram(writer, createRawTelegram.Invoke(new byte[] { 0x25 }));
                }
                else
                {
                    writeTelegram(writer, createRawTelegram.Invoke(new byte[] { 0x24 }));
                }
                checkModeChanged(readTelegram(0xA0, SKIPCondition.ACKSTX, SICKTimeout.NewMilliseconds(3000), reader));
            }
            else if (opMode is LMS2xxSwitchOperatingMode.SetDataRate)
            {
                var pair = SickLMS2xxTelegrams.getBaudSettings(((LMS2xxSwitchOperatingMode.SetDataRate)opMode).item);
                var bytes = pair.Item1;
                var newRate = pair.Item2;
                writeTelegram(writer, createRawTelegram.Invoke(bytes));
                checkModeChanged(readTelegram(0xA0, SKIPCondition.ACKSTX, SICKTimeout.NewMilliseconds(3000), reader));
                // The host switches to the new rate only after the confirmation has been read at
                // the old rate and a 30 s pause has passed.
                Thread.Sleep(30000);
                serial.BaudRate = newRate;
            }
            else
            {
                // Any other operating mode sends this fixed nine-byte payload.
                writeTelegram(writer, createRawTelegram.Invoke(new byte[] { 0x00, 0x53, 0x49, 0x43, 0x4B, 0x5F, 0x4C, 0x4D, 0x53 }));
                checkModeChanged(readTelegram(0xA0, SKIPCondition.ACKSTX, SICKTimeout.NewMilliseconds(3000), reader));
            }
            return LMS2xxResponse.OperatingModeChanged;
        }
        /// <summary>
        /// Status byte 0 means success; 1 and every other value throw a scanner exception, each
        /// with its own message.
        /// </summary>
        internal static void checkModeChanged(LMS2xxTelegram reply)
        {
            if (reply.data[0] != 0x00)
            {
                throw new SickLMS200ScannerException(reply.data[0] == 0x01 ? "Operating mode not changed: wrong password" : "Operating mode not changed: error in the LMS");
            }
        }
        /// <summary>
        /// Lazily yields the frame pieces in order: [0x02], [address], the two length bytes,
        /// [command], then the data array, which ArrayModule.Concat joins. Step 0 is the start, and
        /// steps 1 to 4 mean the matching piece was just yielded. Steps 5 and 6 end the sequence,
        /// and Close jumps straight to 6.
        /// </summary>
        internal sealed class TelegramBytesSequence : GeneratedSequenceBase<byte[]>
        {
            public LMS2xxTelegram telegram;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int step;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public byte[] current;
            public TelegramBytesSequence(LMS2xxTelegram telegram, int step, byte[] current)
            {
                this.telegram = telegram;
                this.step = step;
                this.current = current;
            }
            /// <summary>
            /// Returns 1 with current set for each piece and 0 once finished; the default branch
            /// handles step 0.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<byte[]> next)
            {
                switch (step)
                {
                    case 1:
                        step = 2;
                        current = new byte[1] { telegram.address };
                        return 1;
                    case 2:
                        step = 3;
                        current = BitConverter.GetBytes(telegram.length);
                        return 1;
                    case 3:
                        step = 4;
                        current = new byte[1] { telegram.command };
                        return 1;
                    case 4:
                        step = 5;
                        current = telegram.data;
                        return 1;
                    case 5:
                    case 6:
                        step = 6;
                        current = null;
                        return 0;
                    default:
                        step = 1;
                        current = new byte[1] { 0x02 };
                        return 1;
                }
            }
            public override void Close()
            {
                step = 6;
            }
            public override bool CheckClose
            {
                get
                {
                    return false;
                }
            }
            public override byte[] LastGenerated
            {
                [DebuggerNonUserCode]
                get
                {
                    return current;
                }
            }
            /// <summary>
            /// Each enumeration starts a new instance at step 0, so the same telegram can be framed
            /// again.
            /// </summary>
            [DebuggerNonUserCode]
            public override IEnumerator<byte[]> GetFreshEnumerator()
            {
                return new TelegramBytesSequence(telegram, 0, null);
            }
        }
        /// <summary>
        /// Maps index i to the 16-bit word at data offset 2 + 2i, scaled to metres. A word of 1234
        /// becomes 1.234 in millimetre mode and 12.34 in centimetre mode.
        /// </summary>
        internal sealed class MeasuredValueMapper : FSharpFunc<int, double>
        {
            public LMS2xxTelegram values;
            public LMS2xxScanUnits scanUnits;
            [DebuggerNonUserCode]
            internal MeasuredValueMapper(LMS2xxTelegram values, LMS2xxScanUnits scanUnits)
            {
                this.values = values;
                this.scanUnits = scanUnits;
            }
            public override double Invoke(int i)
            {
                var value = BitConverter.ToUInt16(values.data, i * 2 + 2);
                if (scanUnits.Tag == LMS2xxScanUnits.Tags.Millimetres)
                {
                    return value * 1e-3;
                }
                return value * 1e-2;
            }
        }
        /// <summary>
        /// Curried builder that takes the command byte and the data and always uses address 0x00.
        /// Instance is one shared object, since it holds no state.
        /// </summary>
        internal sealed class RawTelegramFactory : OptimizedClosures.FSharpFunc<byte, byte[], LMS2xxTelegram>
        {
            [DebuggerNonUserCode]
            internal RawTelegramFactory()
            {
            }
            public override LMS2xxTelegram Invoke(byte command, byte[] data)
            {
                return createRawTelegram(0x00, command, data);
            }
            internal static readonly RawTelegramFactory Instance = new RawTelegramFactory();
        }
    }
}
