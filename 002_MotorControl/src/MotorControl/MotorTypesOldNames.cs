using System;
using System.Collections.Generic;
using Utilities.Enumerations;

namespace MotorControl
{
	// All this flip flopping to allow different motor types to share a scanner/ mission cfg record
	// (and any others that suffer this too (FT# 64529...)), 
	// It is only because of the choice of data format and so the only elegant option now is to allow all motors to use
	// whatever motor type enumeration
	internal abstract class MotorTypesOldNames : EnumMap<MotorTypes>
	{
		/// <summary>
		/// Case is ignored, so any casing of these names maps the same way. Several old names share
		/// one current value, so mapping back to a name is not one-to-one.
		/// </summary>
		static MotorTypesOldNames()
		{
			Map = new Dictionary<string, MotorTypes>(StringComparer.OrdinalIgnoreCase) {
				{
					"Version2Or3",
					MotorTypes.Version2OrHigher
				},

				// deprecated - not used as a motor type anymore
				{
					"MclennanJVL",
					MotorTypes.Version2OrHigher
				},
				// deprecated - not used as a motor type anymore
				{
					"HeasonElmo",
					MotorTypes.Version1
				}
			};
		}
	}
}
