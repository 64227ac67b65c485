/*
 * Byte helpers for building messages: GetByteFromInt32(0x12345678, 1) gives 0x56, and
 * InvertBits(0x0F) gives 0xF0, the bitwise complement.
 */
namespace MotorControl.V2Or3.Messaging
{
    internal static class MessagingUtilities
    {
        public static byte GetByteFromInt32(int value, int byteIndex)
        {
            int bitShift = 8 * byteIndex;
            return (byte)((value >> bitShift) & 0xFF);
        }

        public static byte InvertBits(this byte value)
        {
            return (byte)(0xFF - value);
        }
    }
}
