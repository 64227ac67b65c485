// STAND-IN for LiveCharts and LiveCharts.Wpf 0.9 (the chart library of 001's CustomCartesianChart and
// LiveChartsConverters, and of 004's thickness-distribution chart), which no package registry serves (LiveChartsCore 2
// has another API). It holds only the members those parts use, in one assembly. It is a plain renderer: a
// CartesianChart draws the columns of its column series (height by the mapper's Y, colour by its Fill) with the labels
// of its first X axis, and on hovering a column shows the value in DataTooltip at GetTooltipPosition. No animation,
// legend, grid or other series kind.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using LiveCharts.Configurations;
using LiveCharts.Definitions.Series;

namespace LiveCharts
{
    public interface IChartValues : IList
    {
    }

    public class ChartValues<T> : List<T>, IChartValues
    {
        public ChartValues()
        {
        }

        public ChartValues(IEnumerable<T> values) : base(values)
        {
        }
    }

    public class SeriesCollection : List<ISeriesView>
    {
    }

    /// <summary>
    /// A point of a series as drawn: ChartLocation is where it is on the chart's canvas.
    /// </summary>
    public class ChartPoint
    {
        public ChartPoint(Point chartLocation)
        {
            ChartLocation = chartLocation;
        }

        public Point ChartLocation { get; }
    }
}

namespace LiveCharts.Definitions.Series
{
    public interface ISeriesView
    {
        IChartValues Values { get; set; }

        object Configuration { get; set; }
    }
}

namespace LiveCharts.Configurations
{
    public static class Mappers
    {
        public static CartesianMapper<T> Xy<T>()
        {
            return new CartesianMapper<T>();
        }
    }

    /// <summary>
    /// How the values of a series are drawn: their X (from the value and its index), Y and fill.
    /// </summary>
    public class CartesianMapper<T> : IPointMapper
    {
        private Func<T, int, double> m_X = (value, index) => index;
        private Func<T, double> m_Y = value => Convert.ToDouble(value);
        private Func<T, object> m_Fill;

        public CartesianMapper<T> X(Func<T, int, double> x) { m_X = x; return this; }

        public CartesianMapper<T> Y(Func<T, double> y) { m_Y = y; return this; }

        public CartesianMapper<T> Fill(Func<T, object> fill) { m_Fill = fill; return this; }

        double IPointMapper.X(object value, int index) => m_X((T)value, index);

        double IPointMapper.Y(object value) => m_Y((T)value);

        Brush IPointMapper.Fill(object value) => m_Fill?.Invoke((T)value) as Brush;
    }

    internal interface IPointMapper
    {
        double X(object value, int index);

        double Y(object value);

        Brush Fill(object value);
    }
}

namespace LiveCharts.Wpf
{
    public class ColumnSeries : ISeriesView
    {
        public IChartValues Values { get; set; }

        public object Configuration { get; set; }
    }

    public class Axis : Control
    {
        public string Title { get; set; }

        public IList<string> Labels { get; set; }

        public double MinValue { get; set; } = double.NaN;
    }

    public class AxesCollection : List<Axis>
    {
    }

    public class CartesianChart : UserControl
    {
        private const double s_LabelBand = 40;

        public CartesianChart()
        {
            Content = Canvas;
            SizeChanged += (sender, e) => Update(false, true);
        }

        public bool DisableAnimations { get; set; }

        public SeriesCollection Series { get; set; }

        public AxesCollection AxisX { get; set; }

        public AxesCollection AxisY { get; set; }

        /// <summary>
        /// The surface the chart is drawn on.
        /// </summary>
        public Canvas Canvas { get; } = new Canvas();

        /// <summary>
        /// The tooltip shown over a hovered column.
        /// </summary>
        public UserControl DataTooltip { get; } = new UserControl { Background = Brushes.White, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Padding = new Thickness(4) };

