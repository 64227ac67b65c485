using System;
using System.Linq;
using ScannerControl.Localisation;
using ScannerControl.SICK.LMS.LMS500States;

namespace ScannerControl.SICK.LMS
{
    /// <summary>
    /// Implements the ISickTelegram to request the status of the
    /// laser scanner.
    /// 
    /// On a successful query, the State property of this object will
    /// be set to the status of the scanner.
    /// </summary>
    internal class GetStatusTelegram: ISickTelegram
    {
        #region Private properties
        /// <summary>
        /// The telegram to instruct the scanner to return its status,
        /// in the expected LMS500 format.
        /// </summary>
        private const string TELEGRAM = "sRN STlms";
        #endregion Private properties

        #region Public properties
        /// <summary>
        /// The command to send to the scanner to get its status.
        /// </summary>
        public string TelegramString { get { return TELEGRAM; } }

        /// <summary>
        /// The scanner's status as established by the ParseResponse method
        /// </summary>
        public ScannerStatus State { get; private set; }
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

            // The reply is split on single spaces, so a doubled space creates an empty fragment
            // and changes the field count.
            string[] fragments = response.Split(new char[] { ' ' }).ToArray();

            // Only an eleven-field reply is accepted, and the state code is its third field. Any
            // other length throws the same error, including an "sFA" error reply, whose code is
            // not passed on.
            if (fragments.Length == 11)
            {
                // normal response from the scanner, say what state it is in
                State = ScannerStatusFactory.CreateStatusFromTelegramFragment(fragments[2]);
            }
            else
            {
                throw new SickScannerException(ErrorStrings.UNEXPECTED_RESPONSE_FORMAT);
            }
        }
        #endregion Public methods
    }
}
