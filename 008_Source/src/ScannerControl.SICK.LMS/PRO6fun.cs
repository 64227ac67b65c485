using System;
using System.Linq;
using ScannerControl.Localisation;
using ScannerControl.SICK.LMS.LMS500States;

namespace ScannerControl.SICK.LMS
{
    /// <summary>
    /// Set the function of the PRO6 to flush its contacts.
    /// </summary>
    internal class PRO6dash3FunTelegram: ISickTelegram
    {
        #region Private properties
        /// <summary>
        /// The command to send to the scanner to set its function to flush the
        /// contacts.
        /// </summary>
        private const string TELEGRAM = "sWN DO6Fnc 7";
        #endregion Private properties

        #region Public properties
        /// <summary>
        /// The command to send to the scanner.
        /// </summary>
        public string TelegramString { get { return TELEGRAM; } }
        #endregion Public properties

        #region Public methods
        /// <summary>
        /// Deal with the response from the laser scanner.
        /// </summary>
        /// <param name="response">The response from the laser scanner.</param>
        public void ParseResponse(string response)
        {
            if (response == null) {
                throw new ArgumentNullException("response");
            }

            // This is an exact, case-sensitive comparison. Extra fields, trailing whitespace or an
            // "sFA" error reply all raise the same unexpected-format error, and the scanner's
            // error code is lost.
            if (response != "sWA DO6Fnc") {
                throw new SickScannerException(ErrorStrings.UNEXPECTED_RESPONSE_FORMAT);
            }
        }
        #endregion Public methods
    }
}
