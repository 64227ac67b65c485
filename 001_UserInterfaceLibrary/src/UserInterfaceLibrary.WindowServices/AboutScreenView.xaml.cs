using System.Windows;

namespace UserInterfaceLibrary.WindowServices
{
    /// <summary>
    /// The About screen: the product image, version, the licences installed and a link to the EULA (AboutScreenViewModel).
    /// </summary>
    public partial class AboutScreenView : Window
    {
        public AboutScreenView()
        {
            InitializeComponent();
        }
    }
}
