using System;
using System.Linq;

namespace MotorControl.V2Or3.Messaging
{
    /// <summary>
    /// Builds the message body only. Derived classes supply the header and footer sizes and the
    /// position of the data word in a reply.
    /// </summary>
    internal abstract class ModbusMessages : MessageBase
    {
        private const byte s_WriteMessageCommandValue = 0x10;

        // For 32 Bit Register Read/Write requests
        // https://en.wikipedia.org/wiki/Modbus
        // Look at the Holding Registers section
        private const int s_RegisterCountForSingle32Bit = 0x0002;
        private static byte s_RegisterCountForSingle32BitHiByte { get { return MessagingUtilities.GetByteFromInt32(s_RegisterCountForSingle32Bit, 1); } }
        private static byte s_RegisterCountForSingle32BitLoByte { get { return MessagingUtilities.GetByteFromInt32(s_RegisterCountForSingle32Bit, 0); } }
        private const byte s_BytesForSingleRegisterWrite = 4;

        private const byte s_ReadMessageCommandValue = 0x03;

        private const int s_WordsInModbusReplyData = 2;

        /// <summary>
        /// Derived classes must override this before DecodeReadReply is used. It is the index of
        /// the first byte of the high data word.
        /// </summary>
        protected virtual int IndexOfMSDataWordInReply { get { throw new NotSupportedException(); } }

        protected const int s_BytesInModbusWriteMessage = 10;
        protected const int s_BytesInModbusReadMessage = 5;
        protected const int s_BytesInModbusWriteReply = 5;
        protected const int s_BytesInModbusReadReply = 6;

        protected virtual int BytesInHeaderSection { get { return 0; } }
        protected virtual int BytesInFooterSection { get { return 0; } }

        protected int AdditionalHeaderAndFooterBytes { get { return BytesInHeaderSection + BytesInFooterSection; } }

        /// <summary>
        /// Example: with 1 header byte and 2 footer bytes, a write message totals 13 bytes and a
        /// read reply 9.
        /// </summary>
        protected int TotalBytesInWriteMessage { get { return AdditionalHeaderAndFooterBytes + s_BytesInModbusWriteMessage; } }
        protected int TotalBytesInReadMessage { get { return AdditionalHeaderAndFooterBytes + s_BytesInModbusReadMessage; } }
        public int TotalBytesInWriteReply { get { return AdditionalHeaderAndFooterBytes + s_BytesInModbusWriteReply; } }
        public int TotalBytesInReadReply { get { return AdditionalHeaderAndFooterBytes + s_BytesInModbusReadReply; } }

        protected override byte[] CreateWriteMessage(byte registerAddress, int registerValue)
        {
            // Maths as the equation should be: (registerNumber - 1) * 2
            // RegisterNumber is different from the address though
            var writeCommandStart = 2 * registerAddress;

            // Example: TargetPosition, address 3, starts at 16-bit register 6 and is sent as 0x00
            // 0x06. The value goes out low word first, each word most significant byte first, so
            // 0x12345678 is sent as 0x56 0x78 0x12 0x34.
            return new byte[] { s_WriteMessageCommandValue,             // Write
                                MessagingUtilities.GetByteFromInt32(writeCommandStart, 1),
                                MessagingUtilities.GetByteFromInt32(writeCommandStart, 0),
                                s_RegisterCountForSingle32BitHiByte, s_RegisterCountForSingle32BitLoByte,               // Number of 16bit registers
                                s_BytesForSingleRegisterWrite,              // Bytes in write command (not including LSB and MSB CRC values)
                                MessagingUtilities.GetByteFromInt32(registerValue, 1),
                                MessagingUtilities.GetByteFromInt32(registerValue, 0),
                                MessagingUtilities.GetByteFromInt32(registerValue, 3),
                                MessagingUtilities.GetByteFromInt32(registerValue, 2),
                                
                                // The next bytes are CRC values, which should be calculated in the full modbus message as it is consistent with that method
                                // The reply includes a command message then the CRC values at the end.
            };

            // Reply will be the command itself and a CRC value for the MSB and LSB
        }

        protected override byte[] CreateReadMessage(byte registerAddress)
        {
            // Uses the same register doubling and two-register count as the write message, with no
            // value bytes.
            var readCommandStart = 2 * registerAddress;

            return new byte[] { s_ReadMessageCommandValue,               // Read
                                MessagingUtilities.GetByteFromInt32(readCommandStart, 1),
                                MessagingUtilities.GetByteFromInt32(readCommandStart, 0),
                                s_RegisterCountForSingle32BitHiByte, s_RegisterCountForSingle32BitLoByte,               // Number of 16bit registers

                                // The next bytes are CRC values, which should be calculated in the full modbus message as it is consistent with that method
                                // The reply includes a command message then the CRC values at the end.
            };
        }

        public override int DecodeReadReply(byte[] reply)
        {
            return DecodeReadReply(reply, IndexOfMSDataWordInReply);
        }

        /// <summary>
        /// The word at indexOfMSWord - 2 becomes the low half and the word at indexOfMSWord the
        /// high half, each with its first byte as the more significant. Example: 0x56 0x78 then
        /// 0x12 0x34 decode to 0x12345678, mirroring the write layout.
        /// </summary>
        private int DecodeReadReply(byte[] reply, int indexOfMSWord)
        {
            // The story so far (based on observations from observed actual replies):
            //      Modbus offers 16 bit registers for reading or writing
            //      To read a 32 bit register, need that register and the next one along
            //      The order the data is received in is: MS Data word, LS Data word,
            //          followed by the next registers data in the same order (if you are reading two consecutive registers)
            //      BUT that MS Data word is actually sent in in LS/MS byte order, the others are in MS/LS byte order
            //      Therefore to get the four bytes for the converter to the inner value to work
            //      You need to present the data in the order LS/MS, MS/LS, MS/LS, MS/LS
            //      If you need to read the next set of words, you add 4 to indexOfMSWord
            byte[] readValue = null;

            int indexOfLastWord = indexOfMSWord + 1;

            // Replies too short to hold the high word decode as 0, so they cannot be told apart
            // from a register holding zero.
            if (reply.Length > indexOfLastWord)
            {
                int indexOfLSWord = indexOfMSWord - 2;

                readValue = new byte[s_WordsInModbusReplyData * 2];
                // Bytes are placed least significant first, the order BitConverter.ToInt32 reads
                // on little-endian hosts.
                readValue[0] = reply[indexOfLSWord + 1];
                readValue[1] = reply[indexOfLSWord];
                readValue[2] = reply[indexOfMSWord + 1];
                readValue[3] = reply[indexOfMSWord];
            }

            return readValue == null ? 0 : BitConverter.ToInt32(readValue, 0); // a reply without a value (a write reply) reads as 0
        }
    }
}
