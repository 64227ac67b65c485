/*
 * Collects motor settings through chained setters, each of which returns the same builder. The
 * generic subclass then passes the builder itself, as IMotorParameters, to a new T whose Build
 * produces the motor. A setting that is never called stays null; the nullable angles, mount and
 * orientation let a consumer tell an unset value from zero.
 */
using System.Net;
using MathsLib;

namespace MotorControl
{
	internal class MotorBuilder<T, T1> : MotorBuilder where T : IBuilder<T1, IMotorParameters>, new() where T1 : IStepperMotorWithLimits
	{
		public override IStepperMotorWithLimits Build()
		{
			// A fresh T is created on every call, and it receives this builder's values as they
			// stand at that moment.
			return new T().Build(this);
		}
	}

	internal abstract class MotorBuilder : IMotorBuilder, IMotorParameters
	{
		public abstract IStepperMotorWithLimits Build();

		public IPEndPoint MotorEndpoint { get; private set; }
		public IPAddress HostAddress { get; private set; }

		public Angle? CleaningPosition { get; private set; }
		public Angle? ParkPosition { get; private set; }

		public ScannerMotorMountings? MotorMount { get; private set; }
		public ScannerOrientations? Orientation { get; private set; }
		public string LogParentFolder { get; private set; }

		public IMotorBuilder SetOrientation(ScannerOrientations value)
		{
			Orientation = value;
			return this;
		}

		public IMotorBuilder SetScannerMotorMount(ScannerMotorMountings value)
		{
			MotorMount = value;
			return this;
		}

		public IMotorBuilder SetParkPositionInDegrees(double value)
		{
			// Converts degrees to an Angle here, so consumers read an Angle and never a raw
			// double.
			ParkPosition = Angle.CreateFromDegrees(value);
			return this;
		}

		public IMotorBuilder SetCleaningPositionInDegrees(double value)
		{
			CleaningPosition = Angle.CreateFromDegrees(value);
			return this;
		}

		public IMotorBuilder SetLogParentFolder(string value)
		{
			LogParentFolder = value;
			return this;
		}
		
		public IMotorBuilder SetMotorEndpoint(string ip, ushort port)
		{
			// IPAddress.Parse throws on an invalid string, leaving the previous endpoint
			// unchanged. A ushort port always lies within IPEndPoint's allowed range.
			MotorEndpoint = new IPEndPoint(IPAddress.Parse(ip), port);
			return this;
		}

		public IMotorBuilder SetHostAddress(string ip)
		{
			HostAddress = IPAddress.Parse(ip);
			return this;
		}
	}
}
