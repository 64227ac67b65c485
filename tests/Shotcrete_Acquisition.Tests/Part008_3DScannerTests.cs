using System.Xml.Linq;
using MathsLib;
using ModbusMotor;
using MotorControl;
using MotorControl.Maxon.Epos24_2Controller;
using PointsLib;
using ScannerControl;
using ScannerControl.SICK.LMS;
using Shotcrete_Acquisition.Tests.Part004;
using Shotcrete_Acquisition.Tests.Part010;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part008
{
    public class FieldOfViewTests
    {
        static ProfileFieldOfView Fov(double start, double move) =>
            new ProfileFieldOfView(Angle.CreateFromDegrees(start), AngleDifference.CreateFromDegrees(move), AngleDifference.CreateFromDegrees(0.5));

        [Fact]
        public void FieldsOfViewAreBuiltAndValidated()
        {
            var fov = DifferentialFieldOfView.CreateFromAngles(10, -30, 0, 180, 0.5);
            Assert.Equal(10, fov.Vertical.Start.InDegrees, 9);
            Assert.Equal(-40, fov.Vertical.Move.InDegrees, 9);
            Assert.Equal(-0.5, fov.Vertical.Increment.InDegrees, 9);
            Assert.Equal(180, fov.Horizontal.Move.InDegrees, 9);
            Assert.Equal(0.5, fov.Horizontal.Increment.InDegrees, 9);

            Angle min = Angle.CreateFromDegrees(-10), max = Angle.CreateFromDegrees(170);
            var valid = ProfileFiledOfViewValidator.AngleLimited(min, max, Fov(-5, 170));
            Assert.True(valid.IsValid);
            Assert.True(ProfileFiledOfViewValidator.AngleLimited(min, max, Fov(-20, 10)).IsStartTooSmall);
            Assert.True(ProfileFiledOfViewValidator.AngleLimited(min, max, Fov(175, 0)).IsStartToLarge);
            var tooBig = ProfileFiledOfViewValidator.AngleLimited(min, max, Fov(100, 80));
            Assert.True(tooBig.IsMovementTooBig);
            Assert.False(tooBig.IsStartTooSmall || tooBig.IsStartToLarge || tooBig.IsValid);

            Assert.True(DifferentialFieldOfViewValidator.CreateFromProfiles(ProfileFiledOfViewValidator.NotLimited(), valid).IsValid);
            Assert.False(DifferentialFieldOfViewValidator.CreateFromProfiles(valid, tooBig).IsValid);

            var lms = new SickLMS500(false, "127.0.0.1", 0);
            lms.SetRangeAndResolution(0, 180, 0.5);
            Assert.True(lms.ValidateFov(Fov(10, 100)).IsValid);
            Assert.True(lms.ValidateFov(Fov(90, 100)).IsMovementTooBig);
        }

        [Fact]
        public void SR50VerticalFieldOfViewIsCheckedInGUIAngles()
        {
            using var folder = new TempFolder();
            // floor mount: motor limits -130..160, which are -110..180 on the GUI's scale
            var scanner = SR50Tests.SR50(new AbsoluteAngleScannerNetworkSettings(), folder.Path);
            scanner.SetHorizontalRangeAndResolution(0, 180, 0.5);

            Assert.Equal(-110, scanner.MinimumVerticalAngleInGUIDegrees, 9);
            Assert.Equal(180, scanner.MaximumVerticalAngleInGUIDegrees, 9);
            Assert.True(scanner.ValidateFov(DifferentialFieldOfView.CreateFromAngles(-40, 120, 0, 180, 0.5)).IsValid);
            Assert.True(scanner.ValidateFov(DifferentialFieldOfView.CreateFromAngles(-120, 0, 0, 180, 0.5)).Vertical.IsStartTooSmall);
            Assert.True(scanner.ValidateFov(DifferentialFieldOfView.CreateFromAngles(150, 175, 0, 180, 0.5)).IsValid);
            var tooFar = scanner.ValidateFov(DifferentialFieldOfView.CreateFromAngles(0, 170, 0, 200, 0.5));
            Assert.True(tooFar.Vertical.IsValid);
            Assert.True(tooFar.Horizontal.IsMovementTooBig);
        }

        [Fact]
        public void ProfilePointsAreTurnedIntoTheScannerFrameAtTheMotorAngle()
        {
            var point = new SICKScannerPoint(2.0, 3.0);

            // the SR50's laser sits 0.0496 m off the motor axis, 0.787 rad round from it
            const double offsetAngle = 0.787109513694813, offset = 0.0495824001032624;
            var absolute = new AbsoluteAnglePointConverter().ConvertToScannerCoordinates(point, Angle.CreateFromDegrees(90));
            Assert.Equal(offset * Math.Sin(Math.PI / 2 + offsetAngle) + 2.0, absolute.X, 12);
            Assert.Equal(3.0, absolute.Y, 12);
            Assert.Equal(offset * Math.Cos(Math.PI / 2 + offsetAngle), absolute.Z, 12);

            // a laser 0.1 m along the rotating scanner's x axis, with no turn of its own
            var rotating = new RotatingScannerPointConverter(0.1, 0.0, AngleDifference.Zero).ConvertToScannerCoordinates(point, AngleDifference.CreateFromDegrees(90));
            Assert.Equal(2.0, rotating.X, 12);
            Assert.Equal(3.0, rotating.Y, 12);
            Assert.Equal(-0.1, rotating.Z, 12);
            // a laser on the other side, along -x, is not mirrored onto +x
            var opposite = new RotatingScannerPointConverter(-0.1, 0.0, AngleDifference.Zero).ConvertToScannerCoordinates(point, AngleDifference.CreateFromDegrees(90));
            Assert.Equal(0.1, opposite.Z, 12);
        }
    }

    public class SR50Tests
    {
        internal static SR50Scanner SR50(AbsoluteAngleScannerNetworkSettings settings, string logFolder) =>
            new SR50Scanner(ScannerOrientations.ZeroDegreesFloorMount, MotorTypes.Version2OrHigher, ScannerMotorMountings.Standard, 10, 90, settings, logFolder);

        static AbsoluteAngleScannerNetworkSettings Loopback(ModbusMotorStandIn motor, SickStandIn lms) => SR50StandIns.Network(motor.Port, int.Parse(lms.Endpoint));

        // the floor mount's motor steps are minus the GUI angle
        static double GUIAngle(ModbusMotorStandIn motor) => -motor.EncoderPosition * 360.0 / ModbusMotorStandIn.StepsPerRevolution;

        static (double, double, double)[] Rounded(IEnumerable<I3DCoordinate> points) =>
            points.Select(p => (Math.Round(p.X, 9), Math.Round(p.Y, 9), Math.Round(p.Z, 9))).OrderBy(p => p).ToArray();

        [Fact]
        public void SR50ScansAProfilePerMotorStepThenParksAndBrakes()
        {
            using var folder = new TempFolder();
            using var motor = ModbusMotorStandIn.Start(0);
            using var lms = new SickStandIn("sopas", "lms5xx", "0");
            var scanner = SR50(Loopback(motor, lms), folder.Path);
            scanner.SetHorizontalRangeAndResolution(60, 120, 0.5);
            var fov = DifferentialFieldOfView.CreateFromAngles(-1, 1, 60, 120, 1.0);
            var progress = new List<double>();

            using var context = scanner.CreateScanContext();
            var points = scanner.AcquireFullDataScan(context, fov, progress.Add, CancellationToken.None);

            Assert.Equal(new[] { 100 / 3.0, 200 / 3.0, 100.0 }, progress);
            Assert.Equal(3 * 121, points.Count);
            Assert.All(points.GroupBy(p => p.ScanLine), line => Assert.Equal(121, line.Count()));
            Assert.Equal(new[] { 0, 1, 2 }, points.Select(p => p.ScanLine).Distinct().OrderBy(l => l));
            Assert.All(points, p => Assert.Equal(1, p.EchoNumber));
            // the ray straight up (6.5 m to the wall, full remission) from the middle line, at GUI 0°
            var up = Assert.Single(points, p => p.ScanLine == 1 && Math.Abs(p.Y) < 1e-9);
            Assert.Equal(0.0495824001032624 * Math.Sin(0.787109513694813), up.X, 9);
            Assert.Equal(6.5 + 0.0495824001032624 * Math.Cos(0.787109513694813), up.Z, 9);
            Assert.Equal(255, up.Intensity);
            Assert.Equal(10.0, GUIAngle(motor), 3);
            Assert.Equal(0, motor.Mode);

            // the geometric scan gives the same points
            var monitorable = scanner.AcquireScan(context, fov, null, CancellationToken.None);
            Assert.Equal(Rounded(points), Rounded(monitorable));
        }

        [Fact]
        public void CancelledScanStopsWhereItIs()
        {
            using var folder = new TempFolder();
            using var motor = ModbusMotorStandIn.Start(0);
            using var lms = new SickStandIn("sopas", "lms5xx", "0");
            var scanner = SR50(Loopback(motor, lms), folder.Path);
            scanner.SetHorizontalRangeAndResolution(60, 120, 0.5);
            var cancel = new CancellationTokenSource();

            using var context = scanner.CreateScanContext();
            var points = scanner.AcquireFullDataScan(context, DifferentialFieldOfView.CreateFromAngles(2, 6, 60, 120, 2.0),
                p => { if (p > 50) cancel.Cancel(); }, cancel.Token);

            Assert.Equal(121, points.Count);
            Assert.All(points, p => Assert.Equal(0, p.ScanLine));
            Assert.Equal(4.0, GUIAngle(motor), 3);
            Assert.Equal(2, motor.Mode);
        }

        [Fact]
        public void MotorActionsThroughTheScanner()
        {
            using var folder = new TempFolder();
            using var motor = ModbusMotorStandIn.Start(0);
            using var lms = new SickStandIn("sopas", "lms5xx", "0");
            var scanner = SR50(Loopback(motor, lms), folder.Path);
            scanner.SetHorizontalRangeAndResolution(0, 180, 0.5);

            Assert.Equal(Tuple.Create(true, ""), scanner.TestConnection());
            using var context = scanner.CreateScanContext();
            Assert.Equal(Tuple.Create(true, ""), scanner.TestExistingConnection(context));
            scanner.GoToParkedPosition(context);
            Assert.Equal(10.0, GUIAngle(motor), 3);
            Assert.Equal(2, motor.Mode);
            scanner.ApplyMotorBrake(context);
            Assert.Equal(0, motor.Mode);
            Assert.Throws<InvalidOperationException>(() =>
                scanner.AcquireScan(context, DifferentialFieldOfView.CreateFromAngles(170, 185, 0, 180, 1), null, CancellationToken.None));
            scanner.GoToParkedPosition(context);
            scanner.InterruptMovement(context);
            Assert.Equal(0, motor.Mode);
            Assert.False(scanner.IsScannerPositionOutOfRange(context, out _));

            // the shaft turned past the backward limit (here by the drive of a motor mounted the other way round)
            var other = Motor.CreateBuilder(MotorTypes.Version2OrHigher).SetOrientation(ScannerOrientations.ZeroDegreesFloorMount)
                .SetScannerMotorMount(ScannerMotorMountings.ReversedIOCSpecial).SetParkPositionInDegrees(0).SetCleaningPositionInDegrees(0)
                .SetLogParentFolder(folder.Path).SetMotorEndpoint("127.0.0.1", (ushort)motor.Port).Build();
            using (var otherContext = other.CreateConnectionContext())
            {
                other.MoveToPosition(otherContext, Angle.CreateFromDegrees(160));
            }
            Assert.True(scanner.IsScannerPositionOutOfRange(context, out string message));
            Assert.Equal("The motor is outside of the permitted range. Do you want to drive in the positive (forward) direction to the parked position?", message);
        }

        [Fact]
        public void ScannerWithoutAMotorTypeIsRefused()
        {
            using var folder = new TempFolder();
            var ex = Assert.Throws<MotorException>(() => new SR50Scanner(ScannerOrientations.ZeroDegreesFloorMount, MotorTypes.Undefined,
                ScannerMotorMountings.Standard, 10, 90, new AbsoluteAngleScannerNetworkSettings(), folder.Path));
            Assert.Equal("Unknown motor type", ex.Message);
        }
    }

    // The EC motors of 002's tests drive the same simulated EPOS2 (USB0, node 1).
    [Collection("EPOS2")]
    public class RotatingScannerTests
    {
        [Fact]
        public void RotatingScannerHomesAndScansAProfilePerStep()
        {
            using var lms = new SickStandIn("sopas", "lms5xx", "0");
            var motor = UnlimitedECMotor.Create(10);
            var scanner = RotatingScanner.Create(motor, LMS500Tests.Lms500(lms), new RotatingScannerPointConverter(0.1, 0.0, AngleDifference.Zero));
            scanner.SetHorizontalRangeAndResolution(60, 120, 1.0);
            var progress = new List<double>();

            using var context = scanner.CreateScanContext();
            var motorContext = ((RotatingScanner.RotatingScannerContext)context).MotorContext;
            Assert.Equal(0.0, motor.CurrentPosition(motorContext).InDegrees, 2);
            var points = scanner.AcquireScan(context, DifferentialFieldOfView.CreateFromAngles(0, 90, 60, 120, 45), progress.Add, CancellationToken.None);

            Assert.Equal(new[] { 100 / 3.0, 200 / 3.0, 100.0 }, progress);
            Assert.Equal(3 * 61, points.Count);
            // at 0° the laser is at x = 0.1 and the profile in the y-z plane; at 90° it is at z = -0.1
            Assert.Equal(61, points.Count(p => Math.Abs(p.X - 0.1) < 1e-3));
            Assert.Equal(61, points.Count(p => Math.Abs(p.Z + 0.1) < 1e-3));
            Assert.Equal(90.0, motor.CurrentPosition(motorContext).InDegrees, 1);
        }
    }

    public class ScannerSettingsTests
    {
        [Fact]
        public void NetworkSettingsRoundTripThroughXml()
        {
            var settings = new AbsoluteAngleScannerNetworkSettings { HostIP = "10.0.0.5", MotorIP = "10.0.0.6", MotorPort = 1502, ScannerIP = "10.0.0.7", ScannerPort = 2111 };

            var xml = XElement.Parse(settings.ToXML().ToString());
            var read = new AbsoluteAngleScannerNetworkSettings(xml);

            Assert.Equal("NetworkSettings", xml.Name.LocalName);
            Assert.Equal((settings.HostIP, settings.MotorIP, settings.MotorPort, settings.ScannerIP, settings.ScannerPort),
                (read.HostIP, read.MotorIP, read.MotorPort, read.ScannerIP, read.ScannerPort));
            var defaults = new AbsoluteAngleScannerNetworkSettings(new XElement("NetworkSettings"));
            Assert.Equal(("", (ushort)0), (defaults.MotorIP, defaults.ScannerPort));
        }

        [Fact]
        public void ScanMetadataRegistryAndKnownTypes()
        {
            var laserOnly = LaserScanMetadata.CreateWithLaserData("scan.3dp");
            Assert.False(laserOnly.HasPhotoData);
            var withPhoto = LaserScanMetadata.CreateWithLaserAndPhotoData("scan.3dp", "scan.jpg", AngleDifference.CreateFromDegrees(5), AngleDifference.Zero);
            Assert.True(withPhoto.HasPhotoData);
            Assert.Equal(5, withPhoto.PhotoPhiRotationalOffset.InDegrees, 9);
            Assert.Throws<ArgumentNullException>(() => LaserScanMetadata.CreateWithLaserAndPhotoData("scan.3dp", null, AngleDifference.Zero, AngleDifference.Zero));

            // no scanner carries [LaserScanner] and implements ILaserScanner: the registry is empty
            Assert.Empty(ScannerFactory.ScannerModels);
            Assert.Empty(ScannerFactory.ScannerManufacturers);
            Assert.Throws<InvalidOperationException>(() => ScannerFactory.GetScannerByManufacturerAndModel("SICK", "LMS500"));

            Assert.Equal(new[] { "AbsoluteAngleScanner", "ISR50Scanner", "NoddingScanner", "RotatingScanner", "SR50Scanner" },
                GetScannerKnownTypes.Get3DScannerTypes().Select(t => t.Name).OrderBy(n => n));
            Assert.Contains(typeof(SickLMS500), GetScannerKnownTypes.GetProfileScannerTypes());
            Assert.Contains(typeof(ProfileFieldOfView), DifferentialFieldOfView.getKnownTypes());
            Assert.Contains(typeof(DifferentialFieldOfView), GetScannerKnownTypes.GetDifferentialFovTypes());
            var lmsTypes = SickLMS500.GetKnownTypes().Select(t => t.Name).ToList();
            Assert.Equal(6 + 1 + 5, lmsTypes.Count);
            Assert.Contains("AngularResPt667", lmsTypes);
            Assert.Contains("TCPConnectionState", lmsTypes);
            Assert.Contains("ScanFreq100Hz", lmsTypes);
            Assert.Contains(typeof(SickLMS500), RotatingScanner.getKnownTypes());
            Assert.Contains(typeof(UnlimitedECMotor), RotatingScanner.getKnownTypes());
        }
    }

    internal sealed class TempFolder : IDisposable
    {
        public string Path { get; } = Directory.CreateTempSubdirectory("p008").FullName;

        public void Dispose() => Directory.Delete(Path, true);
    }
}
