/*
 * Builds the telegram that sets the scanner clock from a DateTime and checks the acknowledgement.
 */
using System;
using System.Text;
using ScannerControl.Localisation;
namespace ScannerControl.SICK.LMS
{
	internal class SetDateTimeTelegram : ISickTelegram
	{
		public string TelegramString
		{
			get;
			private set;
		}
		internal SetDateTimeTelegram(DateTime time)
		{
			// Each field is prefixed by '+' and zero-padded to its digit count, so month 3 becomes
			// '+03' and 45 ms becomes '+00000045'. The DateTime is used as given, with no
			// conversion between local and UTC time.
			StringBuilder stringBuilder = new StringBuilder("sMN LSPsetdatetime +");
			stringBuilder.Append(time.Year.ToString("0000."));
			stringBuilder.Append(" +");
			stringBuilder.Append(time.Month.ToString("00."));
			stringBuilder.Append(" +");
			stringBuilder.Append(time.Day.ToString("00."));
			stringBuilder.Append(" +");
			stringBuilder.Append(time.Hour.ToString("00."));
			stringBuilder.Append(" +");
			stringBuilder.Append(time.Minute.ToString("00."));
			stringBuilder.Append(" +");
			stringBuilder.Append(time.Second.ToString("00."));
			stringBuilder.Append(" +");
			stringBuilder.Append(time.Millisecond.ToString("00000000."));
			this.TelegramString = stringBuilder.ToString();
		}
		/// <summary>
		/// Only the exact acknowledgement ending in '1' passes; anything else throws.
		/// </summary>
		public void ParseResponse(string response)
		{
			if (response == null)
			{
				throw new ArgumentNullException("response");
			}
			if (response != "sAN LSPsetdatetime 1")
			{
				throw new SickScannerException(ErrorStrings.TELEGRAM_RESPONSE_START_ERROR);
			}
		}
	}
}
