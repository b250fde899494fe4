namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// What the server reports about a project file: its id, path in the project, who has it
    /// checked out, and the session it is in (both null when it is in none).
    /// </summary>
    public class ProjectFileInfo
    {
        public int? Id { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        public string LockOwner { get; set; }

        public string SessionName { get; set; }

        public StudioItemId SessionId { get; set; }
    }
}
