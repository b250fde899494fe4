using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The session to join, by its id.
    /// </summary>
    public class JoinSessionArgs
    {
        public JoinSessionArgs(StudioItemId pSessionId)
        {
            SessionId = pSessionId;
        }

        public StudioItemId SessionId { get; private set; }
    }
}
