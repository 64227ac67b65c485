using System.Collections.ObjectModel;

namespace UserInterfaceLibrary.CustomWPFProperties
{
    /// <summary>
    /// The extra combo-box columns of the multi-string selection dialog.
    /// </summary>
    public class ComboBoxDefinitions
    {
        public ObservableCollection<ComboBoxDefinition> Definitions { get; set; }
    }
}
