using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A file of a project's file tree, with the project view model whose commands act on it.
    /// </summary>
    public class ProjectFileNode : ProjectFileTreeViewItem
    {
        public ProjectFileNode(ProjectFolderNode pParent, IStudioProjectFile pProjectFile, StudioProjectViewModel pProjectViewModel) : base(pParent)
        {
            ProjectFile = pProjectFile;
            ProjectViewModel = pProjectViewModel;
        }

        public IStudioProjectFile ProjectFile { get; private set; }

        public StudioProjectViewModel ProjectViewModel { get; private set; }

        /// <summary>
        /// True while the file is open in a document tab.
        /// </summary>
        public bool IsOpen { get; set; }

        /// <summary>
        /// True when the file can be reached: online, or its working copy is on this computer.
        /// </summary>
        public bool IsAvailable { get; set; }

        /// <summary>
        /// True when the signed-in user has the file checked out.
        /// </summary>
        public bool IsCheckedOutByMe { get; set; }

        /// <summary>
        /// The local copy and the server's copy were both changed.
        /// </summary>
        public bool IsInConflict { get; set; }

        /// <summary>
        /// The local copy was changed without the file being checked out.
        /// </summary>
        public bool IsRogueEdit { get; set; }

        /// <summary>
        /// True when the file is in a session.
        /// </summary>
        public bool InSession
        {
            get { return ProjectFile != null && ProjectFile.Info != null && ProjectFile.Info.SessionId != null; }
        }

        /// <summary>
        /// True when someone has the file checked out.
        /// </summary>
        public bool IsCheckedOut()
        {
            return ProjectFile != null && ProjectFile.Info != null && !string.IsNullOrEmpty(ProjectFile.Info.LockOwner);
        }

        /// <summary>
        /// The path of the file's local working copy, as the file manager last reported it; null
        /// while there is none.
        /// </summary>
        public string WorkingCopyPath { get; set; }
    }
}
