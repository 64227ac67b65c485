/*
 * View model for a yes/no window. It holds the header, the question, the two button texts and a
 * warning-icon flag. It records the answer in Result when either command closes the window passed
 * as the command parameter.
 */
using System;
using System.Windows;
using System.Windows.Input;
using UserInterfaceLibrary.Localisation;
using UserInterfaceLibrary.MVVMComponents;
using UtilitiesLib;

namespace UserInterfaceLibrary.WindowServices
{
    public class YesNoConfirmationDialogControlViewModel : ViewModel
    {
        public String Header { get; private set; }

        public String Question { get; private set; }

        /// <summary>
        /// Both button texts start as localised defaults and are replaced only by non-empty
        /// constructor arguments.
        /// </summary>
        public String Yes { get; private set; } = UIStrings.YES;

        public String No { get; private set; } = UIStrings.NO;

        /// <summary>
        /// Stays false when the window is closed without either command.
        /// </summary>
        public bool Result { get; private set; }

        public bool ShowWarningIcon { get; private set; }

        public ICommand YesCommand { get; private set; }

        public ICommand NoCommand { get; private set; }
                
        public YesNoConfirmationDialogControlViewModel(string header, string question, bool showWarningIcon = true, string yes = null, string no = null)
            : base(false)
        {
            Header = header;
            Question = question;
            ShowWarningIcon = showWarningIcon;

            if (!string.IsNullOrEmpty(yes))
                Yes = yes;

            if (!string.IsNullOrEmpty(no))
                No = no;

            // The parameter must be the hosting window. Result is set before Close, so it is
            // already correct when the caller's ShowDialog returns.
            YesCommand = new GenericCommand<Window>((w) =>
            {
                Result = true;
                w.Close();
            });

            NoCommand = new GenericCommand<Window>((w) =>
            {
                Result = false;
                w.Close();
            });
        }
    }
}
