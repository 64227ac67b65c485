using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MotorControl
{
	public static class GetMotorTypes
	{
		public static IEnumerable<Type> GetUnlimitedStepperMotorTypes()
		{
			return Assembly.GetExecutingAssembly().GetTypes().Where(tp => tp.GetInterfaces().Contains(typeof(IUnlimitedStepperMotor)));
		}

		public static IEnumerable<Type> GetStepperMotorWithLimitTypes()
		{
			return Assembly.GetExecutingAssembly().GetTypes().Where(tp => tp.GetInterfaces().Contains(typeof(IStepperMotorWithLimits)));
		}
	}
}
