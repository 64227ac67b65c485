/*
 * Reports the state of the VMT transfer file. It subscribes to the folder listener's new-file
 * event, and each time the event fires it fetches the current file, then refreshes the file, its
 * UTC timestamp and the success flag. The configured input and output folders are checked once at
 * construction; if either is unset or missing, InvalidVMTFileError is replaced by the matching
 * messages joined by line breaks. The success message shows only while a file is held and no
 * folder error was found. Dispose unsubscribes from the listener.
 */
using Shotcrete;
using Shotcrete.Settings;
using Shotcrete_Acquisition;
using Shotcrete_Acquisition.Localisation;
using Shotcrete_Acquisition.Services;
using System;
using UserInterfaceLibrary.MVVMComponents;

namespace Shotcrete_Acquisition.ViewModels
{
    public class VMTAlertViewModel : ViewModel, IDisposable
    {
        private VMTFolderListener m_VMTFolderListener;
        private bool m_DisposedValue;
        private bool m_IsThereAFolderError = false;
        private VMTTransferFile m_VMTTransferFile;

        /// <summary>
        /// Default message while no position file is held; FilePathChecks overwrites it when a
        /// folder is wrong.
        /// </summary>
        public string InvalidVMTFileError { get; private set; } = ErrorStrings.NO_VMT_POSITION_ACHIEVED;

        public string FormattedVMTTimeStamp
        {
            get
            {
                // Converted to UTC and formatted as year-month-day, then hours:minutes:seconds,
                // with a trailing Z; empty when no file is held.
                return m_VMTTransferFile == null ? string.Empty : $"{m_VMTTransferFile.TimeStamp.ToUniversalTime():yyyy-MM-dd HH:mm:ssZ}";

            }
        }

        public VMTTransferFile VMTInputTransferFile
        {
            get => m_VMTTransferFile;
        }

        public bool DisplaySuccessMessage
        {
            get => m_VMTTransferFile != null && m_IsThereAFolderError == false;
        }

        public VMTAlertViewModel(VMTFolderListener vMTFolderListener) : base(false)
        {
            m_VMTFolderListener = vMTFolderListener;
            // A null listener is accepted; no file can then arrive and the success message stays
            // hidden.
            if (m_VMTFolderListener != null)
            {
                m_VMTFolderListener.OnNewVMTTransferFileFound += OnNewVMTTransferFile;
                // Fetches a file the listener already holds, so it shows without waiting for the
                // next event.
                if (vMTFolderListener.FileFound)
                {
                    GetTransferFile();
                }
            }
            FilePathChecks(); //Needs to have check done before showing UI
            UpdateUI();
        }

        private void FilePathChecks()
        {
            string checks = string.Empty;

            //Check Input path
            string inputPath = ShotcreteAcquisitonSettings.Current.VMTInputFileLocation;
            if(inputPath == null)
            {
                checks = ErrorStrings.VMT_TRANSFER_INPUT_FILE_LOCATION_NOT_SET;
            }
            else if(!System.IO.Directory.Exists(inputPath))
            {
                checks = ErrorStrings.VMT_INPUT_FILE_LOCATION_DOES_NOT_EXIST;
            }


            //Check Output path
            string outputPath = ShotcreteAcquisitonSettings.Current.VMTOutputFileLocation;
            if(outputPath == null)
            {
                // If the input folder also failed, the two messages are joined on separate lines;
                // otherwise this message stands alone.
                checks = (!string.IsNullOrWhiteSpace(checks) ? checks + Environment.NewLine : "") + ErrorStrings.VMT_TRANSFER_OUTPUT_FILE_LOCATION_NOT_SET;
            }
            else if (!System.IO.Directory.Exists(outputPath))
            {
                checks = (!string.IsNullOrWhiteSpace(checks) ? checks + Environment.NewLine : "") + ErrorStrings.VMT_OUTPUT_FILE_LOCATION_DOES_NOT_EXIST;
            }

            // The error flag is set only here and never cleared, and the checks run only in the
            // constructor.
            if(!string.IsNullOrWhiteSpace(checks))
            {
                m_IsThereAFolderError = true;
                this.InvalidVMTFileError = checks;
            }


        }

        private void OnNewVMTTransferFile(object sender, EventArgs e)
        {
            GetTransferFile();
        }

        private void GetTransferFile()
        {
            if (m_VMTFolderListener != null)
            {
                // The out argument overwrites the held file directly.
                m_VMTFolderListener.GetVMTTransferFile(out m_VMTTransferFile);
            }
            UpdateUI();

        }

        private void UpdateUI()
        {
            notifyPropertyChanged(nameof(VMTInputTransferFile));
            notifyPropertyChanged(nameof(DisplaySuccessMessage));
            notifyPropertyChanged(nameof(FormattedVMTTimeStamp));
        }

        /// <summary>
        /// Releases only the listener subscription; the flag makes repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_DisposedValue)
            {
                if (disposing)
                {
                    if (m_VMTFolderListener != null)
                    {
                        m_VMTFolderListener.OnNewVMTTransferFileFound -= OnNewVMTTransferFile;
                        // Dropping the reference makes any later GetTransferFile skip the
                        // listener.
                        m_VMTFolderListener = null;

                    }
                }

                m_DisposedValue = true;
            }
        }


        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
