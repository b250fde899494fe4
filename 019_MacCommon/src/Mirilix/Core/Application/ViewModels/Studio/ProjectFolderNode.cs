using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A folder of a project's file tree, with its subfolders and files.
    /// </summary>
    public class ProjectFolderNode : ProjectFileTreeViewItem
    {
        public ProjectFolderNode(ProjectFolderNode pParent, IStudioProjectFolder pProjectFolder, StudioProjectViewModel pProjectViewModel) : base(pParent)
        {
            ProjectFolder = pProjectFolder;
            ProjectViewModel = pProjectViewModel;
            ChildFolders = new List<ProjectFolderNode>();
            ChildFiles = new List<ProjectFileNode>();
            HasDummyChild = true;
        }

        public StudioProjectViewModel ProjectViewModel { get; private set; }

        /// <summary>
        /// True until the folder's contents were taken into the tree: the row shows a
        /// placeholder child so it can be expanded.
        /// </summary>
        public bool HasDummyChild { get; private set; }

        /// <summary>
        /// Takes the folder's current subfolders and files into the tree as new rows.
        /// </summary>
        public Task UpdateContents()
        {
            ChildFolders.Clear();
            ChildFiles.Clear();
            if (ProjectFolder != null)
            {
                foreach (var folder in ProjectFolder.GetFolders())
                {
                    ChildFolders.Add(new ProjectFolderNode(this, folder, ProjectViewModel));
                }
                foreach (var file in ProjectFolder.GetFiles())
                {
                    ChildFiles.Add(new ProjectFileNode(this, file, ProjectViewModel));
                }
            }
            HasDummyChild = false;
            return Task.CompletedTask;
        }

        public IStudioProjectFolder ProjectFolder { get; private set; }

        public List<ProjectFolderNode> ChildFolders { get; private set; }

        public List<ProjectFileNode> ChildFiles { get; private set; }

        public void Expand()
        {
            IsExpanded = true;
        }

        public void Collapse()
        {
            IsExpanded = false;
        }

        /// <summary>
        /// True for a folder with neither subfolders nor files.
        /// </summary>
        public bool IsEmpty()
        {
            return ChildFolders.Count == 0 && ChildFiles.Count == 0;
        }
    }
}
