namespace UserInterfaceLibrary.WindowServices
{
    /// <summary>
    /// A dialog that a view model opens without knowing its window; its result is read from the service afterwards.
    /// </summary>
    public interface IWindowDialogService
    {
        void ShowDialog();
    }
}
