namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// A session a project's files can be added to.
    /// </summary>
    public class ProjectSessionInfo
    {
        public string Name { get; set; }

        public string PublicID { get; set; }

        /// <summary>
        /// The session is finished.
        /// </summary>
        public bool Archived { get; set; }
    }
}
