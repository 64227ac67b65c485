using System.Xml.Linq;

namespace SMLIVE.Library.XMLResponse
{
    /// <summary>
    /// The connection state of a scanner reported by Control Centre, e.g. &lt;Connection ScannerIp="..." Connected="true" /&gt;.
    /// </summary>
    public class Connection : IScannerResponse
    {
        public const string XMLName = "Connection";

        public XElement Packet { get; }

        public string ScannerIp { get; private set; }

        public bool Connected { get; private set; }

        public Connection(XElement packet)
        {
            Packet = packet;
        }

        public void LoadObject()
        {
            ScannerIp = (string)Packet.Attribute("ScannerIp");
            Connected = (bool?)Packet.Attribute("Connected") ?? false;
        }
    }
}
