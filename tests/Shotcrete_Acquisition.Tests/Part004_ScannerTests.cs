using System.Diagnostics;
using ModbusMotor;
using MotorControl;
using PointsLib;
using ScannerControl;
using Shotcrete;
using Shotcrete.Localisation;
using Shotcrete.ScannerControllers;
using Shotcrete_Acquisition.Tests.Part010;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part004
{
    /// <summary>
    /// The devices of 004's scanner managers on 127.0.0.1: the SR50's motor (ModbusMotor, in-process) and its LMS5xx
    /// (SickScanner, on that motor), and the acquisition settings pointed at them.
    /// </summary>
    internal sealed class SR50StandIns : IDisposable
    {
        public SR50StandIns(params string[] scannerOptions)
        {
            Motor = ModbusMotorStandIn.Start(0);
            Scanner = new SickStandIn(new[] { "sopas", "lms5xx", "0", "motor=" + Motor.Port }.Concat(scannerOptions).ToArray());
            // the settings from their defaults: a floor-mounted SR50 with a V2 motor, parked at 10°, on these stand-ins
            Directory.CreateDirectory(Part004Setup.SettingsFolder);
            ShotcreteAcquisitonSettings.Default.Save();
            ShotcreteAcquisitonSettings.ReloadCurrentSettings();
            Settings = ShotcreteAcquisitonSettings.Current;
            Settings.ScannerOrientation = ScannerOrientations.ZeroDegreesFloorMount;
            Settings.MotorType = MotorTypes.Version2OrHigher;
            Settings.ParkPosition = 10;
            Settings.CleaningPosition = 90;
            Settings.NetworkSettings = Network(Motor.Port, int.Parse(Scanner.Endpoint));
        }

        public ModbusMotorStandIn Motor { get; }

        public SickStandIn Scanner { get; }

        public ShotcreteAcquisitonSettings Settings { get; }

        /// <summary>The motor's angle as the GUI shows it (the floor mount's motor steps are minus the GUI angle).</summary>
        public double GUIAngle => -Motor.EncoderPosition * 360.0 / ModbusMotorStandIn.StepsPerRevolution;

        public static AbsoluteAngleScannerNetworkSettings Network(int motorPort, int scannerPort) => new AbsoluteAngleScannerNetworkSettings
        {
            HostIP = "127.0.0.1", MotorIP = "127.0.0.1", MotorPort = (ushort)motorPort, ScannerIP = "127.0.0.1", ScannerPort = (ushort)scannerPort
        };

        public SR50Manager Manager(Action<double> progress = null) => new SR50Manager(Settings.ScannerOrientation, Settings.MotorType, ScannerMotorMountings.Standard,
            Settings.ParkPosition, Settings.CleaningPosition, Settings.NetworkSettings, Part004Setup.NewFolder(), progress);

        public void Dispose()
        {
            Scanner.Dispose();
            Motor.Dispose();
            ShotcreteAcquisitonSettings.Default.Save();
            ShotcreteAcquisitonSettings.ReloadCurrentSettings();
        }
    }

    [Collection(Part004Setup.Collection)]
    public class ScannerManagerTests
    {
        [Fact]
        public void TheSR50ManagerScansStopsParksAndTestsItsConnection()
        {
            using var devices = new SR50StandIns();
            var cancel = new CancellationTokenSource();
            SR50Manager manager = null;
            // stopped by the user once the scan is under way: cancelled, then Stop from another thread, as the scanner screen stops it
            var underWay = new ManualResetEventSlim();
            Action<double> progress = percent =>
            {
                if (cancel != null && percent > 30)
                {
                    underWay.Set();
                    Thread.Sleep(200);
                }
            };
            using (manager = devices.Manager(progress))
            {
                var statuses = new List<ScannerStatusEnum>();
                manager.OnStatusChanged += (sender, status) => statuses.Add(status);
                manager.SetScannerLimits(1, 60, 120);

                var watch = Stopwatch.StartNew();
                Assert.True(manager.TestCanConnect(out var error), error?.Message);
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(2), "disconnecting waited " + watch.Elapsed);
                Assert.True(manager.IsDisconnected);

                var fov = DifferentialFieldOfView.CreateFromAngles(-10, 10, 60, 120, 2);
                var scanning = Task.Run(() => (manager.TryTakeScan(cancel.Token, fov, out var stopped, false, out var scanError), scanError));
                underWay.Wait();
                cancel.Cancel();
                Assert.True(manager.Stop(out var stopError), stopError?.Message);
                bool scanned;
                (scanned, error) = scanning.Result;
                Assert.False(scanned);
                Assert.Equal((ErrorStrings.SCAN_HAS_BEEN_STOPPED, ErrorStrings.SCAN_CANCELLED), (error.Message, error.Caption));
                Assert.Equal(new[] { ScannerStatusEnum.Stopping, ScannerStatusEnum.Stopped, ScannerStatusEnum.ScanCancelled }, statuses.Skip(statuses.Count - 3));
                // left where it stopped (the fourth line, -4°), braked; then parked
                Assert.Equal((-4.0, 0), (Math.Round(devices.GUIAngle, 3), devices.Motor.Mode));
                Assert.True(manager.TrySetScannerToPark(out error), error?.Message);
                Assert.Equal((10.0, 0), (Math.Round(devices.GUIAngle, 3), devices.Motor.Mode));

                // a whole scan: a profile of 61 rays every 2° from -10° to 10°, all on the tunnel's wall (radius 5 m round an axis 1.5 m up), in white
                cancel = null;
                statuses.Clear();
                Assert.True(manager.TryTakeScan(CancellationToken.None, fov, out var points, false, out error), error?.Message);
                Assert.Equal(11 * 61, points.Count);
                Assert.All(points, p => Assert.Equal(5.0, Math.Sqrt(p.Y * p.Y + (p.Z - 1.5) * (p.Z - 1.5)), 0.002));
                Assert.All(points, p => Assert.Equal((255, 255, 255), (p.Red, p.Green, p.Blue)));
                Assert.Equal(new[] { ScannerStatusEnum.PreparingToScan, ScannerStatusEnum.Connecting, ScannerStatusEnum.Rest, ScannerStatusEnum.Scanning, ScannerStatusEnum.ScanComplete }, statuses);
                Assert.Equal(10.0, devices.GUIAngle, 3);
                Assert.True(manager.IsDisconnected);
            }

            // no scanner at the address: the manager's own error
            var unreachable = SR50StandIns.Network(devices.Motor.Port, Part002.ModbusMotorTests.FreePort());
            using (var manager2 = new SR50Manager(ScannerOrientations.ZeroDegreesFloorMount, MotorTypes.Version2OrHigher, ScannerMotorMountings.Standard, 10, 90, unreachable, Part004Setup.NewFolder()))
            {
                Assert.False(manager2.TestCanConnect(out var error));
                Assert.Equal((ErrorStrings.CHECK_SCANNER_POWER_NETWORK_CONNECTIONS_TRY_AGAIN, ErrorStrings.SCANNER_NOT_CONNECTED), (error.Message, error.Caption));
            }
        }

        [Fact]
        public void WindowTransparencyReadingsTakeTheLowestOfTheSixSegments()
        {
            using var devices = new SR50StandIns("window=100,97,88,100,99,100");
            using var manager = devices.Manager();
            var states = new System.Collections.Concurrent.BlockingCollection<TransparencyStates>();
            manager.OnTransparencyStateChanged += (sender, state) => states.Add(state);

            manager.TakeSingleTransparencyReading();

            // amber below 90 %, red below 80 %
            Assert.Equal(88, manager.TransparencyLevel);
            Assert.Equal(new[] { TransparencyStates.Connecting, TransparencyStates.Amber, TransparencyStates.Empty }, states.GetConsumingEnumerable().Take(3));

            // read every second while the scanner is not in use, until disabled
            manager.EnableScheduledTransparencyReading();
            Assert.Equal(TransparencyStates.Connecting, states.Take());
            Assert.True(states.TryTake(out var read, 5000) && read == TransparencyStates.Amber, read.ToString());
            // the scanner's own connection stops the reading, which starts again once the scanner is let go
            manager.SetScannerLimits(1, 60, 120);
            Assert.True(manager.TestCanConnect(out var error), error?.Message);
            while (states.TryTake(out read, 5000) && read != TransparencyStates.Connecting) { }
            Assert.Equal(TransparencyStates.Connecting, read);
            Assert.True(states.TryTake(out read, 5000) && read == TransparencyStates.Amber, read.ToString());
            manager.DisableScheduledTransparencyReading();
            Assert.Equal(TransparencyStates.Empty, manager.TransparencyState);
        }

        [Fact]
        public void TheLivoxQuickScanGivesTheTunnelAndCancellingStopsTheLidar()
        {
            Assert.True(LivoxManager.QuickStartMethods.TryQuickTakeScan(1, CancellationToken.None, out var points, out string error, false), error);
            // a second of the lidar's 100,000 points a second: the arch (radius 3 m round an axis 0.5 m up), floor and face, and its six targets
            Assert.InRange(points.Count, 80000, 120000);
            Assert.True(points.Count(p => p.Intensity == 240) > 100);
            Assert.True(points.Count(p => Math.Abs(Math.Sqrt(p.Y * p.Y + (p.Z - 0.5) * (p.Z - 0.5)) - 3) < 0.1) > points.Count / 2);

            using var livox = LivoxManager.QuickStartMethods.CreateLivoxScanner(60);
            Assert.True(livox.Initialise(CancellationToken.None));
            var cancel = new CancellationTokenSource(500);
            var watch = Stopwatch.StartNew();
            Assert.False(livox.TryTakeScan(cancel.Token, out var partial, out error, out var reason, false));
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(2), "the scan ran on for " + watch.Elapsed);
            Assert.Equal((ErrorStrings.SCAN_CANCELLED, LivoxManager.LivoxErrorReason.ScanError), (error, reason));
            Assert.NotEmpty(partial);

            // the lidar measures no more
            var lidar = (ManagedLivox.ManagedLdsLidar)typeof(LivoxManager).GetField("m_LivoxScanner", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(livox);
            int measured = lidar.GetPoints().Length;
            Thread.Sleep(100);
            Assert.Equal(measured, lidar.GetPoints().Length);
        }
    }
}
