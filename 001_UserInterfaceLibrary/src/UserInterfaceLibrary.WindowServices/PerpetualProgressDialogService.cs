/*
 * Shows a non-modal status window whose text is bound to a view model, so SetStatus updates the
 * visible text through property-change notification. The constructor builds both the window and
 * the view model and applies the given style. ShowDialog then shows the window without blocking,
 * and Close must be called to remove it.
 */
using System.Windows;
using UserInterfaceLibrary.MVVMComponents;

namespace UserInterfaceLibrary.WindowServices
{
    public class PerpetualProgressDialogService : IWindowDialogService
    {
        private int m_Steps;
        private double m_Increment;
        private PerpetualProgressDialog m_ProgressDialog;
        private PerpetualProgressDialogViewModel m_ProgressDialogViewModel;

        /// <summary>
        /// Reads back from the view model, so it returns the last value set by the constructor or
        /// SetStatus.
        /// </summary>
        public string CurrentStatus => m_ProgressDialogViewModel.Status;

        public PerpetualProgressDialogService(string status, Style windowStyle)
        {
            SetupDialog(status, windowStyle);
        }

        /// <summary>
        /// Called only from the constructor, so every other member can rely on both the window and
        /// the view model existing.
        /// </summary>
        private void SetupDialog(string status, Style style)
        {
            m_ProgressDialogViewModel = new PerpetualProgressDialogViewModel(status);
            m_ProgressDialog = new PerpetualProgressDialog();
            m_ProgressDialog.Style = style;
            m_ProgressDialog.DataContext = m_ProgressDialogViewModel;
        }

        public void SetStatus(string status)
        {
            m_ProgressDialogViewModel.Status = status;
        }

        public void ShowDialog()
        {
            m_ProgressDialog.Show();
        }

        public void Close()
        {
            m_ProgressDialog.Close();
        }
    }

    internal class PerpetualProgressDialogViewModel : ViewModel
    {
        private string m_Status;

        public string Status { get { return m_Status; } set { m_Status = value; notifyPropertyChanged("Status"); } }

        public PerpetualProgressDialogViewModel(string status) : base(false)
        {
            Status = status;
            notifyPropertyChanged("Status");
        }
    }

}
