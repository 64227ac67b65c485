namespace UtilitiesLib.Files
{
    /// <summary>
    /// What a write or move does when its target file already exists.
    /// </summary>
    public enum FileAlreadyExistsWriteAction
    {
        /// <summary>Replace the existing file.</summary>
        Overwrite,

        /// <summary>Write nothing and report an error.</summary>
        Error,

        /// <summary>Throw an <see cref="System.IO.IOException"/>.</summary>
        ThrowException,

        /// <summary>Add the first free number to the name: "name_1", "name_2" ...</summary>
        AddNumberSuffix,

        /// <summary>Raise the number the name ends with ("name_1" becomes "name_2"), or add "_1".</summary>
        Increment,

        /// <summary>Add a new unique part to the name.</summary>
        GenerateNewFileName,

        /// <summary>Move the time stamp in the name (yyyy-MM-dd_HH-mm-ss) on by a second until the name is free; add one if the name has none.</summary>
        ModifyTimestamp
    }
}
