/*
 * Holds one project folder and the subfolders and files found in it. GetContents fills them by
 * asking the owning project to list the folder and turning each listed element into a child folder
 * or a file. Both lists start empty and are replaced whole on each refresh, so GetFolders and
 * GetFiles return nothing until GetContents has run with pFromCache false. Child folders share
 * this folder's project and start with empty lists of their own.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// A folder of an open project; its contents are those the server listed last.
    /// </summary>
    public class StudioProjectFolder : IStudioProjectFolder
    {
        private readonly StudioProject m_oProject;
        private List<IStudioProjectFolder> m_oFolders = new List<IStudioProjectFolder>();
        private List<IStudioProjectFile> m_oFiles = new List<IStudioProjectFile>();

        public StudioProjectFolder(StudioProject pProject, ProjectFolderInfo pInfo)
        {
            m_oProject = pProject;
            Info = pInfo;
        }

        public ProjectFolderInfo Info { get; private set; }

        public IEnumerable<IStudioProjectFolder> GetFolders()
        {
            return m_oFolders;
        }

        public IEnumerable<IStudioProjectFile> GetFiles()
        {
            return m_oFiles;
        }

        /// <summary>
        /// Lists the folder on the server; from the cache, the contents listed last stay.
        /// </summary>
        public async Task GetContents(bool pFromCache)
        {
            if (pFromCache)
            {
                return;
            }
            // A folder whose Id is null is listed as id 0.
            var items = (await m_oProject.ListFolder(Info.Id ?? 0)).ToList();
            m_oFolders = items.Where(i => (string)i.Attribute("Type") == "Folder")
                .Select(i => (IStudioProjectFolder)new StudioProjectFolder(m_oProject, new ProjectFolderInfo { Id = (int)i.Attribute("ID"), Name = (string)i.Attribute("Name"), Path = (string)i.Attribute("Path") }))
                .ToList();
            // Elements whose Type is neither Folder nor File are left out of both lists.
            m_oFiles = items.Where(i => (string)i.Attribute("Type") == "File").Select(i => (IStudioProjectFile)m_oProject.TakeFile(i)).ToList();
        }
    }
}
