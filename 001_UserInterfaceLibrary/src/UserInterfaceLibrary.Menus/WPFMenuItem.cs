namespace UserInterfaceLibrary.Menus
{
    /// <summary>
    /// An entry of the 3-D viewer's context menu (Viewer3DViewModel.ContextMenuItems); nothing in the tree makes one yet.
    /// </summary>
    public class WPFMenuItem
    {
    }
}
