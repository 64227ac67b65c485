using System.IO;

namespace PointsLib.Monitoring.Alarming
{
    /// <summary>
    /// An alarm of a survey area, kept in its own file beside the area's header.
    /// </summary>
    public interface IAlarm
    {
        /// <summary>
        /// Writes the alarm into the directory.
        /// </summary>
        /// <returns>The path of the file written.</returns>
        string Save(string directory);
    }

    /// <summary>
    /// An alarm raised by displacements longer than its threshold [m]. Its file, &lt;name&gt;.alm, holds the name
    /// and the threshold (a .NET BinaryWriter string and a double).
    /// </summary>
    public class DisplacementAlarm : IAlarm
    {
        public DisplacementAlarm(string name, double threshold)
        {
            Name = name;
            Threshold = threshold;
        }

        public string Name { get; }

        public double Threshold { get; }

        public string Save(string directory)
        {
            string path = Path.Combine(directory, Name + ".alm");
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(Name);
                writer.Write(Threshold);
            }
            return path;
        }

        public static DisplacementAlarm Load(string path)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                return new DisplacementAlarm(reader.ReadString(), reader.ReadDouble());
            }
        }
    }
}
