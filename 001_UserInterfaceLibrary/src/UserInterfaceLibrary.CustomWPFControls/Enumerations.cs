namespace UserInterfaceLibrary.CustomWPFControls
{
    /// <summary>
    /// The state of a step shown with a success light. Succeeded and Successful (the position and verification steps)
    /// and Failed are other names of Success and Fail, so that a step's result compares equal whichever name set it.
    /// </summary>
    public enum SuccessState { Fail, InProgress, Success, Idle, OneTimeSampling, Failed = Fail, Succeeded = Success, Successful = Success }
}
