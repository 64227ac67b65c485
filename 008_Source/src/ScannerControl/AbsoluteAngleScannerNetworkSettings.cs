/*
 * Holds the host, motor and scanner network endpoints and round-trips them through one XML element
 * whose attributes use the names in XMLNames. The parameterless constructor fills fixed defaults,
 * and the XML constructor reads each attribute. ToXML writes the attributes back under the same
 * names, so its output can be read by the XML constructor.
 */
using System;
using System.Xml.Linq;
using UtilitiesLib.Extensions;

namespace ScannerControl
{
    public class AbsoluteAngleScannerNetworkSettings
    {
        public const string XMLName = "NetworkSettings";

        public string HostIP { get; set; }

        public string MotorIP { get; set; }

        public UInt16 MotorPort { get; set; }

        public string ScannerIP { get; set; }

        public UInt16 ScannerPort { get; set; }

        public AbsoluteAngleScannerNetworkSettings()
        {
            HostIP = "192.168.1.10";
            MotorIP = "192.168.1.4";
            MotorPort = 502;
            ScannerIP = "192.168.1.2";
            ScannerPort = 2112;
        }

        public AbsoluteAngleScannerNetworkSettings(XElement xml)
        {
            // Each value starts as an empty string or zero and is passed by ref, so the property
            // keeps that starting value unless the helper writes one from the attribute.
            string hostIP = "";
            xml.TryGetAttributeAsString(XMLNames.HostIP, ref hostIP);
            HostIP = hostIP;

            string motorIP = "";
            xml.TryGetAttributeAsString(XMLNames.MotorIP, ref motorIP);
            MotorIP = motorIP;

            ushort motorPort = default(ushort);
            // Ports are parsed with ushort.Parse, which limits them to the range 0 to 65535.
            xml.TryGetAttributeAs<ushort>(XMLNames.MotorPort, ushort.Parse, ref motorPort);
            MotorPort = motorPort;

            string scannerIP = "";
            xml.TryGetAttributeAsString(XMLNames.ScannerIP, ref scannerIP);
            ScannerIP = scannerIP;

            ushort scannerPort = default(ushort);
            xml.TryGetAttributeAs<ushort>(XMLNames.ScannerPort, ushort.Parse, ref scannerPort);
            ScannerPort = scannerPort;
        }

        public XElement ToXML()
        {
            // The XML constructor does not check the element name, so only the attributes matter
            // when reading.
            XElement element = new XElement(XMLName);
            element.SetAttributeValue(XMLNames.HostIP, HostIP);
            element.SetAttributeValue(XMLNames.MotorIP, MotorIP);
            element.SetAttributeValue(XMLNames.MotorPort, MotorPort);
            element.SetAttributeValue(XMLNames.ScannerIP, ScannerIP);
            element.SetAttributeValue(XMLNames.ScannerPort, ScannerPort);

            return element;
        }

        private static class XMLNames
        {
            public const string HostIP = "HostIP";
            public const string MotorIP = "MotorIP";
            public const string MotorPort = "MotorPort";
            public const string ScannerIP = "ScannerIP";
            public const string ScannerPort = "ScannerPort";
        }

    }
}
