namespace UtilitiesLib.TCPComms
{
    /// <summary>
    /// A message sent over TCP: its text, what to show and log about it, and its kind.
    /// </summary>
    public interface ICommunicationMessage
    {
        string Message { get; }

        string DisplayText { get; }

        TCPMessageType Type { get; }

        string LogString { get; }

        string MessageName { get; }
    }
}
