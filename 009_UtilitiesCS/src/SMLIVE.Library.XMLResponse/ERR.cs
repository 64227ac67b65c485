using System.Xml.Linq;

namespace SMLIVE.Library.XMLResponse
{
    /// <summary>
    /// An error reported by Control Centre for a scanner, e.g. &lt;ERR ScannerIp="..." Code="..." Message="..." /&gt;.
    /// </summary>
    public class ERR : IScannerResponse
    {
        public const string XMLName = "ERR";

        public XElement Packet { get; }

        public string ScannerIp { get; private set; }

        public string Code { get; private set; }

        public string Message { get; private set; }

        public ERR(XElement packet)
        {
            Packet = packet;
        }

        public void LoadObject()
        {
            ScannerIp = (string)Packet.Attribute("ScannerIp");
            Code = (string)Packet.Attribute("Code");
            Message = (string)Packet.Attribute("Message");
        }
    }
}
