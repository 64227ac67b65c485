/*
 * Builds the telegram that sets the angular step and the start and stop angles of the scan data
 * the scanner outputs, and checks its acknowledgement.
 */
using System;
using System.Text;
using ScannerControl.Localisation;
using ScannerControl.SICK.LMS.LMS500States;
namespace ScannerControl.SICK.LMS
{
	internal class ScanDataOutputTelegram : ISickTelegram
	{
		private IScanAngularRes _angle_res;
		private LMS500ScanAngleRange _angle_range;
		public string TelegramString
		{
			get;
			private set;
		}
		internal ScanDataOutputTelegram(IScanAngularRes angular_res, LMS500ScanAngleRange angle_range)
		{
			if (angular_res == null)
			{
				throw new ArgumentNullException("angular_res");
			}
			if (angle_range == null)
			{
				throw new ArgumentNullException("angle_range");
			}
			this._angle_res = angular_res;
			this._angle_range = angle_range;
			// The text is built once, here. It is the fixed prefix, then the resolution field,
			// start angle and stop angle, separated by single spaces. For 0.5 degree it begins
			// 'sWN LMPoutputRange 1 +5000 ', followed by the two angles as LMS500ScanAngleRange
			// writes them.
			StringBuilder stringBuilder = new StringBuilder("sWN LMPoutputRange 1 ");
			this._angle_res.AppendToString(stringBuilder);
			stringBuilder.Append(" ");
			angle_range.AppendStartAngle(stringBuilder);
			stringBuilder.Append(" ");
			angle_range.AppendStopAngle(stringBuilder);
			this.TelegramString = stringBuilder.ToString();
		}
		/// <summary>
		/// Only the exact acknowledgement passes; extra fields or different spacing throw.
		/// </summary>
		public void ParseResponse(string response)
		{
			if (response == null)
			{
				throw new ArgumentNullException("response");
			}
			if (response != "sWA LMPoutputRange")
			{
				throw new SickScannerException(ErrorStrings.TELEGRAM_RESPONSE_START_ERROR);
			}
		}
	}
}
