namespace DataModel.Settings
{
    /// <summary>
    /// How a project's scans are processed as they come in (settings read and written by name).
    /// </summary>
    public enum ScannerProcessingMethod
    {
        LeastSquares,
        Coarse,
        Fine,
        Live,
        Background
    }
}
