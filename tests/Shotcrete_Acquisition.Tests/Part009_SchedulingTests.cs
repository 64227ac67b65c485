using UtilitiesLib;
using Utilities.Maths;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part009
{
    public class SchedulingTests
    {
        [Fact]
        public void SchedulerRunsAtItsStartTimeAndEveryIntervalUntilStopped()
        {
            var runs = new SemaphoreSlim(0);
            var scheduler = new Scheduler(DateTime.Now.AddMilliseconds(1500), TimeSpan.FromMilliseconds(200), () => runs.Release());
            Assert.True(scheduler.SchedulerExists);

            scheduler.ToggleScheduler();
            Assert.True(scheduler.SchedulerOn);
            Assert.InRange(scheduler.TimeLeft, TimeSpan.FromMilliseconds(1), TimeSpan.FromMilliseconds(1500));
            Assert.False(runs.Wait(750));
            Assert.True(runs.Wait(TimeSpan.FromSeconds(10)));
            Assert.True(runs.Wait(TimeSpan.FromSeconds(10)));

            scheduler.ToggleScheduler();
            Assert.False(scheduler.SchedulerOn);
            while (runs.Wait(300)) { }
            Assert.False(runs.Wait(500));

            var none = new Scheduler(TimeSpan.Zero, () => runs.Release());
            none.Start();
            Assert.False(none.SchedulerOn);
        }

        [Fact]
        public async Task FolderListenerSeesAFileDroppedInItsFolder()
        {
            var folder = Directory.CreateTempSubdirectory("Part009_").FullName;
            try
            {
                var created = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
                using (var listener = new FolderListener(folder, null, null, null, (s, e) => created.TrySetResult(e.Name), null, null, null, null))
                {
                    Assert.True(listener.Start());
                    File.WriteAllText(Path.Combine(folder, "Scan_1.3dp"), "1 2 3");
                    Assert.Equal("Scan_1.3dp", await created.Task.WaitAsync(TimeSpan.FromSeconds(10)));
                    Assert.True(listener.Stop());
                }
                Assert.False(new FolderListener(Path.Combine(folder, "missing"), null, null, null, null, null, null, null, null).Start());
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ThicknessBinsCountOutliersAndLeaveExclusiveLimitsToTheNextGroup()
        {
            // As the report's red group: an outlier bin below 0.1 and three bins up to 0.4, which itself is not counted.
            var group = new BinGroup(new[] { -1, 0.05, 0.1, 0.15, 0.25, 0.35, 0.4 }, 4, 0.1, 0.4, BinLimitHandling.Outlier, BinLimitHandling.Exclusive);
            var bins = StatisticalBinning.Binning(group).ToList();

            Assert.Equal(new[] { 2, 2, 1, 1 }, bins.Select(x => x.Count));
            Assert.Equal("< 100", bins[0].Span.ToString(0, 1000));
            Assert.Equal(0.2, bins[1].Span.Maximum, 12);
            Assert.Equal(0.4, bins[3].Span.Maximum);

            var neutral = StatisticalBinning.Binning(new BinGroup(new[] { 0.4, 0.5 }, 1, 0.4, 0.5, BinLimitHandling.Neutral, BinLimitHandling.Neutral));
            Assert.Equal(2, neutral.Single().Count);
        }
    }
}
