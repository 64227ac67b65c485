using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using UtilitiesLib.Files;

namespace UtilitiesLib.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// True if the string is an IPv4 address in dotted form (four numbers from 0 to 255).
        /// </summary>
        public static bool IsValidIPAddress(this string value)
        {
            if (string.IsNullOrWhiteSpace(value) || value.Split('.').Length != 4)
                return false;

            IPAddress address;
            return IPAddress.TryParse(value, out address) && address.AddressFamily == AddressFamily.InterNetwork;
        }

        public static bool NotNullOrEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Adds <paramref name="line"/> as a new line of the text (the text itself if it was empty).
        /// </summary>
        public static string AppendNewLine(this string value, string line)
        {
            return string.IsNullOrEmpty(value) ? line : value + Environment.NewLine + line;
        }

        /// <summary>
        /// The text with its first letter in upper case.
        /// </summary>
        public static string UppercaseFirst(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            return char.ToUpper(value[0]) + value.Substring(1);
        }

        /// <summary>
        /// The name of the last folder of a path ("C:\a\b\" gives "b").
        /// </summary>
        public static string GetHeadFolderName(this string path)
        {
            return Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
        }

        /// <summary>
        /// The path itself if no folder or file stands there, else the path with the first free number suffix ("name_1", "name_2" ...).
        /// </summary>
        public static string IncrementDirectoryNameIfExists(this string path)
        {
            path = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return Files.Files.GetFreePath(Path.GetDirectoryName(path), Path.GetFileName(path), string.Empty, FileAlreadyExistsWriteAction.AddNumberSuffix);
        }

        /// <summary>
        /// True if the path names a folder that exists.
        /// </summary>
        public static bool IsExistingFolderName(this string path)
        {
            return !string.IsNullOrWhiteSpace(path) && Directory.Exists(path);
        }

        /// <summary>
        /// The SHA-256 hash, in hexadecimal, of the text followed by the salt: GetHashedString(a + b, "") equals GetHashedString(a, b).
        /// </summary>
        public static string GetHashedString(string value, string salt)
        {
            var bytes = SHA256.HashData(Encoding.UTF8.GetBytes((value ?? string.Empty) + (salt ?? string.Empty)));
            return Convert.ToHexString(bytes).ToLowerInvariant();
        }
    }
}
