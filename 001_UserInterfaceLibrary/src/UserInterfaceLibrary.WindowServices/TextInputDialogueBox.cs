/*
 * Shows a modal text-entry dialog on the WPF dispatcher and blocks until it closes. It then writes
 * the dialog's final text back through the ref parameter and returns the view model's Result.
 */
using System;

namespace UserInterfaceLibrary.WindowServices
{

    public static class TextInputDialogueBox
    {
        public static bool Show(string message, string header, ref string inputText, string ok = null, string cancel = null)
        {
            bool result = false;
            // Copied to locals because C# does not allow a ref parameter to be captured by the
            // lambda.
            string initialText = inputText;
            string userEntry = inputText;
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                TextInputDialogueViewModel viewModel = new TextInputDialogueViewModel(header, message, initialText, ok, cancel);
                TextInputDialogueView dialog = new TextInputDialogueView(initialText) { DataContext = viewModel, WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen };
                dialog.ShowDialog();

                userEntry = viewModel.InputText;
                result = viewModel.Result;
            }));

            inputText = userEntry;

            return result;
        }
    }
}
