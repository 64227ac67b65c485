using System.Xml.Linq;

namespace UtilitiesLib.Files
{
    /// <summary>
    /// An object that can be written as an XML element (see <see cref="XMLIOUtils.Save"/>).
    /// </summary>
    public interface IWritableXML
    {
        XElement ToXML();
    }
}
