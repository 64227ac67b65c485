namespace UtilitiesLib.Encryption
{
    /// <summary>
    /// A key shared with a client for a user session (held by <see cref="UtilitiesLib.Authentication.SessionToken"/>).
    /// </summary>
    public class EncryptionKey
    {
    }
}
