using System;
using System.Net;
using System.Net.Sockets;
using ElmoMotionControlComponents.Drive.EASComponents;
using MathsLib;
using ModbusMotor;
using MotorControl;
using MotorControl.Maxon.Epos24_2Controller;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part002
{
    public class ModbusMotorTests
    {
        [Fact]
        public void V2Or3MotorConnectsMovesParksAndBrakes()
        {
            using var device = ModbusMotorStandIn.Start(0);
            var motor = MotorTests.FloorMountBuilder(MotorTypes.Version2OrHigher).SetMotorEndpoint("127.0.0.1", (ushort)device.Port).Build();

            Assert.True(motor.TestConnection().IsSucessful);
            using var context = motor.CreateConnectionContext();
            Assert.Equal(30.0, motor.MoveToPosition(context, Angle.CreateFromDegrees(30)).InDegrees, 1);
            Assert.True(motor.IsPositionWithinTolerance(context, 30.0));
            motor.PerformScanFinishedActions(context);
            Assert.Equal(-20.0, motor.CurrentPosition(context).InDegrees, 1);
            motor.InterruptMovement(context);
            Assert.Equal(50.0, motor.MoveToPosition(context, Angle.CreateFromDegrees(50)).InDegrees, 1);
        }

        [Fact]
        public void TargetOutsideTheLimitsIsRefused()
        {
            using var device = ModbusMotorStandIn.Start(0);
            var motor = MotorTests.FloorMountBuilder(MotorTypes.Version2OrHigher).SetMotorEndpoint("127.0.0.1", (ushort)device.Port).Build();
            using var context = motor.CreateConnectionContext();

            var ex = Assert.Throws<MotorException>(() => motor.MoveToPosition(context, Angle.CreateFromDegrees(170)));
            Assert.Equal("The target position lies outside the permitted range.", ex.Message);
            Assert.Equal(0, device.EncoderPosition);
        }

        [Fact]
        public void ParkIsDrivenToTheAngleThatWasChecked()
        {
            // -90° wall mount: limits -130..160; a GUI park of -100° is -210° = 150° on the motor
            using var device = ModbusMotorStandIn.Start(0);
            var motor = Motor.CreateBuilder(MotorTypes.Version2OrHigher)
                .SetOrientation(ScannerOrientations.MinusNinetyDegreesWallMountScanningDown)
                .SetScannerMotorMount(ScannerMotorMountings.Standard)
                .SetParkPositionInDegrees(-100).SetCleaningPositionInDegrees(0)
                .SetLogParentFolder(System.IO.Path.GetTempPath())
                .SetMotorEndpoint("127.0.0.1", (ushort)device.Port).Build();
            using var context = motor.CreateConnectionContext();

            motor.GoToParkedPosition(context);

            // steps = (degrees x direction + angle at zero) x 4096000 / 360 = (-150 - 20) x 4096000 / 360
            Assert.Equal(-170.0, device.EncoderPosition * 360.0 / ModbusMotorStandIn.StepsPerRevolution, 2);
        }

        [Fact]
        public void ConnectionTestReportsAMotorThatIsNotThere()
        {
            var motor = MotorTests.FloorMountBuilder(MotorTypes.Version2OrHigher).SetMotorEndpoint("127.0.0.1", (ushort)FreePort()).Build();

            var report = motor.TestConnection();

            Assert.False(report.IsSucessful);
            Assert.Equal("Could not connect to motor.", report.FailMessage);
        }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    public class ElmoMotorTests
    {
        [Fact]
        public void V1MotorConnectsAndMoves()
        {
            var motor = MotorTests.FloorMountBuilder(MotorTypes.Version1)
                .SetMotorEndpoint("127.0.0.1", (ushort)ModbusMotorTests.FreePort())
                .SetHostAddress("127.0.0.1").Build();
            using var context = motor.CreateConnectionContext();

            Assert.Equal(45.0, motor.MoveToPosition(context, Angle.CreateFromDegrees(45)).InDegrees, 2);
            Assert.True(motor.IsPositionWithinTolerance(context, 45.0));
            motor.ApplyBrake(context);
            motor.GoToCleaningPosition(context);
            Assert.Equal(70.0, motor.CurrentPosition(context).InDegrees, 2);
        }

        [Fact]
        public void V1ParkIsDrivenToTheAngleThatWasChecked()
        {
            // -90° wall mount: a GUI park of -100° is -210° = 150° on the motor, sent as (-150 - 20) x 100 drive units (0.01°)
            ushort port = (ushort)ModbusMotorTests.FreePort();
            var motor = Motor.CreateBuilder(MotorTypes.Version1)
                .SetOrientation(ScannerOrientations.MinusNinetyDegreesWallMountScanningDown)
                .SetScannerMotorMount(ScannerMotorMountings.Standard)
                .SetParkPositionInDegrees(-100).SetCleaningPositionInDegrees(0)
                .SetLogParentFolder(System.IO.Path.GetTempPath())
                .SetMotorEndpoint("127.0.0.1", port).SetHostAddress("127.0.0.1").Build();
            using var context = motor.CreateConnectionContext();

            motor.GoToParkedPosition(context);

            var drive = DriveCommunicationFactory.CreateCommunication(DriveCommunicationFactory.CreateUDPCommunicationInfo(IPAddress.Loopback, IPAddress.Loopback, port));
            Assert.True(drive.Connect(out _));
            Assert.True(drive.SendCommandAnalyzeError("PU", out string units, out _, 250));
            Assert.Equal(-170.0, int.Parse(units) / 100.0, 1);
        }
    }

    // One class: both EC motors drive the one simulated EPOS2 at USB0, node 1 (as does 008's rotating scanner test).
    [Collection("EPOS2")]
    public class EposMotorTests
    {
        [Fact]
        public void LimitedECMotorHomesMovesAndRefusesATargetPastItsLimits()
        {
            var motor = LimitedECMotor.Create(Angle.CreateFromDegrees(-90), Angle.CreateFromDegrees(90), 10);
            using var context = motor.CreateConnectionContext();

            Assert.Throws<MotorException>(() => motor.MoveToPosition(context, Angle.CreateFromDegrees(45)));
            motor.FindHomeForwards(context, AngleDifference.CreateFromDegrees(360));
            Assert.Equal(45.0, motor.MoveToPosition(context, Angle.CreateFromDegrees(45)).InDegrees, 2);
            Assert.Throws<ArgumentOutOfRangeException>(() => motor.MoveToPosition(context, Angle.CreateFromDegrees(100)));
            motor.GoToParkedPosition(context);
            Assert.Equal(0.0, motor.CurrentPosition(context).InDegrees, 2);
        }

        [Fact]
        public void UnlimitedECMotorHomesMovesAndMapsPositionIntoATurn()
        {
            var motor = UnlimitedECMotor.Create(10);
            using var context = motor.CreateConnectionContext();

            motor.FindHomeForwards(context);
            Assert.Equal(90.0, motor.MoveToPosition(context, AngleDifference.CreateFromDegrees(90), false).InDegrees, 2);
            Assert.Equal(135.0, motor.MoveFixedAngle(context, AngleDifference.CreateFromDegrees(45)).InDegrees, 2);
            Assert.Equal(405.0, motor.MoveFixedAngle(context, AngleDifference.CreateFromDegrees(270)).InDegrees, 2);
            motor.MapCurrentPosition(context);
            Assert.Equal(45.0, motor.CurrentPosition(context).InDegrees, 2);
            Assert.Equal(-90.0, motor.MoveToPosition(context, AngleDifference.CreateFromDegrees(-90), true).InDegrees, 1);

            // a target past the controller's range (2^31 counts) is refused before the motor moves
            var refused = Task.Run(() => Assert.Throws<MotorException>(() => motor.MoveToPosition(context, AngleDifference.CreateFromDegrees(4e7), false)));
            Assert.True(refused.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal("Target motion exceeds maximum value setable of the motor controller", refused.Result.Message);
        }
    }
}
