namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// What the server reports about a project folder; the root folder's id is 0.
    /// </summary>
    public class ProjectFolderInfo
    {
        public int? Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The folder's path in the project.
        /// </summary>
        public string Path { get; set; }
    }
}
