/*
 * Carries a command text and a scanner IP address as a request message whose wire form is a single
 * ScannerCommand XML element with both values as attributes.
 */
using System.Xml.Linq;
using UtilitiesLib.Extensions;

namespace UtilitiesLib.TCPComms
{
    public class ControlCentreCommand : ICommunicationMessage
    {
        public const string XMLName = "ScannerCommand";

        #region XML Element Names

        private static class XMLNames
        {
            public const string Command = "Command";
            public const string ScannerIp = "ScannerIp";
        }

        #endregion XML Element Names

        public string Command { get; set; }
        public string ScannerIp { get; set; }

        public string DisplayText { get { return string.Format("Command sent to Control Centre: '{0}' for ScannerIP: '{1}' ", Command, ScannerIp); } }

        public TCPMessageType Type { get { return TCPMessageType.RequestMessage; } }

        /// <summary>
        /// Unlike DisplayText, this embeds the whole XML from Message rather than the bare command.
        /// </summary>
        public string LogString { get { return string.Format("Command sent to Control Centre: '{0}' for ScannerIP: '{1}' ", Message, ScannerIp); } }

        public string MessageName { get { return XMLName; } }

        public string Message { get { return ToXML().ToString(); } }

        public ControlCentreCommand(string command, string scannerIP)
        {
            Command = command;
            ScannerIp = scannerIP;
        }

        // Example
        // <ScannerCommand Command="State 4" ScannerIp="192.168.2.3" />
        public XElement ToXML()
        {
            var msg = new XElement(XMLName);
            // SetAttributeValue removes an attribute whose value is null, so a null command or IP
            // is left out of the XML.
            msg.SetAttributeValue(XMLNames.Command, Command);
            msg.SetAttributeValue(XMLNames.ScannerIp, ScannerIp);
            return msg;
        }
    }
}
