namespace DataModel
{
    /// <summary>
    /// The length of the date range over which a data provider's scans are shown.
    /// </summary>
    public enum Interval
    {
        None
    }
}
