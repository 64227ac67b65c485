/*
 * A general telegram that pairs any request text with the one reply text it expects. ParseResponse
 * accepts only an exact, case-sensitive match of that reply.
 */
using System;
using ScannerControl.Localisation;
namespace ScannerControl.SICK.LMS
{
	internal class SickStringTelegram : ISickTelegram
	{
		private string _responce;
		public string TelegramString
		{
			get;
			private set;
		}
		public string ResponseString
		{
			get
			{
				return this._responce;
			}
		}
		/// <summary>
		/// Both texts are fixed at construction, so one instance can be resent with the same check
		/// each time.
		/// </summary>
		internal SickStringTelegram(string message, string responce)
		{
			if (message == null)
			{
				throw new ArgumentNullException("message");
			}
			if (responce == null)
			{
				throw new ArgumentNullException("responce");
			}
			this.TelegramString = message;
			this._responce = responce;
		}
		/// <summary>
		/// Any difference in the reply, even in spacing, throws the incorrect-response error.
		/// </summary>
		public void ParseResponse(string response)
		{
			if (response == null)
			{
				throw new ArgumentNullException("response");
			}
			if (response != this._responce)
			{
				throw new SickScannerException(ErrorStrings.INCORRECT_RESPONSE_TELEGRAM);
			}
		}
	}
}
