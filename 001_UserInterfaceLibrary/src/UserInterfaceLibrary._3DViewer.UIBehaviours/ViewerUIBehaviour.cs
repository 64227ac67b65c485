using System;
using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer.UIBehaviours
{
    /// <summary>
    /// The viewer's behaviours; a behaviour not given does nothing. A behaviour replaced by another is disposed
    /// (which releases what it holds, e.g. its handler of the view's updates).
    /// </summary>
    public class ViewerUIBehaviour : IViewerUIBehaviour
    {
        private IMouseButtonBehaviour m_Left = new NoBehaviourMouseBehaviour();
        private IMouseButtonBehaviour m_Middle = new NoBehaviourMouseBehaviour();
        private IMouseButtonBehaviour m_Right = new NoBehaviourMouseBehaviour();
        private IMouseButtonBehaviour m_Both = new NoBehaviourMouseBehaviour();
        private IScrollWheelBehaviour m_ScrollWheel = new NoScrollWheelBehaviour();
        private IKeyboardBehaviour m_Keyboard = new NoBehaviourKeyboardBehaviour();

        public IMouseButtonBehaviour LeftMouseButtonBehaviour
        {
            get => m_Left;
            set => m_Left = Replace(m_Left, value ?? new NoBehaviourMouseBehaviour());
        }

        public IMouseButtonBehaviour MiddleMouseButtonBehaviour
        {
            get => m_Middle;
            set => m_Middle = Replace(m_Middle, value ?? new NoBehaviourMouseBehaviour());
        }

        public IMouseButtonBehaviour RightMouseButtonBehaviour
        {
            get => m_Right;
            set => m_Right = Replace(m_Right, value ?? new NoBehaviourMouseBehaviour());
        }

        public IMouseButtonBehaviour BothMouseButtonBehaviour
        {
            get => m_Both;
            set => m_Both = Replace(m_Both, value ?? new NoBehaviourMouseBehaviour());
        }

        public IScrollWheelBehaviour ScrollWheelBehaviour
        {
            get => m_ScrollWheel;
            set => m_ScrollWheel = Replace(m_ScrollWheel, value ?? new NoScrollWheelBehaviour());
        }

        public IKeyboardBehaviour KeyboardBehaviour
        {
            get => m_Keyboard;
            set => m_Keyboard = Replace(m_Keyboard, value ?? new NoBehaviourKeyboardBehaviour());
        }

        public void PaintAll2D(IGraphics context)
        {
            m_Left.Paint2D(context, context.Width, context.Height);
            m_Middle.Paint2D(context, context.Width, context.Height);
            m_Right.Paint2D(context, context.Width, context.Height);
            m_Both.Paint2D(context, context.Width, context.Height);
            m_ScrollWheel.Paint2D(context, context.Width, context.Height);
        }

        public void Dispose()
        {
            foreach (var behaviour in new object[] { m_Left, m_Middle, m_Right, m_Both, m_ScrollWheel, m_Keyboard })
            {
                (behaviour as IDisposable)?.Dispose();
            }
        }

        private static T Replace<T>(T old, T value)
        {
            if (!ReferenceEquals(old, value))
            {
                (old as IDisposable)?.Dispose();
            }
            return value;
        }
    }
}
