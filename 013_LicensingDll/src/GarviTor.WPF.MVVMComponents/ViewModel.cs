namespace GarviTor.WPF.MVVMComponents
{
    /// <summary>
    /// The MVVM base of the GarviTor WPF library: the user-interface library's view model, checking no input.
    /// </summary>
    public abstract class ViewModel : UserInterfaceLibrary.MVVMComponents.ViewModel
    {
        protected ViewModel() : base(false)
        {
        }
    }
}