        /// <summary>
        /// Where the tooltip of a point goes: by default at the point.
        /// </summary>
        protected virtual Point GetTooltipPosition(ChartPoint senderPoint)
        {
            return senderPoint.ChartLocation;
        }

        /// <summary>
        /// Draws the chart again at its present size.
        /// </summary>
        public void Update(bool restartView, bool force)
        {
            Canvas.Children.Clear();
            double width = ActualWidth > 0 ? ActualWidth : Width;
            double height = (ActualHeight > 0 ? ActualHeight : Height) - s_LabelBand;
            List<ISeriesView> series = Series?.Where(s => s is ColumnSeries && s.Values != null && s.Values.Count > 0).ToList();
            if (series == null || series.Count == 0 || double.IsNaN(width) || double.IsNaN(height) || height <= 0)
                return;

            var columns = series.SelectMany(s => s.Values.Cast<object>().Select((value, index) => (s, value, index))).ToList();
            double Y((ISeriesView s, object value, int index) c) => (c.s.Configuration as IPointMapper)?.Y(c.value) ?? Convert.ToDouble(c.value);
            double X((ISeriesView s, object value, int index) c) => (c.s.Configuration as IPointMapper)?.X(c.value, c.index) ?? c.index;

            double minimum = AxisY?.FirstOrDefault() is Axis yAxis && !double.IsNaN(yAxis.MinValue) ? yAxis.MinValue : Math.Min(0, columns.Min(Y));
            double maximum = Math.Max(columns.Max(Y), minimum + 1e-9);
            int slots = (int)Math.Ceiling(columns.Max(X)) + 1;
            double slotWidth = width / slots;
            int seriesIndex = 0;
            foreach (ISeriesView s in series)
            {
                foreach (var column in columns.Where(c => c.s == s))
                {
                    double value = Y(column);
                    double top = height * (1 - (value - minimum) / (maximum - minimum));
                    double left = X(column) * slotWidth + slotWidth * (0.1 + 0.8 * seriesIndex / series.Count);
                    var bar = new Rectangle
                    {
                        Width = 0.8 * slotWidth / series.Count,
                        Height = Math.Max(0, height - top),
                        Fill = (s.Configuration as IPointMapper)?.Fill(column.value) ?? Brushes.SteelBlue
                    };
                    Place(bar, left, top);
                    var point = new ChartPoint(new Point(left + bar.Width / 2, top));
                    bar.MouseEnter += (sender, e) => ShowTooltip(point, value);
                    bar.MouseLeave += (sender, e) => Canvas.Children.Remove(DataTooltip);
                }
                seriesIndex++;
            }

            IList<string> labels = AxisX?.FirstOrDefault()?.Labels;
            for (int i = 0; labels != null && i < Math.Min(labels.Count, slots); i++)
            {
                Place(new TextBlock { Text = labels[i], Width = slotWidth, TextAlignment = TextAlignment.Center, FontSize = AxisX[0].FontSize, Foreground = AxisX[0].Foreground }, i * slotWidth, height + 2);
            }
            if (AxisX?.FirstOrDefault()?.Title is string title)
                Place(new TextBlock { Text = title, Width = width, TextAlignment = TextAlignment.Center, FontSize = AxisX[0].FontSize, Foreground = AxisX[0].Foreground }, 0, height + s_LabelBand / 2);
        }

        private void ShowTooltip(ChartPoint point, double value)
        {
            DataTooltip.Content = value.ToString("G4");
            Canvas.Children.Remove(DataTooltip);
            Canvas.Children.Add(DataTooltip);
            DataTooltip.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            DataTooltip.Arrange(new Rect(DataTooltip.DesiredSize));
            Point position = GetTooltipPosition(point);
            Canvas.SetLeft(DataTooltip, position.X);
            Canvas.SetTop(DataTooltip, position.Y);
        }

        private void Place(UIElement element, double left, double top)
        {
            Canvas.SetLeft(element, left);
            Canvas.SetTop(element, top);
            Canvas.Children.Add(element);
        }
    }
}
