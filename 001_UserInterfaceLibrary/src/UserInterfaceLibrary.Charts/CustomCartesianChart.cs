using System.Windows;
using LiveCharts;
using LiveCharts.Wpf;


namespace UserInterfaceLibrary.Charts
{
    public class CustomCartesianChart : CartesianChart
    {
        /// <summary>
        /// This function overrides the position of the popup
        /// </summary>
        /// <param name="senderPoint">This is the actual chart point</param>
        /// <returns></returns>
        protected override Point GetTooltipPosition(ChartPoint senderPoint)
        {
            // get the point values
            var x = senderPoint.ChartLocation.X;
            var y = senderPoint.ChartLocation.Y;
            // make sure the dview area is in bounds
            x = x > Canvas.ActualWidth / 2 ? x - DataTooltip.ActualWidth - 5 : x + 5;

            y = y > Canvas.ActualHeight / 2 ? y - DataTooltip.ActualHeight - 5 : y + 5;

            // return the point on the chart
            return new Point(x, y);
        }
    }
}
