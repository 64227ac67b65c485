using System;
using System.ComponentModel;
using System.IO;
using UtilitiesLib.Logs;

namespace UtilitiesLib
{
    /// <summary>
    /// Watches a folder and hands its changes to the given handlers (null for the events that are not wanted),
    /// from Start until Stop.
    /// </summary>
    public class FolderListener : IDisposable
    {
        private const string s_LogSource = "FolderListener";

        private readonly FileSystemWatcher m_Watcher;
        private readonly string m_FolderPath;

        /// <param name="folderPath">The folder to watch.</param>
        /// <param name="filter">The names to watch ("*.3dp"); null or empty for all.</param>
        /// <param name="onChanged">A file was written to.</param>
        /// <param name="onDeleted">A file was deleted.</param>
        /// <param name="onCreated">A file was created (it may still be being written).</param>
        /// <param name="onRenamed">A file was renamed.</param>
        /// <param name="onError">The watcher failed (e.g. its buffer overflowed).</param>
        /// <param name="onDisposed">The watcher was disposed.</param>
        /// <param name="synchronizingObject">Where the handlers run (e.g. a UI control); null for the watcher's own threads.</param>
        /// <param name="includeSubdirectories">Also watch the sub-folders.</param>
        /// <param name="notifyFilter">The kinds of change that raise onChanged.</param>
        public FolderListener(string folderPath, string filter,
            FileSystemEventHandler onChanged, FileSystemEventHandler onDeleted, FileSystemEventHandler onCreated,
            RenamedEventHandler onRenamed, ErrorEventHandler onError, EventHandler onDisposed,
            ISynchronizeInvoke synchronizingObject,
            bool includeSubdirectories = false,
            NotifyFilters notifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite)
        {
            m_FolderPath = folderPath;
            m_Watcher = new FileSystemWatcher
            {
                Filter = string.IsNullOrEmpty(filter) ? "*" : filter,
                IncludeSubdirectories = includeSubdirectories,
                NotifyFilter = notifyFilter,
                SynchronizingObject = synchronizingObject
            };

            if (onChanged != null) m_Watcher.Changed += onChanged;
            if (onDeleted != null) m_Watcher.Deleted += onDeleted;
            if (onCreated != null) m_Watcher.Created += onCreated;
            if (onRenamed != null) m_Watcher.Renamed += onRenamed;
            if (onError != null) m_Watcher.Error += onError;
            if (onDisposed != null) m_Watcher.Disposed += onDisposed;
        }

        /// <summary>
        /// Starts watching.
        /// </summary>
        /// <returns>False if the folder does not exist or cannot be watched.</returns>
        public bool Start()
        {
            try
            {
                m_Watcher.Path = m_FolderPath;
                m_Watcher.EnableRaisingEvents = true;
                return true;
            }
            catch (Exception e) when (e is ArgumentException || e is IOException || e is PlatformNotSupportedException || e is ObjectDisposedException)
            {
                Logger.Log("Cannot watch folder " + m_FolderPath + ": " + e.Message, s_LogSource, ApplicationLogType.Error, e);
                return false;
            }
        }

        /// <summary>
        /// Stops watching.
        /// </summary>
        /// <returns>False if the listener was already disposed.</returns>
        public bool Stop()
        {
            try
            {
                m_Watcher.EnableRaisingEvents = false;
                return true;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            m_Watcher.Dispose();
        }
    }
}
