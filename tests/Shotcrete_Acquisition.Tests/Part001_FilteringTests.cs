using PointsLib;
using PointsLib.FileTypes;
using PointsLib.Filtering;
using UserInterfaceLibrary.Filtering.Controls;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part001
{
    // The filter view models of 001 (behind FilterBy*View) make their PointsLib filters by reflection on
    // FilteringFactory, as FilteringControlViewModel's Add command does; the editor itself holds WPF controls.
    public class FilteringTests
    {
        private static ScanPoint Point(double x, double y, double z, byte intensity = 100, int echo = 1, int scanLine = 0) =>
            new ScanPoint(x, y, z, intensity, echo, scanLine, DateTime.MinValue);

        private static double[] Xs(I3DPointSet<ScanPoint> points) => points.Select(p => p.X).ToArray();

        [Fact]
        public void FilterViewModels_CreateTheirFilters_WhichKeepTheRightPoints()
        {
            var byDistance = new[] { Point(1, 0, 0), Point(3, 0, 4), Point(6, 8, 0), Point(2, 2, 1) };   // ranges 1, 5, 10, 3
            var range = new FilterByRangeViewModel { Range = 4 };
            range.SelectedThresholdOption = range.ThresholdOptions[1];   // less than
            IPointFilter<ScanPoint> nearer = range.CreateFilter<ScanPoint>();
            Assert.Equal(new[] { 1.0, 2.0 }, Xs(nearer.Filter(byDistance)));
            range.SelectedThresholdOption = range.ThresholdOptions[0];   // greater than
            Assert.Equal(new[] { 3.0, 6.0 }, Xs(range.CreateFilter<ScanPoint>().Filter(byDistance)));
            Assert.Equal("range < 4", nearer.FilterState);

            // Deviation from the local surface: a 10 x 10 grid on z = 0 and one point 0.5 m off it.
            var surface = Enumerable.Range(0, 100).Select(i => Point(i % 10 * 0.1, i / 10 * 0.1, 0)).Append(Point(0.45, 0.45, 0.5)).ToArray();
            var deviation = new FilterByDeviationViewModel { Deviation = 0.1 };
            Assert.DoesNotContain(0.5, deviation.CreateFilter<ScanPoint>().Filter(surface).Select(p => p.Z));
            Assert.Equal(100, deviation.CreateFilter<ScanPoint>().Filter(surface).Count);
            deviation.SelectedThresholdOption = deviation.ThresholdOptions[0];
            Assert.Equal(new[] { 0.5 }, deviation.CreateFilter<ScanPoint>().Filter(surface).Select(p => p.Z));

            // Reflectance (intensity / 255): above an absolute value, or within standard deviations of the mean.
            var reflective = new[] { Point(1, 0, 0, 51), Point(2, 0, 0, 102), Point(3, 0, 0, 153), Point(4, 0, 0, 204), Point(5, 0, 0, 255) };
            var reflectance = new FilterByReflectanceViewModel { Reflectance = 0.5 };
            reflectance.SelectedThresholdOption = reflectance.ThresholdOptions[0];
            Assert.Equal(new[] { 3.0, 4.0, 5.0 }, Xs(reflectance.CreateFilter<ScanPoint>().Filter(reflective)));
            reflectance.IsStandardDeviationFilter = true;
            reflectance.ReflectanceStandardDeviations = 1;   // mean 0.6, SD 0.283
            Assert.Equal(new[] { 2.0, 3.0, 4.0 }, Xs(reflectance.CreateFilter<ScanPoint>().Filter(reflective)));

            // Echoes (by default single returns and the last of several): a pulse is a scan line and a direction.
            var echoes = new[]
            {
                Point(1, 0, 0),                                                    // single
                Point(2, 1, 0, echo: 1), Point(4, 2, 0, echo: 2),                  // first, last
                Point(1, 1, 1, echo: 1), Point(2, 2, 2, echo: 2), Point(3, 3, 3, echo: 3),   // first, interior, last
                Point(4, 0, 0, echo: 1, scanLine: 1),                              // single, in another profile
            };
            var echo = new FilterByEchoViewModel();
            Assert.Equal(new[] { 1.0, 4.0, 3.0, 4.0 }, Xs(echo.CreateFilter<ScanPoint>().Filter(echoes)));
            echo.IsSingleReturnEnabled = echo.IsLastReturnEnabled = false;
            echo.IsInteriorReturnEnabled = true;
            Assert.Equal(new[] { 2.0 }, Xs(echo.CreateFilter<ScanPoint>().Filter(echoes)));
        }
    }
}
