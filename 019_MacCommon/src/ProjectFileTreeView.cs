/*
 * Shows a studio project's folders and files in an NSOutlineView and turns mouse clicks, key
 * presses and the standard copy, cut and paste actions into commands on a StudioProjectViewModel.
 * Each row's item is an OutlineNode whose View is a header, folder or file cell. Every handler
 * first works out which kind of cell it has, then checks the node's flags and whether the project
 * is online. Context menus are rebuilt through Redline.Factory on each right-click, and each
 * item's click closure captures the cell or node list it will act on; the native NSMenu is taken
 * out at the end. The view model and the CurrentProjectView are held only weakly, so every handler
 * that needs one first tries to recover it and quietly does nothing if it is gone.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Input;

using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.MacCommon.Properties;
using Mirilix.Core.Utilities;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Framework.Menu;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.PDF;
using Mirilix.Studio.API.Model;
using Apple = Mirilix.Apple;

namespace Mac.Common
{
    /// <summary>
    /// Contains a tree view of the core items in a studio project
    /// </summary>
	public class ProjectFileTreeView : NSOutlineView
	{
        #region Fields

        /// <summary>
        /// Held weakly so this view does not keep the view model alive. Every use goes through
        /// TryGetTarget and gives up silently once the target has been collected, so the caller
        /// must hold the view model elsewhere.
        /// </summary>
        private WeakReference<StudioProjectViewModel> _viewModel;
        /// <summary>
        /// Weak for the same reason. Only the lazy folder expansion in DoubleClickAction uses it,
        /// to rebuild that part of the tree and record the expanded state.
        /// </summary>
        private WeakReference<CurrentProjectView> _projectView;

        /// <summary>
        /// Shortcut shown beside Delete menu items: the backspace character with no modifier keys.
        /// The deletion itself is handled in KeyDown; these shortcut objects are only handed to
        /// Redline.Factory.GetMenuItem when items are built.
        /// </summary>
        private IKeyboardShortCut _keyShortCut;
        /// <summary>
        /// Command+X, shown on Cut items; the keyboard cut itself arrives through the exported cut:
        /// action below.
        /// </summary>
        private IKeyboardShortCut _cutShortCut;
        private IKeyboardShortCut _copyShortCut;
        private IKeyboardShortCut _pasteShortCut;
        /// <summary>
        /// F5 with no modifiers, built from the AppKit function-key character for F5; shown on the
        /// header menu's Refresh item, while the key itself is handled in KeyDown.
        /// </summary>
        private IKeyboardShortCut _refreshShortCut;

        #endregion

        #region Constructors

        /// <summary>
        /// Determines how the user's mouse interacts with
        /// the various cells in the tree
        /// </summary>
        /// <param name="pViewModel"></param>
        /// <param name="pProjectView"></param>
        public ProjectFileTreeView(StudioProjectViewModel pViewModel, CurrentProjectView pProjectView)
        {
            // Only a weak reference is kept, so menus and key handlers here stop doing anything
            // once the view model is collected.
            _viewModel = new WeakReference<StudioProjectViewModel>(pViewModel);

            _keyShortCut = new KeyboardShortcut(0, "\b");
            _cutShortCut = new KeyboardShortcut((int)NSEventModifierMask.CommandKeyMask, "x");
            _copyShortCut = new KeyboardShortcut((int)NSEventModifierMask.CommandKeyMask, "c");
            _pasteShortCut = new KeyboardShortcut((int)NSEventModifierMask.CommandKeyMask, "v");
            _refreshShortCut = new KeyboardShortcut(0, ((char)NSFunctionKey.F5).ToString());

            _projectView = new WeakReference<CurrentProjectView>(pProjectView);

            // AppKit finds these methods by the selector names, which must match the Export
            // attributes on DoubleClickAction and ClickAction exactly; changing only one side
            // makes clicks do nothing.
            DoubleAction = new Selector("DoubleClickAction");
            Action = new Selector("ClickAction");
        }


        #endregion

        #region Methods

        ////////////////////MAIN METHODS///////////////////////
        public override void ReloadData()
        {
            base.ReloadData();
        }

        /// <summary>
        /// Governs interactions with right click events
        /// </summary>
        /// <param name="theEvent"></param>
        /// <returns></returns>
        public override NSMenu MenuForEvent(NSEvent theEvent)
        {
            // LocationInWindow is in window coordinates; converting from a null view maps it into
            // this outline's own coordinates, which GetRow expects.
            var clickLocation = ConvertPointFromView(theEvent.LocationInWindow, null);

            // GetRow returns -1 when the click falls outside every row; ItemAtRow then yields null
            // and the inherited menu is used below.
            var row = GetRow(clickLocation);

            var clickedItem = ItemAtRow(row);

            var clickedNode = clickedItem as OutlineNode;

            // Clicks on empty space, or on items that are not OutlineNode, get NSOutlineView's own
            // menu rather than a project menu.
            if (clickedNode == null)
            {
                return base.MenuForEvent(theEvent);
            }

            //If right mouse button selected a single item, select that item.
            //If right mouse button selected multiple items, keep the original selection
            var multiSelect = false;
            // The selection is extended only when the right-clicked row already belongs to a
            // multi-row selection. Example: with rows 2, 3 and 5 selected, a right-click on row 3
            // keeps all three and leads to the multi-select menu. A right-click on row 7 replaces
            // the selection with row 7 alone and leads to the single-item menu.
            if(SelectedRowCount > 1 && SelectedRows.Contains((nuint)(uint)row))
            {
                multiSelect = true;
            }
            // With multiSelect false, this clears every other selected row, so the menu always
            // matches what is highlighted.
            SelectRow(row, multiSelect);

            //Multiple rows are selected
            if(SelectedRowCount > 1)
            {
                // Collects the cell of each selected row. Folder and header cells end up in this
                // list as well, and GetMultiSelectContextMenu decides what they allow.
                var cells = new List<ProjectFileCell>();
                foreach(var selRow in SelectedRows)
                {
                    NSObject rowItem = ItemAtRow((int)selRow);
                    var selNode = rowItem as OutlineNode;

                    cells.Add(selNode.View as ProjectFileCell);
                }
                return GetMultiSelectContextMenu(cells);
            }

            // Only one row is selected at this point, the row just clicked, and its cell type
            // picks the menu.
            return GetContextMenu(clickedNode.View);
        }

        /// <summary>
        /// Handles single clicking on an item from the project tree.
        /// Clicks on files are passed on to the file cell.
        /// </summary>
        [Export("ClickAction")]
		private void ClickAction()
		{
            // ClickedRow is -1 when the click hit no row; ItemAtRow then gives null and nothing
            // happens.
            var row = (int) ClickedRow;
            var item = ItemAtRow(row) as OutlineNode;

            if (item == null)
            {
                return;
            }

            if (item.View is ProjectFileCell)
            {
                var cell = item.View as ProjectFileCell;
                // Passes the click on to the cell, which handles single clicks on its row.
                cell.Click();
            }
        }


        /// <summary>
        /// Handles double clicking on an item from the project tree.
        /// Generally all this does is expand/collapse folders and open corresponding
        /// files in a new pdf.
        /// </summary>
        [Export("DoubleClickAction")]
        private async void DoubleClickAction()
        {
            // Same -1 handling as ClickAction: a double-click on empty space finds no item and
            // returns.
            var row = (int)ClickedRow;
            var item = ItemAtRow(row) as OutlineNode;

            if (item == null)
            {
                return;
            }

            // Folders are tested before files, so a folder row always takes this expand/collapse
            // branch.
            if (item.View is ProjectFolderCell)
            {
                var cell = item.View as ProjectFolderCell;

                // A double-click that lands on the cell's sync icon neither toggles the folder nor
                // opens anything.
                if (cell.MouseIsOverSyncImage)
                {
                    return;
                }

                // Without a ProjectFolderNode behind the cell there is no node state to keep in
                // step, so the double-click is ignored.
                var node = cell.ItemNode as ProjectFolderNode;
                if (node == null)
                {
                    return;
                }

                // The node's own expansion state is kept in step with the outline: both are
                // collapsed together here and expanded together in the else branch.
                if (IsItemExpanded(item))
                {
                    node.Collapse();
                    CollapseItem(item);
                }
                else
                {
                    //Need to update folder contents
                    if (node.HasDummyChild)
                    {
                        // Only a node flagged with a dummy child goes through this loading path.
                        // Folders that are already filled skip straight to ExpandItem below.
                        node.Expand();

                        StudioProjectViewModel viewModel;
                        if(_viewModel.TryGetTarget(out viewModel)
                           && viewModel.Project.Online())
                        {
                            // Contents are fetched first and only then applied to the node, so
                            // UpdateContents works from the fetched data. When offline, or when
                            // the view model is gone, both steps are skipped and the tree is
                            // rebuilt from what the node already holds.
                            await node.ProjectFolder.GetContents(false);
                            await node.UpdateContents();
                        }

                        CurrentProjectView projectView;
                        if(_projectView.TryGetTarget(out projectView))
                        {
                            // UpdateFileTree is awaited before SetExpandedState and before
                            // ExpandItem below, so the outline expands onto the loaded children.
                            // If the project view has been collected, the tree is not rebuilt but
                            // the item is still expanded.
                            await projectView.UpdateFileTree(node, item);
                            projectView.SetExpandedState(item);
                        }
                    }

                    // Runs for every collapsed folder, whether or not it needed loading.
                    ExpandItem(item);
                    node.Expand();
                }
            }
            else if (item.View is ProjectFileCell)
            {
                var cell = item.View as ProjectFileCell;
                // Same sync-icon rule as for folders.
                if (cell.MouseIsOverSyncImage)
                {
                    return;
                }

                // Only rows backed by a ProjectFileNode open a document; other file-cell rows
                // ignore the double-click.
                if (cell.ItemNode is ProjectFileNode)
                {
                    cell.OpenFileAction();
                }
            }
        }

        /// <summary>
		/// Performs a command on all selected items
		/// </summary>
		/// <param name="pCommand"></param>
		private void DoMultiselectionCommand(ICommand pCommand)
		{
			// Builds one PasteArgs per selected row, pairing the item with its parent; copy, cut
			// and the multi-item delete dialog all receive this list from here.
			var pasteArgsList = new List<PasteArgs>();
			foreach (var selRow in SelectedRows)
			{
				NSObject rowItem = ItemAtRow((int)selRow);
				var selNode = rowItem as OutlineNode;

				var selViewItem = (selNode.View as ProjectFileCell).ItemNode;
				// A row without an item node cancels the whole operation: the return leaves before
				// the command runs, so nothing is applied to the other rows either.
				if (selViewItem == null){
					return;
				}

				pasteArgsList.Add(new PasteArgs(selViewItem.Parent, selViewItem));
			}

			// The command judges the full list at once; if it refuses, nothing runs and no message
			// is shown.
			if (pCommand.CanExecute(pasteArgsList))
			{
				pCommand.Execute(pasteArgsList);
			}
		}

        /// <summary>
        /// Performs a delete operation on the currently selected item when the delete key is pressed.
        /// </summary>
        /// <param name="e"></param>
        public override void KeyDown(NSEvent e)
        {
            //If delete key is pressed
            if(e.KeyCode == 0x33 || e.KeyCode == 0x75)
            {
                // 0x33 and 0x75 are the macOS virtual key codes for Delete and Forward Delete, so
                // both keys reach this branch. Keys matched here and in the F5 branch never reach
                // base, even when a guard returns early, so they are consumed either way.
                StudioProjectViewModel viewModel;
                if(!_viewModel.TryGetTarget(out viewModel))
                {
                    return;
                }

                //Don't allow file modifications while offline
                if(!viewModel.Project.Online()){
                    return;
                }


                // With several rows selected, the delete dialog gets every selected item through
                // DoMultiselectionCommand, and the per-type checks below are skipped.
                if(SelectedRowCount > 1)
                {
                    DoMultiselectionCommand(viewModel.PresentDeleteItemsDialogCommand);
                    return;
                }

                //Get the selected row
                var selectedRow = SelectedRow;

                // SelectedRow is -1 when nothing is selected, and the key is then consumed with no
                // action. GetView below passes false for making a view, so it returns only a
                // column-0 view that already exists.
                if(selectedRow != -1)
                {
                    //Determine if cell is a folder/file
                    var cell = GetView(0, selectedRow, false);

                    //If in file tree header, don't do anything
                    if(cell is ProjectFilesHeaderCell)
                    {
                        // The header row is never deleted from the keyboard.
                        return;
                    }
                    //Determine if cell is a folder/file
                    if(cell is ProjectFolderCell)
                    {
                        var folderCell = cell as ProjectFolderCell;
                        // The folder dialog is offered only when the node allows deletion; the
                        // command receives the node cast to ProjectFolderNode.
                        if(folderCell != null && folderCell.ItemNode.CanDelete)
                        {
                            viewModel.PresentDeleteFolderDialogCommand.Execute(folderCell.ItemNode as ProjectFolderNode);
                        }

                    } else if(cell is ProjectFileCell)
                    {
                        //Present the delete file prompt
                        var fileCell = cell as ProjectFileCell;
                        if(fileCell != null && fileCell.ItemNode.CanDelete)
                        {
                            var node = fileCell.ItemNode as ProjectFileNode;

                            // A file for which IsCheckedOut(), IsCheckedOutByMe or IsOpen is true
                            // never gets the delete dialog; the key press is simply consumed.
                            if(node.IsCheckedOut() || node.IsCheckedOutByMe || node.IsOpen)
                            {
                                return;
                            }

                            viewModel.PresentDeleteFileDialogCommand.Execute(node);
                        }
                    }
                }
            }

            //F5 is pressed
            else if(e.KeyCode == 0x60)
            {
                // 0x60 is the macOS virtual key code for F5. It needs the same guards as Delete: a
                // live view model and an online project.
                StudioProjectViewModel viewModel;
                if(!_viewModel.TryGetTarget(out viewModel))
                {
                    return;
                }

                //Don't allow file modifications while offline
                if(!viewModel.Project.Online()){
                    return;
                }

                // The refresh task is started without being awaited, so KeyDown returns at once
                // and no result or failure is observed here.
                viewModel.RefreshProjectCommand.ExecuteAsync(null);
            }
            else
            {
                // All other keys go to NSOutlineView, so its own keyboard handling, such as
                // arrow-key navigation, keeps working.
                base.KeyDown(e);
            }

        }

        ////////////////HELPER METHODS////////////////////////////

        /// <summary>
        /// Copies an item
        /// </summary>
        /// <param name="pObject"></param>
        [Export("copy:")]
        private void Copy(NSObject pObject)
        {
            //Can't use copy if viewmodel is dead
            StudioProjectViewModel viewModel;
            // copy:, cut: and paste: are the standard AppKit edit action selectors. Command-C, X
            // and V and the Edit menu therefore reach these methods through the responder chain
            // while the outline has focus.
            if(!_viewModel.TryGetTarget(out viewModel))
            {
                return;
            }

            //Check for multiselect
            if (SelectedRowCount > 1)
            {
                // With several rows, the whole selection goes through DoMultiselectionCommand and
                // its all-or-nothing rules.
                DoMultiselectionCommand(viewModel.CopyItemCommand);
                return;
            }

            // SelectedRow is -1 when nothing is selected; ItemAtRow then gives null and the copy
            // is skipped.
            var row = (int)SelectedRow;
            var item = ItemAtRow(row) as OutlineNode;

            if (item == null)
            {
                return;
            }

            // Folders are copied with no further checks. The PasteArgs pairs the folder with the
            // parent folder recorded on its cell.
            if (item.View is ProjectFolderCell)
            {
                var cell = item.View as ProjectFolderCell;

                var pasteArgs = new PasteArgs(cell.ParentFolder, cell.ItemNode);

                viewModel.CopyItemCommand.Execute(pasteArgs);
            }
            else if (item.View is ProjectFileCell)
            {
                // The result of this cast is used with no null check, so a file cell reaching this
                // line is expected to carry a ProjectFileNode.
                var node = (item.View as ProjectFileCell).ItemNode as ProjectFileNode;

                // An open file is not copied, and nothing tells the user why.
                if(node.IsOpen)
                {
                    return;
                }

                var cell = item.View as ProjectFileCell;

                var pasteArgs = new PasteArgs(cell.ParentFolder, cell.ItemNode);
                viewModel.CopyItemCommand.Execute(pasteArgs);
            }
        }

        /// <summary>
        /// Cuts an item
        /// </summary>
        /// <param name="pObject"></param>
        [Export("cut:")]
        private void Cut(NSObject pObject)
        {
            //Can't cut if viewmodel has been collected
            StudioProjectViewModel viewModel;
            if(!_viewModel.TryGetTarget(out viewModel))
            {
                return;
            }

            //Check for multiselect
            if(SelectedRowCount > 1)
            {
                // Same multi-row path as Copy, but with the cut command.
                DoMultiselectionCommand(viewModel.CutItemCommand);
                return;
            }

            var row = (int)SelectedRow;
            var item = ItemAtRow(row) as OutlineNode;

            if (item == null)
            {
                return;
            }

            // Folders are cut with no further checks, unlike files below.
            if (item.View is ProjectFolderCell)
            {
                var cell = item.View as ProjectFolderCell;

                var pasteArgs = new PasteArgs(cell.ParentFolder, cell.ItemNode);
                viewModel.CutItemCommand.Execute(pasteArgs);

            }
            else if (item.View is ProjectFileCell)
            {
                var node = (item.View as ProjectFileCell).ItemNode as ProjectFileNode;

                // Cut is stricter than Copy for files: besides an open file, any checked-out state
                // blocks it. Example: a closed file checked out by this user can be copied but not
                // cut.
                if(node.IsOpen || node.IsCheckedOut() || node.IsCheckedOutByMe)
                {
                    return;
                }

                var cell = item.View as ProjectFileCell;

                var pasteArgs = new PasteArgs(cell.ParentFolder, cell.ItemNode);
                viewModel.CutItemCommand.Execute(pasteArgs);
            }
        }

        /// <summary>
        /// Pastes the contents of Copy/Cut into the selected folder
        /// </summary>
        /// <param name="pObject"></param>
        [Export("paste:")]
        private void Paste(NSObject pObject)
        {
            // Paste targets the single row named by SelectedRow; with several rows selected it
            // still uses that one row and never reads SelectedRows.
            var row = (int)SelectedRow;
            var item = ItemAtRow(row) as OutlineNode;

            if (item == null)
            {
                return;
            }

            //Can't paste if the view model is collected
            StudioProjectViewModel viewModel;
            if(!_viewModel.TryGetTarget(out viewModel))
            {
                return;
            }

            //Determine what kind of cell was selected (file or folder)
            if (item.View is ProjectFolderCell)
            {
                var cell = item.View as ProjectFolderCell;

                viewModel.PasteCommand.ExecuteAsync(cell.ItemNode);

            } else if(item.View is ProjectFilesHeaderCell)
            {
                // The header row pastes into FileTree.RootNode, the project's root. File rows
                // match neither branch, so they paste nothing.
                var folder = viewModel.FileTree.RootNode;
                viewModel.PasteCommand.ExecuteAsync(folder);
            }
        }

        /// <summary>
        /// Gets the right click menu for the tree view.
        /// </summary>
        /// <returns></returns>
        private NSMenu GetContextMenu(NSView pView)
        {
            StudioProjectViewModel viewModel;
            if(!_viewModel.TryGetTarget(out viewModel))
            {
                // Returning null here means the row gets no context menu at all.
                return null;
            }

            // A new menu is built on every right-click, so its items reflect the node flags at
            // that moment.
            var menuWindow = Redline.Factory.GetContextMenu();

            //Get context menu to display
            if (pView is ProjectFilesHeaderCell)
            {
                // Each branch picks its online or offline builder from Project.Online() at build
                // time; a menu left open does not change if the connection state changes.
                var headerCell = pView as ProjectFilesHeaderCell;

                if(viewModel.Project.Online()){
                    AddHeaderMenuItems(viewModel, headerCell, menuWindow);
                }
                else{
                    // AddOfflineHeaderMenuItems adds nothing, so an offline header right-click
                    // produces an empty menu.
                    AddOfflineHeaderMenuItems(viewModel, headerCell, menuWindow);
                }
            }
            else if (pView is ProjectFolderCell)
            {
                var folderCell = pView as ProjectFolderCell;

                if(viewModel.Project.Online()){
                    AddFolderMenuItems(viewModel, folderCell, menuWindow);
                }
                else{
                    AddOfflineFolderMenuItems(viewModel, folderCell, menuWindow);
                }
            }
            else if (pView is ProjectFileCell)
            {
                var fileCell = pView as ProjectFileCell;

                if(viewModel.Project.Online()){
                    AddFileMenuItems(viewModel, fileCell, menuWindow);
                }
                else{
                    AddOfflineFileMenuItems(viewModel, fileCell, menuWindow);
                }
            }

            //need to return the NSMenu object to return
            return (menuWindow.BBMenu as NativeMenu).Menu;
        }

		/// <summary>
		/// Gets the context menu for the case that there are multiple 
        /// items selected. Generally this is delete, copy, cut.
		/// </summary>
		/// <returns>The option menu with options.</returns>
		/// <param name="pViews">The selected cells.</param>
		private NSMenu GetMultiSelectContextMenu(List<ProjectFileCell> pViews)
		{
            StudioProjectViewModel viewModel;
            if(!_viewModel.TryGetTarget(out viewModel))
            {
                // Returning null leaves the multi-row selection without a context menu.
                return null;
            }

			var menu = Redline.Factory.GetContextMenu();


			// One variable holds each item in turn; every item is added to the menu before the
			// variable is reassigned.
			IMenuItem newWindow = null;
            // The nodes of all selected rows, collected once and captured by every click handler
            // below. Each command therefore acts on the selection as it was when the menu opened,
            // not when the item is clicked.
            var treeItems = new List<ProjectFileTreeViewItem>();

            foreach(var view in pViews)
            {
                // If the header row is part of the selection, the still-empty menu is returned at
                // once, so no action is offered for any mix that includes it.
                if(view is ProjectFilesHeaderCell)
                {
                    return (menu.BBMenu as NativeMenu).Menu;
                }

                treeItems.Add(view.ItemNode);
			}

			//Opens an existing project locally, creating a new window in the process
			if (viewModel.OpenProjectFileCommand.CanExecute(treeItems))
			{
				// This and the next three items are offered only when the command's CanExecute
				// accepts the whole list, so a single unsuitable node hides the item for all of
				// them.
				newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrOpen, null, null,
					(object a, EventArgs b) =>
					{
						viewModel.OpenProjectFileCommand.Execute(treeItems);
					});
                menu.BBMenu.AddMenuItem(newWindow);
			}


			//Checkout the project file.
			if (viewModel.CheckoutFileCommand.CanExecute(treeItems))
			{
				// The label comes from viewModel.CheckoutString, read when the menu is built,
				// rather than from a fixed resource.
				newWindow =
					Redline.Factory.GetMenuItem(viewModel.CheckoutString, ResourcesMac.CheckoutFileIcon, null,
						(object a, EventArgs b) =>
						{
							viewModel.CheckoutFileCommand.Execute(treeItems);
						});
                menu.BBMenu.AddMenuItem(newWindow);
			}


			//Checkin the project file
			if (viewModel.CheckinFileCommand.CanExecute(treeItems))
			{
				newWindow = Redline.Factory.GetMenuItem(viewModel.CheckinString, ResourcesMac.CheckinFileIcon,
					null,
					(object a, EventArgs b) =>
					{
						viewModel.CheckinFileCommand.Execute(treeItems);
					});
                menu.BBMenu.AddMenuItem(newWindow);
			}

            //Undo Checkout the project file
            if (viewModel.UndoCheckoutFileCommand.CanExecute(treeItems))
            {
                newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrUndoCheckOut, ResourcesMac.UndoCheckoutIcon, null,
                    (object a, EventArgs b) =>
                    {
                        viewModel.UndoCheckoutFileCommand.Execute(treeItems);
                    });
                menu.BBMenu.AddMenuItem(newWindow);
            }

            //Add the lower separator;
            menu.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());

            //Checkout project file to new session
            var addToNewSessionList = new List<CheckoutProjectFileToSessionArgs>();
            foreach (var node in treeItems)
            {
                // The as cast yields null for any node that is not a ProjectFileNode, such as a
                // folder, so the list can hold null entries; CanExecute below judges the list as
                // built.
                addToNewSessionList.Add(new CheckoutProjectFileToSessionArgs(node as ProjectFileNode));
            }

            if (viewModel.CheckoutProjectFileToSession.CanExecute(addToNewSessionList))
            {
                newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrAddToNewSessionDotDotDot, 
                                                ResourcesMac.SessionsIcon, null, (object a, EventArgs b) =>
                {
                    viewModel.CheckoutProjectFileToSession.Execute(addToNewSessionList);
                });

                menu.BBMenu.AddMenuItem(newWindow);
            }

            // Adds one item per session whose command accepts the selection. Example: with
            // sessions A and B where only A accepts, one item appears, with its title formatted
            // from A's Name and PublicID through the resource template.
            var sessions = viewModel.Project.Info.Sessions;
            foreach(var session in sessions)
            {
                // Each session gets its own argument list, so the handler built for session A
                // never carries session B's arguments.
                var addArgs = new List<AddToExistingSessionArgs>();
                foreach(var node in treeItems)
                {
                    addArgs.Add(new AddToExistingSessionArgs(node as ProjectFileNode, session));
                }

                if(viewModel.AddToExistingSession.CanExecute(addArgs))
                {
                    var sessionName = session.Name;
                    var sessionFileName = session.PublicID;
                    var title = String.Format(Apple.Resources.Resources.StrAddToExistingSessionTemplate,
                                                     sessionName, sessionFileName);
                    newWindow = Redline.Factory.GetMenuItem(title,
                                                    ResourcesMac.StudioSessionIcon, null, (object a, EventArgs b) =>
                    {
                        // The command is started without being awaited, like the other
                        // asynchronous commands launched from these menus.
                        viewModel.AddToExistingSession.ExecuteAsync(addArgs);
                    });

                    menu.BBMenu.AddMenuItem(newWindow);
                }
            }

            //Separator
            menu.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());

            #region Cut, Copy, Paste, Delete
            var pasteArgsList = new List<PasteArgs>();
            foreach (var node in treeItems)
            {
                // Pairs each node with its Parent, the same shape DoMultiselectionCommand builds
                // from rows.
                var pasteArgs = new PasteArgs(node.Parent, node);
                pasteArgsList.Add(pasteArgs);
            }

            //Copy
            if (viewModel.CopyItemCommand.CanExecute(pasteArgsList))
			{
				newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrCopy, ResourcesMac.Copy,
												_copyShortCut,
					(object a, EventArgs b) =>
					{
						viewModel.CopyItemCommand.Execute(pasteArgsList);
					});
				menu.BBMenu.AddMenuItem(newWindow);
			}
			//Cut
			if (viewModel.CutItemCommand.CanExecute(pasteArgsList))
			{
				newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrCut, ResourcesMac.Cut,
												_cutShortCut,
					(object a, EventArgs b) =>
					{
                        viewModel.CutItemCommand.Execute(pasteArgsList);
					});
				menu.BBMenu.AddMenuItem(newWindow);
			}


			//Delete
			if (viewModel.PresentDeleteItemsDialogCommand.CanExecute(treeItems))
			{
				// Delete receives the plain node list, while Copy and Cut receive the PasteArgs
				// list. The multi-select menu offers no Paste.
				newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrDelete, ResourcesMac.EditDelete,
												_keyShortCut,
					(object a, EventArgs b) =>
					{
						viewModel.PresentDeleteItemsDialogCommand.Execute(treeItems);
					});
				menu.BBMenu.AddMenuItem(newWindow);
            }
            #endregion Cut, Copy, Paste, Delete

            //need to return the NSMenu object to return
            return (menu.BBMenu as NativeMenu).Menu;
		}

        /// <summary>
        /// Fills the online menu for the header row, which acts on the project root. New folder,
        /// upload and paste need write access to the root. Download copy and Refresh are always
        /// added, and the checkout review is added when its CanExecute allows. When present, Paste
        /// sits between two separators after the upload items.
        /// </summary>
        private void AddHeaderMenuItems(StudioProjectViewModel pViewModel,
                                        ProjectFilesHeaderCell pCell,
                                        IMenuWindow pMenu)
		{
			IMenuItem newWindow = null;

            // All header actions target the root node read here when the menu is built.
            var folder = pViewModel.FileTree.RootNode;
			//Create a new folder
            if (folder.CanWrite)
			{
                newWindow = CreateNewFolderMenuItem(pViewModel, folder);
				pMenu.BBMenu.AddMenuItem(newWindow);

                newWindow = CreateUploadFilesMenuItem(pViewModel, folder);
				pMenu.BBMenu.AddMenuItem(newWindow);

                newWindow = CreateUploadFolderMenuItem(pViewModel, folder);
				pMenu.BBMenu.AddMenuItem(newWindow);

                // PasteCommand is asked about null here, not about the root folder it will paste
                // into.
                if(pViewModel.PasteCommand.CanExecute(null))
                {
                    pMenu.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());
                    newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrPaste, ResourcesMac.EditPaste, 
                                                    _pasteShortCut,
                        (object a, EventArgs b) =>
                        {
                            // Pastes into the root folder captured when the menu was built; the
                            // task is not awaited.
                            pViewModel.PasteCommand.ExecuteAsync(folder);
                        });
                    pMenu.BBMenu.AddMenuItem(newWindow);
                    pMenu.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());
                }
			}

			//download project copy
			newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrDownloadCopy, null, null,
				(object a, EventArgs b) =>
				{
					// Null is passed here, where the folder and file menus pass their own node.
					pViewModel.PresentDownloadCopyDialogCommand.Execute(null);
				});
			pMenu.BBMenu.AddMenuItem(newWindow);
			pMenu.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());

			//show checkout review
            if (pViewModel.PresentCheckoutReviewDialogCommandCanExecute(null))
			{
				// The header cell is passed to a helper that takes a ProjectFileCell, so the
				// review dialog receives the header's ItemNode.
				newWindow = CreateCheckoutReviewMenuItem(pViewModel, pCell);
                if(newWindow != null)
                {
    				pMenu.BBMenu.AddMenuItem(newWindow);
                }
			}

            //Add lower separator
            pMenu.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());

			//Refresh
			newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrRefresh, ResourcesMac.RefreshIcon,
											_refreshShortCut,
				(object a, EventArgs b) =>
				{
					// Same refresh command as the F5 key, started without being awaited.
					pViewModel.RefreshProjectCommand.ExecuteAsync(null);
				});
            pMenu.BBMenu.AddMenuItem(newWindow);
		}

        /// <summary>
        /// Adds nothing, so an offline header right-click yields an empty menu.
        /// </summary>
        private void AddOfflineHeaderMenuItems(StudioProjectViewModel pViewModel, ProjectFilesHeaderCell pFolderCell, IMenuWindow pMenu)
        {

        }

        /// <summary>
        /// Builds the online folder menu. Each permission flag on the folder node gates its own
        /// items: CanWrite for new folder, upload, copy and paste; CanRename for rename; CanDelete
        /// for cut and delete. Download copy, Properties and, when its command allows, the checkout
        /// review appear for every folder. Example: a folder with all three flags false shows only
        /// separators, Download copy, possibly the checkout review, and Properties.
        /// </summary>
        private void AddFolderMenuItems(StudioProjectViewModel pViewModel,
                                        ProjectFolderCell pFolderCell,
                                        IMenuWindow pMenu)
		{
			IMenuItem newWindow = null;

			//Create a new folder
			if ((pFolderCell.ItemNode as ProjectFolderNode).CanWrite)
			{
				// ItemNode is cast to ProjectFolderNode at each use, so a folder cell must carry a
				// folder node.
				newWindow = CreateNewFolderMenuItem(pViewModel, pFolderCell.ItemNode as ProjectFolderNode);
				pMenu.BBMenu.AddMenuItem(newWindow);
				newWindow = CreateUploadFilesMenuItem(pViewModel, pFolderCell.ItemNode as ProjectFolderNode);
				pMenu.BBMenu.AddMenuItem(newWindow);
				newWindow = CreateUploadFolderMenuItem(pViewModel, pFolderCell.ItemNode as ProjectFolderNode);
				pMenu.BBMenu.AddMenuItem(newWindow);
			}

			//Separator
			pMenu.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());

			//Download copy
			newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrDownloadCopy, null, null,
				(object a, EventArgs b) =>
				{
					// Unlike the header menu, the folder itself is passed, so the download covers
					// this folder.
					pViewModel.PresentDownloadCopyDialogCommand.Execute(pFolderCell.ItemNode as ProjectFolderNode);
				});
			pMenu.BBMenu.AddMenuItem(newWindow);
			pMenu.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());

			//Rename Operation
			if ((pFolderCell.ItemNode as ProjectFolderNode).CanRename)
			{
				newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrRenameEllipsis, null, null,
					(object a, EventArgs b) =>
					{
						pViewModel.PresentRenameDialogCommand.Execute(pFolderCell.ItemNode as ProjectFolderNode);
					});
                pMenu.BBMenu.AddMenuItem(newWindow);
			}

			//Cut
			if ((pFolderCell.ItemNode as ProjectFolderNode).CanDelete)
			{
				// Cut is tied to CanDelete, the same flag as Delete, rather than to CanWrite.
				newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrCut, ResourcesMac.Cut,
                                                _cutShortCut, 
					(object a, EventArgs b) =>
					{
                        // The PasteArgs is built when the item is clicked, from the cell's
                        // ParentFolder and ItemNode at that moment.
                        var pasteArgs = new PasteArgs(pFolderCell.ParentFolder, pFolderCell.ItemNode);
                        pViewModel.CutItemCommand.Execute(pasteArgs);
					});
                pMenu.BBMenu.AddMenuItem(newWindow);
			}

			//Copy + Paste
			if ((pFolderCell.ItemNode as ProjectFolderNode).CanWrite)
			{
				newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrCopy, ResourcesMac.Copy, _copyShortCut,
					(s, e) =>
					{
                        var pasteArgs = new PasteArgs(pFolderCell.ParentFolder, pFolderCell.ItemNode);
                        pViewModel.CopyItemCommand.Execute(pasteArgs);
					});
                pMenu.BBMenu.AddMenuItem(newWindow);
                // Pasting into this folder is offered only when the folder is writable and
                // PasteCommand.CanExecute(null) allows it.
                if(pViewModel.PasteCommand.CanExecute(null))
                {
                    newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrPaste, ResourcesMac.EditPaste, _pasteShortCut, 
                                                    (s, e) =>
                        {
                            pViewModel.PasteCommand.ExecuteAsync(pFolderCell.ItemNode);
                        });
                    pMenu.BBMenu.AddMenuItem(newWindow);
                }
			}

            //Delete
			if ((pFolderCell.ItemNode as ProjectFolderNode).CanDelete)
			{
				newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrDelete, ResourcesMac.EditDelete,
												_keyShortCut,
					(object sender, EventArgs e) =>
					{
						pViewModel.PresentDeleteFolderDialogCommand.Execute(pFolderCell.ItemNode as ProjectFolderNode);
					});
				pMenu.BBMenu.AddMenuItem(newWindow);
			}

			//Separator
			pMenu.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());


			//Show checkout review
			if (pViewModel.PresentCheckoutReviewDialogCommandCanExecute(null))
			{
				// The folder cell goes to the same review helper as the header cell, so the dialog
				// receives this folder's node.
				newWindow = CreateCheckoutReviewMenuItem(pViewModel, pFolderCell);
                if(newWindow != null)
                {
				    pMenu.BBMenu.AddMenuItem(newWindow);
                }
			}

			//Properties
			newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrProperties, ResourcesMac.Properties,
			                                     null, (object a, EventArgs b) =>
			{
				ProjectFileTreeViewItem node = pFolderCell.ItemNode;
				// Folder properties are requested with FolderPropertiesArgs, while the file menus
				// use the cell's own item or file property arguments.
				FolderPropertiesArgs popNode = new FolderPropertiesArgs(node);
				pViewModel.PresentPropertiesCommand.Execute(popNode);
			});
            pMenu.BBMenu.AddMenuItem(newWindow);
		}

        /// <summary>
        /// Offline folders offer only Properties, built the same way as in the online menu.
        /// </summary>
        private void AddOfflineFolderMenuItems(StudioProjectViewModel pViewModel,
                                               ProjectFolderCell pFolderCell,
                                               IMenuWindow pMenu)
        {
			IMenuItem newWindow = null;

            //Properties
            newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrProperties, ResourcesMac.Properties,
                                                 null, (object a, EventArgs b) =>
            {
                ProjectFileTreeViewItem node = pFolderCell.ItemNode;
                FolderPropertiesArgs popNode = new FolderPropertiesArgs(node);
                pViewModel.PresentPropertiesCommand.Execute(popNode);
            });
            pMenu.BBMenu.AddMenuItem(newWindow);
        }

        /// <summary>
        /// Builds the online file menu in groups split by separators: Open, then either the
        /// checked-out actions or the others, then sharing, revision history and Properties.
        /// Because this method is async void, GetContextMenu does not wait for it. That caller
        /// returns the NSMenu at the first await that does not finish at once, and the rest of the
        /// items are added to that same menu afterwards.
        /// </summary>
        private async void AddFileMenuItems(StudioProjectViewModel pViewModel,
                                      ProjectFileCell pFileCell,
                                      IMenuWindow pMenu)
		{
			IMenuItem newWindow = null;


			//First segment: Open opertaions
			var node = (pFileCell.ItemNode as ProjectFileNode);
			// Used only near the end, to ask whether sharing is allowed.
			var file = node.ProjectFile;
			//Opens could be clicking on the cell.
			newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrOpen, null, null,
				(object a, EventArgs b) =>
				{
					// Same action as double-clicking the file.
					pFileCell.OpenFileAction();
				});
            pMenu.BBMenu.AddMenuItem(newWindow);


			//Open project copy
			if (node.IsCheckedOut()){
				// IsCheckedOut() splits the menu: this branch covers checked-out files and the
				// else branch covers the rest. Open project copy needs the copy to exist on disk
				// at the awaited path and the command to accept the node.
				var pcPath = await ((pFileCell.ItemNode as ProjectFileNode).ProjectFile.GetProjectCopyPath());
				if (File.Exists(pcPath) && pViewModel.OpenProjectCopyCommand.CanExecute(pFileCell.ItemNode))
				{
					newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrOpenProjectCopy, null, null,
						(object a, EventArgs b) =>
						{
							pViewModel.OpenProjectCopyCommand.Execute(pFileCell.ItemNode);
						});
                    pMenu.BBMenu.AddMenuItem(newWindow);
				}

				//Download project copy
				newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrDownloadCopy, null, null,
					(object a, EventArgs b) =>
					{
						pViewModel.PresentDownloadCopyDialogCommand.Execute(pFileCell.ItemNode);
					});
                pMenu.BBMenu.AddMenuItem(newWindow);


				//Second segment: Copy project copy/Revert Changes
                pMenu.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());

				//Revoke Checkout
				if (pViewModel.RevokeCheckoutCommand.CanExecute(node))
				{
					// Whether revoking is allowed is left entirely to the command's CanExecute.
					newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrRevokeCheckout,
													ResourcesMac.UndoCheckoutIcon,
													null,
						(object a, EventArgs b) =>
						{
							pViewModel.RevokeCheckoutCommand.Execute(node);
						});
                    pMenu.BBMenu.AddMenuItem(newWindow);
				}


				//See if file is in conflict
				if ((pFileCell.ItemNode as ProjectFileNode).IsInConflict)
				{
					// A conflict takes precedence: Discard changes is offered and the
					// checked-out-by-me actions are skipped, even when this user holds the
					// checkout.
					newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrDiscardChanges,
					                                ResourcesMac.EditDelete, null, (object a, EventArgs b) => {
						pFileCell.DiscardChangesAction();
					});
                    pMenu.BBMenu.AddMenuItem(newWindow);
				}

				//Third segment: Checkin/update copy/replace file
				else if ((pFileCell.ItemNode as ProjectFileNode).IsCheckedOutByMe && pFileCell.ParentFolder.CanWrite)
				{
					// Check in needs both the command's consent and a working copy on disk.
					// Example: if the working copy file is missing, Update server copy, Undo
					// checkout, Replace file and Revert changes still appear but Check in does
					// not.
					var filePath = await ((pFileCell.ItemNode as ProjectFileNode).ProjectFile.GetWorkingCopyPath());
					if (pViewModel.CheckinFileCommand.CanExecute(node) && File.Exists(filePath))
					{
						// The check-in item is built by the cell itself rather than through
						// Redline.Factory here.
						newWindow = pFileCell.CreateCheckinFileMenuItem();
                        pMenu.BBMenu.AddMenuItem(newWindow);
					}


					//Update server copy
					newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrUpdateServerCopy,
					                                ResourcesMac.UpdateServerCopyIcon, null, 
						(object a, EventArgs b) =>
						{
							pViewModel.UpdateServerCopyCommand.Execute(pFileCell.ItemNode);
						});
                    pMenu.BBMenu.AddMenuItem(newWindow);


					//Undo checkout
					newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrUndoCheckOut,
					                                ResourcesMac.UndoCheckoutIcon, null, 
						(object a, EventArgs b) =>
						{
							pViewModel.UndoCheckoutFileCommand.Execute(pFileCell.ItemNode);
						});
                    pMenu.BBMenu.AddMenuItem(newWindow);


					//Replace file
					newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrReplaceFile,
					                                ResourcesMac.ReplaceFileIcon, null, 
						(object a, EventArgs b) =>
						{
							pViewModel.PresentReplaceFileDialogCommand.Execute(pFileCell.ItemNode);
						});
                    pMenu.BBMenu.AddMenuItem(newWindow);


					//Revert changes
					newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrRevertChanges,
						null, null, 
						(object a, EventArgs b) =>
						{
							// RevertChangesArgs is built when the item is clicked, and the revert
							// task is not awaited.
							var osArgs = new RevertChangesArgs(pFileCell.ItemNode as ProjectFileNode);
							pViewModel.RevertChangesCommand.ExecuteAsync(osArgs);
						});
                    pMenu.BBMenu.AddMenuItem(newWindow);


					//Copy
                    if (pFileCell.ParentFolder.CanWrite && !node.IsOpen)
					{
						// Copying a checked-out file is offered only while it is not open.
						newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrCopy, ResourcesMac.Copy, _copyShortCut,
							(s, e) =>
							{
								var pasteArgs = new PasteArgs(pFileCell.ParentFolder, pFileCell.ItemNode);
								pViewModel.CopyItemCommand.Execute(pasteArgs);
							});
                        pMenu.BBMenu.AddMenuItem(newWindow);
					}
				}
			}

			//Fourth segment: checkout, undo, cut, copy, delete, refresh
			else
			{
				//Checkout
				if (pFileCell.ParentFolder.CanWrite && node.IsAvailable && !node.IsInConflict)
				{
					// Checkout needs a writable parent, a node that reports IsAvailable, and no
					// conflict.
					newWindow = CreateCheckoutFileMenuItem(pViewModel, pFileCell);
                    pMenu.BBMenu.AddMenuItem(newWindow);
				}

				pMenu.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());


				//Download copy
				newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrDownloadCopy, null, null,
					(object a, EventArgs b) =>
					{
						pViewModel.PresentDownloadCopyDialogCommand.Execute(pFileCell.ItemNode);
					});
                pMenu.BBMenu.AddMenuItem(newWindow);


				//Open project copy
				var pcPath = await ((pFileCell.ItemNode as ProjectFileNode).ProjectFile.GetProjectCopyPath());
				// Same project-copy test as in the checked-out branch, placed after Download copy
				// in this group.
				if (File.Exists(pcPath) && pViewModel.OpenProjectCopyCommand.CanExecute(pFileCell.ItemNode)) {
					newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrOpenProjectCopy, null, null,
						(object a, EventArgs b) =>
						{
							pViewModel.OpenProjectCopyCommand.Execute(pFileCell.ItemNode);
						});
                    pMenu.BBMenu.AddMenuItem(newWindow);
				}


				//This operation includes rename, cut, copy, delete
				pMenu.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());
                // Rogue edits and conflicts disable rename, cut, copy and delete together.
                // Example: a file with IsRogueEdit true gets none of these four, but does get
                // Replace file and Discard changes below.
                bool enableManagementOps = !node.IsRogueEdit && !node.IsInConflict;
                var canRename =enableManagementOps && pFileCell.ParentFolder.CanRename;
				if (canRename)
				{
                    // Rename awaits the view model's IsFileOpen, while cut, copy and delete read
                    // node.IsOpen. IsCheckedOut() is read again after this await.
                    bool isOpen = await pViewModel.IsFileOpen(pFileCell.ItemNode as ProjectFileNode);
                    if (!isOpen && !(pFileCell.ItemNode as ProjectFileNode).IsCheckedOut())
					{
    					newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrRenameEllipsis, null, null,
				    		(object a, EventArgs b) =>
					    	{
						    	pViewModel.PresentRenameDialogCommand.Execute(pFileCell.ItemNode);
					    	});
                        pMenu.BBMenu.AddMenuItem(newWindow);
                    }
				}

                // Cut depends on the parent folder's CanDelete, copy on its CanWrite, and delete
                // on the file's own CanDelete; all three also need the file closed and available.
                if (enableManagementOps && pFileCell.ParentFolder.CanDelete && !node.IsOpen && node.IsAvailable){
					//Cut
					newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrCut, ResourcesMac.Cut, 
                                                    _cutShortCut,
						(object a, EventArgs b) =>
						{
                            var pasteArgs = new PasteArgs(pFileCell.ParentFolder, pFileCell.ItemNode);
                            pViewModel.CutItemCommand.Execute(pasteArgs);
						});
                    pMenu.BBMenu.AddMenuItem(newWindow);
				}

				if (enableManagementOps &&pFileCell.ParentFolder.CanWrite && !node.IsOpen && node.IsAvailable){
					//Copy
					newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrCopy, ResourcesMac.Copy, 
                                                    _copyShortCut,
						(object a, EventArgs b) =>
						{
							var pasteArgs = new PasteArgs(pFileCell.ParentFolder, pFileCell.ItemNode);
							pViewModel.CopyItemCommand.Execute(pasteArgs);
						});
                    pMenu.BBMenu.AddMenuItem(newWindow);
				}

				//Delete
				if (enableManagementOps && pFileCell.ItemNode.CanDelete && !node.IsOpen && node.IsAvailable)
				{
					newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrDelete, ResourcesMac.EditDelete,
					                                _keyShortCut,
						(object a, EventArgs b) =>
						{
							pViewModel.PresentDeleteFileDialogCommand.Execute(node);
						});
                    pMenu.BBMenu.AddMenuItem(newWindow);
				}

				//Replace File
                if (node.IsRogueEdit)
				{
					newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrReplaceFile,
					                                ResourcesMac.ReplaceFileIcon, null, 
						(object a, EventArgs b) =>
						{
							pViewModel.PresentReplaceFileDialogCommand.Execute(pFileCell.ItemNode);
						});
                    pMenu.BBMenu.AddMenuItem(newWindow);
				}

				//Discard Local Changes
				if(node.IsRogueEdit || node.IsInConflict){
					newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrDiscardChanges,
					                                ResourcesMac.EditDelete, null, (object a, EventArgs b) => {
						pFileCell.DiscardChangesAction();
					});
                    pMenu.BBMenu.AddMenuItem(newWindow);
				}

				// One args object is created when the menu is built and shared by CanExecute and
				// the click handler.
				var checkoutToSessionArgs = new CheckoutProjectFileToSessionArgs(node);
				//Checkout project file to new session
				if (pViewModel.CheckoutProjectFileToSession.CanExecute(checkoutToSessionArgs))
				{
                    pMenu.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());

                    newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrAddToNewSessionDotDotDot,
			                                        ResourcesMac.SessionsIcon, null, (object a, EventArgs b) =>
					{
						pViewModel.CheckoutProjectFileToSession.ExecuteAsync(checkoutToSessionArgs);
					});

					pMenu.BBMenu.AddMenuItem(newWindow);
				} 

				//Checkin to existing session
				var sessions = pViewModel.Project.Info.Sessions;
				// As in the multi-select menu, one item is added per session the command accepts,
				// each titled from the session's Name and PublicID.
				foreach (var session in sessions)
				{
					var addArgs = new AddToExistingSessionArgs(node, session);
					if (pViewModel.AddToExistingSession.CanExecute(addArgs))
					{
						var sessionName = session.Name;
						var sessionId = session.PublicID;
						var title = String.Format(Apple.Resources.Resources.StrAddToExistingSessionTemplate,
																									sessionName, sessionId);
						newWindow = Redline.Factory.GetMenuItem(title, ResourcesMac.StudioSessionIcon, null,
							(object a, EventArgs b) =>
							{
								pViewModel.AddToExistingSession.ExecuteAsync(addArgs);
							});

						pMenu.BBMenu.AddMenuItem(newWindow);
					}
				}

				//If in session, join the current session and revoke checkout (move to local)
				if (node.InSession)
				{
					// Files already in a session get Join session and, when the command allows,
					// Revoke checkout after their own separator.
					pMenu.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());



					//Join existing session
					var sessionName = node.ProjectFile.Info.SessionName;
					// SessionId is read through Value when the menu is built. The click handler
					// passes the nullable SessionId itself, read again at click time, to
					// JoinSessionArgs.
					var sessionId = node.ProjectFile.Info.SessionId.Value;
					var title = String.Format(Apple.Resources.Resources.StrJoinExistingSessionTemplate,
																																						  sessionName, sessionId);
					newWindow = Redline.Factory.GetMenuItem(title,
						ResourcesMac.StudioSessionIcon, null,
						(object a, EventArgs b) =>
						{
                            pViewModel.JoinSession.ExecuteAsync(new JoinSessionArgs(node.ProjectFile.Info.SessionId));
						});
					pMenu.BBMenu.AddMenuItem(newWindow);

                    if(pViewModel.RevokeCheckoutCommand.CanExecute(node))
                    {
                        //Revoke Checkout
                        newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrRevokeCheckout, 
                                                        ResourcesMac.UndoCheckoutIcon, null,
                                        (object a, EventArgs b) =>
                                        {
                                            pViewModel.RevokeCheckoutCommand.Execute(node);
                                        });
                        pMenu.BBMenu.AddMenuItem(newWindow);
                    }
				}
			}

			//Sharing
			pMenu.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());
			//Share links
			if (pViewModel.PresentShareLinkDialogCommandCanExecute(file))
			{
				// Whether sharing is allowed is judged from the ProjectFile, but the dialog is
				// handed the tree node.
				newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrShareLinkEllipsis,
				                                ResourcesMac.ShareLinkIcon, null, (object a, EventArgs b) =>
				    {
					    pViewModel.PresentShareLinkDialogCommand.Execute(pFileCell.ItemNode);
				    });
                pMenu.BBMenu.AddMenuItem(newWindow);
			}

			//Revision history
			if (pViewModel.PresentFileRevisionHistoryDialogCommandCanExecute(pFileCell.ItemNode))
			{
				newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrRevisionHistory,
				                                ResourcesMac.RevisionHistoryIcon, null,
					(object sender, EventArgs e) =>
					{
						pViewModel.PresentFileRevisionHistoryDialogCommand.Execute(pFileCell.ItemNode);
					});
                pMenu.BBMenu.AddMenuItem(newWindow);
			}


			//Properties
			newWindow = pFileCell.CreatePropertiesMenuItem();
            // Properties is always the last item, added after every await above.
            pMenu.BBMenu.AddMenuItem(newWindow);
		}

        /// <summary>
        /// Builds the offline file menu. Every item except Properties depends on a local working
        /// copy, found by awaiting HasLocalWorkingCopy; without one the menu holds just a separator
        /// and Properties. Like AddFileMenuItems it is async void, so its items may be added after
        /// GetContextMenu has already returned the menu.
        /// </summary>
        private async void AddOfflineFileMenuItems(StudioProjectViewModel pViewModel,
                                      ProjectFileCell pFileCell,
                                      IMenuWindow pMenu)
        {
            IMenuItem newWindow = null;

            //Can only open files if they don't need to be downloaded
            var fileNode = pFileCell.ItemNode as ProjectFileNode;
            // This is the first await, so GetContextMenu may already have returned before any item
            // below is added.
            var hasWorkingCopy = await pViewModel.HasLocalWorkingCopy(fileNode);

            if(hasWorkingCopy)
            {
                //Open the local file
                newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrOpen, null, null,
                    (object a, EventArgs b) =>
                    {
                        pFileCell.OpenFileAction();
                    });
                pMenu.BBMenu.AddMenuItem(newWindow);

                //Open project copy
                var pcPath = await ((pFileCell.ItemNode as ProjectFileNode).ProjectFile.GetProjectCopyPath());
                if (File.Exists(pcPath) && pViewModel.OpenProjectCopyCommand.CanExecute(pFileCell.ItemNode))
                {
                    newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrOpenProjectCopy, null, null,
                        (object a, EventArgs b) =>
                        {
                            pViewModel.OpenProjectCopyCommand.Execute(pFileCell.ItemNode);
                        });
                    pMenu.BBMenu.AddMenuItem(newWindow);
                }

                // Replace file and Revert changes need this user's checkout, a writable parent and
                // no conflict.
                if(!fileNode.IsInConflict && fileNode.IsCheckedOutByMe && pFileCell.ParentFolder.CanWrite){

                    pMenu.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());

                    //Replace file
                    newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrReplaceFile,
                                                    ResourcesMac.ReplaceFileIcon, null,
                        (object a, EventArgs b) =>
                        {
                            pViewModel.PresentReplaceFileDialogCommand.Execute(pFileCell.ItemNode);
                        });
                    pMenu.BBMenu.AddMenuItem(newWindow);

                    //Revert changes
                    newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrRevertChanges, null, null,
                        (object a, EventArgs b) =>
                        {
                            var osArgs = new RevertChangesArgs(pFileCell.ItemNode as ProjectFileNode);
                            pViewModel.RevertChangesCommand.ExecuteAsync(osArgs);
                        });
                    pMenu.BBMenu.AddMenuItem(newWindow);
                }

                //Separator
                pMenu.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());

                // Rogue-edited files offer Replace file here, whether or not the checked-out group
                // above applied.
                if (fileNode.IsRogueEdit){
                    newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrReplaceFile,
                                                    ResourcesMac.ReplaceFileIcon, null,
                        (object a, EventArgs b) =>
                        {
                            pViewModel.PresentReplaceFileDialogCommand.Execute(pFileCell.ItemNode);
                        });
                    pMenu.BBMenu.AddMenuItem(newWindow);
                }

                //Discard Local Changes
                if(fileNode.IsRogueEdit || fileNode.IsInConflict){
                    // Discard changes and Edit offline exclude each other. A rogue-edited or
                    // conflicting file can discard its local changes; any other file may start an
                    // offline edit when the cell's CanExecuteRogueEditAction allows it.
                    newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrDiscardChanges,
                                                    ResourcesMac.EditDelete, null, (object a, EventArgs b) => {
                        pFileCell.DiscardChangesAction();
                    });
                    pMenu.BBMenu.AddMenuItem(newWindow);
                }
                else if(pFileCell.CanExecuteRogueEditAction)
                {
                    newWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrEditOffline,
                                    ResourcesMac.RogueEditIcon, null, 
                        (object a, EventArgs b) =>
                        {
                            pFileCell.RogueEditAction();
                        });
                    pMenu.BBMenu.AddMenuItem(newWindow);
                }
            }

            //Properties
            pMenu.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());
            // The properties argument type is chosen when the item is clicked, from the node's
            // InSession at that time: session properties for files in a session, plain file
            // properties otherwise.
            var pNewWindow = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrProperties, ResourcesMac.Properties, null, (object a, EventArgs b) =>
            {
                //Open the right local/session properties menu
                PropertiesArgs popups;
                if(fileNode.InSession)
                {
                    popups = new FileInSessionPropertiesArgs(fileNode);
                }
                else
                {
                    popups = new FilePropertiesArgs(fileNode);
                }
                pViewModel.PresentPropertiesCommand.Execute(popups);
            });
            pMenu.BBMenu.AddMenuItem(pNewWindow);
        }

        /// <summary>
        /// Returns a New folder item, with no shortcut, whose handler opens the add-folder dialog
        /// for the given parent. The header and folder menus add it only when that folder is
        /// writable.
        /// </summary>
        private IMenuItem CreateNewFolderMenuItem(StudioProjectViewModel viewModel, ProjectFolderNode pParentFolder)
		{
			var menuItem = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrNewFolderEllipsis, ResourcesMac.AddFolderIcon, null,
					(object sender, EventArgs e) =>
					{
						viewModel.PresentAddFolderDialogCommand.Execute(pParentFolder);
					});

			return menuItem;
		}

        /// <summary>
        /// Returns an Upload files item for the given folder; it is offered under the same write
        /// check as New folder.
        /// </summary>
        private IMenuItem CreateUploadFilesMenuItem(StudioProjectViewModel viewModel, ProjectFolderNode pParentFolder)
		{
			var menuItem = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrUploadFilesEllipsis, ResourcesMac.UploadFilesIcon, null,
				(object sender, EventArgs e) =>
				{
					viewModel.PresentUploadFilesDialogCommand.Execute(pParentFolder);
				});

			return menuItem;
		}

        /// <summary>
        /// Returns an Upload folder item for the given folder, following the same pattern as the
        /// other two creation helpers.
        /// </summary>
        private IMenuItem CreateUploadFolderMenuItem(StudioProjectViewModel viewModel, ProjectFolderNode pParentFolder)
		{
			var menuItem = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrUploadFolderEllipsis, ResourcesMac.UploadFolderIcon, null,
					(object sender, EventArgs e) =>
					{
						viewModel.PresentUploadFolderDialogCommand.Execute(pParentFolder);
					});

			return menuItem;
		}

        /// <summary>
        /// Builds the single-file checkout item. Its args carry the file node, a callback run when
        /// the checkout completes that refreshes the row's status icon, and a false flag.
        /// </summary>
        private IMenuItem CreateCheckoutFileMenuItem(StudioProjectViewModel pViewModel, ProjectFileCell pCell)
        {
            var menuItem = Redline.Factory.GetMenuItem(pViewModel.CheckoutString, ResourcesMac.CheckoutFileIcon, null, 
				(object sender, EventArgs e) =>
				{
                    pViewModel.CheckoutFileCommand.Execute(new CheckoutFileArgs(pCell.ItemNode as ProjectFileNode, 
                                                                        () =>
                                                                        {
                                                                            //Callback for once the operation completes
                                                                            //In this case, just update the status image
                                                                            pCell.UpdateStatusIcon();
                                                                        }, false));
				});
            return menuItem;
        }

        /// <summary>
        /// Takes any cell passed as a ProjectFileCell. The header and folder menus pass their own
        /// cells here, so the review dialog receives the header's or the folder's ItemNode.
        /// </summary>
        private IMenuItem CreateCheckoutReviewMenuItem(StudioProjectViewModel pViewModel, ProjectFileCell pCell)
        {
            var menuItem = Redline.Factory.GetMenuItem(Apple.Resources.Resources.StrShowCheckoutReviewEllipsis, 
                                               null, null, 
                (object sender, EventArgs e) =>
                {
                    pViewModel.PresentCheckoutReviewDialogCommand.Execute(pCell.ItemNode);
                });

            return menuItem;
        }

        #endregion

    }
}
