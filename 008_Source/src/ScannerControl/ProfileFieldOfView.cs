/*
 * Immutable holder for a start angle, a move and an increment, the values a scanner reads to step
 * along one axis.
 */
using MathsLib;

namespace ScannerControl
{
	/// <summary>
	/// Encapuslation of positon paraments used by ILaserScanner.FieldOfView
	/// </summary>
	public class ProfileFieldOfView : IProfileFieldOfView
	{
		public Angle Start { get; private set; }
		public AngleDifference Move { get; private set; }
		public AngleDifference Increment { get; private set; }
		/// <summary>
		/// range is stored as Move.
		/// </summary>
		public ProfileFieldOfView ( Angle start, AngleDifference range, AngleDifference increment )
		{
			Start = start;
			Move = range;
			Increment = increment;
		}

	}
}
