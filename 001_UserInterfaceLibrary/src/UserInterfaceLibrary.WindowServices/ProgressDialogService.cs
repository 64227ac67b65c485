/*
 * Shows a non-modal progress window bound to a view model holding a label and a progress value.
 * Callers either set progress directly, or construct with a step count and call
 * IncrementProgressBar once per step, each call adding an equal share of 100. The window is shown
 * without blocking and must be closed with Close.
 */
using System;
using System.Windows;
using UserInterfaceLibrary.MVVMComponents;

namespace UserInterfaceLibrary.WindowServices
{
    public class ProgressDialogService : IWindowDialogService
    {
        private int m_Steps;
        private double m_Increment;
        ProgressDialog m_ProgressDialog;
        ProgressDialogViewModel m_ProgressDialogViewModel;

        public double CurrentProgress => m_ProgressDialogViewModel.Progress;
        public string Label { get { return m_ProgressDialogViewModel.Label; } set { m_ProgressDialogViewModel.Label = value; } }

        internal ProgressDialogService(string label)
        {
            SetupDialog(label);
        }

        /// <summary>
        /// For example, 4 steps give an increment of 25, so four increments reach 100. With 0
        /// steps, 100f / 0 is infinity, but IncrementProgressBar then does nothing because m_Steps
        /// is not positive.
        /// </summary>
        internal ProgressDialogService(string label, int steps)
        {
            SetupDialog(label);

            m_Steps = steps;
            m_Increment = 100f / steps;
        }

        private void SetupDialog(string label)
        {
            m_ProgressDialogViewModel = new ProgressDialogViewModel(label);
            m_ProgressDialogViewModel.Progress = 0;
            m_ProgressDialog = new ProgressDialog();
            m_ProgressDialog.DataContext = m_ProgressDialogViewModel;
        }

        public void IncrementProgressBar()
        {
            // With the label-only constructor m_Steps stays 0, so increments are ignored and only
            // SetProgress moves the bar.
            if (m_Steps > 0)
            {
                m_ProgressDialogViewModel.Progress += m_Increment;
            }
        }

        public void SetProgress(double progress)
        {
            m_ProgressDialogViewModel.Progress = progress;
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

    internal class ProgressDialogViewModel : ViewModel
    {
        private double m_CurrentProgress;
        private string m_Label;

        public string Label { get { return m_Label; } set { m_Label = value; notifyPropertyChanged("Label"); } }

        public double Progress { get { return m_CurrentProgress; } set { m_CurrentProgress = value; notifyPropertyChanged("Progress"); } }

        public ProgressDialogViewModel(string label) : base(false)
        {
            Label = label;
            notifyPropertyChanged("Label");
        }
    }

}
