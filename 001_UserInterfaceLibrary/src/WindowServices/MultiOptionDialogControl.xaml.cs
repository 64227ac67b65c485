/*
 * Supplies a dialog's header, message and one labelled action per button. The constructor's params
 * array becomes ButtonList directly, so calling it with no actions gives an empty list rather than
 * null.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using UserInterfaceLibrary.WindowServices;
using UtilitiesLib;
using UserInterfaceLibrary.MVVMComponents;

namespace UserInterfaceLibrary.WindowServices
{
    public class MultiOptionDialogWindowViewModel : ViewModel
    {
        public System.Collections.Generic.IEnumerable<ActionWithLabel> ButtonList { get; set; }

        public string Message { get; set; }
        public string Header { get; set; }

        public MultiOptionDialogWindowViewModel(string header, string message, params ActionWithLabel[] actions) : base(false)
        {
            ButtonList = actions;
            Header = header;
            Message = message;
        }
    }
}
