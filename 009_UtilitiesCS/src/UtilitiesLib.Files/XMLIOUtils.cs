using System.IO;
using System.Xml.Linq;

namespace UtilitiesLib.Files
{
    public static class XMLIOUtils
    {
        /// <summary>
        /// Writes the object's XML to the file (replacing it), creating its folder where needed.
        /// </summary>
        public static void Save(string path, IWritableXML item)
        {
            var folder = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(folder);
            new XDocument(item.ToXML()).Save(path);
        }
    }
}
