/*
 * Sends the fixed write-all request that InitialiseScanner issues after the start telegram and
 * before the run telegram.
 */
using System;
using ScannerControl.Localisation;
namespace ScannerControl.SICK.LMS
{
	internal class StoreParametersTelegram : ISickTelegram
	{
		private const string TELEGRAM = "sMN mEEwriteall";
		private const string EXPECTED = "sAN mEEwriteall 1";
		public string TelegramString
		{
			get
			{
				return "sMN mEEwriteall";
			}
		}
		public StoreParametersTelegram()
		{
		}
		/// <summary>
		/// Unlike the start and stop replies, success here has 1 as its final field. Anything else
		/// throws and halts initialisation.
		/// </summary>
		public void ParseResponse(string response)
		{
			if (response == null)
			{
				throw new ArgumentNullException("response");
			}
			if (response != "sAN mEEwriteall 1")
			{
				throw new SickScannerException(ErrorStrings.UNEXPECTED_RESPONSE_FORMAT);
			}
		}
	}
}
