/*
 * Shows a message in a styled, screen-centred, topmost modal window that is kept off the taskbar.
 * Once the user dismisses the window, it raises Closed.
 */
using DataModel;
using System;
using System.Windows;
using System.Windows.Controls;
using UserInterfaceLibrary.Dialog;

namespace UserInterfaceLibrary.WindowServices
{
    public class MessageDialogService : IWindowDialogService
    {
        private IDataProvider m_DataProvider;
        private System.Windows.Style m_WindowStyle;
        private string m_Message;

        public event EventHandler Closed;

        internal MessageDialogService(string message, System.Windows.Style windowStyle)
        {
            m_WindowStyle = windowStyle;
            m_Message = message;
        }
        
        public void ShowDialog()
        {
            var win = new MessageDialog(m_Message);

            win.Style = m_WindowStyle;
            win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            win.Topmost = true;
            win.ShowInTaskbar = false;            

            win.ShowDialog();

            // Raised only after ShowDialog returns, so subscribers run once the window has closed.
            // Nothing happens if there are no subscribers.
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}
