/*
 * Shows a combo box dialog modally and reports the outcome only through the callback. The callback
 * receives the chosen option when the dialog is confirmed and null otherwise.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using UserInterfaceLibrary.Dialog;

namespace UserInterfaceLibrary.WindowServices
{
    public class ComboBoxDialogService : IWindowDialogService
    {
        private string m_Header;
        private string m_Label;
        private IEnumerable<string> m_Options;
        private bool m_IncludeUndefined;
        private Action<string> m_Callback;

        public bool Result
        {
            get;
            private set;
        }

        public string SelectionOption
        {
            get;
            private set;
        }

        public ComboBoxDialogService(string header, string label, IEnumerable<string> options, bool includeUndefined, Action<string> callback)
        {
            m_Header = header;
            m_Label = label;
            m_Options = options;
            m_IncludeUndefined = includeUndefined;
            m_Callback = callback;
        }

        public void ShowDialog()
        {
            var win = new ComboBoxDialog();
            // includeUndefined is handed to the view model, which builds the option list from it.
            var model = new ComboBoxDialogViewModel(m_Header, m_Label, m_Options, m_IncludeUndefined);
            win.DataContext = model;

            win.ShowDialog();

            // The window is expected to set DialogResult before closing. A value of false sends
            // null to the callback, so callers treat null as cancel.
            if (win.DialogResult.Value)
            {
                m_Callback(model.SelectedOption);
            }
            else
            {
                m_Callback(null);
            }
        }
    }
}
