using System;
using System.Drawing;
using System.Linq;
using System.Collections.ObjectModel;
using UserInterfaceLibrary.MVVMComponents;
using PointsLib.Rendering;
using LiveCharts.Wpf;
using UtilitiesLib.Extensions;
using PointsLib;
using LiveCharts.Configurations;
using Utilities.Maths;
using System.Collections.Generic;
using Shotcrete.Align;
using PointsLib.Monitoring.Colour;
using PointsLib.Monitoring.Technical;
using System.Windows.Threading;
using PointsLib.Monitoring;

namespace Shotcrete.Reports.ShotcreteReport
{
    /// <summary>
    /// A shotcrete report contents used for generating shotcrete reports
    /// </summary>
    public class ShotcreteReportContents : ViewModel
    {
        #region Member Variables

        /// <summary>
        /// Bar count for the single-group chart. It matches the 4 + 1 + 4 bars of the red, green
        /// and blue groups, so both kinds of colour map give nine columns.
        /// </summary>
        private const int s_ThicknessDistBars = 9;
        /// <summary>
        /// Thickness values are in metres. This factor turns them into millimetres for display,
        /// e.g. 0.035 m shows as 35 mm.
        /// </summary>
        private const double s_MetresToMillimetres = 1000;

        #endregion // Member Variables

        #region Properties

        /// <summary>
        /// The shotcrete distribution
        /// </summary>
        public Bitmap ShotcreteDistributionReport { get; set; }

        /// <summary>
        /// The string representation of the volume unit
        /// </summary>
        public string VolumeUnitString { get; private set; } = "m³";

        /// <summary>
        /// The string representation of the area unit
        /// </summary>
        public string AreaUnitString { get; private set; } = "m²";

        /// <summary>
        /// Construct a shotcrete report contents
        /// </summary>
        public ShotcreteReportContents()
            : base(validate: false) { /* none yet */ }

        /// <summary>
        /// The color map
        /// </summary>
        public IColourMap Cmap { get; set; }

        /// <summary>
        /// Gets the colour map bitmap
        /// </summary>
        public Bitmap CMapBitmap
        {
            get
            {
                // Fixed pixel size of the colour legend image. Each read of this property builds a
                // new renderer and bitmap.
                var width = 150;
                var height = 1000;
                var mapper = new ColourMapRenderer(Cmap, width, height, s_MetresToMillimetres, "mm", Color.Black);
                return mapper.Bitmap;
            }
        }

        /// <summary>
        /// The comments
        /// </summary>
        public string Comments { get; set; }

        /// <summary>
        /// The average change
        /// </summary>
        public string AverageChange { get; set; }

        /// <summary>
        /// The created by string
        /// </summary>
        public string CreatedBy { get; set; }

        /// <summary>
        /// Gets whether to show the CreatedBy string
        /// </summary>
        public bool ShowOperator
        {
            get
            {
                // The operator line is shown only when CreatedBy holds text.
                return CreatedBy.NotNullOrEmpty();
            }
        }

        /// <summary>
        /// The location
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// The mine site
        /// </summary>
        public string MineSite { get; set; }

        /// <summary>
        /// The required thickness
        /// </summary>
        public uint RequiredThickness { get; set; }

        /// <summary>
        /// The operator
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// The scanner id
        /// </summary>
        public string ScannerId { get; set; }

        /// <summary>
        /// A overview in plan of the displaced and non displaced area
        /// </summary>
        public Bitmap DataProjection { get; set; }

        /// <summary>
        /// An ariel unwrapped image of the tunnel
        /// </summary>
        public Bitmap UnwrappedTunnel { get; set; }

        /// <summary>
        /// The logo
        /// </summary>
        public Bitmap Logo { get; set; }

        /// <summary>
        /// The time the report was created
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// The report title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The shotcrete volume
        /// </summary>
        public double Volume { get; set; }

        /// <summary>
        /// Whether to show the volume or not
        /// </summary>
        public bool ShowVolume
        {
            get
            {
                // A zero or negative volume hides the volume figure.
                return Volume > 0;
            }
        }

