namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// What the server reports about a project.
    /// </summary>
    public class ProjectInfo
    {
        public string Name { get; set; }
    }
}
