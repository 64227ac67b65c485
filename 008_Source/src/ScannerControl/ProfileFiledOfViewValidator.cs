using System;
using MathsLib;

namespace ScannerControl
{
	/// <summary>
	/// Class to impliment the IProfileFieldOfViewValidator
	/// </summary>
	public class ProfileFiledOfViewValidator : IProfileFieldOfViewValidator
	{
		#region Properties

		#region IProfileFieldOfViewValidator Members

		/// <summary>
		/// Gets the minimum start position.
		/// </summary>
		/// <value>Minimum start position</value>
		public Angle Min { get; private set; }

		/// <summary>
		/// Gets the maximum start position.
		/// </summary>
		/// <value>Maximum start position</value>
		public Angle Max { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this instance is valid field of view.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is valid field of view; otherwise, <c>false</c>.
		/// </value>
		public bool IsValid { get { return !IsStartToLarge && !IsStartTooSmall && !IsMovementTooBig; } }

		/// <summary>
		/// Gets a value indicating whether this instance is start too small.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is start too small; otherwise, <c>false</c>.
		/// </value>
		public bool IsStartTooSmall { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this instance is start to large.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is start to large; otherwise, <c>false</c>.
		/// </value>
		public bool IsStartToLarge { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this instance is the movement to  large.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if the movement is too big otherwise, <c>false</c>.
		/// </value>
		public bool IsMovementTooBig { get; private set; }

		#endregion

		#endregion
		#region Constructors

		private ProfileFiledOfViewValidator ( Angle min, Angle max, IProfileFieldOfView fov )
		{
			if ( fov == null )
			{
				throw new ArgumentNullException ( "fov" );
			}
			if ( min.InDegrees >= max.InDegrees)
			{
				throw new ArgumentException ( "Min must be less than max" );
			}
			Min = min;
			Max = max;
			IsStartTooSmall = ( fov.Start < min );
			IsStartToLarge = ( fov.Start > max );
			IsMovementTooBig = (fov.Start.InDegrees + fov.Move.InDegrees) > (max.InDegrees) ;
			

		}

		private ProfileFiledOfViewValidator ()
		{
			IsStartTooSmall = false;
			IsStartToLarge = false;
			IsMovementTooBig = false;
		}
		#endregion

		#region Methods


		/// <summary>
		/// Returns a validator that compares the fov to limts
		/// </summary>
		/// <param name="min">The min.</param>
		/// <param name="max">The max.</param>
		/// <param name="fov">The fov.</param>
		/// <returns>Validator based on the limits</returns>
		public static IProfileFieldOfViewValidator AngleLimited ( Angle min, Angle max, IProfileFieldOfView fov )
		{
			return new ProfileFiledOfViewValidator ( min, max, fov );
		}

		/// <summary>
		/// Returns a validator that this always successful.; does not compare values to a range
		/// </summary>
		/// <returns>Validator based on the limits</returns>
		public static IProfileFieldOfViewValidator NotLimited ()
		{
			return new ProfileFiledOfViewValidator ();
		}
		#endregion
	}
}
