namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// A Studio project.
    /// </summary>
    public interface IStudioProject
    {
        ProjectInfo Info { get; }
    }
}
