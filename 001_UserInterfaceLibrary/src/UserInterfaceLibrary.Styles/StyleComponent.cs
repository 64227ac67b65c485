using System.Drawing;

namespace UserInterfaceLibrary.Styles
{
    /// <summary>
    /// Shared look of the user interface.
    /// </summary>
    public static class StyleComponent
    {
        /// <summary>
        /// Icon of information messages (the system's information icon).
        /// </summary>
        public static Bitmap InformationIcon => SystemIcons.Information.ToBitmap();
    }
}
