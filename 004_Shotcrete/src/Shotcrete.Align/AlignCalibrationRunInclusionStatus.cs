/*
 * Persists, as one XML element with four attributes, which of three calibration runs are included
 * and whether their mean was accepted. Load and Save each build their own XmlSerializer for this
 * type.
 */
using System.IO;
using System.Xml.Serialization;
using UtilitiesLib.Files;

namespace Shotcrete.Align
{
    [XmlRoot("AlignRunInclusionStatus")]
    public class AlignCalibrationRunInclusionStatus
    {
        /// <summary>
        /// The run flags start true. A new status, or an XML file without the attribute, treats the
        /// run as included, because XmlSerializer runs the initialisers before it sets the
        /// attributes present.
        /// </summary>
        [XmlAttribute] public bool Run1Included { get; set; } = true;

        [XmlAttribute] public bool Run2Included { get; set; } = true;

        [XmlAttribute] public bool Run3Included { get; set; } = true;

        [XmlAttribute] public bool MeanAccepted { get; set; }

        #region Serialization

        public static AlignCalibrationRunInclusionStatus Load(string path)
        {
            if (!File.Exists(path))
            {
                // A missing file raises ArgumentException carrying the parameter name, not
                // FileNotFoundException.
                throw new System.ArgumentException(@"path");
            }

            XmlSerializer xs = new XmlSerializer(typeof(AlignCalibrationRunInclusionStatus));
            // Waits through Files.WaitForFile with argument 30 before opening, so the read happens
            // only after that helper returns.
            Files.WaitForFile(path, 30);
            using (FileStream file = new FileStream(path, FileMode.Open))
            {
                return (AlignCalibrationRunInclusionStatus) xs.Deserialize(file);
            }
        }

        public void Save(string path)
        {
            XmlSerializer xs = new XmlSerializer(typeof(AlignCalibrationRunInclusionStatus));
            // StreamWriter creates or truncates the file, so Save replaces any earlier status at
            // that path.
            using (TextWriter file = new StreamWriter(path))
            {
                xs.Serialize(file, this);
            }
        }

        #endregion
    }
}
