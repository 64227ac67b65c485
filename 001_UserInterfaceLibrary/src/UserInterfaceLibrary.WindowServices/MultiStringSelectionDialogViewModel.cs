/*
 * Drives a dialog where the user ticks strings from a list, may rename each ticked one, and picks
 * values in extra combo-box columns. Each Option validates its EditableName as required, against
 * any extra attributes, and as unique among the caller's invalid strings plus the other selected
 * names. Any change to a selection or name calls UpdateUI, which recomputes every option's
 * InvalidNames and raises notifications for the derived properties. OK stores the selected options
 * as results in SelectedOptions and closes; Cancel closes and leaves it null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using UserInterfaceLibrary.Localisation;
using UserInterfaceLibrary.MVVMComponents;
using UtilitiesLib;
using UtilitiesLib.Extensions;

namespace UserInterfaceLibrary.WindowServices
{
    internal class MultiStringSelectionDialogViewModel : ViewModel
    {
        private string m_Title;
        private string m_Header;
        private List<Option> m_Options;
        MultiStringSelectionDialog m_Window;
        /// <summary>
        /// Names every selected option must avoid, in addition to the names of the other selected
        /// options; may be null.
        /// </summary>
        IEnumerable<string> m_InvalidStrings;

        public System.Windows.Input.ICommand OkCommand { get; private set; }
        public System.Windows.Input.ICommand SelectAllCommand { get; private set; }
        public System.Windows.Input.ICommand DeselectAllCommand { get; private set; }
        public System.Windows.Input.ICommand CancelCommand { get; private set; }

        public string Title { get { return m_Title; } set { m_Title = value; notifyPropertyChanged("Title"); } }
        public string Header { get { return m_Header; } set { m_Header = value; notifyPropertyChanged("Header"); } }
        public List<Option> Options { get { return m_Options; } set { m_Options = value; notifyPropertyChanged("Options"); } }
        /// <summary>
        /// Column definitions for the extra combo boxes. Each option receives its own Copy() of
        /// every definition, so selections are held per row.
        /// </summary>
        public UserInterfaceLibrary.CustomWPFProperties.ComboBoxDefinitions AdditionalComboBoxColumns { get; set; }

        public bool AreAnyItemsSelected
        {
            get { return Options.Any(x => x.Selected); }
        }

        public bool CanSave
        {
            // Requires at least one selected option, and only selected options must be free of
            // errors, so an unselected option with a clashing name does not block saving.
            get { return AreAnyItemsSelected && Options.All(x => (x.Selected == false) || (x.HasErrors == false)); }
        }

        public bool CanSelectAll
        {
            // False only when every option is selected. For an empty list, All returns true, so
            // this is false.
            get { return Options.All(x => x.Selected) == false; }
        }

        public bool CanDeselectAll
        {
            get { return AreAnyItemsSelected; }
        }

        public string NumberSelectedLabel
        {
            // For example, 2 ticked out of 5 formats UIStrings.X_OF_Y_SELECTED with 2 and 5.
            get { return string.Format(Localisation.UIStrings.X_OF_Y_SELECTED, Options.Where(x => x.Selected).Count(), Options.Count()); }
        }

        public IEnumerable<MultiStringSelectionResult> SelectedOptions { get; private set; }

        internal MultiStringSelectionDialogViewModel(string title, string header, IEnumerable<string> options, MultiStringSelectionDialog window, IEnumerable<string> invalidStrings = null, string errorMessage = null, bool ignoreCase = false, IEnumerable<ValidationAttribute> additionalOnEditableNameValidation = null,  IEnumerable<UserInterfaceLibrary.CustomWPFProperties.ComboBoxDefinition> additionalComboBoxes = null) : base(false)
        {
            Title = title;
            Header = header;
            m_InvalidStrings = invalidStrings;

            var coalescedAdditionalComboBoxes = additionalComboBoxes ?? new List<UserInterfaceLibrary.CustomWPFProperties.ComboBoxDefinition>();

            AdditionalComboBoxColumns = new UserInterfaceLibrary.CustomWPFProperties.ComboBoxDefinitions()
            {
                Definitions = coalescedAdditionalComboBoxes?.ToObservableCollection()
            };


            // Index records each string's position in the input; it excludes an option from its
            // own uniqueness check and is reported in the result. OnSelectionChanged is assigned
            // after EditableName and Selected in the initializer, so setting those does not call
            // UpdateUI while Options is still being built.
            Options = options.Select(
                (x, index) => new Option(additionalOnEditableNameValidation, ignoreCase) { Name = x, EditableName = x, Selected = false, Index = index, OnSelectionChanged = () => UpdateUI(), CustomErrorMessage = errorMessage, ComboBoxes = coalescedAdditionalComboBoxes.Select(list => list.Copy()).ToObservableCollection() }
                ).ToList();

            m_Window = window;
            SelectAllCommand = new GenericCommand(SelectAll);
            DeselectAllCommand = new GenericCommand(DeselectAll);
            OkCommand = new GenericCommand(SaveAndClose);
            CancelCommand = new GenericCommand(Close);
        }

        /// <summary>
        /// Builds the forbidden names for the option at excludeIndex: the caller's invalid strings,
        /// or none, followed by the EditableName of every other selected option. For example, with
        /// invalid strings {"A"} and selected options 0 "B" and 2 "C", excluding 2 gives {"A","B"}.
        /// The Concat is deferred, so it reflects selections at the time it is enumerated.
        /// </summary>
        private IEnumerable<string> GetInvalidStrings(IEnumerable<string> invalidStrings, IEnumerable<Option> options, int excludeIndex)
        {
            if (options != null)
            {
                return (invalidStrings ?? Enumerable.Empty<string>()).Concat(options.Where(x => x.Selected && !(x.Index == excludeIndex)).Select(x => x.EditableName));
            }

            return null;
        }

        private void SelectAll()
        {
            Options.ForEach(x => x.Selected = true);
            notifyPropertyChanged("Options");
        }

        private void DeselectAll()
        {
            Options.ForEach(x => x.Selected = false);
            notifyPropertyChanged("Options");
        }

        private void Close()
        {
            m_Window.Close();
        }

        /// <summary>
        /// SelectedOptions is a deferred query over m_Options, so the Selected flags and names are
        /// read when it is enumerated, not at this point.
        /// </summary>
        private void SaveAndClose()
        {
            SelectedOptions = m_Options.Where(x => x.Selected).Select(x => new MultiStringSelectionResult(x));
            m_Window.Close();
        }

        internal class Option : ValidationViewModel
        {
            private const string s_NameAlreadyExistsResourceName = "INVALID_NAME";
            private const string s_ValueCannotBeNullResourceName = "NAME_CANNOT_BE_EMPTY";

            private bool m_Selected;
            private string m_EditableName;
            private IEnumerable<string> m_InvalidNames;
            private System.Collections.ObjectModel.ObservableCollection<UserInterfaceLibrary.CustomWPFProperties.ComboBoxDefinition> m_ComboBoxes;

            /// <summary>
            /// Run after Selected or EditableName changes; the owning view model sets it to
            /// UpdateUI.
            /// </summary>
            public Action OnSelectionChanged { get; set; }

            public string CustomErrorMessage { get; set; }

            public bool IgnoreCase { get; set; }

            public string Name { get; set; }

            [Required(ErrorMessageResourceType = typeof(ErrorStrings), ErrorMessageResourceName = s_ValueCannotBeNullResourceName)]
            public string EditableName
            {
                get
                {
                    return m_EditableName;
                }
                set
                {
                        // The callback recomputes every option's InvalidNames, and each such
                        // assignment revalidates that option. Renaming one option therefore
                        // re-checks the others for clashes with the new name.
                        m_EditableName = value;
                        ValidateProperty(value, "EditableName");
                        if (OnSelectionChanged != null)
                        {
                            OnSelectionChanged();
                        }
                        notifyPropertyChanged("EditableName");
                }
            }

            public int Index { get; set; }

            /// <summary>
            /// UpdateInvalidNames sets this to null for unselected options; each assignment
            /// revalidates EditableName against the new list.
            /// </summary>
            public IEnumerable<string> InvalidNames
            {
                get
                {
                    return m_InvalidNames;
                }
                set
                {
                    m_InvalidNames = value;
                    ValidateProperty(m_EditableName, "EditableName");
                }
            }

            public bool Selected
            {
                get => m_Selected;
                set
                {
                    m_Selected = value;
                    if (OnSelectionChanged != null)
                    {
                        OnSelectionChanged();
                    }
                    notifyPropertyChanged("Selected");
                }
            }

            public System.Collections.ObjectModel.ObservableCollection<UserInterfaceLibrary.CustomWPFProperties.ComboBoxDefinition> ComboBoxes
            {
                get { return m_ComboBoxes; }
                set
                {
                    m_ComboBoxes = value;
                }
            }

            /// <summary>
            /// Extra validation is registered only when a non-empty list is given. The uniqueness
            /// check on EditableName is always added and receives IgnoreCase's current value, so
            /// IgnoreCase is assigned first and later changes do not reach the attribute.
            /// </summary>
            public Option(IEnumerable<ValidationAttribute> additionalOnEditableNameValidation = null, bool ignoreCase = false) : base(false)
            {
                IgnoreCase = ignoreCase;
                if (additionalOnEditableNameValidation != null && additionalOnEditableNameValidation.Count() > 0)
                {
                    AddDynamicValidationAttribute("EditableName", additionalOnEditableNameValidation);
                }

                var uniqueAttribute = new VerifyUniqueStringAttribute("InvalidNames", false, "CustomErrorMessage", IgnoreCase)
                {
                    ErrorMessageResourceType = typeof(ErrorStrings),
                    ErrorMessageResourceName = s_NameAlreadyExistsResourceName
                };
                AddDynamicValidationAttribute("EditableName", uniqueAttribute);
            }
        }

        /// <summary>
        /// Unselected options get null and selected ones get the names they must avoid. For
        /// example, ticking two options with the same name puts each one's name in the other's
        /// list, so both show an error.
        /// </summary>
        private void UpdateInvalidNames()
        {
            m_Options.ForEach(x => {
                if (x.Selected)
                {
                    x.InvalidNames = GetInvalidStrings(m_InvalidStrings, m_Options, x.Index);
                }
                else
                {
                    x.InvalidNames = null;
                }
                });
        }

        /// <summary>
        /// Recomputes the invalid-name lists first, so validation errors are current before the
        /// view re-queries CanSave, which reads HasErrors.
        /// </summary>
        private void UpdateUI()
        {
            UpdateInvalidNames();
            notifyPropertyChanged("Options");
            notifyPropertyChanged("CanSave");
            notifyPropertyChanged("CanSelectAll");
            notifyPropertyChanged("CanDeselectAll");
            notifyPropertyChanged("NumberSelectedLabel");
            notifyPropertyChanged("AreAnyItemsSelected");
        }
    }

    /// <summary>
    /// Index is the option's position in the original input, and Name is its possibly edited name.
    /// </summary>
    public class MultiStringSelectionResult
    {
        public int Index { get; set; }
        public string Name { get; set; }

        public IEnumerable<(string OptionName, string SelectedOption)> ComboBoxSelections { get; set; }

        internal MultiStringSelectionResult(MultiStringSelectionDialogViewModel.Option option)
        {
            Index = option.Index;
            Name = option.EditableName;
            // A deferred Select over the option's ComboBoxes, so it yields their values as they
            // are when enumerated.
            ComboBoxSelections = option.ComboBoxes.Select(x => (x.OptionName, x.SelectedOption));
        }
    }
}
