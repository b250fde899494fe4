using System.Collections.Generic;

namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// A folder of a Studio project.
    /// </summary>
    public interface IStudioProjectFolder
    {
        ProjectFolderInfo Info { get; }

        /// <summary>
        /// The folder's direct subfolders.
        /// </summary>
        IEnumerable<IStudioProjectFolder> GetFolders();
    }
}
