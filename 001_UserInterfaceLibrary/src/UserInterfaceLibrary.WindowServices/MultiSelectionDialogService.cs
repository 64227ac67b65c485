/*
 * Wraps a multi-string selection dialog. The constructor builds the window and its view model
 * straight away and hands the window itself to the view model. All the optional validation and
 * combo box settings pass through unchanged. ShowDialog opens the window modally and then copies
 * the view model's selected options out.
 */
using System.Collections.Generic;
using UserInterfaceLibrary.CustomWPFProperties;
using System.ComponentModel.DataAnnotations;
using UserInterfaceLibrary.Dialog;
using System.Windows;
using UserInterfaceLibrary.WindowServices.ViewModels;

namespace UserInterfaceLibrary.WindowServices
{
    public class MultiSelectionDialogService
    {
        private MultiStringSelectionDialog m_Dialog;

        public IEnumerable<MultiStringSelectionResult> Selections { get; private set; }

        public MultiSelectionDialogService(string title, string header, IEnumerable<string> options, IEnumerable<string> invalidStrings = null, string errorMessage = null, bool ignoreCase = false, IEnumerable<ValidationAttribute> additionalOnEditableNameValidation = null, IEnumerable<ComboBoxDefinition> comboBoxes = null)
        {
            m_Dialog = new MultiStringSelectionDialog();

            var context = new MultiStringSelectionDialogViewModel(title, header, options, m_Dialog, invalidStrings, errorMessage, ignoreCase, additionalOnEditableNameValidation, comboBoxes);
            m_Dialog.DataContext = context;
        }

        public void ShowDialog()
        {
            m_Dialog.ShowDialog();

            // Read back from DataContext after the modal loop ends. Selections stays null until
            // ShowDialog has run at least once.
            Selections = ((MultiStringSelectionDialogViewModel)m_Dialog.DataContext).SelectedOptions;
        }
    }
}
