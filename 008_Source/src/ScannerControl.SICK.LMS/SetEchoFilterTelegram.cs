using System;
using System.Linq;
using ScannerControl.Localisation;
using ScannerControl.SICK.LMS.LMS500States;

namespace ScannerControl.SICK.LMS
{
    /// <summary>
    /// Implements the ISickTelegram to establish echo filtering on the
    /// LMS.
    /// 
    /// </summary>
    internal class SetEchoFilterTelegram: ISickTelegram
    {
        #region Private properties
        /// <summary>
        /// The telegram the laser scanner is sent in order to
        /// instruct it to set echo filtering on.
        /// </summary>
        private const string s_Telegram = "sWN FREchoFilter 2";

        /// <summary>
        /// The expected reply from the laser scanner.
        /// </summary>
        private const string s_ExpectedReply = "sWA FREchoFilter";
        #endregion Private properties

        #region Public properties
        /// <summary>
        /// The string to send to the scanner.
        /// </summary>
        public string TelegramString { get { return s_Telegram; } }
        #endregion Public properties
        #region Public methods
        /// <summary>
        /// Processes the response from the scanner.
        /// </summary>
        /// <param name="response">The response from the scanner.</param>
        public void ParseResponse(string response)
        {
            if (response == null)
            {
                throw new ArgumentNullException("response");
            }

            // An exact match is required. Any other text, including an "sFA" reply carrying an
            // error code, raises the same generic error, so the code is not reported.
            if (response != s_ExpectedReply)
            {
                throw new SickScannerException(ErrorStrings.TELEGRAM_RESPONSE_START_ERROR);
            }
        }
        #endregion Public methods
    }
}
