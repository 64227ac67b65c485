using System;
using System.Linq;
using ScannerControl.Localisation;
using ScannerControl.SICK.LMS.LMS500States;

namespace ScannerControl.SICK.LMS
{
    /// <summary>
    /// Instruct the scanner to change to "run" mode, ready to take measurements.
    /// </summary>
    internal class RunTelegram: ISickTelegram
    {
        #region Constants
        /// <summary>
        /// Telegram to send to the scanner to change it to run mode.
        /// </summary>
        private const string TELEGRAM = "sMN Run";
        #endregion Constants

        internal RunTelegram()
        {
        }

        #region Implementation of ISickTelegram
        /// <summary>
        /// Get the command string for the scanner.
        /// </summary>
        public string TelegramString { get { return TELEGRAM; } }

        /// <summary>
        /// Processes the response from the scanner to check our command worked.
        /// </summary>
        /// <param name="response">The scanner's response.</param>
        public void ParseResponse(string response)
        {
            if (response == null) {
                throw new ArgumentNullException("response");
            }

            // normal response from the scanner would be "sAN Run 1"
            if (response == "sAN Run 1")
            {
                // Only the exact reply ending in status 1 succeeds. "sAN Run 0" falls through to
                // the generic error below.
                return;
            } 

            // assume that the response is an error, but check for "sFA" at
            // the start just to be sure
            string[] fragments = response.Split(new char[] { ' ' });

            // The error code is reported only when the reply has exactly two fields. An "sFA"
            // reply of any other length ends in the generic start error.
            if (fragments.Length == 2 && fragments[0] == "sFA")
            {
                throw new SickScannerException("sFA " + fragments[1]);
            }

            throw new SickScannerException(ErrorStrings.TELEGRAM_RESPONSE_START_ERROR);
        }
        #endregion Implementation of ISickTelegram
    }
}
