namespace DataModel
{
    /// <summary>
    /// A project, as the data provider hands it on.
    /// </summary>
    public interface IProject
    {
        string ProjectDirectory { get; }
    }
}
