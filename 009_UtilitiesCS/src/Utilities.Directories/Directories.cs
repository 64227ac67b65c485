using System;
using System.IO;
using System.Linq;
using UtilitiesLib.Logs;

namespace Utilities.Directories
{
    public static class Directories
    {
        private const string s_LogSource = "Directories";

        /// <summary>
        /// The sub-folders of a folder, ordered by name.
        /// </summary>
        /// <returns>False, with the error, if the folder does not exist.</returns>
        public static bool GetSubFoldersOrderedByName(string directory, out IOrderedEnumerable<DirectoryInfo> folders, bool ascending, out string error)
        {
            var root = new DirectoryInfo(directory);
            if (!root.Exists)
            {
                folders = null;
                error = string.Format(UtilitiesLib.Localisation.ErrorStrings.FOLDER_DOES_NOT_EXIST, directory);
                return false;
            }

            var subFolders = root.GetDirectories();
            folders = ascending
                ? subFolders.OrderBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
                : subFolders.OrderByDescending(x => x.Name, StringComparer.OrdinalIgnoreCase);
            error = string.Empty;
            return true;
        }

        /// <summary>
        /// True if the folder holds a file matching the pattern ("*.smp") and can be read (folders without access are skipped).
        /// </summary>
        public static bool DirectoryHasReadableFiles(DirectoryInfo directory, string searchPattern)
        {
            try
            {
                return directory.EnumerateFiles(searchPattern).Any();
            }
            catch (Exception e) when (e is UnauthorizedAccessException || e is IOException || e is System.Security.SecurityException)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the files of a folder (not its sub-folders); a missing folder has none. A file that cannot be deleted is logged and kept.
        /// </summary>
        public static void DeleteAllFilesInDirectory(string directory)
        {
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
                return;

            foreach (var file in Directory.GetFiles(directory))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    Logger.Log("Could not delete " + file, s_LogSource, ApplicationLogType.Warning, e);
                }
            }
        }

        /// <summary>
        /// The text with <paramref name="ending"/> added unless it already ends with it (e.g. a folder path and its separator).
        /// </summary>
        public static string AppendIfNotAppended(this string value, string ending)
        {
            return value.EndsWith(ending, StringComparison.Ordinal) ? value : value + ending;
        }
    }
}
