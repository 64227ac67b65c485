namespace DataModel
{
    /// <summary>
    /// Creates a project where the user chooses.
    /// </summary>
    public interface IProjectService
    {
        void PickDirectoryName();

        bool CreateProject();
    }
}
