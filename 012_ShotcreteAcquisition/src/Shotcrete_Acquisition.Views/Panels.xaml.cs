using System.Windows;

namespace Shotcrete_Acquisition.Views
{
    /// <summary>
    /// The DataTemplates of the program's panels (settings tabs, scan items, VMT alert, selected point, laser monitor,
    /// Align calibration steps and results), merged into App.xaml's resources.
    /// </summary>
    public partial class Panels : ResourceDictionary
    {
        public Panels()
        {
            InitializeComponent();
        }
    }
}
