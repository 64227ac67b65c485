/*
 * Code-behind that keeps two ellipses circular and sized to their grid cells: on every grid
 * resize, each ellipse gets a diameter of 90% of the smaller of its cell's height and width.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Shotcrete_Acquisition.Views
{
    /// <summary>
    /// Interaction logic for ScannerControlView.xaml
    /// </summary>
    public partial class ScannerControlView : UserControl
    {
        private const Double s_EllipseMargin = 0.9;

        #region Constructors

        public ScannerControlView()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        private void MyGridSizeChanged(Object sender, SizeChangedEventArgs e)
        {
            var grid = sender as Grid;
            if (grid == null) return;

            SetEllipseSize(grid, AlignConnectionEllipse);
            SetEllipseSize(grid, TargetIdentificationEllipse);
        }

        private void SetEllipseSize(Grid grid, Ellipse ellipse)
        {
            // The row and column indices of the ellipse must exist in the grid's definitions, so
            // that these laid-out cell sizes can be read.
            var gridHeight = grid.RowDefinitions[Grid.GetRow(ellipse)].ActualHeight;
            var gridWidth = grid.ColumnDefinitions[Grid.GetColumn(ellipse)].ActualWidth;

            // For a 200 by 150 cell, the diameter is 150 × 0.9 = 135.
            var eDiameter = Math.Min(gridHeight, gridWidth) * s_EllipseMargin;
            ellipse.Height = eDiameter;
            ellipse.Width = eDiameter;
        }

        /// <summary>
        /// Returning null means no automation peer is created for this control.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer() => null;
        #endregion Methods
    }
}
