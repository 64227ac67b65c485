/*
 * Bundles an error message, its caption and a message category; the three values are set once, by
 * the constructor.
 */
using UserInterfaceLibrary.WindowServices;

namespace Shotcrete.ScannerControllers
{
    public class ExtendedErrorMessage
    {
        public string Message { get; private set; }
        public string Caption { get; private set; }
        public MessageType Category { get; private set; }

        public ExtendedErrorMessage(string message, string caption, MessageType type)
        {
            Message = message;
            Caption = caption;
            Category = type;
        }
    }
}
