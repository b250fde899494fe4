using System.Collections.Generic;
using System.Threading.Tasks;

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

        /// <summary>
        /// The folder's own files.
        /// </summary>
        IEnumerable<IStudioProjectFile> GetFiles();

        /// <summary>
        /// Loads the folder's subfolders and files, from the client's cache when pFromCache is
        /// true, else from the server.
        /// </summary>
        Task GetContents(bool pFromCache);
    }
}
