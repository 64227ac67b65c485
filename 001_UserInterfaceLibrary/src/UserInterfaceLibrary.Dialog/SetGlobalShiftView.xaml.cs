using System;
using System.Windows;

namespace UserInterfaceLibrary.Dialog
{
    /// <summary>
    /// The window of SetGlobalShiftDialog: it closes when its view model is answered.
    /// </summary>
    public partial class SetGlobalShiftView : Window
    {
        public SetGlobalShiftView()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) =>
            {
                if (e.OldValue is SetGlobalShiftViewModel old) old.CloseRequested -= Answered;
                if (e.NewValue is SetGlobalShiftViewModel viewModel) viewModel.CloseRequested += Answered;
            };
        }

        private void Answered(object sender, EventArgs e)
        {
            Close();
        }
    }
}
