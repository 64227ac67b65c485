/*
 * Shows a given UserControl in a new modal window on each ShowWindow call; set ResizeMode and
 * ShowTitleBar beforehand. ShowDialog blocks until the window closes, then Closed is raised and
 * the content and data context are detached so the same control can be hosted again. CloseWindow
 * ends the current dialog from elsewhere, and IsCancelled is a plain flag that this class never
 * sets.
 */
using System;
using System.Windows.Controls;
using UserInterfaceLibrary.WindowServices;


namespace UserInterfaceLibrary.WindowServices
{
    public class GeneralWindowService
    {
        public System.Windows.ResizeMode ResizeMode { get; set; }

        public bool ShowTitleBar { get; set; }

        public GeneralWindowService(UserControl content)
        {
            m_WindowContent = content;

        }

        public void ShowWindow(object dataContext, string tag, bool sizeToContent = false)
        {
            m_Userwindow = new System.Windows.Window();
            m_Userwindow.Title = tag;

            m_Userwindow.ResizeMode = ResizeMode;
            if (sizeToContent)
            {
                m_Userwindow.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            }
            else
            {
                // Without sizing to content the window opens maximised.
                m_Userwindow.WindowState = System.Windows.WindowState.Maximized;
            }
            // With no title bar the window has no border or caption buttons.
            m_Userwindow.WindowStyle = ShowTitleBar ? System.Windows.WindowStyle.SingleBorderWindow : System.Windows.WindowStyle.None;
            m_Userwindow.DataContext = dataContext;
            m_Userwindow.Content = m_WindowContent;
            m_Userwindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            m_Userwindow.DataContext = dataContext;
            // Blocks until the window closes.
            m_Userwindow.ShowDialog();
            Closed?.Invoke(this, EventArgs.Empty);
            // A WPF element can have only one logical parent, so detaching lets the UserControl be
            // placed in the next window.
            m_Userwindow.Content = null;
            m_Userwindow.DataContext = null;
        }

        public void CloseWindow()
        {
            // Returns quietly if no window was ever shown or it is already closed.
            if (m_Userwindow == null || m_Userwindow.IsVisible == false)
            {
                return;
            }
            m_Userwindow.Close();
        }

        public event EventHandler Closed;

        private System.Windows.Window m_Userwindow;

        private UserControl m_WindowContent;

        public bool m_IsCancelled;


        public bool IsCancelled
        {
            get
            {
                return m_IsCancelled;
            }

            set
            {
                m_IsCancelled = value;
            }
        }
    }
}
