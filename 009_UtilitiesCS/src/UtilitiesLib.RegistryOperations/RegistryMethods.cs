using System;
using System.IO;
using System.Security;
using Microsoft.Win32;

namespace UtilitiesLib.RegistryOperations
{
    public static class RegistryMethods
    {
        /// <summary>
        /// Reads a value under HKEY_LOCAL_MACHINE.
        /// </summary>
        /// <returns>True when the key holds the value; false when the key or value is missing or cannot be read.</returns>
        public static bool TryGetLocalMachineRegistryKey(string subkey, string name, out object value)
        {
            value = null;
            try
            {
                using (RegistryKey localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
                using (RegistryKey key = localMachine.OpenSubKey(subkey))
                {
                    value = key?.GetValue(name);
                }
            }
            catch (Exception ex) when (ex is PlatformNotSupportedException || ex is SecurityException || ex is UnauthorizedAccessException || ex is IOException)
            {
                value = null;
            }

            return value != null;
        }
    }
}
