namespace Utilities.Constants
{
    /// <summary>
    /// HTML markup used when building HTML text.
    /// </summary>
    public static class HTML
    {
        public const string LineBreakTag = "<br>";
    }
}
