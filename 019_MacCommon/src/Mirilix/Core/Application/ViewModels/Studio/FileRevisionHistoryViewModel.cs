/*
 * Holds the state of a dialog that lists a project file's revisions: the file node, the revision
 * list, the newest revision on the server and the one the user picked. The list and the selection
 * notify bindings through SetValue. Both commands are assigned from outside.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The revisions of a project file, newest on the server marked, and the commands that open
    /// or restore the selected one.
    /// </summary>
    public class FileRevisionHistoryViewModel : AStudioDialogViewModel
    {
        List<RESTProjectItemRevision> _revisionHistory = new List<RESTProjectItemRevision>();
        RESTProjectItemRevision _selectedVersion;

        public FileRevisionHistoryViewModel(ProjectFileNode pCurrentNode)
        {
            CurrentNode = pCurrentNode;
        }

        public ProjectFileNode CurrentNode { get; private set; }

        public List<RESTProjectItemRevision> RevisionHistory
        {
            get { return _revisionHistory; }
            set { SetValue(ref _revisionHistory, value); }
        }

        /// <summary>
        /// A plain auto-property, so unlike the list and the selection it sends no change notice;
        /// it should be set before the view reads it.
        /// </summary>
        public RESTProjectItemRevision NewestVersionOnServer { get; set; }

        public RESTProjectItemRevision SelectedVersion
        {
            get { return _selectedVersion; }
            set { SetValue(ref _selectedVersion, value); }
        }

        public ICommand OpenRevisionCommand { get; set; }

        public ICommand RestoreVersionCommand { get; set; }
    }
}
