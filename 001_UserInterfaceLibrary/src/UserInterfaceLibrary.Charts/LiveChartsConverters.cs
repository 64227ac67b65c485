using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LiveCharts;
using LiveCharts.Wpf;

namespace UserInterfaceLibrary.Charts
{
    /// <summary>
    /// This static class extracts a body of logic that is useful for the 
    /// LiveChart graphs
    /// </summary>
    public static class LiveChartsConverters
    {
        public static Bitmap ChartToImage(CartesianChart chart)
        {
            // Create a new viewbox that contains our chart
            Viewbox chartHolder = new Viewbox() { Child = chart };
            chartHolder.Measure(chart.RenderSize);
            chartHolder.Arrange(new Rect(new System.Windows.Point(0, 0), chart.RenderSize));
            chart.Update(true, true);
            chartHolder.UpdateLayout();

            // manifest the chart based a specify PngBitmapEncoder (bitmap to material stream converter)
            var encoder = new PngBitmapEncoder();
            var target = new RenderTargetBitmap((int) chart.ActualWidth, (int) chart.ActualHeight, 96, 96,
                PixelFormats.Pbgra32);
            target.Render(chart);
            var bitmapFrame = BitmapFrame.Create(target);
            encoder.Frames.Add(bitmapFrame);

            // save to memory - pushes the data into a  memory stream
            var memoryStream = new MemoryStream();
            encoder.Save(memoryStream);
            memoryStream.Position = 0;

            // Create a bitmap image from the given memory stream
            var bitmap = new Bitmap(memoryStream);
            return bitmap;
        }
    }
}
