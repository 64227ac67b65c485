using MotorControl;
using Shotcrete;
using Shotcrete_Acquisition.Tests.Part004;
using Shotcrete_Acquisition.ViewModels;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part012
{
    /// <summary>
    /// The maintenance screen (MainViewModel.ShowMaintenancePanel) on the SR50's motor and scanner stand-ins. MaintenanceViewModel
    /// holds its window service, a WPF type, so its park, clean and stop are taken here as its commands take them; its laser
    /// monitor runs as it is.
    /// </summary>
    [Collection(Part004Setup.Collection)]
    public class MaintenanceTests
    {
        // MaintenanceViewModel.CreateMotorObject: the motor built from the acquisition settings, and its connection
        private static IStepperMotorWithLimits CreateMotor(ShotcreteAcquisitonSettings settings)
        {
            Assert.True(Motor.TryCreateBuilder(settings.MotorType, out IMotorBuilder builder));
            return builder.SetOrientation(settings.ScannerOrientation)
                          .SetScannerMotorMount(ScannerMotorMountings.Normal)
                          .SetParkPositionInDegrees(settings.ParkPosition)
                          .SetCleaningPositionInDegrees(settings.CleaningPosition)
                          .SetLogParentFolder(ShotcreteProject.ProgramDataFolder)
                          .SetMotorEndpoint(settings.NetworkSettings.MotorIP, settings.NetworkSettings.MotorPort)
                          .SetHostAddress(settings.NetworkSettings.HostIP)
                          .Build();
        }

        // Park and Clean: not already there, then PerformMotorMove's task (interrupt, range check, move, brake) on a new motor
        private static void Move(ShotcreteAcquisitonSettings settings, Func<IStepperMotorWithLimits, double> position, Action<IStepperMotorWithLimits, IStepperMotorWithLimitsConnectionContext> move)
        {
            var motor = CreateMotor(settings);
            using (var context = motor.CreateConnectionContext())
            {
                Assert.False(motor.IsPositionWithinTolerance(context, position(motor)));
            }
            motor = CreateMotor(settings);
            using (var context = motor.CreateConnectionContext())
            {
                motor.InterruptMovement(context);
                Assert.False(motor.IsScannerPositionOutOfRange(context, out string message), message);
                move(motor, context);
                motor.ApplyBrake(context);
            }
        }

        [Fact]
        public void TheMaintenanceScreenParksCleansAndStopsTheMotorAndReadsTheWindowContamination()
        {
            using var devices = new SR50StandIns("window=100,95,90,85,80,75");
            var monitor = new LaserMonitorViewModel();
            int readings = 0;
            monitor.PropertyChanged += (sender, args) => { if (args.PropertyName == nameof(monitor.ContaminationAt175Degrees)) Interlocked.Increment(ref readings); };
            try
            {
                // parked from 0°, then to the cleaning position (90°), each move braked after it
                Move(devices.Settings, motor => motor.ParkedPositionInDegrees, (motor, context) => motor.GoToParkedPosition(context));
                Assert.Equal((10.0, 0), (Math.Round(devices.GUIAngle, 3), devices.Motor.Mode));
                Move(devices.Settings, motor => motor.CleaningPositionInDegrees, (motor, context) => motor.GoToCleaningPosition(context));
                Assert.Equal((90.0, 0), (Math.Round(devices.GUIAngle, 3), devices.Motor.Mode));

                // Stop on the way to a cleaning position at -100°: the move's own motor and connection interrupted (Stop reuses them),
                // the move returns and the motor is braked where it was
                devices.Settings.CleaningPosition = -100;
                var moving = CreateMotor(devices.Settings);
                var connection = moving.CreateConnectionContext();
                var clean = Task.Run(() => moving.GoToCleaningPosition(connection));
                Part004Setup.WaitFor(() => devices.GUIAngle < 80 || clean.IsFaulted, "the move under way");
                Assert.Null(clean.Exception);
                moving.InterruptMovement(connection);
                Assert.True(clean.Wait(TimeSpan.FromSeconds(5)), "the move went on after the stop");
                connection.Dispose();
                double stopped = devices.GUIAngle;
                Assert.True(stopped > -95, "stopped at " + stopped);
                Thread.Sleep(300);
                Assert.Equal((stopped, 0), (devices.GUIAngle, devices.Motor.Mode));

                // the laser monitor: the window's six segments read every second from the scanner
                Part004Setup.WaitFor(() => monitor.ContaminationAt175Degrees != null, "a contamination reading");
                Assert.Equal(new[] { "100", "95", "90", "85", "80", "75" }, new[] { monitor.ContaminationAt5Degrees, monitor.ContaminationAt35Degrees,
                    monitor.ContaminationAt70Degrees, monitor.ContaminationAt110Degrees, monitor.ContaminationAt145Degrees, monitor.ContaminationAt175Degrees });
                Assert.False(monitor.ScannerErrorExists);
            }
            finally
            {
                // as MaintenanceViewModel.Close stops it: no more readings
                monitor.Close();
            }
            int afterClose = readings;
            Thread.Sleep(1500);
            Assert.Equal(afterClose, readings);
        }
    }
}
