/*
 * Holds one set of generalised ICP settings for open tunnels and one for closed tunnels, and moves
 * them to and from a RegistrationSettings element. Each GeneralisedICP child of that element
 * carries its own environment type. Reading sorts each child into a slot by that type and fills
 * any empty slot with that environment's defaults, so both properties are non-null after either
 * constructor.
 */
using System.Xml.Linq;
using PointsLib;
using UtilitiesLib.Extensions;
using ScanToScan;

namespace Shotcrete.Settings
{
    /// <summary>
    /// The registration settings node, holding the generalised ICP settings for each scan environment.
    /// </summary>
    public class RegistrationNode
    {
        // Constants
        #region Constants
        public const string XMLName = "RegistrationSettings";

        private static class XMLNames
        {
            /// <summary>
            /// This matches GeneralisedICPNode.XMLName, so the elements ToXML writes are the ones
            /// this constructor finds.
            /// </summary>
            public const string GeneralisedICPNode = "GeneralisedICP";
        }

        #endregion

        // Properties
        #region Properties
        public GeneralisedICPNode OpenTunnel { get; private set; }
        public GeneralisedICPNode ClosedTunnel { get; private set; }
        #endregion

        // Constructor
        #region Constructor
        internal RegistrationNode()
        {
            OpenTunnel = new GeneralisedICPNode(ScanEnvironmentTypes.OpenTunnel);
            ClosedTunnel = new GeneralisedICPNode(ScanEnvironmentTypes.ClosedTunnel);
        }

        internal RegistrationNode(XElement xml)
        {
            // If two children share an environment type, the later one wins. A type other than the
            // two handled here makes GetDefaults throw inside the node constructor.
            foreach (XElement element in xml.Elements(XMLNames.GeneralisedICPNode))
            {
                var node = new GeneralisedICPNode(element);
                if (node.ScanEnvironmentType == ScanEnvironmentTypes.OpenTunnel)
                {
                    OpenTunnel = node;
                }
                else if (node.ScanEnvironmentType == ScanEnvironmentTypes.ClosedTunnel)
                {
                    ClosedTunnel = node;
                }
            }

            // An element with no matching child, or only one, still yields both nodes, built from
            // defaults.
            if (OpenTunnel == null)
            {
                OpenTunnel = new GeneralisedICPNode(ScanEnvironmentTypes.OpenTunnel);
            }
            if (ClosedTunnel == null)
            {
                ClosedTunnel = new GeneralisedICPNode(ScanEnvironmentTypes.ClosedTunnel);
            }
        }

        #endregion

        // Methods
        #region Methods

        internal XElement ToXML()
        {
            var xml = new XElement(RegistrationNode.XMLName);

            // Open is written before closed, but reading does not depend on order, since each node
            // is placed by its own type.
            xml.Add(OpenTunnel.ToXML());
            xml.Add(ClosedTunnel.ToXML());

            return xml;
        }

        /// <summary>
        /// Create a copy of this instance
        /// </summary>
        /// <returns></returns>
        public RegistrationNode Copy()
        {
            // The parameterless constructor builds default nodes, which the initializer then
            // replaces with copies, so the copy shares no node with this instance.
            RegistrationNode node = new RegistrationNode()
            {
                OpenTunnel = this.OpenTunnel.Copy(),
                ClosedTunnel = this.ClosedTunnel.Copy()
            };
            return node;
        }

        #endregion
    }
}
