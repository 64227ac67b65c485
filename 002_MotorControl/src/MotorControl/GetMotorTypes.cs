using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Utilities.Extensions;

namespace MotorControl
{
	public static class GetMotorTypes
	{
		public static IEnumerable<Type> GetUnlimitedStepperMotorTypes()
		{
			return Assembly.GetExecutingAssembly().GetLoadableTypes().Where(tp => tp.GetInterfaces().Contains(typeof(IUnlimitedStepperMotor)));
		}

		public static IEnumerable<Type> GetStepperMotorWithLimitTypes()
		{
			return Assembly.GetExecutingAssembly().GetLoadableTypes().Where(tp => tp.GetInterfaces().Contains(typeof(IStepperMotorWithLimits)));
		}
	}
}
