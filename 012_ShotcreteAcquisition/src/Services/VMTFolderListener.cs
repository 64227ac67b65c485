/*
 * Watches one folder for VMT transfer files and keeps only the most recently processed valid one
 * in a buffer. Start first loads the files already present and then starts the folder watcher,
 * whose events funnel into the same ProcessIncomingData path. Files that fail to load are deleted.
 * Each buffer change, including ClearBuffer, raises OnNewVMTTransferFileFound with null sender and
 * arguments. The buffer is shared between watcher callbacks and callers, so its assignments and
 * GetVMTTransferFile go through m_TransferFileLock.
 */
using System;
using System.IO;
using System.Linq;
using UtilitiesLib.Logs;
using Shotcrete_Acquisition.Localisation;
using UtilitiesLib;

namespace Shotcrete_Acquisition.Services
{
    public class VMTFolderListener : IDisposable
    {
        private const string m_LogSource = "VMTFolderListener";

        private string m_Path = null;
        private FolderListener m_FolderListener = null;

        private bool m_DisposedValue = false;

        private VMTTransferFile m_VMTTransferFile;
        private readonly object m_TransferFileLock = new object();

        public EventHandler OnNewVMTTransferFileFound = null;

        public VMTFolderListener(string folderPath)
        {
            this.m_Path = folderPath;

            m_FolderListener = new FolderListener(m_Path,
                null, ProcessIncomingData, null, ProcessIncomingData, null, null, null, null,
                false, 
                NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess);
        }
        /// <summary>
        /// Files that fail to load here are deleted as well, and they leave the buffer unchanged.
        /// </summary>
        public bool Start()
        {
            //process the files that already exist in the folder before starting, oldest first, so that the newest is kept.
            foreach (string file in Directory.GetFiles(m_Path).OrderBy(File.GetLastWriteTimeUtc))
                ProcessIncomingData(file);

            if (m_FolderListener.Start() == false)
            { 
                Logger.Log("VMT folder listener failed to start using folder: " + m_Path, m_LogSource, ApplicationLogType.Error);
                return false;
            }
            return true;
        }

        public bool Stop()
        {
            return m_FolderListener.Stop();
        }
        public bool FileFound
        {
            get
            {
                return m_VMTTransferFile != null;
            }
        }

       
        public bool GetVMTTransferFile(out VMTTransferFile file)
        {
            lock (m_TransferFileLock)
            {
                // the buffered file itself: archiving it marks it archived for the next scan that uses it
                file = m_VMTTransferFile;
            }
            return file != null;
        }

        public void ClearBuffer()
        {
            lock (m_TransferFileLock)
            {
                m_VMTTransferFile = null;
            }
            // Raised after the lock is released, with the buffer already null, so handlers that
            // call GetVMTTransferFile see no file.
            OnNewVMTTransferFileFound?.Invoke(null, null);
        }
        private void ProcessIncomingData(Object o, FileSystemEventArgs fileArgs)
        {
            ProcessIncomingData(fileArgs.FullPath);
        }
        private void ProcessIncomingData(string transferFilePath)
        {
            // Load's return value is not used; a null vmtFile is what marks a failed load.
            VMTTransferFile.Load(transferFilePath, out VMTTransferFile vmtFile, out string errorMessage);

            
            if (vmtFile == null)
            {
                try
                {
                    File.Delete(transferFilePath);
                }
                catch (Exception e)
                {
                    UtilitiesLib.Logs.Logger.Log("Failed to delete faulty VMT file: " + transferFilePath, m_LogSource, ApplicationLogType.Error, e);
                }
                return;
            }
            
            // A later file always replaces an earlier one, whatever timestamps they contain.
            lock (m_TransferFileLock)
            {
                m_VMTTransferFile = vmtFile;
            }

            OnNewVMTTransferFileFound?.Invoke(null, null);
        }


		/// <summary>
		/// The m_DisposedValue guard makes repeated Dispose calls stop and dispose the folder
		/// listener only once.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!m_DisposedValue)
			{
				if (disposing)
				{
					m_FolderListener.Stop();

                    m_FolderListener.Dispose();
                    m_FolderListener = null;
				}

				m_DisposedValue = true;
			}
		}

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
