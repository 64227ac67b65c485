using System;
using System.Linq;
using ScannerControl.Localisation;
using ScannerControl.SICK.LMS.LMS500States;
using MathsLib;

namespace ScannerControl.SICK.LMS
{
    /// <summary>
    /// Getting and using contamination information from an LMS511.
    /// 
    /// Implements ISickTelegram, and successful reads of the contamination information will
    /// set the Readings property to the result of the contamination readings.
    /// </summary>
    public class ReadContaminationTelegram: ISickTelegram
    {
        #region Constants
        /// <summary>
        /// Command to send to scanner to read contamination information.
        /// </summary>
        private const string s_Telegram = "sRN CMContLvlM";

        /// <summary>
        /// What the first part of the response from the scanner should read.
        /// </summary>
        private const string s_ResponseStart = "sRA CMContLvlM";

        /// <summary>
        /// The number of readings in the telegram.
        /// </summary>
        private const int s_NumberOfValues = 6;

        /// <summary>
        /// The index of the first value in the telegram response.
        /// </summary>
        private const int s_IndexOfFirstValue = 2;

        /// <summary>
        /// The number of elements in the telegram response.
        /// </summary>
        private const int s_ElementsInResponse = 8;
        #endregion Constants

        #region Implementation of ISickTelegram
        /// <summary>
        /// Get the command string.
        /// </summary>
        public string TelegramString
        {
            get { return s_Telegram; }
        }
        #endregion Implementation of ISickTelegram

        #region Public properties
        /// <summary>
        /// The number of results we get in the telegram response.
        /// </summary>
        public static int NumberOfReadings
        {
            get { return s_NumberOfValues; }
        }

        /// <summary>
        /// The actual 6 readings from the scanner, or null if not set via
        /// a successful query.
        /// </summary>
        public int[] Readings { get; private set; }
        #endregion Public properties

        #region Public methods
        /// <summary>
        /// Handle the response from the scanner.
        /// 
        /// Has side effects to update the Readings property on success.
        /// </summary>
        /// <param name="response">The response from the scanner.</param>
        public void ParseResponse(String response)
        {
            if (response == null)
            {
                throw new ArgumentNullException("response");
            }

            if (!response.StartsWith(s_ResponseStart))
            {
                throw new SickScannerException(ErrorStrings.TELEGRAM_RESPONSE_START_ERROR);
            }

            string[] fragments = response.Split(new char[] { ' ' }).ToArray();

            if (fragments.Length == s_ElementsInResponse)
            {
                // normal response from the scanner telling us the measurements
                try
                {
                    Readings = (from s in fragments.Skip(s_IndexOfFirstValue) select Convert.ToInt32(s, 16)).ToArray();
                }
                catch
                {
                    throw new SickScannerException(ErrorStrings.UNEXPECTED_RESPONSE_FORMAT);
                }
            }
            else
            {
                throw new SickScannerException(ErrorStrings.UNEXPECTED_RESPONSE_FORMAT);
            }
        }
        #endregion Public methods
    }
}
