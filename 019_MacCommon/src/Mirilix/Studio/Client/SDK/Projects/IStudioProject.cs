namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// A Studio project.
    /// </summary>
    public interface IStudioProject
    {
        ProjectInfo Info { get; }

        IProjectFileRepository FileRepository { get; }

        /// <summary>
        /// True while the project is reached on its server; false while working offline.
        /// </summary>
        bool Online();
    }
}
