namespace UserInterfaceLibrary.CustomWPFControls
{
    public enum SuccessState { Fail, InProgress, Success }
}
