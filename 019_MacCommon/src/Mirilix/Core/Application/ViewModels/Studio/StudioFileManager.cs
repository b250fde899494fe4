using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.ViewModels;
using Mirilix.Framework.Util;
using Mirilix.PDF;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.Utilities;
using Resources = Mirilix.Apple.Resources.Resources;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The open project's files as the user works on them: opened in document tabs from their
    /// working copies, checked out and in, and their revisions. It gives the project view model
    /// its file tree and the commands on the files, which take a file node, a list of tree
    /// rows, the check-out or check-in arguments, or the file's path in the project.
    /// </summary>
    public partial class StudioFileManager : IStudioFileManager
    {
        readonly StudioViewModel _studio;
        readonly StudioProjectViewModel _viewModel;
        readonly StudioProject _project;
        readonly List<ProjectFileNode> _otherNodes = new List<ProjectFileNode>();

        public StudioFileManager(StudioViewModel pStudio, StudioProjectViewModel pViewModel, StudioProject pProject)
        {
            _studio = pStudio;
            _viewModel = pViewModel;
            _project = pProject;
            var root = new ProjectFolderNode(null, pProject.Root, pViewModel);
            root.UpdateContents();
            pViewModel.FileTree = new ProjectFileTree(root);
            pViewModel.StudioFileManager = this;
            pViewModel.CheckinString = Resources.StrCheckin;
            pViewModel.CheckoutString = Resources.StrCheckout;
            pViewModel.OpenProjectFileCommand = new AsyncCommand(OpenFiles, o => Nodes(o).Any(), pStudio);
            pViewModel.CheckoutFileCommand = new AsyncCommand(Checkout, o => Nodes(o).Any() && Nodes(o).All(n => !n.IsCheckedOut()), pStudio);
            pViewModel.CheckinFileCommand = new AsyncCommand(Checkin, o => Nodes(o).Any() && Nodes(o).All(n => n.IsCheckedOutByMe), pStudio);
            pViewModel.UndoCheckoutFileCommand = new AsyncCommand(UndoCheckout, o => Nodes(o).Any() && Nodes(o).All(n => n.IsCheckedOutByMe), pStudio);
            pViewModel.PresentShareLinkDialogCommand = new RelayCommand(o => PresentShareLink(Nodes(o).Single()), o => Nodes(o).Count() == 1, pStudio);
            pViewModel.PresentFileRevisionHistoryDialogCommand = new AsyncCommand(o => PresentRevisions(Nodes(o).Single()), o => Nodes(o).Count() == 1, pStudio);
            SetFileCommands(pStudio);
        }

        public Task ReloadLocalCachedFile(IStudioProjectFile pFile, string pLocalPath)
        {
            var file = (StudioProjectFile)pFile;
            if (pLocalPath != file.WorkingCopyPath)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file.WorkingCopyPath));
                File.Copy(pLocalPath, file.WorkingCopyPath, true);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the file the server finds at the path, relative to the project's root.
        /// </summary>
        public async Task OpenProjectFile(string pRelativePath)
        {
            var file = await _project.GetFileByPath(pRelativePath);
            await Open(NodeOf(file));
        }

        /// <summary>
        /// The file nodes a command's argument names.
        /// </summary>
        IEnumerable<ProjectFileNode> Nodes(object pArgument)
        {
            IEnumerable<ProjectFileNode> nodes;
            if (pArgument is CheckoutFileArgs checkout)
            {
                nodes = new[] { checkout.File };
            }
            else if (pArgument is CheckinFileArgs checkin)
            {
                nodes = new[] { checkin.File };
            }
            else if (pArgument is IEnumerable<ProjectFileTreeViewItem> items)
            {
                nodes = items.OfType<ProjectFileNode>();
            }
            else if (pArgument is string path)
            {
                // a file open here from the project before it was opened again may lie in a folder not listed yet
                nodes = AllNodes(_viewModel.FileTree.RootNode).Concat(_otherNodes).Where(n => n.ProjectFile.Info.Path == path)
                    .Concat(_studio.Descriptor.Documents.Select(d => d.DMSDocument as ProjectDocumentSource)
                        .Where(s => s != null && s.RemoteFilePath == path && _project.GetById(s.ProjectFile.Info.Id) == s.ProjectFile).Select(s => NodeOf((StudioProjectFile)s.ProjectFile)))
                    .Take(1);
            }
            else
            {
                nodes = new[] { pArgument as ProjectFileNode };
            }
            return nodes.Where(n => n != null && n.ProjectFile is StudioProjectFile).Select(Current);
        }

        /// <summary>
        /// The node with its file's state as it is now, whichever tree made it: open here, and
        /// checked out by the user.
        /// </summary>
        ProjectFileNode Current(ProjectFileNode pNode)
        {
            var file = (StudioProjectFile)pNode.ProjectFile;
            pNode.IsOpen = SourceOf(file) != null;
            pNode.IsCheckedOutByMe = file.Info.LockOwner == _studio.StudioUser?.Email;
            return pNode;
        }

        static IEnumerable<ProjectFileNode> AllNodes(ProjectFolderNode pFolder)
        {
            return pFolder.ChildFiles.Concat(pFolder.ChildFolders.SelectMany(AllNodes));
        }

        /// <summary>
        /// The tree's node of the file; a file of a folder not listed yet gets a node of its own.
        /// </summary>
        ProjectFileNode NodeOf(StudioProjectFile pFile)
        {
            var node = AllNodes(_viewModel.FileTree.RootNode).Concat(_otherNodes).FirstOrDefault(n => n.ProjectFile == pFile);
            if (node == null)
            {
                node = new ProjectFileNode(null, pFile, _viewModel);
                _otherNodes.Add(node);
            }
            return Current(node);
        }

        async Task OpenFiles(object pArgument)
        {
            foreach (var node in Nodes(pArgument).ToList())
            {
                await Open(node);
            }
        }

        /// <summary>
        /// Opens the file's working copy in a document tab, editable while the user has it
        /// checked out; a file that is not open yet is downloaded first unless the user has it
        /// checked out with its working copy here.
        /// </summary>
        async Task Open(ProjectFileNode pNode)
        {
            var file = (StudioProjectFile)pNode.ProjectFile;
            if (!pNode.IsOpen && !(pNode.IsCheckedOutByMe && File.Exists(file.WorkingCopyPath)))
            {
                await _project.Download(file);
            }
            pNode.WorkingCopyPath = file.WorkingCopyPath;
            var source = new ProjectDocumentSource(file, _project.Id.ProjectId, file.Info.Path, file.WorkingCopyPath, false, false) { IsReadOnly = !pNode.IsCheckedOutByMe };
            OpenDocument(file.WorkingCopyPath, source);
            pNode.IsOpen = true;
        }

        /// <summary>
        /// Opens the local file as a document of the project file (a document already open for
        /// it is brought forward).
        /// </summary>
        void OpenDocument(string pPath, ProjectDocumentSource pSource)
        {
            MainThreadInvoker.ExecuteInvokeOnMainThread(() =>
            {
                var documents = _studio.Descriptor.Documents;
                var result = Documents.DocumentOpenResultEnu.None;
                var document = documents.FirstOrDefault(d => d.FullFileName == pPath);
                if (document == null)
                {
                    // shown with its source, which its tab reads
                    document = documents.Open(pPath, false, ref result, true, pSource, null);
                    if (document == null)
                    {
                        throw new IOException(result.ToString());
                    }
                }
                _studio.Descriptor.ActivateDocument?.Invoke(document);
            });
        }

        ProjectDocumentSource SourceOf(StudioProjectFile pFile)
        {
            return _studio.Descriptor.Documents.Select(d => d.DMSDocument as ProjectDocumentSource)
                .FirstOrDefault(s => s != null && s.ProjectFile == pFile && !s.IsRevisionDocument);
        }

        /// <summary>
        /// Checks the files out to the user: each gets the latest revision as its working copy, and
        /// its open document is opened again from it, editable; an open document that may hold the
        /// user's own changes (editable, or changed) just becomes editable.
        /// </summary>
        async Task Checkout(object pArgument)
        {
            var args = pArgument as CheckoutFileArgs;
            foreach (var node in Nodes(pArgument).ToList())
            {
                var file = (StudioProjectFile)node.ProjectFile;
                await _project.Checkout(file);
                node.IsCheckedOutByMe = file.Info.LockOwner == _studio.StudioUser.Email;
                var source = SourceOf(file);
                if (source == null || source.IsReadOnly && !_studio.Descriptor.Documents.First(d => d.DMSDocument == source).IsDirty)
                {
                    await Reload(node);
                }
                else
                {
                    MainThreadInvoker.ExecuteInvokeOnMainThread(() => source.IsReadOnly = !node.IsCheckedOutByMe);
                }
                if (args != null && args.OpenFile)
                {
                    await Open(node);
                }
            }
            args?.Completed?.Invoke();
        }

        /// <summary>
        /// Checks the files' working copies in as their new revisions, with the comment given or
        /// asked for (no comment given, nothing is checked in); their open documents become
        /// read-only.
        /// </summary>
        async Task Checkin(object pArgument)
        {
            var args = pArgument as CheckinFileArgs;
            string comment = args?.Comment;
            bool commented = comment != null;
            if (!commented)
            {
                MainThreadInvoker.ExecuteInvokeOnMainThread(() => _studio.Dialogs.PresentCheckinCommentDialog(c => { comment = c; commented = true; }, null));
            }
            if (!commented)
            {
                return;
            }
            foreach (var node in Nodes(pArgument).ToList())
            {
                var file = (StudioProjectFile)node.ProjectFile;
                await _project.Checkin(file, comment);
                EndCheckout(node);
            }
            args?.Completed?.Invoke();
        }

        /// <summary>
        /// Gives the files back: each gets the server's latest revision as its working copy, and its
        /// open document, its changes dropped, is opened again from it.
        /// </summary>
        async Task UndoCheckout(object pArgument)
        {
            foreach (var node in Nodes(pArgument).ToList())
            {
                var file = (StudioProjectFile)node.ProjectFile;
                await _project.UndoCheckout(file);
                EndCheckout(node);
                await Reload(node);
            }
        }

        /// <summary>
        /// Downloads the server's latest revision of the file as its working copy; its open
        /// document, its changes dropped, is opened again from it.
        /// </summary>
        async Task Reload(ProjectFileNode pNode)
        {
            var file = (StudioProjectFile)pNode.ProjectFile;
            var documents = _studio.Descriptor.Documents;
            var source = SourceOf(file);
            var document = source == null ? null : documents.FirstOrDefault(d => d.DMSDocument == source);
            if (document != null)
            {
                MainThreadInvoker.ExecuteInvokeOnMainThread(() => { document.IsDirty = false; documents.Close(document, false); });
            }
            await _project.Download(file);
            if (document != null)
            {
                await Open(pNode);
            }
        }

        void EndCheckout(ProjectFileNode pNode)
        {
            pNode.IsCheckedOutByMe = false;
            var source = SourceOf((StudioProjectFile)pNode.ProjectFile);
            if (source != null)
            {
                MainThreadInvoker.ExecuteInvokeOnMainThread(() => source.IsReadOnly = true);
            }
        }

        /// <summary>
        /// The share-link dialog of the file: OK asks the server for the link with the password
        /// given (empty for none), then the link is shown.
        /// </summary>
        void PresentShareLink(ProjectFileNode pNode)
        {
            var file = (StudioProjectFile)pNode.ProjectFile;
            var share = new ShareLinkViewModel(_project, pNode);
            share.OkCommand = new AsyncCommand(async o =>
            {
                MainThreadInvoker.ExecuteInvokeOnMainThread(() => share.IsBusy = true);
                try
                {
                    int days = share.SelectedShareFileDuration == ShareLinkViewModel.ShareFileOptionsEnum.OneDay ? 1 : 0;
                    share.ShareLink = await _project.CreateShareLink(file, o as string, days, share.Flatten);
                }
                catch (LegacyStudioException ex)
                {
                    await _studio.Dialogs.PresentMessage(ex.Message);
                    return;
                }
                finally
                {
                    MainThreadInvoker.ExecuteInvokeOnMainThread(() => share.IsBusy = false);
                }
                MainThreadInvoker.ExecuteOnMainThread(() => _studio.Dialogs.PresentShareLinkResultDialog(share));
            }, share);
            _studio.Dialogs.PresentShareLinkDialog(share);
        }

        /// <summary>
        /// The revision history dialog of the file, newest revision first: the selected revision
        /// opens read-only, or, while the user has the file checked out, becomes its working copy.
        /// </summary>
        async Task PresentRevisions(ProjectFileNode pNode)
        {
            var file = (StudioProjectFile)pNode.ProjectFile;
            var history = new FileRevisionHistoryViewModel(pNode);
            var revisions = await _project.GetHistory(file);
            revisions.Reverse();
            history.RevisionHistory = revisions;
            history.NewestVersionOnServer = revisions.FirstOrDefault();
            // The dialog's buttons follow the selected revision.
            var requery = new CommandRequery();
            history.PropertyChanged += (s, e) => requery.Raise();
            history.OpenRevisionCommand = new AsyncCommand(async o =>
            {
                string path = await _project.DownloadRevision(file, history.SelectedVersion.RevisionNumber);
                // The dialog brings the working copy's tab forward once the click's Execute returns, so the
                // revision opens on a later turn of the main loop, even when the download ended at once.
                await Task.Yield();
                OpenDocument(path, new ProjectDocumentSource(file, _project.Id.ProjectId, file.Info.Path, path, true, false));
            }, o => history.SelectedVersion != null, requery);
            history.RestoreVersionCommand = new AsyncCommand(async o =>
            {
                string path = await _project.DownloadRevision(file, history.SelectedVersion.RevisionNumber);
                File.Copy(path, file.WorkingCopyPath, true);
            }, o => history.SelectedVersion != null && pNode.IsCheckedOutByMe && SourceOf(file) == null, requery);
            MainThreadInvoker.ExecuteInvokeOnMainThread(() => _studio.Dialogs.PresentFileRevisionHistoryDialog(history));
        }
    }
}
