using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// Keeps the local copies of a project's files.
    /// </summary>
    public interface IStudioFileManager
    {
        /// <summary>
        /// Takes the file already at the local path as the cached copy of the project file,
        /// instead of downloading it again.
        /// </summary>
        Task ReloadLocalCachedFile(IStudioProjectFile pFile, string pLocalPath);

        /// <summary>
        /// Opens the project file at the path relative to the project's root.
        /// </summary>
        Task OpenProjectFile(string pRelativePath);
    }
}
