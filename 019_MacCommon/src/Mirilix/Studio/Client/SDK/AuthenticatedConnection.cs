using System;
using System.Threading.Tasks;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// A signed-in connection to a Studio server. LostProjectsConnection is raised when the
    /// server's projects connection drops, which ends the operations running over it.
    /// </summary>
    public class AuthenticatedConnection
    {
        public AuthenticatedConnection(StudioEndpoint pEndpoint)
        {
            Endpoint = pEndpoint;
        }

        /// <summary>
        /// The server the connection was signed in to.
        /// </summary>
        public StudioEndpoint Endpoint { get; private set; }

        /// <summary>
        /// Opens a project of this connection's server. A project of another server cannot be
        /// opened over it, and this client has no projects service to open one with, so the
        /// answer is false.
        /// </summary>
        public Task<bool> OpenProject(StudioProjectId pProjectId)
        {
            return Task.FromResult(false);
        }

        public event EventHandler LostProjectsConnection;

        public void ReportLostProjectsConnection()
        {
            LostProjectsConnection?.Invoke(this, EventArgs.Empty);
        }
    }
}
