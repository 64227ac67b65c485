// The SICK LMS2xx telegram checksum (CRC-16, generator 0x8005, shift-and-xor of the last two bytes, as in the
// LMS2xx telegram listing) that SickLMS2xxControl calls.
using Microsoft.FSharp.Core;

namespace ScannerControl.SICK
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class CRC
    {
        /// <summary>CRC over a telegram from STX to the last data byte; sent little-endian after it.</summary>
        public static ushort computeChecksum(byte[] data)
        {
            ushort crc = 0;
            byte current = 0;
            foreach (byte b in data)
            {
                byte previous = current;
                current = b;
                if ((crc & 0x8000) != 0)
                {
                    crc = (ushort)(((crc & 0x7FFF) << 1) ^ 0x8005);
                }
                else
                {
                    crc = (ushort)(crc << 1);
                }
                crc ^= (ushort)(current | (previous << 8));
            }
            return crc;
        }
    }
}
