/*
 * Wraps a non-modal, always-on-top loading window. The constructor builds and places it, while
 * Show and Close run their window calls on the WPF application's dispatcher.
 */
using System;
using UserInterfaceLibrary.WindowServices;

namespace UserInterfaceLibrary.WindowServices
{
    public class LoadingDialogBox
    {
        LoadingDialogControl m_Dialog;

        public LoadingDialogBox(string message, string caption)
        {
            m_Dialog = new LoadingDialogControl();
            LoadingDialogControlViewModel viewModel = new LoadingDialogControlViewModel(caption, message);
            m_Dialog.DataContext = viewModel;
            m_Dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            m_Dialog.Topmost = true;
            m_Dialog.ShowInTaskbar = false;           
        }

        public void Show()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // Uses Show rather than ShowDialog, so this returns at once and the caller must
                // call Close later.
                m_Dialog.Show();
            }));          
        }

        public void Close()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                m_Dialog?.Close();
            }));
        }

    }
}
