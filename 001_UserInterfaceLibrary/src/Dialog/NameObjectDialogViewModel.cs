/*
 * Drives a dialog that asks for a name and can also show an original name, a caption, a length
 * limit and a rename switch. Validation of ObjectName combines its attribute with rules added at
 * construction: caller-supplied attributes and, when taken names are given, a uniqueness check.
 * Each edit validates the name, raises notifications and refreshes the save command, whose enabled
 * state comes from the base class's CanSave. Cancelling clears the name and closes with a false
 * result. Saving closes with true and leaves the name for the caller to read.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using UserInterfaceLibrary.Localisation;
using UserInterfaceLibrary.MVVMComponents;
using UtilitiesLib;
using UtilitiesLib.Extensions;

namespace UserInterfaceLibrary.Dialog
{
    /// <summary>
    /// A dialogue that will prompt the user to provide a name for an object of some sort.
    /// </summary>
    public class NameObjectDialogViewModel : ValidationViewModel
    {
        private string m_Title;
        private string m_Header;
        public ICommand CloseWithoutSavingCommand => m_CloseWithoutSavingCommand;
        public ICommand SaveAndCloseCommand => m_SaveAndCloseCommand;

        private readonly GenericCommand<Window> m_CloseWithoutSavingCommand;
        /// <summary>
        /// Protected so that derived dialogs can refresh the save button when their own fields
        /// change.
        /// </summary>
        protected readonly GenericCommand<Window> m_SaveAndCloseCommand;
        /// <summary>
        /// Both constants hold resource key names rather than message text. They must be constants
        /// because attribute arguments have to be compile-time constants, and ErrorStrings resolves
        /// them to the message.
        /// </summary>
        private const string s_NameAlreadyExistsResourceName = nameof(ErrorStrings.INVALID_NAME);
        private const string s_ValueCannotBeNullResourceName = nameof(ErrorStrings.NAME_CANNOT_BE_EMPTY);


        private string m_OriginalName;
        private string m_ObjectName;
        private bool m_AllowRename;

        public string Title
        {
            get => m_Title;
            set
            {
                m_Title = value;
                notifyPropertyChanged(nameof(Title));
            }
        }

        public string Header
        {
            get => m_Header;
            set
            {
                m_Header = value;
                notifyPropertyChanged(nameof(Header));
            }
        }

        /// <summary>
        /// Whether a name has been entered, allowing the change to be made.
        /// </summary>
        public bool IsChangePossible => m_ObjectName.NotNullOrEmpty();

        /// <summary>
        /// Whether or not to display the original name to the user
        /// </summary>
        public bool ShowOriginalName => m_OriginalName.NotNullOrEmpty();

        public bool AllowRename => m_AllowRename;

        public string OriginalName => m_OriginalName;
        public IEnumerable<string> InvalidNames { get; private set; }

        /// <summary>
        /// The caption that is displayed above the entered name field.
        /// </summary>
        public string NameCaption { get; private set; }

        /// <summary>
        /// If the entered name is invalid, what error message should be presented to the user.
        /// </summary>
        public string InvalidNameErrorMessage { get; private set; }

        /// <summary>
        /// Whether the name is required is tied to AllowRename, which is fixed at construction.
        /// </summary>
        [ConditionalRequired(nameof(AllowRename), ErrorMessageResourceType = typeof(ErrorStrings), ErrorMessageResourceName = s_ValueCannotBeNullResourceName)]

        /// <summary>
        /// The new name that that the user has entered.
        /// </summary>
        public string ObjectName
        {
            get => m_ObjectName;
            set
            {
                m_ObjectName = value;
                ValidateProperty(value, nameof(ObjectName));
                notifyPropertyChanged(nameof(ObjectName));
                notifyPropertyChanged(nameof(IsChangePossible));
                m_SaveAndCloseCommand.RaiseCanExecuteChanged();
            }
        }

        public int CharacterLimit { get; private set; } = int.MaxValue;

        public NameObjectDialogViewModel(string title, 
                                         string header, 
                                         string originalName = null, 
                                         IEnumerable<string> invalidStrings = null, 
                                         string invalidStringsErrorMessage = null, 
                                         bool ignoreCase = false, 
                                         IEnumerable<ValidationAttribute> additionalOnEditableNameValidation = null, 
                                         string prePopulatedName = null, 
                                         string nameCaption = null, 
                                         int characterLimit = int.MaxValue, 
                                         bool allowRename = true) : base(validate: false)
        {
            Title = title;
            Header = header;

            m_CloseWithoutSavingCommand = new GenericCommand<Window>(win => CloseWithoutSaving(win));
            // The save command is created before any validation runs, so the
            // RaiseCanExecuteChanged calls below always have a target.
            m_SaveAndCloseCommand = new GenericCommand<Window>(win => Close(win), _ => CanSave());

            // Count() enumerates the whole sequence, and a null or empty sequence adds no rule.
            if (additionalOnEditableNameValidation is not null && additionalOnEditableNameValidation.Count() > 0)
            {
                AddDynamicValidationAttribute(nameof(ObjectName), additionalOnEditableNameValidation);
            }

            if (invalidStrings is not null && invalidStrings.Count() > 0)
            {
                // The attribute receives the names of InvalidNames and InvalidNameErrorMessage,
                // not their values. Both are assigned further down, before the constructor's first
                // validation call. The false and ignoreCase arguments are passed straight through.
                VerifyUniqueStringAttribute uniqueStringAttribute = new VerifyUniqueStringAttribute(nameof(InvalidNames),
                                                                                                    false,
                                                                                                    nameof(InvalidNameErrorMessage),
                                                                                                    ignoreCase)
                {
                    ErrorMessageResourceType = typeof(ErrorStrings),
                    ErrorMessageResourceName = s_NameAlreadyExistsResourceName,
                };

                AddDynamicValidationAttribute(nameof(ObjectName), uniqueStringAttribute);
            }

            NameCaption = nameCaption ?? UIStrings.NAME;
            CharacterLimit = characterLimit;
            m_OriginalName = originalName;
            m_AllowRename = allowRename;

            // Cuts the pre-filled name to characterLimit characters, e.g. "Borehole12" with a
            // limit of 8 becomes "Borehole". It is written to the field, so the setter's
            // validation and notifications do not run yet.
            m_ObjectName = prePopulatedName is null || prePopulatedName.Length <= characterLimit ? prePopulatedName : prePopulatedName.Substring(0, characterLimit);

            InvalidNameErrorMessage = invalidStringsErrorMessage;
            InvalidNames = invalidStrings;
            // With no pre-filled name the model is validated silently, otherwise through
            // ValidateModel. Both are base-class methods, and the save command is refreshed
            // afterwards in either case.
            if(m_ObjectName is null)
            {
                ValidateModelSilently();
            }
            else
            {
                ValidateModel();
            }
            m_SaveAndCloseCommand.RaiseCanExecuteChanged();
        }

        private void CloseWithoutSaving(Window win)
        {
            // Clearing the name runs the setter, so validation and notifications fire, and a
            // caller reading ObjectName after cancelling gets an empty string. This happens even
            // when win is null.
            ObjectName = string.Empty;
            if (win is not null)
            {
                win.DialogResult = false;
                win.Close();
            }
        }

        /// <summary>
        /// Leaves ObjectName unchanged so the caller can read it once DialogResult is true.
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
