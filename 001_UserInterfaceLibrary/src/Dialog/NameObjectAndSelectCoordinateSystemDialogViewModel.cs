/*
 * Extends the name dialog with a required choice of coordinate system. The option list always
 * begins with the undefined entry, which starts selected. Every change of selection re-runs
 * validation and refreshes the inherited save command.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using UserInterfaceLibrary.Localisation;
using UserInterfaceLibrary.MVVMComponents;

namespace UserInterfaceLibrary.Dialog
{
    public class NameObjectAndSelectCoordinateSystemDialogViewModel : NameObjectDialogViewModel
    {
        private string Undefined => UIStrings.UNDEFINED;
        public string UndefinedSelectedError => ErrorStrings.A_COORDINATE_SYSTEM_MUST_BE_SELECTED;
        public IEnumerable<string> CoordinateSystemOptions { get; set; }

        private string m_SelectedCoordinateSystem;
        [StringNotEqualTo("Undefined", nameof(UndefinedSelectedError))]
        public string SelectedCoordinateSystem
        {
            get => m_SelectedCoordinateSystem;
            set
            {
                m_SelectedCoordinateSystem = value;
                notifyPropertyChanged(nameof(SelectedCoordinateSystem));
                // Uses the base class's protected save command, which the base constructor has
                // already built before this constructor's body runs.
                ValidateModel();
                m_SaveAndCloseCommand.RaiseCanExecuteChanged();
            }
        }

        public NameObjectAndSelectCoordinateSystemDialogViewModel(string title, string header, IEnumerable<string> coordinateSystemOptions, string originalName = null, IEnumerable<string> invalidStrings = null, string invalidStringsErrorMessage = null, bool ignoreCase = false, IEnumerable<ValidationAttribute> additionalOnEditableNameValidation = null, string prePopulatedName = null, string nameCaption = null, int characterLimit = int.MaxValue, bool allowRename = true) : base(title, header, originalName, invalidStrings, invalidStringsErrorMessage, ignoreCase, additionalOnEditableNameValidation, prePopulatedName, nameCaption, characterLimit, allowRename)
        {
            // The base constructor has already validated once while the selection was still null.
            // Assigning Undefined next validates again with the placeholder selected. E.g. options
            // {"Grid"} become {Undefined,"Grid"}.
            CoordinateSystemOptions = new List<string>() { Undefined }.Concat(coordinateSystemOptions);
            SelectedCoordinateSystem = Undefined;
        }
    }
}
