using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A local folder to upload, with what it holds, into a project folder.
    /// </summary>
    public class UploadProjectFolderArgs
    {
        public UploadProjectFolderArgs(string pFolderPath, ProjectFolderNode pParent)
        {
            FolderPath = pFolderPath;
            Parent = pParent;
        }

        public string FolderPath { get; private set; }

        public ProjectFolderNode Parent { get; private set; }
    }
}
