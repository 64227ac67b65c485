namespace Utilities.Constants
{
    /// <summary>
    /// Names of the company GarviTor.
    /// </summary>
    public static class GarviTor
    {
        public static string Name => "GarviTor";
    }
}
