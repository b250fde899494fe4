using System.Collections.Generic;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Project files to download, each with the local path it goes to, and the project view
    /// model whose file manager keeps them.
    /// </summary>
    public class DownloadCopyArgs
    {
        public DownloadCopyArgs(StudioProjectViewModel pVm, IDictionary<IStudioProjectFile, string> pFiles)
        {
            Vm = pVm;
            Files = pFiles;
        }

        public StudioProjectViewModel Vm { get; private set; }

        public IDictionary<IStudioProjectFile, string> Files { get; private set; }
    }
}
