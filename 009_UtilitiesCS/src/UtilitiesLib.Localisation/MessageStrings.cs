namespace UtilitiesLib.Localisation
{
    /// <summary>
    /// Message texts of the utilities library.
    /// </summary>
    public static class MessageStrings
    {
        public const string REPORT_CREATED_AT = "A report has been created at:";
    }
}
