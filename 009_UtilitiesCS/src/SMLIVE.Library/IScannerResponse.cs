using System.Xml.Linq;

namespace SMLIVE.Library
{
    /// <summary>
    /// A message received from Control Centre, kept as its XML until LoadObject reads it.
    /// </summary>
    public interface IScannerResponse
    {
        XElement Packet { get; }

        void LoadObject();
    }
}
