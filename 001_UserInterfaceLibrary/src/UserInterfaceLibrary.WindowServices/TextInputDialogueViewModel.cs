/*
 * Holds a text-input dialog's captions and the edited text. OK and Cancel each take the window as
 * their command parameter, set Result and then close it. Callers therefore read Result and
 * InputText after the window has closed.
 */
using UserInterfaceLibrary.Localisation;
using UserInterfaceLibrary.MVVMComponents;
using System;
using System.Windows;
using UtilitiesLib;

namespace UserInterfaceLibrary.WindowServices
{
    public class TextInputDialogueViewModel : ViewModel
    {
        public string Header { get; private set; }

        public string Message { get; private set; }

        /// <summary>
        /// Localised defaults, replaced only when the constructor gets a non-empty caption.
        /// </summary>
        public string Ok { get; private set; } = UIStrings.OK;

        public string Cancel { get; private set; } = UIStrings.CANCEL;

        public bool Result { get; private set; }

        /// <summary>
        /// The public setter lets the binding write edits back, and Cancel does not revert them, so
        /// check Result before using the text.
        /// </summary>
        public string InputText { get; set; }

        public System.Windows.Input.ICommand OkCommand { get; private set; }
        public System.Windows.Input.ICommand CancelCommand { get; private set; }

        public TextInputDialogueViewModel(string header, string message, string initialText, string ok = null, string cancel = null) : base(false)
        {
            Header = header;
            Message = message;
            InputText = initialText;
            // Null and empty both keep the default, but whitespace-only text replaces it.
            if (!String.IsNullOrEmpty(ok))
            {
                Ok = ok;
            }
            if (!String.IsNullOrEmpty(cancel))
            {
                Cancel = cancel;
            }
            // Result is set before Close, so handlers of the window's Closed event already see it.
            OkCommand = new GenericCommand<Window>(w =>
                {
                    Result = true;
                    w.Close();
                });
            CancelCommand = new GenericCommand<Window>(w =>
            {
                Result = false;
                w.Close();
            });
        }
    }
}
