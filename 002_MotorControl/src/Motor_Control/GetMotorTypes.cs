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
			return GetLoadableTypes().Where(tp => tp.GetInterfaces().Contains(typeof(IUnlimitedStepperMotor)));
		}

		public static IEnumerable<Type> GetStepperMotorWithLimitTypes()
		{
			return GetLoadableTypes().Where(tp => tp.GetInterfaces().Contains(typeof(IStepperMotorWithLimits)));
		}

		private static IEnumerable<Type> GetLoadableTypes()
		{
			try
			{
				return Assembly.GetExecutingAssembly().GetTypes();
			}
			catch (ReflectionTypeLoadException ex)
			{
				// Types whose base classes cannot be loaded here (e.g. WPF windows on Linux) are no motors.
				return ex.Types.Where(x => x != null);
			}
		}
	}
}
