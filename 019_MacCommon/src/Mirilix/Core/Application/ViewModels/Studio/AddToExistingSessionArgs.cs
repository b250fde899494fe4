using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A project file to add to one of the project's sessions.
    /// </summary>
    public class AddToExistingSessionArgs
    {
        public AddToExistingSessionArgs(ProjectFileNode pFile, ProjectSessionInfo pSession)
        {
            File = pFile;
            Session = pSession;
        }

        public ProjectFileNode File { get; private set; }

        public ProjectSessionInfo Session { get; private set; }
    }
}
