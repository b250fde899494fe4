namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The folders and files of an open project, from its root folder down.
    /// </summary>
    public class ProjectFileTree
    {
        public ProjectFileTree(ProjectFolderNode pRootNode)
        {
            RootNode = pRootNode;
        }

        public ProjectFolderNode RootNode { get; private set; }

        /// <summary>
        /// The node of the file with the given id under the folder (its own files first, then its
        /// subfolders'); null when no file under it has that id.
        /// </summary>
        public ProjectFileNode GetFileNodeForId(int pId, ProjectFolderNode pFolder)
        {
            if (pFolder == null)
            {
                return null;
            }
            foreach (var fileNode in pFolder.ChildFiles)
            {
                var info = fileNode.ProjectFile != null ? fileNode.ProjectFile.Info : null;
                if (info != null && info.Id == pId)
                {
                    return fileNode;
                }
            }
            foreach (var folderNode in pFolder.ChildFolders)
            {
                var found = GetFileNodeForId(pId, folderNode);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
