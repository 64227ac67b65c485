/*
 * Backs a dialog in which the user picks one string from a list and then confirms or cancels. Each
 * change of SelectedOption re-runs model validation and refreshes the save command, so the save
 * button follows the validation state. The two close commands end the dialog with a true or false
 * result. On request, a leading "undefined" entry is put first in the list and preselected, and
 * the StringNotEqualTo rule on SelectedOption uses UndefinedSelectedError as its message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using UserInterfaceLibrary.Localisation;
using UserInterfaceLibrary.MVVMComponents;
using UtilitiesLib;

namespace UserInterfaceLibrary.Dialog
{
    public class ComboBoxDialogViewModel : ValidationViewModel
    {
        private string Undefined => UIStrings.UNDEFINED;
        public string UndefinedSelectedError => ErrorStrings.AN_OPTION_MUST_BE_SELECTED;
        public IEnumerable<string> Options { get; private set; }

        private string m_SelectedOption;
        [StringNotEqualTo("Undefined", nameof(UndefinedSelectedError))]
        public string SelectedOption
        {
            get => m_SelectedOption;
            set
            {
                m_SelectedOption = value;
                notifyPropertyChanged(nameof(SelectedOption));
                ValidateModel();
                // The save command's enabled state comes from CanSave, so it is re-queried after
                // every change of selection.
                m_CloseAndSaveCommand.RaiseCanExecuteChanged();
            }
        }

        private string m_Header;
        public string Header
        {
            get => m_Header;
            set
            {
                m_Header = value;
                notifyPropertyChanged(nameof(Header));
            }
        }

        private string m_Label;
        public string Label
        {
            get => m_Label;
            set
            {
                m_Label = value;
                notifyPropertyChanged(nameof(Label));
            }
        }

        #region Commands
        private readonly GenericCommand<Window> m_CloseAndSaveCommand;
        private readonly GenericCommand<Window> m_CloseWithoutSavingCommand;

        public GenericCommand<Window> CloseWithoutSavingCommand => m_CloseWithoutSavingCommand;

        public GenericCommand<Window> SaveAndCloseCommand => m_CloseAndSaveCommand;
        #endregion

        public ComboBoxDialogViewModel(string header, string label, IEnumerable<string> options, bool includeUndefined) : base(validate: false)
        {
            // Both commands are created before SelectedOption is first set below, because its
            // setter calls RaiseCanExecuteChanged on the save command.
            m_CloseWithoutSavingCommand = new GenericCommand<Window>(win => CloseWithoutSaving(win));
            m_CloseAndSaveCommand = new GenericCommand<Window>(win => Close(win), _ => CanSave());

            if (includeUndefined)
            {
                // Concat is deferred, so Options reads the caller's sequence again on each
                // enumeration; e.g. options {"A","B"} give {Undefined,"A","B"}.
                Options = new List<string>() { Undefined }.Concat(options);
                SelectedOption = Undefined;
            }
            else
            {
                Options = options;
                // An empty options sequence makes FirstOrDefault return null, so the selection
                // starts as null.
                SelectedOption = Options.FirstOrDefault();
            }

            Header = header;
            Label = label;
        }

        public ComboBoxDialogViewModel(string header, string label, IEnumerable<string> options) : this(header, label, options, false)
        {

        }

        private void CloseWithoutSaving(Window win)
        {
            if (win is not null)
            {
                win.DialogResult = false;
                win.Close();
            }
        }

        /// <summary>
        /// WPF lets DialogResult be set only on a window opened with ShowDialog; a true result
        /// tells the caller to read SelectedOption.
        /// </summary>
        private void Close(Window win)
        {
            if (win is not null)
            {
                win.DialogResult = true;
                win.Close();
            }
        }
    }
}
