/*
 * Asks a yes/no question in a modal window on the WPF dispatcher and returns the view model's
 * Result after the window closes. The one-argument overload uses the localised confirmation
 * caption and passes null for both button texts.
 */
using UserInterfaceLibrary.Localisation;

namespace UserInterfaceLibrary.WindowServices
{

    public static class YesNoConfirmationDialogBox
    {
        public static bool Show(string message)
        {
            return Show(message, UIStrings.CONFIRMATION, null, null);
        }  
       
        public static bool Show(string message, string header, string yes = null, string no = null)
        {
            // Assigned inside the lambda and read after Invoke, which runs the lambda
            // synchronously and returns only after the dialog has closed.
            bool result = false;
            System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                YesNoConfirmationDialogControlViewModel viewModel = new YesNoConfirmationDialogControlViewModel(header, message, true, yes, no);
                YesNoConfirmationDialogControl dialogControl = new YesNoConfirmationDialogControl() { DataContext = viewModel, WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen };
                dialogControl.ShowDialog();

                result = viewModel.Result;
            }));

            return result;
        }
    }
}
