using System;

namespace PointsLib.Utility
{
    public static class FastConverter
    {
        /// <summary>
        /// The bytes read as little-endian doubles, eight to each (a trailing part of a double is dropped).
        /// </summary>
        public static double[] FromByteArrayToDoubleArray(ref byte[] bytes)
        {
            double[] doubles = new double[bytes.Length / sizeof(double)];
            Buffer.BlockCopy(bytes, 0, doubles, 0, doubles.Length * sizeof(double));
            return doubles;
        }
    }
}
