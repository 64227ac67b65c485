namespace PointsLib.Async
{
    /// <summary>
    /// Something that reports the progress of long work (a survey area's, when it has one to report).
    /// </summary>
    public interface INotifyProgressTick
    {
    }
}
