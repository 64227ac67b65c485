/*
 * Lists six transparency states: OK, Amber and Red plus Error, Connecting and Empty.
 */
namespace Shotcrete.ScannerControllers
{
    public enum TransparencyStates
    {
        OK,
        Amber,
        Red,
        Error,
        Connecting,
        Empty
    }
}
