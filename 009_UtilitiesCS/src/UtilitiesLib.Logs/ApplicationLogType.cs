namespace UtilitiesLib.Logs
{
    /// <summary>
    /// The kind of a line in the application log.
    /// </summary>
    public enum ApplicationLogType
    {
        Info,
        Information,
        General,
        Status,
        StatusUpdate,
        Data,
        FieldData,
        Debug,
        Trace,
        Warning,
        Error,
        Exception,
        Fatal
    }
}
