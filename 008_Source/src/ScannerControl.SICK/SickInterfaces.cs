namespace ScannerControl.SICK
{
    /// <summary>
    /// An established connection to a Sick scanner.
    /// </summary>
    interface ISickSession : System.IDisposable
    {
        string Send(ISickTelegram telegram);
        void SendAndParse(ISickTelegram telegram);
    }

    /// <summary>
    /// The shared behaviour of every telegram in a sick scanner.
    /// </summary>
    interface ISickTelegram
    {
        /// <summary>
        /// The text sent to the scanner for this telegram.
        /// </summary>
        string TelegramString { get; }
        /// <summary>
        /// Takes the reply to this same telegram.
        /// </summary>
        void ParseResponse(string response);
    }
}
