namespace UtilitiesLib.Extensions
{
    // The string extension that 001 uses. If another part's branch brings a NotNullOrEmpty of its own into
    // UtilitiesLib.Extensions, keep one of the two.
    public static class NullOrEmptyStringExtensions
    {
        public static bool NotNullOrEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }
    }
}
