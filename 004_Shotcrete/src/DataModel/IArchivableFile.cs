using System.IO;

namespace DataModel
{
    /// <summary>
    /// A file that a project moves into one of its archive folders once it has been used.
    /// </summary>
    public interface IArchivableFile
    {
        bool Archived { get; }

        bool MoveFileToArchiveFolder(DirectoryInfo archiveDirectory, out string errorMessage);
    }
}
