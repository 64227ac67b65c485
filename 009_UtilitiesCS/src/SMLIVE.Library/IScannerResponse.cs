namespace SMLIVE.Library
{
    /// <summary>
    /// A message received from Control Centre (ERR or Connection), kept as its XML until its LoadObject reads it.
    /// </summary>
    public interface IScannerResponse
    {
    }
}
