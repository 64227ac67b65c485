using System;
using System.IO;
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
        public bool Start()
        {
            //process a file that already exists in the folder before starting.
            string[] files = Directory.GetFiles(m_Path);
            if (files != null && files.Length > 0)
                ProcessIncomingData(files[0]);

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
            if (FileFound == false)
            {
                file = null;
                return false;
            }

            lock (m_TransferFileLock)
            {
                file = m_VMTTransferFile.Clone() as VMTTransferFile;
            }
            return true;
        }

        public void ClearBuffer()
        {
            m_VMTTransferFile = null;
            OnNewVMTTransferFileFound?.Invoke(null, null);
        }
        private void ProcessIncomingData(Object o, FileSystemEventArgs fileArgs)
        {
            ProcessIncomingData(fileArgs.FullPath);
        }
        private void ProcessIncomingData(string transferFilePath)
        {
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
            
            lock (m_TransferFileLock)
            {
                m_VMTTransferFile = vmtFile;
            }

            OnNewVMTTransferFileFound?.Invoke(null, null);
        }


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
