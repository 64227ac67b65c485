/*
 * Asks the scanner to start measuring. InitialiseScanner sends it after the parameter telegrams
 * and before the store and run telegrams.
 */
using System;
using ScannerControl.Localisation;
namespace ScannerControl.SICK.LMS
{
	internal class StartScannerTelegram : ISickTelegram
	{
		private const string TELEGRAM = "sMN LMCstartmeas";
		private const string EXPECTED = "sAN LMCstartmeas 0";
		public string TelegramString
		{
			get
			{
				return "sMN LMCstartmeas";
			}
		}
		public StartScannerTelegram()
		{
		}
		/// <summary>
		/// Only the exact reply whose final field is 0 passes; any other text throws.
		/// </summary>
		public void ParseResponse(string response)
		{
			if (response == null)
			{
				throw new ArgumentNullException("response");
			}
			if (response != "sAN LMCstartmeas 0")
			{
				throw new SickScannerException(ErrorStrings.UNEXPECTED_RESPONSE_FORMAT);
			}
		}
	}
}
