using System;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// A signed-in connection to a Studio server. LostProjectsConnection is raised when the
    /// server's projects connection drops, which ends the operations running over it.
    /// </summary>
    public class AuthenticatedConnection
    {
        public event EventHandler LostProjectsConnection;

        public void ReportLostProjectsConnection()
        {
            LostProjectsConnection?.Invoke(this, EventArgs.Empty);
        }
    }
}
