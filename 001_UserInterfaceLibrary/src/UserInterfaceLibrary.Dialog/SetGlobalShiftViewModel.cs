using System;
using System.Windows.Input;
using PointsLib;
using UserInterfaceLibrary.MVVMComponents;
using UtilitiesLib;
using static UserInterfaceLibrary.WindowServices.SetGlobalShiftDialog;

namespace UserInterfaceLibrary.Dialog
{
    /// <summary>
    /// Asks whether to shift coordinates far from the origin, and by how much: the offsets offered move the point
    /// to within half a kilometre of the origin on each axis (an axis already that near is not shifted). Yes and Yes
    /// to all keep the offsets; No, or closing the window without an answer, is no shift (zero offsets).
    /// </summary>
    public class SetGlobalShiftViewModel : ViewModel
    {
        private const double s_ShiftStep = 1000;

        private double m_OffsetX;
        private double m_OffsetY;
        private double m_OffsetZ;

        public SetGlobalShiftViewModel(I3DCoordinate point) : base(false)
        {
            Point = point ?? throw new ArgumentNullException(nameof(point));

            m_OffsetX = SuggestedOffset(point.X);
            m_OffsetY = SuggestedOffset(point.Y);
            m_OffsetZ = SuggestedOffset(point.Z);

            YesCommand = new GenericCommand(() => Respond(GlobalShiftResponses.Yes));
            YesToAllCommand = new GenericCommand(() => Respond(GlobalShiftResponses.YesToAll));
            NoCommand = new GenericCommand(() => Respond(GlobalShiftResponses.No));
        }

        /// <summary>
        /// The point whose coordinates are shifted.
        /// </summary>
        public I3DCoordinate Point { get; }

        public double OffsetX
        {
            get => m_OffsetX;
            set { m_OffsetX = value; notifyPropertyChanged(); }
        }

        public double OffsetY
        {
            get => m_OffsetY;
            set { m_OffsetY = value; notifyPropertyChanged(); }
        }

        public double OffsetZ
        {
            get => m_OffsetZ;
            set { m_OffsetZ = value; notifyPropertyChanged(); }
        }

        public GlobalShiftResponses SelectedResponse { get; private set; }

        /// <summary>
        /// Whether the window was closed by an answer.
        /// </summary>
        public bool DidThisWindowCloseGracefully { get; private set; }

        public ICommand YesCommand { get; }

        public ICommand YesToAllCommand { get; }

        public ICommand NoCommand { get; }

        /// <summary>
        /// Raised by an answer: the window closes.
        /// </summary>
        public event EventHandler CloseRequested;

        /// <summary>
        /// Settles the answer of a window closed without one: no shift.
        /// </summary>
        public void PerformResponseCheck()
        {
            if (!DidThisWindowCloseGracefully)
            {
                SetNoShift();
            }
        }

        private void Respond(GlobalShiftResponses response)
        {
            if (response == GlobalShiftResponses.No)
            {
                SetNoShift();
            }
            else
            {
                SelectedResponse = response;
            }

            DidThisWindowCloseGracefully = true;
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }

        private void SetNoShift()
        {
            SelectedResponse = GlobalShiftResponses.No;
            OffsetX = OffsetY = OffsetZ = 0;
        }

        private static double SuggestedOffset(double coordinate)
        {
            return -Math.Round(coordinate / s_ShiftStep) * s_ShiftStep;
        }
    }
}
