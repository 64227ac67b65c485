namespace UserInterfaceLibrary.WindowServices
{
    /// <summary>
    /// The kind of a message shown to the user; it chooses the dialog's icon.
    /// </summary>
    public enum MessageType
    {
        Information,
        Warning,
        Error,
        UserInvoked,
        Info = Information
    }
}
