using System.Runtime.InteropServices;

namespace PointsLib.FileTypes
{
    public static class StructMarshaller
    {
        /// <summary>
        /// The bytes read as consecutive structs of the struct's layout (a trailing part of a struct is dropped).
        /// </summary>
        public static T[] ByteArrayToStruct<T>(byte[] bytes) where T : struct
        {
            return MemoryMarshal.Cast<byte, T>(bytes).ToArray();
        }
    }
}
