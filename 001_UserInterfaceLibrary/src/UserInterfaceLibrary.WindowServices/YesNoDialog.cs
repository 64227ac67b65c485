/*
 * Shows a YesNoConfirmationDialog in a styled, screen-centred, topmost window kept off the
 * taskbar. After the window closes, it copies the window's Result and then raises Closed. The
 * caption and the warning triangle are optional.
 */
using DataModel;
using MathsLib;
using System;
using System.Windows;
using UserInterfaceLibrary.Dialog;
using UtilitiesLib.Extensions;

namespace UserInterfaceLibrary.WindowServices
{
    public class YesNoDialog : IWindowDialogService
    {
        private IDataProvider m_DataProvider;
        private System.Windows.Style m_WindowStyle;
        private string m_Message;

        private string m_Caption;

        private bool m_Result;
        public bool Result
        {
            get { return m_Result; }
        }

        private bool m_ShowYellowTriangle;

        public event EventHandler Closed;

        internal YesNoDialog(string message, System.Windows.Style windowStyle, bool showYellowTriangle, string caption = "")
        {
            m_Caption = caption;
            m_WindowStyle = windowStyle;
            m_Message = message;
            m_ShowYellowTriangle = showYellowTriangle;
        }

        public void ShowDialog()
        {
            var win = new YesNoConfirmationDialog(m_Message);
            // A caption replaces the window title only when it is non-empty; the default empty
            // caption keeps the window's own title.
            if (m_Caption.NotNullOrEmpty())
            {
                win.Title = m_Caption;
            }
            win.Style = m_WindowStyle;
            win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            win.Topmost = true;
            win.ShowInTaskbar = false;
            // Collapsed removes the triangle from the layout entirely, so it leaves no empty gap.
            win.YellowTriangleImage.Visibility = m_ShowYellowTriangle ? Visibility.Visible : Visibility.Collapsed;


            win.ShowDialog();
            // Read only after the modal loop ends, when the window has settled its answer.
            m_Result = win.Result;

            // Raised after Result is stored, so subscribers can read it. Nothing happens if there
            // are no subscribers.
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}
