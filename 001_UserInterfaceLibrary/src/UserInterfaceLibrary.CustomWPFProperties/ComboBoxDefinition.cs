using System.Collections.Generic;

namespace UserInterfaceLibrary.CustomWPFProperties
{
    /// <summary>
    /// An extra combo-box column of the multi-string selection dialog: its name, the options offered and the one chosen.
    /// </summary>
    public class ComboBoxDefinition
    {
        public string OptionName { get; set; }

        public IEnumerable<string> Options { get; set; }

        public string SelectedOption { get; set; }

        /// <summary>
        /// A copy for one row, so that each row keeps its own choice.
        /// </summary>
        public ComboBoxDefinition Copy()
        {
            return new ComboBoxDefinition { OptionName = OptionName, Options = Options, SelectedOption = SelectedOption };
        }
    }
}
