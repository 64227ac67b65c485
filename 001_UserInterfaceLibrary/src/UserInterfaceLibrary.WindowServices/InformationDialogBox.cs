/*
 * Shows a modal message window on the WPF application's dispatcher and lets another caller close
 * it. The open window is kept in a static field until ShowDialog returns, and Close acts on that
 * field, so only the most recent window is tracked.
 */
using System;

namespace UserInterfaceLibrary.WindowServices
{

    public static class InformationDialogBox
    {
        static InformationDialogControl m_Window;

        public static void Show(string message, string caption, MessageType type = MessageType.Information, string buttonText = null)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                InformationDialogControlViewModel viewModel = new InformationDialogControlViewModel(caption, message, type, buttonText);
                m_Window = new InformationDialogControl();
                m_Window.DataContext = viewModel;
                m_Window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                m_Window.ShowDialog();
                m_Window.DataContext = null;
                m_Window = null;
            }));
        }

        public static void Close()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
               // Does nothing when no window is open, because the field is null before Show and
               // after its dialog returns.
               m_Window?.Close();
            }));
        }
    }
}
