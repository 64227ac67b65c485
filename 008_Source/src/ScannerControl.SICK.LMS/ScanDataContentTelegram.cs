using System;
using System.Linq;
using ScannerControl.Localisation;
using ScannerControl.SICK.LMS.LMS500States;

namespace ScannerControl.SICK.LMS
{
    /// <summary>
    /// Implements the ISickTelegram to instruct the scanner to add the RSSI and
    /// amplitude values to its data returns.
    /// </summary>
    internal class ScanDataContentTelegram: ISickTelegram
    {
        #region Private properties
        /// <summary>
        /// The telegram to instruct the scanner to add the range and amplitude, and RSSI,
        /// data to its scan data output.
        /// </summary>
        private const string TELEGRAM = "sWN LMDscandatacfg 00 00 1 0 0 00 00 1 0 0 1 +1";
        #endregion Private properties

        #region Public properties
        /// <summary>
        /// The string to send to the scanner to tell it to enable range and
        /// intensity measurements in its scan returns.
        /// </summary>
        public string TelegramString { get { return TELEGRAM; } }
        #endregion Public properties

        /// <summary>
        /// Interpret the response from the scanner.
        /// </summary>
        /// <param name="response">The response from the laser scanner.</param>
        public void ParseResponse(string response)
        {
            if (response == null)
            {
                throw new ArgumentNullException("response");
            }

            // The reply carries no status field, so only an exact match counts as success. An
            // "sFA" error reply raises the generic start error without its code.
            if (response != "sWA LMDscandatacfg")
            {
                throw new SickScannerException(ErrorStrings.TELEGRAM_RESPONSE_START_ERROR);
            }
        }
    }
}
