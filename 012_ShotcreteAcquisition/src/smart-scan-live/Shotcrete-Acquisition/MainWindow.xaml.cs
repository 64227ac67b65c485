using Shotcrete;
using System;
using System.Windows;
using UtilitiesLib.Logs;

namespace Shotcrete_Acquisition
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }
    }
}
