/*
 * Describes a connection by IP address and port that opens an ISickSession.
 */
namespace ScannerControl.SICK.LMS.LMS500States
{
    interface IScanConnectionType
    {
        ISickSession CreateConnection();
        string IPAddress { get; set; }
        int Port { get; set; }
    }
}
