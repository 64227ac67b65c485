namespace UserInterfaceLibrary.MVVMComponents
{
    /// <summary>
    /// Base of the view models.
    /// </summary>
    public abstract class ViewModel
    {
        /// <param name="validate">Whether the view model checks its input (the dialogs in the build pass false).
        /// Callers across the tree name this flag validate, commit, strictChecking, useErrorCollection or logAllPropertyChanges;
        /// their call sites are mended as their parts come in.</param>
        protected ViewModel(bool validate)
        {
        }
    }
}
