/*
 * Holds the header and message text for the loading dialog. Both are set at construction and are
 * read-only from outside.
 */
namespace UserInterfaceLibrary.WindowServices
{
    public class LoadingDialogControlViewModel
    {
        public string Header { get; private set; }
        public string Message { get; private set; } 

        public LoadingDialogControlViewModel(string header, string message)
        {
            Header = header;
            Message = message;
        }
    }
}
