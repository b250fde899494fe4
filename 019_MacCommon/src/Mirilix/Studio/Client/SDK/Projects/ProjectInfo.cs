using System.Collections.Generic;

namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// What the server reports about a project.
    /// </summary>
    public class ProjectInfo
    {
        public string Name { get; set; }

        /// <summary>
        /// The project's sessions that files can be added to.
        /// </summary>
        public List<ProjectSessionInfo> Sessions { get; set; } = new List<ProjectSessionInfo>();
    }
}
