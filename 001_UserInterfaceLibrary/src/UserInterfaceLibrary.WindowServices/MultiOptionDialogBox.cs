/*
 * Shows a modal window offering several labelled actions and blocks until it closes. Each option
 * is given the window's Close as an extra action before the view model is built, so choosing any
 * option also closes the dialog.
 */
using System;
using UserInterfaceLibrary;
using UserInterfaceLibrary.WindowServices;

namespace UserInterfaceLibrary.WindowServices
{
    public static class MultiOptionDialogBox
    {
        public static void Show(string header, string message, params ActionWithLabel[] options)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => {
                MultiOptionDialogWindow window = new MultiOptionDialogWindow();
                // Must happen before ShowDialog, which blocks until the window is closed.
                foreach (ActionWithLabel option in options)
                {
                    option.AddFurtherAction(window.Close);
                }

                MultiOptionDialogWindowViewModel viewModel = new MultiOptionDialogWindowViewModel(header, message, options);
                window.DataContext = viewModel;
                window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                window.Topmost = true;
                window.ShowInTaskbar = false;
                window.ShowDialog();
                window.Close();
            }));
        }
    }
}
