// SICK.SICKScanner's constructor and Dispose.
using System.Net.Sockets;

namespace ScannerControl.SICK
{
    public static partial class SICK
    {
        public partial class SICKScanner
        {
            /// <summary>Connect to a SICK scanner's CoLa-A port over TCP.</summary>
            public SICKScanner(ScannerType scannerType, string ipAddress, int portNumber)
            {
                this.scannerType = scannerType;
                this.ipAddress = ipAddress;
                this.portNumber = portNumber;
                this.client = new TcpClient(ipAddress, portNumber);
            }

            public void Dispose()
            {
                client.Close();
            }
        }
    }
}
