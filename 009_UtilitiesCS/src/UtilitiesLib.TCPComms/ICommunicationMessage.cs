namespace UtilitiesLib.TCPComms
{
    /// <summary>
    /// A message sent over TCP: its text.
    /// </summary>
    public interface ICommunicationMessage
    {
        string Message { get; }
    }
}
