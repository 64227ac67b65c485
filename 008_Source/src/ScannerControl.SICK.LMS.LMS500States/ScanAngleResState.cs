/*
 * Defines the six angular-resolution states and a factory for them. Each state reports its step as
 * an AngleDifference, writes its telegram field with AppendToString, and recognises the matching
 * reply field with ComparedParseVaule. The field is the step in ten-thousandths of a degree. It is
 * signed with '+' when written and bare when compared, so 0.25 degree is written '+2500' and
 * matched by '2500'. CreateFromResolutionInDegrees turns a user value in degrees into one of these
 * states, and SickLMS500 uses the chosen state to pick the scan frequency.
 */
using MathsLib;
using System;
using System.Runtime.Serialization;
using System.Text;
namespace ScannerControl.SICK.LMS.LMS500States
{
	public static class ScanAngularResFactory
	{
		public static IScanAngularRes CreatePt1667()
		{
			return new AngularResPt1667();
		}
		public static IScanAngularRes CreatePt25()
		{
			return new AngularResPt25();
		}
		public static IScanAngularRes CreatePt3333()
		{
			return new AngularResPt3333();
		}
		public static IScanAngularRes CreatePt5()
		{
			return new AngularResPt5();
		}
		public static IScanAngularRes CreatePt667()
		{
			return new AngularResPt667();
		}
		public static IScanAngularRes Create1()
		{
			return new AngularRes1();
		}
		/// <summary>
		/// Matches the value against each supported step within 0.001 degree and returns null when
		/// none matches; SetRangeAndResolution turns that null into an exception. For example,
		/// 0.3335 is 0.0002 from 0.3333 and gives the 0.3333 degree state. A value of 0.3 is more
		/// than 0.001 from every step and gives null.
		/// </summary>
		public static IScanAngularRes CreateFromResolutionInDegrees(double resolution)
		{
			IScanAngularRes result = null;
			if (Math.Abs(resolution - 0.1667) < 0.001)
			{
				result = ScanAngularResFactory.CreatePt1667();
			}
			else
			{
				if (Math.Abs(resolution - 0.25) < 0.001)
				{
					result = ScanAngularResFactory.CreatePt25();
				}
				else
				{
					if (Math.Abs(resolution - 0.3333) < 0.001)
					{
						result = ScanAngularResFactory.CreatePt3333();
					}
					else
					{
						if (Math.Abs(resolution - 0.5) < 0.001)
						{
							result = ScanAngularResFactory.CreatePt5();
						}
					}
				}
			}
			// The tolerance windows cannot overlap, because the closest steps differ by about
			// 0.083 degree. So this second chain never replaces a result found above; it only adds
			// the 0.6667 and 1.0 cases.
			if (Math.Abs(resolution - 0.6667) < 0.001)
			{
				result = ScanAngularResFactory.CreatePt667();
			}
			else
			{
				if (Math.Abs(resolution - 1.0) < 0.001)
				{
					result = ScanAngularResFactory.Create1();
				}
			}
			return result;
		}
	}
	/// <summary>
	/// The 0.1667 degree step. It holds no fields, so every instance behaves the same and
	/// serialises as an empty data contract.
	/// </summary>
	[DataContract]
	internal class AngularResPt1667 : IScanAngularRes, IScannerState
	{
		public AngleDifference AngularResolution
		{
			get
			{
				return AngleDifference.CreateFromDegrees(0.1667);
			}
		}
		public void AppendToString(StringBuilder telegram_under_construction)
		{
			if (telegram_under_construction == null)
			{
				throw new ArgumentNullException("telegram_under_construction");
			}
			// A '+' sign and four digits give ten-thousandths of a degree: 0.1667 degree becomes
			// '+1667'.
			telegram_under_construction.Append("+1667");
		}
		/// <summary>
		/// This is an ordinal, exact comparison against the unsigned digits, so '+1667' or '1667'
		/// with a trailing space does not match.
		/// </summary>
		public bool ComparedParseVaule(string value_to_check)
		{
			return value_to_check == "1667";
		}
	}
	[DataContract]
	internal class AngularResPt25 : IScanAngularRes, IScannerState
	{
		public AngleDifference AngularResolution
		{
			get
			{
				return AngleDifference.CreateFromDegrees(0.25);
			}
		}
		public void AppendToString(StringBuilder telegram_under_construction)
		{
			if (telegram_under_construction == null)
			{
				throw new ArgumentNullException("telegram_under_construction");
			}
			telegram_under_construction.Append("+2500");
		}
		public bool ComparedParseVaule(string value_to_check)
		{
			return value_to_check == "2500";
		}
	}
	[DataContract]
	internal class AngularResPt3333 : IScanAngularRes, IScannerState
	{
		public AngleDifference AngularResolution
		{
			get
			{
				return AngleDifference.CreateFromDegrees(0.3333);
			}
		}
		public void AppendToString(StringBuilder telegram_under_construction)
		{
			if (telegram_under_construction == null)
			{
				throw new ArgumentNullException("telegram_under_construction");
			}
			telegram_under_construction.Append("+3333");
		}
		public bool ComparedParseVaule(string value_to_check)
		{
			return value_to_check == "3333";
		}
	}
	[DataContract]
	internal class AngularResPt5 : IScanAngularRes, IScannerState
	{
		public AngleDifference AngularResolution
		{
			get
			{
				return AngleDifference.CreateFromDegrees(0.5);
			}
		}
		public void AppendToString(StringBuilder telegram_under_construction)
		{
			if (telegram_under_construction == null)
			{
				throw new ArgumentNullException("telegram_under_construction");
			}
			telegram_under_construction.Append("+5000");
		}
		public bool ComparedParseVaule(string value_to_check)
		{
			return value_to_check == "5000";
		}
	}
	[DataContract]
	internal class AngularResPt667 : IScanAngularRes, IScannerState
	{
		public AngleDifference AngularResolution
		{
			get
			{
				return AngleDifference.CreateFromDegrees(0.6667);
			}
		}
		public void AppendToString(StringBuilder telegram_under_construction)
		{
			if (telegram_under_construction == null)
			{
				throw new ArgumentNullException("telegram_under_construction");
			}
			telegram_under_construction.Append("+6667");
		}
		public bool ComparedParseVaule(string value_to_check)
		{
			return value_to_check == "6667";
		}
	}
	[DataContract]
	internal class AngularRes1 : IScanAngularRes, IScannerState
	{
		public AngleDifference AngularResolution
		{
			get
			{
				return AngleDifference.CreateFromDegrees(1.0);
			}
		}
		public void AppendToString(StringBuilder telegram_under_construction)
		{
			if (telegram_under_construction == null)
			{
				throw new ArgumentNullException("telegram_under_construction");
			}
			// One degree is 10000 ten-thousandths, so this field has five digits where the other
			// steps have four.
			telegram_under_construction.Append("+10000");
		}
		public bool ComparedParseVaule(string value_to_check)
		{
			return value_to_check == "10000";
		}
	}
}
