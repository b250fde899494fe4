namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// The files of a project known to the client.
    /// </summary>
    public interface IProjectFileRepository
    {
        /// <summary>
        /// The file with the id; null when the project has no such file.
        /// </summary>
        IStudioProjectFile GetById(int? pId);
    }
}
