using System;
using System.Runtime.InteropServices;
using System.Security;

namespace UtilitiesLib.Extensions
{
    public static class SecureStringExtensions
    {
        /// <summary>
        /// Returns the plain text of a secure string (empty for null).
        /// </summary>
        public static string SecureStringToString(this SecureString value)
        {
            if (value == null)
                return string.Empty;

            IntPtr pointer = IntPtr.Zero;
            try
            {
                pointer = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(pointer);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }
    }
}
