using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer.UIBehaviours
{
    /// <summary> Factory to controll the instatiation of IKeyboard behaviours</summary>
    public static class KeyboardBehaviourFactory
    {
        /// <summary>
        /// Creates a standard keyboard behaviour with a specified move distance.
        /// </summary>
        /// <param name="view">The view to add the behaviour to</param>
        /// <param name="move_distance">The movement distance for the keyboard shortcuts</param>
        public static IKeyboardBehaviour
            CreateStandardKeyboardBehaviourWithMoveDistance(IViewable<I3DViewerViewModel> view, double move_distance)
        {
            // move_distance is passed on as given. Its range is up to StandardKeyboardBehaviour.
            return new StandardKeyboardBehaviour(view, move_distance);
        }

        /// <summary>
        /// Creates a standard keyboard behaviour
        /// </summary>
        /// <param name="view">The view to add the behaviour to</param>
        public static IKeyboardBehaviour
            CreateStandardKeyboardBehaviour(IViewable<I3DViewerViewModel> view)
        {
            // This leaves the move distance to StandardKeyboardBehaviour's own default.
            return new StandardKeyboardBehaviour(view);
        }

        /// <summary>
        /// Creates no keyboard behaviour
        /// </summary>
        public static IKeyboardBehaviour CreateNoKeyboardBehaviour()
        {
            // Returns a fresh no-op behaviour, so a keyboard slot can be filled without any
            // action.
            return new NoBehaviourKeyboardBehaviour();
        }
    }
}
