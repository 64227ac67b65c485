/*
 * Lists scanner states from connecting and rest through scanning outcomes to stopping and its
 * results.
 */
namespace Shotcrete.ScannerControllers
{
    public enum ScannerStatusEnum
    {
        Connecting,
        Rest,
        Parking,
        PreparingToScan,
        Scanning,
        ScanComplete,
        ScanFailed,
        ScanCancelled,
        Stopping,
        Stopped,
        StopFailed,
    }
}
