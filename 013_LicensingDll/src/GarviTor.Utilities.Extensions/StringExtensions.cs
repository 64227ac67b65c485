namespace GarviTor.Utilities.Extensions
{
    public static class StringExtensions
    {
        public static bool NotNullOrEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }
    }
}
