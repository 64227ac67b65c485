using System.Diagnostics;
using PointsLib;
using Shotcrete_Acquisition.Tests.Part008;
using Shotcrete_Acquisition.Tests.Part010;
using TechnicalMonitoringAreas;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part007
{
    public class BeltProfilerTests
    {
        /// <summary>A profile across a flat belt 2 m from the scanner (X away from it, Y across, every 1 cm), with a
        /// load of the height on it where |Y| is at most the half width.</summary>
        static List<I2DCoordinate> Profile(double height, double halfWidth) =>
            Enumerable.Range(-100, 201).Select(i => CoordinateFactory.Create2DCartesian(Math.Abs(i) <= halfWidth * 100 + 1e-9 ? 2 - height : 2, i / 100.0)).ToList();

        [Fact]
        public void VolumeIsTheLoadAboveTheBeltBetweenTwoProfiles()
        {
            var belt = Profile(0, 0);
            var load = Profile(0.2, 0.25);
            // 0.5 m x 0.2 m, and the two 1 cm slopes at its sides, over 0.1 m of belt
            Assert.Equal(0.1 * (0.5 * 0.2 + 2 * 0.01 * 0.2 / 2), BeltProfilerOps.calculateVolume(0.1, belt, new DataLine(load, load)), 12);
            Assert.Equal(0, BeltProfilerOps.calculateVolume(0.1, belt, new DataLine(belt, belt)), 12);
            // a hollow in the belt holds no load
            var hollow = Profile(-0.2, 0.25);
            Assert.Equal(0, BeltProfilerOps.calculateVolume(0.1, belt, new DataLine(hollow, hollow)), 12);
        }

        [Fact]
        public void ProfilerScansAtItsFrequencyOnAnLMS500()
        {
            using var device = new SickStandIn("sopas", "lms5xx", "0");
            var scanner = LMS500Tests.Lms500(device);
            scanner.SetRangeAndResolution(30, 150, 0.5);
            var profiler = new BeltProfiler(scanner, 200);
            Assert.Equal(0, profiler.LastVolumeChange);

            profiler.Start();
            var watch = Stopwatch.StartNew();
            while (profiler.historicVolume.Count < 3 && watch.Elapsed < TimeSpan.FromSeconds(20))
            {
                Thread.Sleep(20);
            }
            profiler.Stop();

            var times = profiler.historicVolume.Select(kv => kv.Key).ToList();
            Assert.True(times.Count >= 3, "scans: " + times.Count);
            Assert.All(times.Zip(times.Skip(1)), pair => Assert.True(pair.Second - pair.First >= TimeSpan.FromMilliseconds(200)));
            // the stand-in measures the same wall each time: the belt stays empty
            Assert.Equal(0, profiler.LastVolumeChange);
            int count = profiler.historicVolume.Count;
            Thread.Sleep(600);
            Assert.InRange(profiler.historicVolume.Count, count, count + 1);
        }
    }
}
