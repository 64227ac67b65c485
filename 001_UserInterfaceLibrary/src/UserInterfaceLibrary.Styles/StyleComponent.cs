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

        /// <summary>
        /// Colour of the 3-D viewer's selection boundaries and profile lines.
        /// </summary>
        public static Color DefaultViewerBoundaryColor => Color.FromArgb(0, 255, 0);

        /// <summary>
        /// Colour of the points selected in the 3-D viewer.
        /// </summary>
        public static Color DefaultSelectedPointsColor => Color.Yellow;

        public static Color Red => Color.Red;
    }
}
