/*
 * Asks the user for a name in a styled modal window and exposes the outcome through Result and
 * ObjectName. The validation options are properties that are read only when ShowDialog builds
 * NameObjectDialogViewModel, so they must be set before the call. These options are the invalid
 * strings and their message, case handling, extra attributes, a pre-filled name, a caption and a
 * character limit.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using UserInterfaceLibrary.Dialog;
using UtilitiesLib.Extensions;

namespace UserInterfaceLibrary.WindowServices
{
    public class NameObjectDialog : IWindowDialogService
    {
        private string m_Title;
        private string m_Header;
        private string m_OriginalName;
        private string m_ObjectName;
        private System.Windows.Style m_WindowStyle;

        private bool m_Result;
        public bool Result
        {
            get { return m_Result; }
        }

        public string ObjectName
        {
            get { return m_ObjectName; }
        }

        public bool IgnoreCase { get; set; }
        public IEnumerable<ValidationAttribute> AdditionalOnEditableNameValidation { get; set; }
        public IEnumerable<string> InvalidStrings { get; set; }
        public string InvalidStringsErrorMessage { get; set; }

        public string PrePopulatedName { get; set; }
        public string NameCaption { get; set; }
        /// <summary>
        /// Defaults to int.MaxValue, so names are unlimited in practice unless the caller sets a
        /// smaller value.
        /// </summary>
        public int CharacterLimit { get; set; } = int.MaxValue;

        internal NameObjectDialog(string title, string header, System.Windows.Style windowStyle, string originalName = null)
        {
            m_Title = title;
            m_Header = header;
            m_OriginalName = originalName;
            m_WindowStyle = windowStyle;
            // ObjectName starts as an empty string rather than null and is replaced only by a
            // confirmed, non-empty name.
            m_ObjectName = string.Empty;
        }

        public void ShowDialog()
        {
            var win = new Dialog.NameObjectDialogView();
            win.Style = m_WindowStyle;
            win.DataContext = new NameObjectDialogViewModel(m_Title, m_Header, m_OriginalName, InvalidStrings, InvalidStringsErrorMessage, IgnoreCase, AdditionalOnEditableNameValidation, PrePopulatedName, NameCaption, CharacterLimit, true);
            var context = (NameObjectDialogViewModel)win.DataContext;
            // A null dialog result, meaning the window closed without setting DialogResult, counts
            // as false.
            m_Result = win.ShowDialog().GetValueOrDefault();

            // Cancelling, or confirming with an empty name, leaves ObjectName at its previous
            // value.
            if (m_Result && context.ObjectName.NotNullOrEmpty())
            {
                m_ObjectName = context.ObjectName;
            }
        }
    }
}
