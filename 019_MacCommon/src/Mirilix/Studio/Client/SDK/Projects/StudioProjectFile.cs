using System.IO;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// A file of an open project, with its working copy under the project's cache folder.
    /// </summary>
    public class StudioProjectFile : IStudioProjectFile
    {
        private readonly StudioProject m_oProject;

        public StudioProjectFile(StudioProject pProject, ProjectFileInfo pInfo)
        {
            m_oProject = pProject;
            Info = pInfo;
        }

        public string Name
        {
            get { return Info.Name; }
        }

        public ProjectFileInfo Info { get; private set; }

        /// <summary>
        /// The number of the file's latest revision on the server.
        /// </summary>
        public int Revision { get; set; }

        public string WorkingCopyPath
        {
            get { return Path.Combine(m_oProject.CachePath, "WorkingCopies", Info.Path.TrimStart('/')); }
        }

        public Task<string> GetWorkingCopyPath()
        {
            return Task.FromResult(File.Exists(WorkingCopyPath) ? WorkingCopyPath : null);
        }

        public Task<string> GetProjectCopyPath()
        {
            return Task.FromResult(Path.Combine(m_oProject.CachePath, "ProjectCopies", Info.Path.TrimStart('/')));
        }
    }
}
