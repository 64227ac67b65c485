using System;

namespace DataModel
{
    /// <summary>
    /// What a project records of a scan file: its name, file, time and, for a crop, the scan it was cut from.
    /// </summary>
    public interface IDataMetaData
    {
        string Name { get; }

        string Filename { get; }

        DateTime CreationTime { get; }

        Guid UniqueReference { get; }

        Guid? ParentScanID { get; }
    }
}
