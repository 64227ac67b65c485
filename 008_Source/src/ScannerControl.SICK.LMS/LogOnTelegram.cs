/*
 * Sends the fixed access-mode request that comes before the parameter and stop telegrams, and
 * checks the scanner's reply.
 */
using System;
using ScannerControl.Localisation;
namespace ScannerControl.SICK.LMS
{
	internal class LogOnTelegram : ISickTelegram
	{
		public string TelegramString
		{
			get
			{
				return "sMN SetAccessMode 03 F4724744";
			}
		}
		internal LogOnTelegram()
		{
		}
		/// <summary>
		/// Only the exact success reply passes. A reply of exactly two space-separated words
		/// starting with 'sFA' throws with both words as the message, e.g. 'sFA 3'. Anything else
		/// throws the unexpected-format error.
		/// </summary>
		public void ParseResponse(string response)
		{
			if (response == null)
			{
				throw new ArgumentNullException("response");
			}
			if (response == "sAN SetAccessMode 1")
			{
				return;
			}
			string[] array = response.Split(new char[]
			{
				' '
			});
			if (array.Length == 2 && array[0] == "sFA")
			{
				throw new SickScannerException("sFA " + array[1]);
			}
			throw new SickScannerException(ErrorStrings.UNEXPECTED_RESPONSE_FORMAT);
		}
	}
}
