using System;
using System.Linq;
using System.Net;
using MathsLib;
using MotorControl;
using Utilities.Enumerations;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part002
{
    public class MotorTests
    {
        internal static IMotorBuilder FloorMountBuilder(MotorTypes type) =>
            Motor.CreateBuilder(type)
                .SetOrientation(ScannerOrientations.ZeroDegreesFloorMount)
                .SetScannerMotorMount(ScannerMotorMountings.Standard)
                .SetParkPositionInDegrees(0)
                .SetCleaningPositionInDegrees(90)
                .SetLogParentFolder(System.IO.Path.GetTempPath());

        [Fact]
        public void DefaultEndpointPerMotorType()
        {
            Assert.Equal(new IPEndPoint(IPAddress.Parse("192.168.1.4"), 502), Motor.GetDefaultEndpoint(MotorTypes.Version2OrHigher));
            Assert.Equal(new IPEndPoint(IPAddress.Parse("192.168.1.3"), 5001), Motor.GetDefaultEndpoint(MotorTypes.Version1));
            Assert.False(Motor.TryGetDefaultEndpoint(MotorTypes.Undefined, out var none));
            Assert.Null(none);
        }

        [Theory]
        [InlineData("MclennanJVL", MotorTypes.Version2OrHigher)]
        [InlineData("Version1", MotorTypes.Version1)]
        public void OldMotorTypeNamesMapToCurrentOnes(string name, MotorTypes expected)
        {
            Assert.True(EnumMap<MotorTypes>.TryGetValue(name, out var type));
            Assert.Equal(expected, type);
            Assert.False(EnumMap<MotorTypes>.TryGetValue("Stepper", out _));
        }

        [Fact]
        public void BuilderBuildsTheMotorOfItsType()
        {
            var motor = FloorMountBuilder(MotorTypes.Version2OrHigher).SetMotorEndpoint("127.0.0.1", 1).Build();

            Assert.Equal("MotorControl.V2Or3.Motor", motor.GetType().FullName);
            Assert.Equal(-20.0, motor.ParkedPositionInDegrees, 6);
            Assert.Equal(70.0, motor.CleaningPositionInDegrees, 6);
            Assert.False(Motor.TryCreateBuilder(MotorTypes.Undefined, out _));
        }

        [Theory]
        [InlineData(MotorTypes.Version2OrHigher, "Orientation")]
        [InlineData(MotorTypes.Version2OrHigher, "MotorEndpoint")]
        [InlineData(MotorTypes.Version1, "HostAddress")]
        public void BuilderFailsOnAMissingParameter(MotorTypes type, string missing)
        {
            IMotorBuilder builder = Motor.CreateBuilder(type)
                .SetScannerMotorMount(ScannerMotorMountings.Standard)
                .SetParkPositionInDegrees(0)
                .SetCleaningPositionInDegrees(0)
                .SetLogParentFolder(".");
            if (missing != "Orientation") { builder.SetOrientation(ScannerOrientations.ZeroDegreesFloorMount); }
            if (missing != "MotorEndpoint") { builder.SetMotorEndpoint("127.0.0.1", 1); }

            var ex = Assert.Throws<InvalidOperationException>(() => builder.Build());
            Assert.Equal(missing + " is not set", ex.Message);
        }

        [Fact]
        public void GUIAngleToMotorAngleAndBack()
        {
            var motor = FloorMountBuilder(MotorTypes.Version2OrHigher).SetMotorEndpoint("127.0.0.1", 1).Build();

            Assert.Equal(70.0, motor.ShiftGUIAngleToMotorAngle(90.0), 6);
            Assert.Equal(90.0, motor.ShiftMotorAngleToGUIAngle(70.0), 6);
            Assert.True(motor.IsPositionInRange(Angle.CreateFromDegrees(160)));
            Assert.False(motor.IsPositionInRange(Angle.CreateFromDegrees(161)));
            Assert.False(motor.IsPositionInRange(Angle.CreateFromDegrees(-131)));
        }

        [Theory]
        [InlineData(ScannerOrientations.ZeroDegreesFloorMount, ScannerMotorMountings.Standard, -110.0, 180.0)]
        [InlineData(ScannerOrientations.OneEightyDegreesCeilingMount, ScannerMotorMountings.ReversedIOCSpecial, 50.0, 340.0)]
        public void GUIVerticalAngleLimits(ScannerOrientations orientation, ScannerMotorMountings mount, double min, double max)
        {
            Assert.True(AbsolutePositionMotor.CalculateGUIVerticalAngleLimits(orientation, mount, out double minimum, out double maximum));
            Assert.Equal(min, minimum, 6);
            Assert.Equal(max, maximum, 6);
        }

        [Theory]
        [InlineData(ScannerOrientations.ZeroDegreesFloorMount, ScannerMotorMountings.ReversedIOCSpecial, true, -130.0, 50.0)]
        [InlineData(ScannerOrientations.OneEightyDegreesCeilingMount, ScannerMotorMountings.Standard, true, 90.0, 230.0)]
        [InlineData(ScannerOrientations.Undefined, ScannerMotorMountings.Standard, false, 0.0, 0.0)]
        public void VerticalAngleDefaults(ScannerOrientations orientation, ScannerMotorMountings mount, bool known, double start, double stop)
        {
            Assert.Equal(known, AbsolutePositionMotor.GetVerticalAngleDefaults(orientation, mount, out double first, out double last));
            Assert.Equal(start, first);
            Assert.Equal(stop, last);
        }

        [Fact]
        public void MotorTypesByReflection()
        {
            var limited = GetMotorTypes.GetStepperMotorWithLimitTypes().Select(t => t.FullName).ToList();
            var unlimited = GetMotorTypes.GetUnlimitedStepperMotorTypes().Select(t => t.FullName).ToList();

            Assert.Contains("MotorControl.V2Or3.Motor", limited);
            Assert.Contains("MotorControl.V1.ControlledMotor", limited);
            Assert.Contains("MotorControl.Maxon.Epos24_2Controller.LimitedECMotor", limited);
            Assert.Equal(new[] { "MotorControl.Maxon.Epos24_2Controller.UnlimitedECMotor" }, unlimited);
        }
    }
}
