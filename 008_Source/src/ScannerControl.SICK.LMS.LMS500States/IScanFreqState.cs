namespace ScannerControl.SICK.LMS.LMS500States
{
    /// <summary>
    /// A scan frequency of the Sick scanner, written into its telegrams (e.g. "+5000" for 50 Hz).
    /// </summary>
    public interface IScanFreqState : IScannerState
    {
    }
}
