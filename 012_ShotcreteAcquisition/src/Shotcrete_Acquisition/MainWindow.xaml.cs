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
            // The main view model sets up the database and users and runs the licence check (App.ApplicationStartup).
            DataContext = new ViewModels.MainViewModel();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }
    }
}
