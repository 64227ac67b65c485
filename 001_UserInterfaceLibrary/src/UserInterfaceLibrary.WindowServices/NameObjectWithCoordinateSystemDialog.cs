/*
 * Shows a modal dialog that asks for a name and for a coordinate system chosen from the supplied
 * options. When ShowDialog runs, the validation settings and AllowRename are passed to the view
 * model, so they must be set before the call. After the window closes, Result records whether it
 * was confirmed. Only a confirmed dialog updates SelectedCoordinateSystem and, if the entered name
 * is non-empty, ObjectName.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using UserInterfaceLibrary.Dialog;
using UtilitiesLib.Extensions;

namespace UserInterfaceLibrary.WindowServices
{
    public class NameObjectWithCoordinateSystemDialog : IWindowDialogService
    {
        private string m_Title;
        private string m_Header;
        private string m_OriginalName;
        private IEnumerable<string> m_CoordinateSystemOptions;

        public bool Result { get; private set; }
        public string ObjectName { get; private set; }
        public string SelectedCoordinateSystem { get; private set; }

        public bool IgnoreCase { get; set; }
        public IEnumerable<ValidationAttribute> AdditionalOnEditableNameValidation { get; set; }
        public IEnumerable<string> InvalidStrings { get; set; }
        public string InvalidStringsErrorMessage { get; set; }

        public string PrePopulatedName { get; set; }
        public string NameCaption { get; set; }
        public int CharacterLimit { get; set; } = int.MaxValue;

        /// <summary>
        /// Defaults to true and is handed to the view model unchanged.
        /// </summary>
        public bool AllowRename { get; set; } = true;

        internal NameObjectWithCoordinateSystemDialog(string title, string header, IEnumerable<string> coordinateSystemOptions, string originalName = null)
        {
            m_Title = title;
            m_Header = header;
            m_OriginalName = originalName;
            m_CoordinateSystemOptions = coordinateSystemOptions;
            // Starts as an empty string rather than null, so callers can read it even after a
            // cancel.
            ObjectName = string.Empty;
        }

        public void ShowDialog()
        {
            var win = new NameObjectAndSelectCoordinateSystemDialogView();
            var context = new NameObjectAndSelectCoordinateSystemDialogViewModel(m_Title, m_Header, m_CoordinateSystemOptions, m_OriginalName, InvalidStrings, InvalidStringsErrorMessage, IgnoreCase, AdditionalOnEditableNameValidation, PrePopulatedName, NameCaption, CharacterLimit, AllowRename);

            win.DataContext = context;
            // A null dialog result, meaning the window closed without setting DialogResult, counts
            // as false.
            Result = win.ShowDialog().GetValueOrDefault();

            if (Result)
            {
                // A blank name on confirmation keeps the earlier ObjectName instead of overwriting
                // it.
                if (context.ObjectName.NotNullOrEmpty())
                {
                    ObjectName = context.ObjectName;
                }

                // Copied on every confirmation, even when the name was blank. After a cancel it
                // keeps its earlier value, which is null on first use.
                SelectedCoordinateSystem = context.SelectedCoordinateSystem;
            }
        }
    }
}
