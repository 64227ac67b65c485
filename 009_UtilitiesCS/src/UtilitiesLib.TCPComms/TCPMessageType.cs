namespace UtilitiesLib.TCPComms
{
    /// <summary>
    /// The kind of a TCP message.
    /// </summary>
    public enum TCPMessageType
    {
        RequestMessage
    }
}
