using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// A file of a Studio project.
    /// </summary>
    public interface IStudioProjectFile
    {
        string Name { get; }

        ProjectFileInfo Info { get; }

        /// <summary>
        /// The local working copy's path; null while the file has none.
        /// </summary>
        Task<string> GetWorkingCopyPath();

        /// <summary>
        /// The path of the file's project copy, a local copy that is not kept in step.
        /// </summary>
        Task<string> GetProjectCopyPath();
    }
}
