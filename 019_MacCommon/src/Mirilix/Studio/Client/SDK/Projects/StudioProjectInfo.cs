using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// A project in the user's recents: its name, its id on the server and its sessions.
    /// </summary>
    public class StudioProjectInfo
    {
        public StudioProjectInfo(StudioProjectId pId, string pName)
        {
            Id = pId;
            Name = pName;
            Sessions = new List<ProjectSessionInfo>();
        }

        public StudioProjectId Id { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// The e-mail address of the project's owner.
        /// </summary>
        public string Owner { get; set; }

        public DateTime Created { get; set; }

        /// <summary>
        /// The project's sessions by their public ids; the recents look each one up.
        /// </summary>
        public List<ProjectSessionInfo> Sessions { get; private set; }
    }
}
