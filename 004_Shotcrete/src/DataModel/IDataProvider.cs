namespace DataModel
{
    /// <summary>
    /// The data of the open project as the dialogs read and set it: where scans are stored and archived.
    /// </summary>
    public interface IDataProvider
    {
        IProject Project { get; }

        string DataFolder { get; set; }

        string ArchiveFolder { get; set; }

        bool EnableArchivingSettings { get; set; }

        int MaxScans { get; set; }

        bool IsAutoResumeActive { get; set; }
    }
}
