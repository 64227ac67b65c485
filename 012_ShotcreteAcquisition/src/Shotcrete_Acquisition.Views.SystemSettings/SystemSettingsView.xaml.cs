/*
 * When the view loads, the settings tab selection moves forward past hidden tabs until it reaches
 * a visible one.
 */
using Shotcrete_Acquisition.ViewModels;
using Shotcrete_Acquisition.ViewModels.SystemSettings;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Shotcrete_Acquisition.Views.SystemSettings
{
    public partial class SystemSettingsView : UserControl
    {
        public SystemSettingsView()
        {
            InitializeComponent();
            Loaded += ViewLoaded;
        }

        private void ViewLoaded(object sender, RoutedEventArgs e)
        {
            // Each pass steps the selection one tab forward and stops at the first visible tab;
            // with tabs 0 and 1 hidden and tab 2 visible, it goes 0, 1, 2 and then breaks. If
            // every tab from the selection onward is hidden, the selection stays on the last tab.
            for (var i = 0; i < SettingsTabControl.Items.Count; i++)
            {
                if (((TabItem)SettingsTabControl.SelectedItem).Visibility != Visibility.Visible)
                {
                    if (SettingsTabControl.SelectedIndex + 1 < SettingsTabControl.Items.Count)
                    {
                        SettingsTabControl.SelectedItem = SettingsTabControl.Items[SettingsTabControl.SelectedIndex + 1];
                    }
                }
                else
                {
                    break;
                }
            }
        }
    }
}
