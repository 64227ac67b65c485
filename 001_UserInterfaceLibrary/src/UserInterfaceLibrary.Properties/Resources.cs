using System.Drawing;

namespace UserInterfaceLibrary.Properties
{
    /// <summary>
    /// Images of the library: the message icons (the system's warning and error icons).
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Alert => SystemIcons.Warning.ToBitmap();

        internal static Bitmap Error => SystemIcons.Error.ToBitmap();
    }
}