        /// <summary>
        /// The shotcrete area
        /// </summary>
        public double Area { get; set; }

        /// <summary>
        /// Whether the report is a report for a tunnel or for a stockpile
        /// </summary>
        public bool IsTunnelReport { get; set; }

        /// <summary>
        /// The graph subtitle if any
        /// </summary>
        public string GraphSubtitleText { get; set; }

        /// <summary>
        /// Whether to include the SmartScan vs Livox Align system calibration page in the shotcrete report
        /// </summary>
        public bool IncludeAlignPage { get; set; }

        /// <summary>
        /// Align calibration step calibration file name
        /// </summary>
        public string AlignCalibrationFileName { get; set; }

        /// <summary>
        /// Align calibration step target control file name
        /// </summary>
        public string AlignTargetControlFileName { get; set; }

        /// <summary>
        /// Align testing passed boolean
        /// </summary>
        public bool AlignResults { get; set; }

        /// <summary>
        /// Align results presentation string
        /// </summary>
        public string AlignResultsString
        {
            get
            {
                return AlignResults ? Shotcrete.Localisation.ReportStrings.PASSED : Shotcrete.Localisation.ReportStrings.FAILED;
            }
        }

        /// <summary>
        /// String representating if the system agree and target detections where accurate/passed
        /// </summary>
        public string AlignOutcome { get; set; }

        /// <summary>
        /// Raster representing the combined align system alignment
        /// </summary>
        public Bitmap AlignRaster { get; set; }

        /// <summary>
        /// Whether or not the align raster is missing
        /// </summary>
        public bool AlignRasterMissing
        {
            get
            {
                // True only when no align raster has been set.
                return AlignRaster == null ? true : false;
            }
        }

        /// <summary>
        /// The Align system target detection accuracy
        /// </summary>
        public double AlignTargetDetectionAccuracy { get; set; }

        /// <summary>
        /// The Align system overall accuracy (how well the systems agree)
        /// </summary>
        public double AlignOverallAccuracy { get; set; }

        /// <summary>
        /// Align target matches collection
        /// </summary>
        public ObservableCollection<AlignTargetMatchResult> AlignTargetMatches { get; set; }

