/*
 * Code-behind for the configurable colour map selector; it loads its XAML and exposes its
 * DataContext as the view model.
 */
using System.Windows;
using System.Windows.Controls;
using DataModel;

namespace UserInterfaceLibrary.ColourMaps.Controls
{
    /// <summary>
    /// Interaction logic for SelectConfigurableColourMapView.xaml
    /// </summary>
    public partial class SelectConfigurableColourMapView : UserControl
    {
        public SelectConfigurableColourMapView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when the DataContext is not a SelectConfigurableColourMapViewModel.
        /// </summary>
        public SelectConfigurableColourMapViewModel ViewModel
        {
            get => DataContext as SelectConfigurableColourMapViewModel;
        }
    }
}
