/*
 * Asks the scanner to stop measuring. The scan context sends it between the log-on and run
 * telegrams when it is disposed.
 */
using System;
using ScannerControl.Localisation;
namespace ScannerControl.SICK.LMS
{
	internal class StopScannerTelegram : ISickTelegram
	{
		private const string TELEGRAM = "sMN LMCstopmeas";
		private const string EXPECTED = "sAN LMCstopmeas 0";
		public string TelegramString
		{
			get
			{
				return "sMN LMCstopmeas";
			}
		}
		public StopScannerTelegram()
		{
		}
		/// <summary>
		/// Only the exact reply ending in 0 passes. Any other reply throws, which makes the
		/// context's dispose throw after it closes the session.
		/// </summary>
		public void ParseResponse(string response)
		{
			if (response == null)
			{
				throw new ArgumentNullException("response");
			}
			if (response != "sAN LMCstopmeas 0")
			{
				throw new SickScannerException(ErrorStrings.UNEXPECTED_RESPONSE_FORMAT);
			}
		}
	}
}