        /// <summary>
        /// Check if there are any align target matches to render on the report
        /// </summary>
        public bool AnyTargetMatches
        {
            get
            {
                var matches = AlignTargetMatches;
                // A null collection counts as having no matches instead of throwing.
                if (matches == null) return false;
                else return matches.Count() > 0;
            }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Method to generate the graph for the shotcrete distribution positive displacement
        /// </summary>
        public void CalculateThicknessDistribution(I3DPointSet<MonitoringPsuedoPoint> points)
        {
            // The chart is a WPF control, so it is built and rendered on the application's UI
            // thread. Invoke blocks until that finishes, so ShotcreteDistributionReport is set by
            // the time this method returns.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                //Collection of BinGroups whos distribution will be additvley combined. 
                var binGroups = new List<BinGroup>();

                // Materialised once because the values are filtered up to three times and then
                // counted. The parallel query does not keep point order, and binning does not need
                // it.
                var values = points.AsParallel().Select(x => x.GetThickness()).ToList();

                //Are thickness colour maps with neutral zones
                if (Cmap is ColourMapShotcreteThickness)
                {
                    // Steps[1] and Steps[2] are read below, so a thickness colour map needs at
                    // least three steps.
                    var thicknessColourMap = (ColourMapShotcreteThickness)Cmap;

                    // Values below the midpoint go red, values from the midpoint up to greenLimit
                    // go green, and values from greenLimit up go blue. The strict and non-strict
                    // comparisons make the three ranges disjoint, so no value is counted twice. A
                    // NaN thickness fails every comparison and falls into no group.
                    var midPoint = thicknessColourMap.Steps[1];
                    var greenLimit = thicknessColourMap.Steps[2];

                    //Red Group Bin

                    var redGroup = new BinGroup(
                        values.Where(x => (x < midPoint)),
                        4,
                        Cmap.Minimum + Cmap.NeutralZone,
                        midPoint,
                        BinLimitHandling.Outlier,
                        BinLimitHandling.Exclusive
                        );

                    // Four red bars run from just past the neutral zone above Minimum up to the
                    // midpoint. The midpoint itself is excluded, so it is counted in the green
                    // group.
                    binGroups.Add(redGroup);

                    //Green group Bin

                    var greenGroup = new BinGroup(
                        values.Where(x => (midPoint <= x && x < greenLimit)),
                        1,
                        midPoint,
                        greenLimit,
                        BinLimitHandling.Neutral,
                        BinLimitHandling.Exclusive);

                    // The whole green range is shown as a single bar.
                    binGroups.Add(greenGroup);

                    //Blue group Bin

                    var blueGroup = new BinGroup(
                        values.Where(x => (greenLimit <= x)),
                        4,
                        greenLimit, Cmap.Maximum,
                        BinLimitHandling.Neutral,
                        BinLimitHandling.Outlier);

                    // Four blue bars run from greenLimit to the colour map's Maximum.
                    binGroups.Add(blueGroup);
                }
                else
                {
                    // Any other colour map gets one group of nine bars over its whole range beyond
                    // the neutral zone.
                    var group = new BinGroup(
                        values,
                        s_ThicknessDistBars,
                        Cmap.Minimum + Cmap.NeutralZone,
                        Cmap.Maximum,
                        BinLimitHandling.Outlier,
                        BinLimitHandling.Outlier);

                    binGroups.Add(group);
                }

                //Gather distribution for all bingroups and aggregate.
                var distribution = CalculateComplexBinsPercentage(values.Count(), binGroups);

                //Create a column chart
                var colourCounter = 0;
                var mapper = Mappers.Xy<double>()
                    .X((item, index) => index)
                    .Y(item => item)
                    .Fill(item =>
                    {
                        //If colour counter is a complete columns.i.e. we've hit all coloumns used in a single bin then
                        //reset it back to 0 for the next bin
                        if (colourCounter == distribution.Count())
                        {
                            // Wrap back to the first bin once every column has been coloured. A
                            // later pass of the fill function then starts again at bin 0 instead
                            // of indexing past the end.
                            colourCounter = 0;
                        }

                        //Take the mid point of the range from the current bin and use it for colour legend
                        var range = distribution.ElementAt(colourCounter).Item2;
                        // Each column takes the colour at the middle of its bin, e.g. a 0.02 to
                        // 0.04 m bin is coloured as 0.03 m. This relies on the fill function being
                        // called once per column, in column order.
                        var binValue = (range.Minimum + range.Maximum) / 2;

                        //Allocate colour based on binValue
                        if (double.IsNaN(binValue))
                        {
                            // A NaN midpoint is coloured as zero thickness.
                            binValue = 0;
                        }
                        var colour = Cmap.GetColor(binValue);

                        colourCounter++;

                        return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(colour.R, colour.G, colour.B));
                    });

                // Labels show each bin's range scaled to millimetres, to match the axis title.
                var binLabels = distribution.Select(x => x.Item2.ToString(0, s_MetresToMillimetres)).ToArray();

                //Axes
                var xAxis = new LiveCharts.Wpf.Axis
                {
                    Title = Shotcrete.Localisation.ReportStrings.THICKNESS_MM,
                    Labels = binLabels,
                    FontSize = 20,
                    Foreground = System.Windows.Media.Brushes.Black
                };

                var xAxises = new AxesCollection();
                xAxises.Add(xAxis);

                // The y axis starts at zero so bar heights stay proportional to their percentages.
                var yAxis = new LiveCharts.Wpf.Axis
                {
                    Title = Shotcrete.Localisation.ReportStrings.DISTRIBUTION_PERCENT,
                    FontSize = 20,
                    Foreground = System.Windows.Media.Brushes.Black,
                    MinValue = 0
                };

                var yAxises = new AxesCollection();
                yAxises.Add(yAxis);

                // Animations are disabled so the chart is drawn in its final state when it is
                // captured straight away. Width and Height set the 1500 by 600 size of the
                // captured image.
                var chart = new CartesianChart
                {
                    DisableAnimations = true,
                    Width = 1500,
                    Height = 600,
                    Background = System.Windows.Media.Brushes.White,
                    Series = new LiveCharts.SeriesCollection
                    {
                        new LiveCharts.Wpf.ColumnSeries
                        {
                            Values = new LiveCharts.ChartValues<double>(distribution.Select(x => x.Item1)),
                            Configuration = mapper
                        }
                    },
                    AxisX = xAxises,
                    AxisY = yAxises
                };

                // The bitmap is a standalone copy, so the chart's values can be released straight
                // after this.
                ShotcreteDistributionReport = ChartToImage(chart);

                //Dispose
                DisposeValues(chart);
            }));
        }

        /// <summary>
        /// Method to calculate bins percentage for multiple bin groups
        /// </summary>
        /// <param name="totalNumberOfDatapoints"> Total number of datapoints</param>
        /// <param name="binGroups"> Group of bins</param>
        List<(double, Utilities.Maths.Range<double>)> CalculateComplexBinsPercentage(int totalNumberOfDatapoints, List<BinGroup> binGroups)
        {
            var distribution = binGroups.SelectMany(binGroup =>
            {
                // Each bin's percentage is taken of all points, not of its own group, e.g. 25 of
                // 500 points gives 5. The bars only total 100 when every value lands in some bin.
                return StatisticalBinning.Binning(binGroup).Select(x => ((double)(x.Count) / totalNumberOfDatapoints * 100, x.Span));
            }).ToList();

            return distribution;
        }

        /// <summary>
        /// Renders the given chart to a bitmap image
        /// returns: the chart as a bitmap image
        /// </summary>
        /// <param name="chart">The chart to convert to an image</param>
        /// <returns>A bitmap representation of the chart</returns>
        private Bitmap ChartToImage(CartesianChart chart)
        {
            // Following code needed to "ensure" the chart is "rendered" in the correct
            // proporitions (SO allegedly):
            var viewbox = new System.Windows.Controls.Viewbox
            {
                Child = chart
            };
            // The chart is never shown in a window, so layout is run by hand here. Without it,
            // ActualWidth and ActualHeight stay zero and there is nothing to capture.
            viewbox.Measure(chart.RenderSize);
            viewbox.Arrange(new System.Windows.Rect(new System.Windows.Point(0, 0), chart.RenderSize));
            chart.Update(true, true);
            viewbox.UpdateLayout();

            System.Windows.Media.Imaging.PngBitmapEncoder pngImage = new System.Windows.Media.Imaging.PngBitmapEncoder();
            // At 96 DPI one device-independent unit is one pixel, so the 1500 by 600 chart gives a
            // 1500 by 600 image.
            System.Windows.Media.Imaging.RenderTargetBitmap targetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(
                (int)chart.ActualWidth, (int)chart.ActualHeight, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);

            targetBitmap.Render(chart);
            System.Windows.Media.Imaging.BitmapFrame img = System.Windows.Media.Imaging.BitmapFrame.Create(targetBitmap);
            pngImage.Frames.Add(img);
            using (var memoryStream = new System.IO.MemoryStream())
            {
                pngImage.Save(memoryStream);

                // A GDI+ Bitmap read from a stream needs that stream for its whole life. Copying
                // it into a new Bitmap lets the memory stream be disposed on return.
                using (var image = new Bitmap(memoryStream))
                {
                    return new Bitmap(image);
                }
            }
        }

        /// <summary>
        /// Disposes the series values and drops the fill mapper, whose closure holds the
        /// distribution and colour map, so the chart does not keep them alive.
        /// </summary>
        private void DisposeValues(CartesianChart chart)
        {
            foreach (LiveCharts.Definitions.Series.ISeriesView series in chart.Series)
            {
                if (series.Values is IDisposable disposable)
                    disposable.Dispose();

                series.Configuration = null;
            }
        }

        #endregion // Methods
    }
}
