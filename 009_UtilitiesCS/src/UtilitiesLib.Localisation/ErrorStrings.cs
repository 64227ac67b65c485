namespace UtilitiesLib.Localisation
{
    /// <summary>
    /// Error texts of the utilities library.
    /// </summary>
    public static class ErrorStrings
    {
        public const string NO_TCP_CONNECTION = "There is no TCP connection.";
    }
}
