/*
 * Wraps the base Modbus messages in a Modbus TCP (MBAP) frame. The base class builds the request
 * body, which is copied into a fixed-size array just after a 7-byte header. The header is then
 * filled in from that array's full length. Replies are read from offset 11, and there is no footer
 * to strip.
 */
using System;
using MotorControl.Localisation;

namespace MotorControl.V2Or3.Messaging
{
    internal class EthernetModbusMessages : ModbusMessages
    {
        /// <summary>
        /// Header layout: two bytes from requestOrResponse, two protocol bytes (both zero), a
        /// two-byte length, then the unit ID.
        /// </summary>
        private const int s_BytesInHeader = 7;
        /// <summary>
        /// 17 bytes total leaves 10 bytes after the header for the base write message; Array.CopyTo
        /// throws if the base message is longer.
        /// </summary>
        private const int s_BytesInEthernetWriteMessage = 17;
        /// <summary>
        /// 12 bytes total leaves 5 bytes after the header for the base read message.
        /// </summary>
        private const int s_BytesInEthernetReadMessage = 12;

        private const int s_ByteToIgnoreInLengthCalculation = 6; // The byte that contains the MAPB HEADER length data.
        private const int s_ModProtocolHiByte = 0;
        private const int s_ModProtocolLoByte = 0;
        private const byte s_UnitIDValue = 1;

        protected override int IndexOfMSDataWordInReply => 11;
        protected override int BytesInHeaderSection => s_BytesInHeader;
        protected override int BytesInFooterSection => 0; // Ethernet messages don't have a footer

        protected override byte[] CreateWriteMessage(byte registerAddress, int registerValue)
        {
            byte[] message = new byte[s_BytesInEthernetWriteMessage];

            base.CreateWriteMessage(registerAddress, registerValue).CopyTo(message, BytesInHeaderSection);

            AddMBAPHeaderToWriteMessage(message);

            return message;
        }

        protected override byte[] CreateReadMessage(byte registerAddress)
        {
            byte[] message = new byte[s_BytesInEthernetReadMessage];

            base.CreateReadMessage(registerAddress).CopyTo(message, BytesInHeaderSection);

            AddMBAPHeaderToReadMessage(message);

            return message;
        }

        private void AddMBAPHeaderToWriteMessage(byte[] message)
        {
            const int request = 0;

            AddMBAPHeader(message, request); 
        }

        private void AddMBAPHeaderToReadMessage(byte[] message)
        {
            const int response = 1;

            AddMBAPHeader(message, response);
        }

        /// <summary>
        /// Must run on the fully sized array, because the length field is computed from
        /// message.Length and not from the bytes copied in.
        /// </summary>
        private void AddMBAPHeader(byte[] message, int requestOrResponse)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message), ErrorStrings.MESSAGE_CANNOT_BE_NULL);
            }

            if (message.Length < s_BytesInHeader)
            {
                throw new ArgumentException(nameof(message), ErrorStrings.THE_MESSAGE_IS_NOT_LONG_ENOUGH);
            }

            message[0] = MessagingUtilities.GetByteFromInt32(requestOrResponse, 1);
            message[1] = MessagingUtilities.GetByteFromInt32(requestOrResponse, 0);
            message[2] = s_ModProtocolHiByte;
            message[3] = s_ModProtocolLoByte;

            // The length counts every byte after the length field itself. For a write that is 17 -
            // 6 = 11, and for a read 12 - 6 = 6, split into two bytes with byte 1 of the value
            // first.
            message[4] = MessagingUtilities.GetByteFromInt32(message.Length - s_ByteToIgnoreInLengthCalculation, 1);
            message[5] = MessagingUtilities.GetByteFromInt32(message.Length - s_ByteToIgnoreInLengthCalculation, 0);
            message[6] = s_UnitIDValue;
        }
    }
}
