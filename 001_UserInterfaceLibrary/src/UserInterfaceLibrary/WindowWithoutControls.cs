using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace UserInterfaceLibrary
{
    /// <summary>
    /// A window whose title bar has no system menu, minimise, maximise or close buttons: the dialog closes itself
    /// (e.g. a progress box, or a dialog left through its own buttons).
    /// </summary>
    public class WindowWithoutControls : Window
    {
        private const int s_GwlStyle = -16;
        private const int s_WsSysMenu = 0x80000;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        public WindowWithoutControls()
        {
            SourceInitialized += (sender, e) =>
            {
                IntPtr handle = new WindowInteropHelper(this).Handle;
                SetWindowLong(handle, s_GwlStyle, GetWindowLong(handle, s_GwlStyle) & ~s_WsSysMenu);
            };
        }
    }
}
