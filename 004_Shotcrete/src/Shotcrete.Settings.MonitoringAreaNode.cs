/*
 * Carries a monitoring area as plain numbers: the X and Y of four corners, a three-part camera
 * position and an integer Id, each stored as one attribute of a MonitoringArea element. Built from
 * XML, it parses the numbers first and then constructs a MonitoringArea from itself. Built from an
 * existing MonitoringArea, it copies that area's values and keeps the area as its cached one. The
 * cached area answers point-mask queries, and ToXML writes the numbers back under the same
 * attribute names the XML constructor reads.
 */
using System.Xml.Linq;
using UtilitiesLib;
using UtilitiesLib.Extensions;
using PointsLib.Rendering;

namespace Shotcrete.Settings
{
    public class MonitoringAreaNode
    {
        #region Private Fields
        /// <summary>
        /// IsPointMaskedInArea delegates to this area. Either constructor sets it once, and it is
        /// not rebuilt if Id is changed later through its public setter.
        /// </summary>
        private MonitoringArea m_Area;
        #endregion

        // Xml Properties
        #region Xml Properties (for pointsToKeepIfInside)        
        public int Id { get; set; }

        /// <summary>
        /// The corner coordinates have private setters, so after construction they keep the values
        /// m_Area was built from or copied from.
        /// </summary>
        public double BottomLeftX { get; private set; }
        public double BottomLeftY { get; private set; }
        public double BottomRightX { get; private set; }
        public double BottomRightY { get; private set; }
        public double TopLeftX { get; private set; }
        public double TopLeftY { get; private set; }
        public double TopRightX { get; private set; }
        public double TopRightY { get; private set; }

        /// <summary>
        /// The camera position keeps all three components, while the corners store only X and Y.
        /// </summary>
        public double CameraPosX { get; private set; }
        public double CameraPosY { get; private set; }
        public double CameraPosZ { get; private set; }

        #endregion

        #region Properties (Getter only)

        public MonitoringArea MonitoringArea
        {
            get
            {
                return m_Area;
            }
        }

        #endregion

        #region Xml Names
        public const string XMLName = "MonitoringArea";
        /// <summary>
        /// The XML constructor and ToXML both use these attribute names, so renaming one stops
        /// earlier written elements from being read back.
        /// </summary>
        private static class XMLNames
        {
            public const string Id = "Id";
            public const string BottomLeftX = "BottomLeftX";
            public const string BottomLeftY = "BottomLeftY";
            public const string BottomRightX = "BottomRightX";
            public const string BottomRightY = "BottomRightY";
            public const string TopLeftX = "TopLeftX";
            public const string TopLeftY = "TopLeftY";
            public const string TopRightX = "TopRightX";
            public const string TopRightY = "TopRightY";
            public const string CameraPosX = "CameraPosX";
            public const string CameraPosY = "CameraPosY";
            public const string CameraPosZ = "CameraPosZ";
        }
        #endregion

        #region Constructors
        public MonitoringAreaNode(XElement xml)
        {
            // int.Parse and double.Parse throw FormatException on text that is not a number, so a
            // malformed attribute stops construction.
            Id = xml.GetAttributeAs(XMLNames.Id, x => int.Parse(x));

            BottomLeftX = xml.GetAttributeAs(XMLNames.BottomLeftX, x => double.Parse(x));
            BottomLeftY = xml.GetAttributeAs(XMLNames.BottomLeftY, x => double.Parse(x));
            
            BottomRightX = xml.GetAttributeAs(XMLNames.BottomRightX, x => double.Parse(x));
            BottomRightY = xml.GetAttributeAs(XMLNames.BottomRightY, x => double.Parse(x));

            TopLeftX = xml.GetAttributeAs(XMLNames.TopLeftX, x => double.Parse(x));
            TopLeftY = xml.GetAttributeAs(XMLNames.TopLeftY, x => double.Parse(x));

            TopRightX = xml.GetAttributeAs(XMLNames.TopRightX, x => double.Parse(x));
            TopRightY = xml.GetAttributeAs(XMLNames.TopRightY, x => double.Parse(x));

            CameraPosX = xml.GetAttributeAs(XMLNames.CameraPosX, x => double.Parse(x));
            CameraPosY = xml.GetAttributeAs(XMLNames.CameraPosY, x => double.Parse(x));
            CameraPosZ = xml.GetAttributeAs(XMLNames.CameraPosZ, x => double.Parse(x));
            
            // This call must come last: ToMonitoringArea passes this node to the MonitoringArea
            // constructor, so every coordinate has to be set first.
            m_Area = ToMonitoringArea();
        }

        public MonitoringAreaNode(MonitoringArea area)
        {
            this.Id = area.Id;

            this.BottomLeftX = area.BottomLeft.X;
            this.BottomLeftY = area.BottomLeft.Y;
            
            this.BottomRightX = area.BottomRight.X;
            this.BottomRightY = area.BottomRight.Y;
            
            this.TopLeftX = area.TopLeft.X;
            this.TopLeftY = area.TopLeft.Y;
            
            this.TopRightX = area.TopRight.X;
            this.TopRightY = area.TopRight.Y;

            this.CameraPosX = area.CameraPosition.X;
            this.CameraPosY = area.CameraPosition.Y;
            this.CameraPosZ = area.CameraPosition.Z;

            // This constructor stores the given area directly rather than building one through
            // ToMonitoringArea.
            m_Area = area;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Attributes are written by name, so writing TopRight before TopLeft here does not affect
        /// reading back through the XML constructor.
        /// </summary>
        public XElement ToXML()
        {
            var xml = new XElement(MonitoringAreaNode.XMLName);

            xml.SetAttributeValue(XMLNames.Id, this.Id);

            xml.SetAttributeValue(XMLNames.BottomLeftX, this.BottomLeftX);
            xml.SetAttributeValue(XMLNames.BottomLeftY, this.BottomLeftY);
            
            xml.SetAttributeValue(XMLNames.BottomRightX, this.BottomRightX);
            xml.SetAttributeValue(XMLNames.BottomRightY, this.BottomRightY);
            
            xml.SetAttributeValue(XMLNames.TopRightX, this.TopRightX);
            xml.SetAttributeValue(XMLNames.TopRightY, this.TopRightY);
            
            xml.SetAttributeValue(XMLNames.TopLeftX, this.TopLeftX);
            xml.SetAttributeValue(XMLNames.TopLeftY, this.TopLeftY);

            xml.SetAttributeValue(XMLNames.CameraPosX, this.CameraPosX);
            xml.SetAttributeValue(XMLNames.CameraPosY, this.CameraPosY);
            xml.SetAttributeValue(XMLNames.CameraPosZ, this.CameraPosZ);

            return xml;
        }

        /// <summary>
        /// Delegates entirely to the area that the constructor built or stored.
        /// </summary>
        public bool IsPointMaskedInArea(IColourable3DPoint point)
        {
            return m_Area.IsPointMaskedInArea(point);
        }
        /// <summary>
        /// Builds a new MonitoringArea from this node's current values on each call, instead of
        /// returning the cached one.
        /// </summary>
        public MonitoringArea ToMonitoringArea()
        {
            return new MonitoringArea(this);
        }
        #endregion
    }
}
