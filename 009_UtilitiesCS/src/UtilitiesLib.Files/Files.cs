using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UtilitiesLib.Localisation;

namespace UtilitiesLib.Files
{
    /// <summary>
    /// File helpers: waiting for files being written, moving files and listing folders, naming files that already exist.
    /// </summary>
    public static class Files
    {
        private const string s_TimestampFormat = "yyyy-MM-dd_HH-mm-ss";
        private static readonly Regex s_Timestamp = new Regex(@"\d{4}-\d{2}-\d{2}_\d{2}-\d{2}-\d{2}", RegexOptions.RightToLeft);
        private static readonly Regex s_NumberSuffix = new Regex(@"^(.*)_(\d+)$");

        /// <summary>
        /// Waits until the file can be opened for exclusive use (its writer has closed it).
        /// </summary>
        /// <returns>False if the file does not exist, or is still in use after <paramref name="timeoutSeconds"/>.</returns>
        public static bool WaitForFile(string path, int timeoutSeconds)
        {
            var deadline = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            while (File.Exists(path))
            {
                try
                {
                    using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    {
                        return true;
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                    // A read-only file cannot be opened for writing: read access is all a reader needs.
                    try
                    {
                        using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            return true;
                        }
                    }
                    catch (IOException)
                    {
                    }
                }

                if (DateTime.UtcNow >= deadline)
                    return false;
                Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>
        /// Moves the file into the folder under its own name.
        /// </summary>
        public static bool MoveFile(FileInfo file, string destinationDirectory, FileAlreadyExistsWriteAction action, out string error)
        {
            return MoveFile(file, destinationDirectory, file.Name, action, out _, out error);
        }

        /// <summary>
        /// Moves the file into the folder (created where needed) under a new name; <paramref name="action"/> says what to do if that name is taken.
        /// </summary>
        /// <param name="finalFilePath">The path the file was moved to.</param>
        /// <exception cref="IOException">The name is taken and the action is ThrowException.</exception>
        public static bool MoveFile(FileInfo file, string destinationDirectory, string newFileName, FileAlreadyExistsWriteAction action, out string finalFilePath, out string error)
        {
            finalFilePath = null;
            if (!file.Exists)
            {
                error = string.Format(ErrorStrings.FILE_DOES_NOT_EXIST, file.FullName);
                return false;
            }

            try
            {
                Directory.CreateDirectory(destinationDirectory);
                if (!TryBuildFileName(destinationDirectory, Path.GetFileNameWithoutExtension(newFileName), Path.GetExtension(newFileName), action, out var target, out error))
                    return false;

                File.Move(file.FullName, target, action == FileAlreadyExistsWriteAction.Overwrite);
                finalFilePath = target;
                return true;
            }
            catch (Exception e) when (e is IOException && action != FileAlreadyExistsWriteAction.ThrowException || e is UnauthorizedAccessException)
            {
                error = string.Format(ErrorStrings.FILE_COULD_NOT_BE_MOVED, file.FullName, destinationDirectory, e.Message);
                return false;
            }
        }

        /// <summary>
        /// Moves every file of a folder (not its sub-folders) into another; stops at the first that fails.
        /// </summary>
        public static bool MoveAllFilesTo(string sourceDirectory, string destinationDirectory, FileAlreadyExistsWriteAction action, out string error)
        {
            foreach (var file in new DirectoryInfo(sourceDirectory).GetFiles())
            {
                if (!MoveFile(file, destinationDirectory, action, out error))
                    return false;
            }

            error = string.Empty;
            return true;
        }

        /// <summary>
        /// The paths of the files of a folder (none if it does not exist), only those with the extension if one is given (".csv").
        /// </summary>
        public static IEnumerable<string> GetFilesInDirectory(string directory, string extension = null)
        {
            if (!Directory.Exists(directory))
                return Enumerable.Empty<string>();

            return Directory.GetFiles(directory).Where(x => extension == null || HasExtension(x, new[] { extension }));
        }

        /// <summary>
        /// The files of a folder that match the predicate.
        /// </summary>
        /// <returns>True if at least one file matched.</returns>
        public static bool GetFilesInDirectory(DirectoryInfo directory, Func<FileInfo, bool> predicate, out IEnumerable<FileInfo> files)
        {
            files = directory.Exists ? directory.GetFiles().Where(predicate).ToList() : new List<FileInfo>();
            return files.Any();
        }

        /// <summary>
        /// The files of a folder with one of the extensions (".csv"; any file if none is given).
        /// </summary>
        /// <param name="files">The files found; empty, never null, when there are none.</param>
        /// <returns>True if at least one file was found.</returns>
        public static bool TryGetFilesInDirectory(string directory, out IEnumerable<FileInfo> files, params string[] extensions)
        {
            return TryGetFilesInDirectory(directory, out files, false, extensions);
        }

        /// <summary>
        /// The files of a folder, and of its sub-folders if <paramref name="searchSubdirectories"/>, with one of the extensions.
        /// </summary>
        public static bool TryGetFilesInDirectory(string directory, out IEnumerable<FileInfo> files, bool searchSubdirectories, params string[] extensions)
        {
            var found = new List<FileInfo>();
            files = found;
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
                return false;

            try
            {
                var option = searchSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                found.AddRange(new DirectoryInfo(directory).EnumerateFiles("*", option).Where(x => extensions == null || extensions.Length == 0 || HasExtension(x.Name, extensions)));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
            return found.Count > 0;
        }

        /// <summary>
        /// The first folder, in the given order, that holds a file of that name.
        /// </summary>
        public static bool GetFirstFileInOrderedDirectories(IEnumerable<DirectoryInfo> directories, string fileName, out FileInfo file, out DirectoryInfo directory)
        {
            foreach (var folder in directories)
            {
                var candidate = new FileInfo(Path.Combine(folder.FullName, fileName));
                if (candidate.Exists)
                {
                    file = candidate;
                    directory = folder;
                    return true;
                }
            }

            file = null;
            directory = null;
            return false;
        }

        /// <summary>
        /// The path of a file to write in a folder: the name itself if it is free, else what <paramref name="action"/> says.
        /// </summary>
        /// <param name="extension">The extension, with or without its dot; may be empty.</param>
        /// <param name="filePath">The full path to write (the taken one for Overwrite).</param>
        /// <returns>False, with the error, if the name is taken and the action is Error.</returns>
        /// <exception cref="IOException">The name is taken and the action is ThrowException.</exception>
        public static bool TryBuildFileName(string directory, string name, string extension, FileAlreadyExistsWriteAction action, out string filePath, out string error)
        {
            if (!string.IsNullOrEmpty(extension) && !extension.StartsWith("."))
                extension = "." + extension;
            extension = extension ?? string.Empty;

            filePath = Path.Combine(directory, name + extension);
            error = string.Empty;
            if (!Exists(filePath))
                return true;

            switch (action)
            {
                case FileAlreadyExistsWriteAction.Overwrite:
                    return true;
                case FileAlreadyExistsWriteAction.Error:
                    error = string.Format(ErrorStrings.FILE_ALREADY_EXISTS, filePath);
                    filePath = null;
                    return false;
                case FileAlreadyExistsWriteAction.ThrowException:
                    throw new IOException(string.Format(ErrorStrings.FILE_ALREADY_EXISTS, filePath));
                default:
                    filePath = GetFreePath(directory, name, extension, action);
                    return true;
            }
        }

        /// <summary>
        /// A filter for a file dialog: "Description (*.csv, *.txt)|*.csv;*.txt".
        /// </summary>
        public static string FileDialogFilterCreator(string description, IEnumerable<string> extensions)
        {
            var patterns = extensions.Select(x => "*" + (x.StartsWith(".") ? x : "." + x)).ToList();
            return $"{description} ({string.Join(", ", patterns)})|{string.Join(";", patterns)}";
        }

        /// <summary>
        /// Resolves a full path to write: TryBuildFileName for the path's folder, name and extension.
        /// </summary>
        internal static bool TryBuildFilePath(string path, FileAlreadyExistsWriteAction action, out string filePath, out string error)
        {
            var directory = Path.GetDirectoryName(Path.GetFullPath(path));
            return TryBuildFileName(directory, Path.GetFileNameWithoutExtension(path), Path.GetExtension(path), action, out filePath, out error);
        }

        /// <summary>
        /// The first free path in the folder for the name, changed as the action says (the path itself if it is free).
        /// </summary>
        internal static string GetFreePath(string directory, string name, string extension, FileAlreadyExistsWriteAction action)
        {
            var path = Path.Combine(directory, name + extension);
            if (!Exists(path))
                return path;

            switch (action)
            {
                case FileAlreadyExistsWriteAction.Increment:
                    var match = s_NumberSuffix.Match(name);
                    var number = match.Success ? long.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture) : 0;
                    return FirstFree(directory, extension, match.Success ? match.Groups[1].Value : name, number + 1, i => "_" + i);

                case FileAlreadyExistsWriteAction.GenerateNewFileName:
                    return FirstFree(directory, extension, name, 0, i => "_" + Guid.NewGuid().ToString("N").Substring(0, 8));

                case FileAlreadyExistsWriteAction.ModifyTimestamp:
                    var stamp = s_Timestamp.Match(name);
                    DateTime time;
                    if (!stamp.Success || !DateTime.TryParseExact(stamp.Value, s_TimestampFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                    {
                        return FirstFree(directory, extension, name + "_", 0, i => DateTime.Now.AddSeconds(i).ToString(s_TimestampFormat, CultureInfo.InvariantCulture));
                    }
                    var before = name.Substring(0, stamp.Index);
                    var after = name.Substring(stamp.Index + stamp.Length);
                    for (var seconds = 1; ; seconds++)
                    {
                        var candidate = Path.Combine(directory, before + time.AddSeconds(seconds).ToString(s_TimestampFormat, CultureInfo.InvariantCulture) + after + extension);
                        if (!Exists(candidate))
                            return candidate;
                    }

                default:
                    return FirstFree(directory, extension, name, 1, i => "_" + i);
            }
        }

        private static string FirstFree(string directory, string extension, string name, long start, Func<long, string> suffix)
        {
            for (var i = start; ; i++)
            {
                var candidate = Path.Combine(directory, name + suffix(i) + extension);
                if (!Exists(candidate))
                    return candidate;
            }
        }

        private static bool Exists(string path)
        {
            return File.Exists(path) || Directory.Exists(path);
        }

        private static bool HasExtension(string fileName, IEnumerable<string> extensions)
        {
            var extension = Path.GetExtension(fileName);
            return extensions.Any(x => string.Equals(extension, x.StartsWith(".") ? x : "." + x, StringComparison.OrdinalIgnoreCase));
        }
    }
}
