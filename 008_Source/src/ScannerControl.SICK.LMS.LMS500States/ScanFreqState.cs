/*
 * Defines scan-frequency states and a factory for them. Like the resolution states, each writes
 * its value as a '+'-signed field in hundredths of a hertz, so 25 Hz is '+2500'. Each recognises
 * the unsigned field with ComparedParseVaule. SickLMS500 picks the frequency from the resolution
 * and only ever chooses the 25 Hz or the 50 Hz state.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
namespace ScannerControl.SICK.LMS.LMS500States
{
	public static class ScanFrequencyFactory
	{
		public static IScanFreqState CreateScanFreq25Hz()
		{
			return new ScanFreq25Hz();
		}
		public static IScanFreqState CreateScanFreq35Hz()
		{
			return new ScanFreq35Hz();
		}
		public static IScanFreqState CreateScanFreq50Hz()
		{
			return new ScanFreq50Hz();
		}
		public static IScanFreqState CreateScanFreq75Hz()
		{
			return new ScanFreq75Hz();
		}
		public static IScanFreqState CreateScanFreq100Hz()
		{
			return new ScanFreq100Hz();
		}
	}
	[DataContract]
	internal class ScanFreq25Hz : IScanFreqState, IScannerState
	{
		public void AppendToString(StringBuilder telegram_under_construction)
		{
			if (telegram_under_construction == null)
			{
				throw new ArgumentNullException("telegram_under_construction");
			}
			// 25 Hz is 2500 hundredths of a hertz, written '+2500'.
			telegram_under_construction.Append("+2500");
		}
		/// <summary>
		/// Exact ordinal match on the unsigned digits only.
		/// </summary>
		public bool ComparedParseVaule(string value_to_check)
		{
			return value_to_check == "2500";
		}
	}
	[DataContract]
	internal class ScanFreq35Hz : IScanFreqState, IScannerState
	{
		public void AppendToString(StringBuilder telegram_under_construction)
		{
			if (telegram_under_construction == null)
			{
				throw new ArgumentNullException("telegram_under_construction");
			}
			// 35 Hz gives 3500 hundredths, written '+3500'.
			telegram_under_construction.Append("+3500");
		}
		public bool ComparedParseVaule(string value_to_check)
		{
			return value_to_check == "3500";
		}
	}
	[DataContract]
	internal class ScanFreq50Hz : IScanFreqState, IScannerState
	{
		public void AppendToString(StringBuilder telegram_under_construction)
		{
			if (telegram_under_construction == null)
			{
				throw new ArgumentNullException("telegram_under_construction");
			}
			// 50 Hz gives 5000 hundredths, written '+5000'.
			telegram_under_construction.Append("+5000");
		}
		public bool ComparedParseVaule(string value_to_check)
		{
			return value_to_check == "5000";
		}
	}
}
