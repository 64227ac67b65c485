/*
 * Shows the parameter view as a maximized, borderless modal window around whatever data context it
 * is given. It raises Closed once the dialog returns and then detaches the context and content
 * from the window. Unlike ExistingProjectViewWindowService it makes no type check on the context
 * and never sets IsCancelled itself.
 */
using System;
using System.Windows;
using Shotcrete_Acquisition.ViewModels;
using Shotcrete_Acquisition.Views;
using Shotcrete;

namespace Shotcrete_Acquisition.Services
{
    public class ParameterViewWindowService : IWindowService
    {
        private Window m_Userwindow;
        public bool m_IsCancelled = false;
        public event EventHandler Closed;
        public ParameterViewWindowService()
        {
        }

        public void ShowWindow(object dataContext, string tag)
        {
            m_Userwindow = new Window();
            m_Userwindow.Title = tag;
            m_Userwindow.WindowState = WindowState.Maximized;
            m_Userwindow.WindowStyle = WindowStyle.None;
            m_Userwindow.DataContext = dataContext;
            m_Userwindow.Content = new ParameterView();
            m_Userwindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            m_Userwindow.ShowDialog();

            Closed?.Invoke(this, EventArgs.Empty);
            m_Userwindow.DataContext = null;
            m_Userwindow.Content = null;
        }

        public void CloseWindow()
        {
            // Does nothing before the first ShowWindow or once the window is no longer visible.
            if (m_Userwindow == null || !m_Userwindow.IsVisible)
                return;

            m_Userwindow.Close();
        }

        public bool IsCancelled
        {
            get => m_IsCancelled;
            set => m_IsCancelled = value;
        }
    }
}
