using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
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
    /// The work on the project's tree: upload, new folder, rename, delete, cut, copy and paste,
    /// copies downloaded and opened, the check-out review and the prompt when a checked-out file
    /// is closed. A folder command takes the folder's node (none: the root); the server's refusal
    /// is shown, and the tree is listed again after each change.
    /// </summary>
    public partial class StudioFileManager
    {
        List<ProjectFileTreeViewItem> _clipboard = new List<ProjectFileTreeViewItem>();
        bool _clipboardCut;

        void SetFileCommands(StudioViewModel pStudio)
        {
            _viewModel.UploadFileCommand = new AsyncCommand(o => Change(async () =>
            {
                foreach (var file in ((AddProjectFilesArgs)o).Files)
                {
                    await _project.Upload(IdOf(((AddProjectFilesArgs)o).Parent), file);
                }
            }), o => o is AddProjectFilesArgs, pStudio);
            _viewModel.UploadFolderCommand = new AsyncCommand(o => Change(() => _project.UploadFolder(IdOf(((UploadProjectFolderArgs)o).Parent), ((UploadProjectFolderArgs)o).FolderPath)), o => o is UploadProjectFolderArgs, pStudio);
            _viewModel.PresentUploadFilesDialogCommand = new RelayCommand(o => OnMain(() => _studio.Dialogs.PresentUploadProjectFilesDialog(_viewModel, FolderOf(o))), pStudio);
            _viewModel.PresentUploadFolderDialogCommand = new RelayCommand(o => OnMain(() => _studio.Dialogs.PresentUploadProjectFolderDialog(_viewModel, FolderOf(o))), pStudio);
            _viewModel.PresentAddFolderDialogCommand = new RelayCommand(o =>
            {
                var add = new AddProjectFolderViewModel();
                add.AddFolderCommand = new AsyncCommand(x => Change(() => _project.CreateFolder(IdOf(FolderOf(o)), add.FolderName)), pStudio);
                OnMain(() => _studio.Dialogs.PresentAddProjectFolderDialog(add));
            }, pStudio);
            _viewModel.PresentRenameDialogCommand = new RelayCommand(o => OnMain(() => _studio.Dialogs.PresentRenameDialog(
                async name => await Change(() => _project.Rename(IdOf(o), name)), (ProjectFileTreeViewItem)o, NameOf(o))), o => o is ProjectFileTreeViewItem, pStudio);
            _viewModel.PresentDeleteItemsDialogCommand = new RelayCommand(o => PresentDelete(((IEnumerable<PasteArgs>)o).Select(a => a.Item)), o => o is IEnumerable<PasteArgs>, pStudio);
            _viewModel.PresentDeleteFileDialogCommand = new RelayCommand(o => PresentDelete(new[] { (ProjectFileTreeViewItem)o }), o => o is ProjectFileNode, pStudio);
            _viewModel.PresentDeleteFolderDialogCommand = new RelayCommand(o => PresentDelete(new[] { (ProjectFileTreeViewItem)o }), o => o is ProjectFolderNode, pStudio);
            _viewModel.CopyItemCommand = new RelayCommand(o => Clip(o, false), o => Clipped(o).Any(), pStudio);
            _viewModel.CutItemCommand = new RelayCommand(o => Clip(o, true), o => Clipped(o).Any(), pStudio);
            _viewModel.PasteCommand = new AsyncCommand(Paste, o => _clipboard.Count > 0, pStudio);
            _viewModel.RefreshProjectCommand = new AsyncCommand(o => Change(() => Task.CompletedTask), pStudio);
            _viewModel.PresentDownloadCopyDialogCommand = new AsyncCommand(PresentDownloadCopy, pStudio);
            _viewModel.OpenProjectCopyCommand = new AsyncCommand(async o =>
            {
                var file = (StudioProjectFile)((ProjectFileNode)o).ProjectFile;
                string path = await file.GetProjectCopyPath();
                OpenDocument(path, new ProjectDocumentSource(file, _project.Id.ProjectId, file.Info.Path, path, false, true));
            }, o => o is ProjectFileNode node && File.Exists(((StudioProjectFile)node.ProjectFile).GetProjectCopyPath().Result), pStudio);
            _viewModel.PresentCheckoutReviewDialogCommand = new AsyncCommand(o => PresentCheckoutReview(), pStudio);
            _studio.Descriptor.Documents.OnDocClosed += PromptCheckedOutFileClose;
            _viewModel.UpdateServerCopyCommand = new AsyncCommand(UpdateServerCopy, o => Nodes(o).Any() && Nodes(o).All(n => n.IsCheckedOutByMe), pStudio);
            _viewModel.PresentReplaceFileDialogCommand = new RelayCommand(o => _studio.Dialogs.PresentSystemFileBrowser(files => ReplaceFile(Nodes(o).Single(), files), "pdf"),
                o => Nodes(o).Count() == 1 && Nodes(o).Single().IsCheckedOutByMe, pStudio);
            _viewModel.RevertChangesCommand = new AsyncCommand(o => Change(() => _project.Download((StudioProjectFile)((RevertChangesArgs)o).File.ProjectFile)), o => o is RevertChangesArgs, pStudio);
            _viewModel.EditOfflineCommand = new RelayCommand(o => Nodes(o).ToList().ForEach(n => SetRogueEdit(n, true)), o => Nodes(o).Any() && Nodes(o).All(n => !n.IsCheckedOut()), pStudio);
            _viewModel.DiscardChangesCommand = new AsyncCommand(async o =>
            {
                foreach (var node in Nodes(o).ToList())
                {
                    // Cleared before the tree is listed again, whose new row takes the state from this one.
                    await Change(async () =>
                    {
                        await _project.Download((StudioProjectFile)node.ProjectFile);
                        SetRogueEdit(node, false);
                    });
                }
            }, o => Nodes(o).Any() && Nodes(o).All(n => n.IsRogueEdit || n.IsInConflict), pStudio);
            _viewModel.RevokeCheckoutCommand = new AsyncCommand(o => Change(() => _project.UndoCheckout((StudioProjectFile)Nodes(o).Single().ProjectFile)),
                o => Nodes(o).Count() == 1 && Nodes(o).Single().IsCheckedOut() && !Nodes(o).Single().IsCheckedOutByMe, pStudio);
            _viewModel.PresentPropertiesCommand = new AsyncCommand(PresentProperties, o => o is PropertiesArgs, pStudio);
            _viewModel.SetSyncIncludeCommand = new RelayCommand(o => SetSyncInclude(((SetSyncIncludeArgs)o).Item, ((SetSyncIncludeArgs)o).IncludeInSync), o => o is SetSyncIncludeArgs, pStudio);
            _viewModel.SyncProjectFilesCommand = new AsyncCommand(o => Change(async () =>
            {
                foreach (var node in AllNodes(_viewModel.FileTree.RootNode).Where(n => n.IncludeInSync && !n.IsCheckedOutByMe && !n.IsRogueEdit && !n.IsOpen).ToList())
                {
                    await _project.Download((StudioProjectFile)node.ProjectFile);
                }
            }), pStudio);
            // the project's settings: its general page, with its name and the totals the server gives for it
            _viewModel.LaunchSettingsCommand = new AsyncCommand(async o =>
            {
                var info = await _project.Connection.GetProjectInfo(_project.Id);
                OnMain(() =>
                {
                    var model = new ProjectModel(_project.Id.ProjectId, _viewModel.ProjectTitle);
                    var settings = new SessionSettingsViewModel(model, new SessionSettingsGeneralViewModel(model)
                    {
                        TotalUsers = (int)info.Attribute("Users"), TotalFiles = (int)info.Attribute("Files"), TotalFolders = (int)info.Attribute("Folders"),
                        TotalSpace = SelleTro.Redline.FileSizeFormatter.GetFormattedFileSize((long)info.Attribute("Size")),
                        CreatedDate = ((System.DateTime)info.Attribute("Created")).ToLocalTime().ToString("d", System.Globalization.CultureInfo.CurrentCulture)
                    }, null, null, null);
                    settings.ApplyCommand = new RelayCommand(x => { }, x => false);
                    settings.OkCommand = new RelayCommand(x => _studio.Dialogs.DismissSessionSettingsDialog());
                    _studio.Dialogs.PresentSessionSettingsDialog(settings);
                });
            }, pStudio);
            _viewModel.LeaveProjectCommand = new RelayCommand(o => OnMain(() =>
            {
                _studio.ActiveProjects.Remove(_project.Id.ProjectId);
                _studio.ProjectViewModel = null;
                _studio.ShowHomeViewCommand.Execute(null);
            }), o => _studio.ProjectViewModel == _viewModel, pStudio);
        }

        /// <summary>
        /// Checks the files' working copies in as new revisions (the comment asked for) and keeps
        /// them checked out.
        /// </summary>
        async Task UpdateServerCopy(object pArgument)
        {
            var nodes = Nodes(pArgument).ToList();
            await Checkin(pArgument);
            foreach (var node in nodes.Where(n => !n.IsCheckedOutByMe))
            {
                await Checkout(node);
            }
        }

        /// <summary>
        /// The chosen file becomes the working copy of the file the user has checked out; checking
        /// in sends it to the server.
        /// </summary>
        Task ReplaceFile(ProjectFileNode pNode, IEnumerable<FileModel> pFiles)
        {
            var chosen = pFiles.FirstOrDefault();
            return chosen != null ? ReloadLocalCachedFile(pNode.ProjectFile, chosen.FilePath) : Task.CompletedTask;
        }

        /// <summary>
        /// Lets the file be edited here without a check-out (it shows as a rogue edit), or ends that.
        /// </summary>
        void SetRogueEdit(ProjectFileNode pNode, bool pEditing)
        {
            pNode.IsRogueEdit = pEditing;
            pNode.IsInConflict = false;
            var source = SourceOf((StudioProjectFile)pNode.ProjectFile);
            if (source != null)
            {
                OnMain(() =>
                {
                    source.IsRogueEdit = pEditing;
                    source.IsReadOnly = !pEditing && !pNode.IsCheckedOutByMe;
                });
            }
        }

        static void SetSyncInclude(ProjectFileTreeViewItem pItem, bool pInclude)
        {
            pItem.IncludeInSync = pInclude;
            if (pItem is ProjectFolderNode folder)
            {
                folder.ChildFolders.Cast<ProjectFileTreeViewItem>().Concat(folder.ChildFiles).ToList().ForEach(i => SetSyncInclude(i, pInclude));
            }
        }

        /// <summary>
        /// The item's name and path as the server has them; a file's also who has it checked out
        /// and its latest revision.
        /// </summary>
        async Task PresentProperties(object pArgument)
        {
            var item = ((PropertiesArgs)pArgument).Item;
            var properties = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(Resources.StrName, NameOf(item)) };
            if (item is ProjectFileNode node)
            {
                var file = (StudioProjectFile)node.ProjectFile;
                try
                {
                    await _project.Refresh(file);
                }
                catch (LegacyStudioException ex)
                {
                    await _studio.Dialogs.PresentMessage(ex.Message);
                    return;
                }
                properties.Add(new KeyValuePair<string, string>(Resources.StrProjectPath, file.Info.Path));
                properties.Add(new KeyValuePair<string, string>(Resources.StrCheckedOutBy, file.Info.LockOwner));
                properties.Add(new KeyValuePair<string, string>(Resources.StrVersion, file.Revision.ToString()));
            }
            else
            {
                properties.Add(new KeyValuePair<string, string>(Resources.StrProjectPath, ((ProjectFolderNode)item).ProjectFolder.Info.Path));
            }
            OnMain(() => _studio.Dialogs.PresentProjectDocumentPropertiesDialog(new ProjectDocumentPropertiesViewModel(properties)));
        }

        static void OnMain(System.Action pWork)
        {
            MainThreadInvoker.ExecuteInvokeOnMainThread(pWork);
        }

        ProjectFolderNode FolderOf(object pArgument)
        {
            return pArgument as ProjectFolderNode ?? (pArgument as ProjectFileNode)?.Parent ?? _viewModel.FileTree.RootNode;
        }

        static int IdOf(object pItem)
        {
            return pItem is ProjectFileNode file ? file.ProjectFile.Info.Id.Value : ((ProjectFolderNode)pItem).ProjectFolder.Info.Id ?? 0;
        }

        static string NameOf(object pItem)
        {
            return pItem is ProjectFileNode file ? file.ProjectFile.Name : ((ProjectFolderNode)pItem).ProjectFolder.Info.Name;
        }

        /// <summary>
        /// Does the work on the server, showing its refusal, then lists the tree again and tells the
        /// project's views (its dashboards, the Studio panel).
        /// </summary>
        async Task Change(System.Func<Task> pWork)
        {
            try
            {
                await pWork();
            }
            catch (LegacyStudioException ex)
            {
                await _studio.Dialogs.PresentMessage(ex.Message);
            }
            await Relist(_viewModel.FileTree.RootNode);
            _viewModel.NotifyPropertyChanged(nameof(StudioProjectViewModel.FileTree));
        }

        /// <summary>
        /// Lists the folder again, and the folders in it that were listed; the rows get their
        /// check-out and open state, and the state the user gave them, back.
        /// </summary>
        async Task Relist(ProjectFolderNode pFolder)
        {
            var folders = pFolder.ChildFolders.ToDictionary(f => f.ProjectFolder.Info.Id);
            var files = pFolder.ChildFiles.ToDictionary(f => f.ProjectFile);
            await pFolder.ProjectFolder.GetContents(false);
            await pFolder.UpdateContents();
            foreach (var node in pFolder.ChildFiles)
            {
                var file = (StudioProjectFile)node.ProjectFile;
                ProjectFileNode was;
                if (files.TryGetValue(file, out was))
                {
                    node.IsRogueEdit = was.IsRogueEdit;
                    node.IsInConflict = was.IsInConflict;
                    node.IncludeInSync = was.IncludeInSync;
                }
                node.IsCheckedOutByMe = file.Info.LockOwner == _studio.StudioUser.Email;
                node.IsOpen = SourceOf(file) != null;
                node.WorkingCopyPath = node.IsOpen ? file.WorkingCopyPath : null;
            }
            // a copy: another listing (Sync, say) may rewrite the list while a subfolder is awaited
            foreach (var folder in pFolder.ChildFolders.ToList())
            {
                ProjectFolderNode was;
                if (folders.TryGetValue(folder.ProjectFolder.Info.Id, out was))
                {
                    folder.IncludeInSync = was.IncludeInSync;
                    if (!was.HasDummyChild)
                    {
                        await Relist(folder);
                    }
                }
            }
        }

        void PresentDelete(IEnumerable<ProjectFileTreeViewItem> pItems)
        {
            var items = pItems.ToList();
            OnMain(() => _studio.Dialogs.PresentYesNoDialog(Resources.StrDelete, string.Format(Resources.StrDeleteX, string.Join(", ", items.Select(NameOf))),
                async () => await Change(async () =>
                {
                    foreach (var item in items)
                    {
                        await _project.Delete(IdOf(item));
                    }
                }), YesNoDialogType.Normal));
        }

        /// <summary>
        /// The rows a cut or copy names: one PasteArgs, or a list of them.
        /// </summary>
        static IEnumerable<ProjectFileTreeViewItem> Clipped(object pArgument)
        {
            var args = pArgument as IEnumerable<PasteArgs> ?? (pArgument is PasteArgs one ? new[] { one } : new PasteArgs[0]);
            return args.Select(a => a.Item).Where(i => i != null);
        }

        void Clip(object pArgument, bool pCut)
        {
            _clipboard.ForEach(i => i.IsCut = false);
            _clipboard = Clipped(pArgument).ToList();
            _clipboardCut = pCut;
            _clipboard.ForEach(i => i.IsCut = pCut);
        }

        /// <summary>
        /// Moves the cut rows into the folder (or the folder of the file) given, or copies the
        /// copied ones there, a folder with all it holds.
        /// </summary>
        Task Paste(object pArgument)
        {
            int folder = IdOf(FolderOf(pArgument));
            var items = _clipboard;
            if (_clipboardCut)
            {
                _clipboard = new List<ProjectFileTreeViewItem>();
            }
            return Change(async () =>
            {
                foreach (var item in items)
                {
                    if (_clipboardCut)
                    {
                        await _project.Move(IdOf(item), folder, NameOf(item));
                    }
                    else
                    {
                        await CopyItem(IdOf(item), item is ProjectFolderNode, NameOf(item), folder);
                    }
                }
            });
        }

        async Task CopyItem(int pItemId, bool pIsFolder, string pName, int pFolderId)
        {
            if (!pIsFolder)
            {
                await _project.Copy(pItemId, pFolderId, pName);
                return;
            }
            int copy = await _project.CreateFolder(pFolderId, pName);
            foreach (var item in await _project.ListFolder(pItemId))
            {
                await CopyItem((int)item.Attribute("ID"), (string)item.Attribute("Type") == "Folder", (string)item.Attribute("Name"), copy);
            }
        }

        /// <summary>
        /// Downloads the latest revision of the file, or of every file in the folder (none: the
        /// project), as its project copy; copies already here are overwritten, kept or skipped as
        /// the user answers.
        /// </summary>
        async Task PresentDownloadCopy(object pArgument)
        {
            try
            {
                var files = pArgument is ProjectFileNode node ? new List<StudioProjectFile> { (StudioProjectFile)node.ProjectFile } : await _project.ListFiles(IdOf(FolderOf(pArgument)));
                var existing = new Dictionary<IStudioProjectFile, string>();
                foreach (var file in files)
                {
                    string path = await file.GetProjectCopyPath();
                    if (File.Exists(path))
                    {
                        existing[file] = path;
                    }
                    else
                    {
                        await _project.DownloadCopy(file, path);
                    }
                }
                if (existing.Count > 0)
                {
                    await _studio.Dialogs.PresentFileOverwriteDialog(Resources.StrDownloadCopy, Resources.StrOverwriteFileMessage, new DownloadCopyArgs(_viewModel, existing),
                        (f, p) => _project.DownloadCopy((StudioProjectFile)f, p), new CancellationTokenSource());
                }
            }
            catch (LegacyStudioException ex)
            {
                await _studio.Dialogs.PresentMessage(ex.Message);
            }
        }

        /// <summary>
        /// The files the user has checked out, as the server lists them; the dialog gives them
        /// back (undo check-out) and lists them again.
        /// </summary>
        async Task PresentCheckoutReview()
        {
            var review = new CheckoutReviewViewModel(_viewModel);
            review.RefreshCommand = new AsyncCommand(async o =>
                review.Files = (await _project.ListFiles(0)).Where(f => f.Info.LockOwner == _studio.StudioUser.Email).Cast<IStudioProjectFile>().ToList(), _studio);
            review.UndoCheckoutCommand = new AsyncCommand(async o =>
            {
                await UndoCheckout(o);
                await review.RefreshCommand.ExecuteAsync(null);
                await Relist(_viewModel.FileTree.RootNode);
            }, _studio);
            await review.RefreshCommand.ExecuteAsync(null);
            OnMain(() => _studio.Dialogs.PresentCheckoutReviewDialog(review));
        }

        /// <summary>
        /// Closing the editable document of a file the user has checked out asks what becomes of it:
        /// checked in with the comment, the server's copy updated and the file kept checked out, or
        /// the check-out undone, once the document is closed. Only the manager of the project as it
        /// is open now asks.
        /// </summary>
        void PromptCheckedOutFileClose(Document pDocument, bool pSaved)
        {
            var source = pDocument.DMSDocument as ProjectDocumentSource;
            var file = source?.ProjectFile as StudioProjectFile;
            StudioProjectViewModel open;
            if (source == null || source.IsReadOnly || source.IsRevisionDocument || source.IsProjectCopy || file == null || _project.GetById(file.Info.Id) != file
                || !_studio.ActiveProjects.TryGetValue(_project.Id.ProjectId, out open) || open != _viewModel || file.Info.LockOwner != _studio.StudioUser?.Email)
            {
                return;
            }
            var node = NodeOf(file);
            node.IsOpen = false;
            var prompt = new CloseCheckedOutFileViewModel(file.Info.Path);
            prompt.CheckinCommand = new AsyncCommand(o => Checkin(new CheckinFileArgs(node.Parent, node, null, prompt.Comment ?? string.Empty)), _studio);
            prompt.UpdateServerCopyCommand = new AsyncCommand(o => UpdateServerCopy(new CheckinFileArgs(node.Parent, node, null, prompt.Comment ?? string.Empty)), _studio);
            prompt.UndoCheckoutCommand = new AsyncCommand(o => UndoCheckout(node), _studio);
            _studio.Dialogs.PresentCloseCheckedOutFileDialog(prompt);
        }
    }
}
