/*
 * Maps a MotorTypes value to either its default network endpoint or a builder for that motor
 * family. The Try variants wrap the throwing methods and turn any exception into a false result.
 * Both switches throw MotorException for any enum value they do not handle.
 */
using System;
using System.Net;

namespace MotorControl
{
	public static class Motor
	{
		public static IPEndPoint GetDefaultEndpoint(MotorTypes motorType)
		{
			switch (motorType)
			{
			case MotorTypes.Version2OrHigher: return new IPEndPoint(IPAddress.Parse(V2Or3.Motor.DefaultMotorIP), V2Or3.Motor.DefaultMotorPort);
			case MotorTypes.Version1: return new IPEndPoint(IPAddress.Parse(V1.ControlledMotor.DefaultMotorIP), V1.ControlledMotor.DefaultMotorPort);
			default: throw new MotorException("Unknown motor type");
			}
		}

		public static bool TryGetDefaultEndpoint(MotorTypes motorType, out IPEndPoint endpoint)
		{
			// Fails, returning false with a null endpoint, on an unknown type and also if
			// IPAddress.Parse rejects the default IP string.
			return Try(() => GetDefaultEndpoint(motorType), out endpoint);
		}

		public static IMotorBuilder CreateBuilder(MotorTypes motorType)
		{
			switch (motorType)
			{
			case MotorTypes.Version2OrHigher: return new MotorBuilder<V2Or3.Motor.Builder, V2Or3.Motor>();
			case MotorTypes.Version1: return new MotorBuilder<V1.ControlledMotor.Builder, V1.ControlledMotor>();
			default: throw new MotorException("Unknown motor type");
			}
		}

		public static bool TryCreateBuilder(MotorTypes motorType, out IMotorBuilder builder)
		{
			return Try(() => CreateBuilder(motorType), out builder);
		}

		/// <summary>
		/// Catches every exception type, not only MotorException; on failure value is default(T),
		/// which is null for the reference types passed here.
		/// </summary>
		private static bool Try<T>(Func<T> action, out T value)
		{
			try
			{
				value = action();
				return true;
			}
			catch
			{
				value = default(T);
				return false;
			}
		}
	}
}
