using System.Collections.Generic;

namespace PointsLib.FileTypes
{
    /// <summary>
    /// The laser scan files PointsLib reads (see <see cref="PointFile"/>).
    /// </summary>
    public static class LaserFile
    {
        public sealed class LaserFileAttribute
        {
            internal LaserFileAttribute(string fileTypeName, string extension)
            {
                FileTypeName = fileTypeName;
                Extension = extension;
            }

            public string FileTypeName { get; }

            /// <summary>
            /// With its dot, e.g. ".3dp".
            /// </summary>
            public string Extension { get; }
        }

        public static IReadOnlyList<LaserFileAttribute> LaserFileAttributes { get; } = new[]
        {
            new LaserFileAttribute("3-D point file", ".3dp"),
            new LaserFileAttribute("CSV point file", ".csv"),
            new LaserFileAttribute("Text point file", ".txt"),
        };
    }
}
