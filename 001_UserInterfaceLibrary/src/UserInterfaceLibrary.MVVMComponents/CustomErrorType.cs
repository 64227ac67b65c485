namespace UserInterfaceLibrary.MVVMComponents
{
    /// <summary>
    /// One validation error of a property, as ValidationViewModel.GetErrors gives it.
    /// </summary>
    public class CustomErrorType
    {
        public CustomErrorType(string validationMessage)
        {
            ValidationMessage = validationMessage;
        }

        public string ValidationMessage { get; }

        // The views show an error by its text.
        public override string ToString()
        {
            return ValidationMessage;
        }
    }
}
