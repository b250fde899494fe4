using System.Collections.Generic;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Local files to upload into a project folder.
    /// </summary>
    public class AddProjectFilesArgs
    {
        public AddProjectFilesArgs(ProjectFolderNode pParent, List<string> pFiles)
        {
            Parent = pParent;
            Files = pFiles;
        }

        public ProjectFolderNode Parent { get; private set; }

        public List<string> Files { get; private set; }
    }
}
