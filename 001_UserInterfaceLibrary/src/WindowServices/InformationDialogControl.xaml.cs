/*
 * Supplies the header, message, button caption and icon for an information dialog. OkCommand
 * closes the window passed as its command parameter. The icon follows the message type:
 * Information uses the style icon, Warning the alert resource, and Error or any other value the
 * error resource.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using UserInterfaceLibrary.Localisation;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.Styles;
using UserInterfaceLibrary.WindowServices;
using drawing = System.Drawing;

namespace UserInterfaceLibrary.WindowServices
{
    public class InformationDialogControlViewModel : ViewModel
    {
        public string Header { get; private set; }

        public string Message { get; private set; }

        public string ButtonText { get; private set; } = UIStrings.OK;

        public drawing.Bitmap Icon { get; private set; }

        public ICommand OkCommand { get; private set; }

        public InformationDialogControlViewModel(string header, string message, MessageType messageType, string buttonText = null) : base(false)
        {
            Header = header;
            Message = message;
            // Null, empty or whitespace-only text keeps the localised OK caption.
            if (!String.IsNullOrWhiteSpace(buttonText))
            {
                ButtonText = buttonText;
            }
            OkCommand = new UtilitiesLib.GenericCommand<Window>(w =>
                {
                    w.Close();
                });
            SetMessageIcon(messageType);
        }

        private void SetMessageIcon(MessageType type)
        {
            switch (type)
            {
                case MessageType.Information:
                    Icon = StyleComponent.InformationIcon;
                    break;
                case MessageType.Warning:
                    Icon = Properties.Resources.Alert;
                    break;

                // Unknown enum values fall through to the error icon.
                case MessageType.Error:
                default:
                    Icon = Properties.Resources.Error;
                    break;
            }
        }
    }
}
