/*
 * Shows a modal dialog for a 3D point and converts the view model's state into a
 * GlobalShiftResponses answer plus a translation vector built from its X, Y and Z offsets. Callers
 * read Result and TranslationVector after ShowDialog returns.
 */
using MathsLib;
using PointsLib;
using System.Diagnostics.Contracts;
using System.Windows;
using UserInterfaceLibrary.Dialog;
using static UserInterfaceLibrary.WindowServices.SetGlobalShiftDialog;

namespace UserInterfaceLibrary.WindowServices
{
    public class SetGlobalShiftDialog : IWindowDialogService
    {
        #region Enumerators
        /// <summary>
        /// No is zero, so Result reads as No before ShowDialog has run.
        /// </summary>
        public enum GlobalShiftResponses
        {
            No = 0,
            Yes,
            YesToAll
        }
        #endregion

        private GlobalShiftResponses m_Result;
        private System.Windows.Style m_WindowStyle;
        private I3DCoordinate m_Point;
        private Vector3d m_TranslationVector;
           
        public GlobalShiftResponses Result
        {
            get { return m_Result; }
        }

        public Vector3d TranslationVector
        {
            get { return m_TranslationVector; }
        }

        internal SetGlobalShiftDialog(I3DCoordinate point, System.Windows.Style windowStyle)
        {
            m_Point = point;
            m_WindowStyle = windowStyle;
        }
        
        public void ShowDialog()
        {
            var win = new SetGlobalShiftView() { Style = m_WindowStyle};
            var vm = new SetGlobalShiftViewModel(m_Point);
            win.DataContext = vm;
            
            win.ShowDialog();

            // When the view model does not report a graceful close, PerformResponseCheck runs so
            // that SelectedResponse is settled before it is read.
            if (!vm.DidThisWindowCloseGracefully)
            {
                vm.PerformResponseCheck();
            }

            m_Result = vm.SelectedResponse;
            // The vector is built whatever the response was, so callers should check Result before
            // using it.
            m_TranslationVector = new Vector3d(vm.OffsetX, vm.OffsetY, vm.OffsetZ);
        }
    }
}
