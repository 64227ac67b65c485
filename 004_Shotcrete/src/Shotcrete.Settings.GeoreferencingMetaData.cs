using System;
using System.Xml.Linq;
using UtilitiesLib.Extensions;
using UtilitiesLib.Files;

namespace Shotcrete.Settings
{
    /// <summary>
    /// The file containing the metadata for the georeferened objects to be exported.
    /// </summary>
    /// <remarks>
    /// The exported files will contain a reference to the name of this file to ascertain the correct offset to apply or the MSCL file
    /// that the exported file was registered to.
    /// </remarks>
    public class GeoreferencingMetaData : IWritableXML
    {
        // Constants
        #region Constants

        public const string XMLName = "GeoreferencingMetaData";

        /// <summary>
        /// These are the attribute names written by ToXML and read by the XML constructor. Both
        /// sides must use the same names.
        /// </summary>
        private static class XMLNames
        {
            public const string ScanUniqueID = "ScanUniqueID";
            public const string ScanFileName = "ScanFileName";
            public const string CreationDateTime = "CreationDateTime";
        }
        #endregion

        // Properties
        #region Properties
        public Guid ScanUniqueID { get; }
        public string ScanFileName { get; }
        public DateTime CreationDateTime { get; }
        #endregion

        // Constructors
        #region Constructors
        public GeoreferencingMetaData(Guid scanUniqueID, string scanFileName, DateTime creationDateTime)
        {
            this.ScanUniqueID = scanUniqueID;
            this.ScanFileName = scanFileName;
            this.CreationDateTime = creationDateTime;
        }

        /// <summary>
        /// A missing or unparseable ScanUniqueID leaves Guid.Empty. A missing or unparseable date
        /// leaves default(DateTime). A missing file name gives an empty string, never null.
        /// </summary>
        public GeoreferencingMetaData(XElement xml)
        {
            string getValue = string.Empty;
            xml.TryGetAttributeAsString(XMLNames.ScanUniqueID, ref getValue);
            Guid scanId;
            if (Guid.TryParse(getValue, out scanId))
            {
                this.ScanUniqueID = scanId;
            }

            string file = "";
            xml.TryGetAttributeAsString(XMLNames.ScanFileName, ref file);
            this.ScanFileName = file;

            getValue = string.Empty;
            xml.TryGetAttributeAsString(XMLNames.CreationDateTime, ref getValue);
            DateTime dateTime;
            // ToXML writes the date in the ISO 8601 form produced by the XML library, and this
            // parse reads it back.
            if (DateTime.TryParse(getValue, out dateTime))
            {
                this.CreationDateTime = dateTime;
            }
        }
        #endregion

        // Methods
        #region Methods
        public XElement ToXML()
        {
            var xml = new XElement(GeoreferencingMetaData.XMLName);

            xml.SetAttributeValue(XMLNames.ScanUniqueID, this.ScanUniqueID);
            xml.SetAttributeValue(XMLNames.ScanFileName, this.ScanFileName);
            xml.SetAttributeValue(XMLNames.CreationDateTime, this.CreationDateTime);

            return xml;
        }

        /// <summary>
        /// Create a copy of this instance
        /// </summary>
        /// <returns></returns>
        public GeoreferencingMetaData Copy()
        {
            // Guid and DateTime are value types and string is immutable, so the copy shares
            // nothing that can be changed.
            var data = new GeoreferencingMetaData(
                scanUniqueID: this.ScanUniqueID,
                scanFileName: this.ScanFileName,
                creationDateTime: this.CreationDateTime);
            return data;
        }

        #endregion
    }
}
