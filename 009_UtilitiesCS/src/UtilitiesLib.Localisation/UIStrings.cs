namespace UtilitiesLib.Localisation
{
    /// <summary>
    /// Captions of the utilities library.
    /// </summary>
    public static class UIStrings
    {
        public const string REPORT = "Report";
    }
}
