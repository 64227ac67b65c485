using System;
using System.Xml.Linq;
using SMLIVE.Library.XMLResponse;

namespace SMLIVE.Library
{
    /// <summary>
    /// Turns a received XML packet into the response it names (by its element name) and hands it on.
    /// Packets of other kinds are ignored.
    /// </summary>
    public class SMLIVEMessageDecoder
    {
        private readonly Action<IScannerResponse> m_OnResponseDecoded;

        public SMLIVEMessageDecoder(Action<IScannerResponse> onResponseDecoded)
        {
            m_OnResponseDecoded = onResponseDecoded;
        }

        public void PopulatePacket(XElement packet)
        {
            IScannerResponse response;
            switch (packet.Name.LocalName)
            {
                case ERR.XMLName:
                    response = new ERR(packet);
                    break;
                case Connection.XMLName:
                    response = new Connection(packet);
                    break;
                default:
                    return;
            }

            m_OnResponseDecoded?.Invoke(response);
        }
    }
}
