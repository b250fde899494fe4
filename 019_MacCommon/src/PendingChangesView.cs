/*
 * Lists pending project changes in an outline and builds their right-click menus. Click and
 * double-click reach ClickAction and DoubleClickAction through selectors set in the constructor,
 * and both look up the clicked row's OutlineNode and act on its view. MenuForEvent first adjusts
 * the selection and then picks either the single-file menu, whose entries depend on the file
 * node's state flags, or the multi-select menu, whose entries depend on the view model's
 * CanExecute checks. The view model is held only weakly, so once it has been collected both menu
 * builders return null and no menu appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using AppKit;
using Mirilix;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Framework.Menu;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.MacCommon.Properties;
using CoreGraphics;
using Foundation;

namespace Mac.Common
{
	public class PendingChangesView : NSOutlineView
	{
		#region Fields
		/// <summary>
		/// Held weakly so this view does not keep the project view model alive; every use must go
		/// through TryGetTarget.
		/// </summary>
		private WeakReference<StudioProjectViewModel> _viewModel;
		#endregion

		#region Constructor(s)

		public PendingChangesView(StudioProjectViewModel pViewModel, CurrentProjectView pProjectView)
		{
			_viewModel=new WeakReference<StudioProjectViewModel>(pViewModel);

			// These selector strings must match the Export names on the handlers below; renaming
			// either side disconnects the click.
			DoubleAction=new ObjCRuntime.Selector("DoubleClickAction");
			Action=new ObjCRuntime.Selector("ClickAction");

			//This is important. It fixed the issue of our outline cell being right adjusted when selected.
			AutoresizesOutlineColumn=false;
		}
		#endregion

		public override NSMenu MenuForEvent(NSEvent theEvent)
		{
			// The window location is converted to this view's coordinates. A point below the last
			// row gives row -1, ItemAtRow returns null, and the default menu is used.
			CGPoint p=ConvertPointFromView(theEvent.LocationInWindow, null);
			nint row=GetRow(p);
			var item=ItemAtRow(row);
			var node=item as OutlineNode;
			if (node != null)
			{
				bool preserveSelection=false;
				//If this row is part of a mutli-selection set, then we want to preserve the full selected range
				//We want to show the right-click menu relative to this row, but we don't want to change the selection.
				if (SelectedRowCount > 1 && SelectedRows.Contains((nuint)row))
				{
					preserveSelection=true;
				}

				// The second argument extends the selection: a right-click inside a
				// multi-selection keeps it, and any other right-click replaces it with just this
				// row.
				SelectRow(row, preserveSelection);

				//This is a multi-selection. Return the correct menu
				if (SelectedRowCount > 1)
				{
					var fileViews=new List<ProjectFileCell>();
					// Each selected row's view is cast to ProjectFileCell. A view of any other
					// type adds null, and the multi-select builder then returns an empty menu.
					foreach (nuint index in SelectedRows)
					{
						var sItem=ItemAtRow((nint)index);
						var sNode=sItem as OutlineNode;
						fileViews.Add(sNode.View as ProjectFileCell);
					}

					return GetMultiSelectContextMenu(fileViews);
				}
				else
				{
					return GetContextMenu(node.View);
				}
			}
			return base.MenuForEvent(theEvent);
		}


		[Export("ClickAction")]
		private void ClickAction()
		{
			// ClickedRow is -1 when the click was not on a row, which gives a null item and an
			// early return.
			int row=(int)ClickedRow;

			var item=ItemAtRow(row);
			var node=item as OutlineNode;
			if (node == null)
			{
				return;
			}

			if (node.View is ProjectFileCell)
			{
				var cell=node.View as ProjectFileCell;
				cell.Click();
			}
		}

		[Export("DoubleClickAction")]
		private void DoubleClickAction()
		{
			int row=(int)ClickedRow;

			var item=ItemAtRow(row);
			var node=item as OutlineNode;
			if (node == null)
			{
				return;
			}

			if (node.View is ProjectFileCell)
			{
				//If this item is a ProjectFileCell, we want to Open the File
				var cell=node.View as ProjectFileCell;
				if (cell == null)
				{
					return;
				}

				// Only file nodes open; a ProjectFileCell holding another kind of node ignores the
				// double-click.
				if (cell.ItemNode is ProjectFileNode)
				{
					cell.OpenFileAction();
				}
			}
			else
			{
				//Otherwise, we want to expand/collapse the group
				if (IsItemExpanded(node))
				{
					CollapseItem(node);
				}
				else
				{
					ExpandItem(node);
				}
			}
		}

		public override void KeyDown(NSEvent e)
		{
			base.KeyDown(e);
		}

		#region Private Functions
		/// <summary>
		/// Builds the menu for one row: Open first, then entries chosen by the node's checkout and
		/// conflict flags and by whether the project is online. A row whose view is not a
		/// ProjectFileCell gets an empty menu.
		/// </summary>
		private NSMenu GetContextMenu(NSView pView)
		{
			StudioProjectViewModel viewModel;
			if (!_viewModel.TryGetTarget(out viewModel))
			{
				return null;
			}

			IMenuWindow menuWindow=Redline.Factory.GetContextMenu();

			IMenuItem menuItem=null;

			if (pView is ProjectFileCell)
			{
				var fileCell=pView as ProjectFileCell;

				// Open
				menuItem=Redline.Factory.GetMenuItem(Mirilix.Apple.Resources.Resources.StrOpen, null, null, (a,b) => { fileCell.OpenFileAction(); });
				menuWindow.BBMenu.AddMenuItem(menuItem);

				// When the cell's item is not a ProjectFileNode, the menu ends after Open.
				var node=fileCell.ItemNode as ProjectFileNode;
				if (node == null)
				{
					return (menuWindow.BBMenu as NativeMenu).Menu;
				}

				// Open Copy and Save As appear for files checked out by this user, flagged as
				// rogue edits, or in conflict; Open Copy also needs its command's CanExecute to
				// pass.
				if ((node.IsCheckedOutByMe || node.IsRogueEdit || node.IsInConflict))
				{
					// Open Copy
					if (viewModel.OpenProjectCopyCommand.CanExecute(fileCell.ItemNode))
					{
						menuItem=Redline.Factory.GetMenuItem(Resources.StrOpenProjectCopy, null, null, (a,b) => { viewModel.OpenProjectCopyCommand.Execute(fileCell.ItemNode); });
						menuWindow.BBMenu.AddMenuItem(menuItem);
					}

					//Save As
					menuItem=Redline.Factory.GetMenuItem(Resources.StrSaveAsEllipsis, ResourcesMac.SaveAs, null, (a,b) => { fileCell.SaveAsAction(); });
					menuWindow.BBMenu.AddMenuItem(menuItem);
				}

				// Revert is offered only while the project is offline, for a file this user has
				// checked out that is not in conflict.
				if (!viewModel.Project.Online() && node.IsCheckedOutByMe && !node.IsInConflict)
				{
					// Revert Changes
					menuItem=Redline.Factory.GetMenuItem(Resources.StrRevertChanges, null, null, (a,b) =>
					{
						var args=new RevertChangesArgs(node);
						viewModel.RevertChangesCommand.ExecuteAsync(args);
					});
					menuWindow.BBMenu.AddMenuItem(menuItem);
				}

				// Discard covers the conflict and rogue-edit states that the Checkin block below
				// excludes.
				if (node.IsInConflict || node.IsRogueEdit)
				{
					// Discard Changes
					menuItem=Redline.Factory.GetMenuItem(Resources.StrDiscardChanges, ResourcesMac.EditDelete, null, (a,b) => { fileCell.DiscardChangesAction(); });
					menuWindow.BBMenu.AddMenuItem(menuItem);
				}

				menuWindow.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());

				// Checkin and Undo Checkout need the project online, the file checked out by this
				// user with no rogue edit or conflict, and write access.
				if (viewModel.Project.Online() && node.IsCheckedOutByMe && !node.IsRogueEdit && !node.IsInConflict && node.CanWrite)
				{
					menuWindow.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());

					// Checkin
					menuItem=fileCell.CreateCheckinFileMenuItem();
					menuWindow.BBMenu.AddMenuItem(menuItem);

					// Undo Checkout
					menuItem=Redline.Factory.GetMenuItem(Resources.StrUndoCheckOut, ResourcesMac.UndoCheckoutIcon, null, (a,b) => { viewModel.UndoCheckoutFileCommand.Execute(fileCell.ItemNode); });
					menuWindow.BBMenu.AddMenuItem(menuItem);
				}

				// A rogue-edited file that has no checkout can be checked out while online; the
				// command gets a callback that refreshes the cell's status icon.
				if (viewModel.Project.Online() && !node.IsCheckedOut() && node.IsRogueEdit && !node.IsInConflict && node.CanWrite)
				{
					menuWindow.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());

					// Checkout
					menuItem=Redline.Factory.GetMenuItem(viewModel.CheckoutString, ResourcesMac.CheckoutFileIcon, null, (sender,e) => { viewModel.CheckoutFileCommand.Execute(new CheckoutFileArgs(fileCell.ItemNode as ProjectFileNode, () => { fileCell.UpdateStatusIcon(); }, false)); });
					menuWindow.BBMenu.AddMenuItem(menuItem);
				}

				// Properties
				if (viewModel.Project.FileRepository.GetById(node.ProjectFile.Info.Id) != null)
				{
					// Properties is added only when the project's file repository still finds the
					// file by its info id.
					menuWindow.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());

					menuItem=fileCell.CreatePropertiesMenuItem();
					menuWindow.BBMenu.AddMenuItem(menuItem);
				}
			}

			return (menuWindow.BBMenu as NativeMenu).Menu;
		}

		/// <summary>
		/// Every entry is gated by its command's CanExecute over the whole list of selected items,
		/// and each handler runs the command on that same list.
		/// </summary>
		private NSMenu GetMultiSelectContextMenu(List<ProjectFileCell> pViews)
		{
			StudioProjectViewModel viewModel;
			if (!_viewModel.TryGetTarget(out viewModel))
			{
				return null;
			}

			IMenuWindow menuWindow=Redline.Factory.GetContextMenu();

			IMenuItem menuItem=null;

			var treeItems=new List<ProjectFileTreeViewItem>();
			foreach (var cell in pViews)
			{
				// A null cell ends the build before any item has been added, so the caller gets an
				// empty menu.
				if (cell == null)
				{
					return (menuWindow.BBMenu as NativeMenu).Menu;
				}
				treeItems.Add(cell.ItemNode);
			}

			if (viewModel.OpenProjectFileCommand.CanExecute(treeItems))
			{
				// Open
				menuItem=Redline.Factory.GetMenuItem(Mirilix.Apple.Resources.Resources.StrOpen, null, null, (a,b) => { viewModel.OpenProjectFileCommand.Execute(treeItems); });
				menuWindow.BBMenu.AddMenuItem(menuItem);
			}

			// Open Copy
			if (viewModel.OpenProjectCopyCommand.CanExecute(treeItems))
			{
				menuItem=Redline.Factory.GetMenuItem(Resources.StrOpenProjectCopy, null, null, (a,b) => { viewModel.OpenProjectCopyCommand.Execute(treeItems); });
				menuWindow.BBMenu.AddMenuItem(menuItem);
			}

			menuWindow.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());

			if (viewModel.CheckoutFileCommand.CanExecute(treeItems))
			{
				// Checkout
				menuItem=Redline.Factory.GetMenuItem(viewModel.CheckoutString, ResourcesMac.CheckoutFileIcon, null, (a,b) => { viewModel.CheckoutFileCommand.Execute(treeItems); });
				menuWindow.BBMenu.AddMenuItem(menuItem);
			}

			if (viewModel.CheckinFileCommand.CanExecute(treeItems))
			{
				// Checkin
				menuItem=Redline.Factory.GetMenuItem(viewModel.CheckinString, ResourcesMac.CheckinFileIcon, null, (a,b) => { viewModel.CheckinFileCommand.Execute(treeItems); });
				menuWindow.BBMenu.AddMenuItem(menuItem);
			}

			if (viewModel.UndoCheckoutFileCommand.CanExecute(treeItems))
			{
				// Undo Checkout
				menuItem=Redline.Factory.GetMenuItem(Resources.StrUndoCheckOut, ResourcesMac.UndoCheckoutIcon, null, (a,b) => { viewModel.UndoCheckoutFileCommand.Execute(treeItems); });
				menuWindow.BBMenu.AddMenuItem(menuItem);
			}

			if (viewModel.DiscardChangesCommand.CanExecute(treeItems))
			{
				// Discard Changes
				menuItem=Redline.Factory.GetMenuItem(Resources.StrDiscardChanges, ResourcesMac.EditDelete, null, (a,b) => { viewModel.DiscardChangesCommand.Execute(treeItems); });
				menuWindow.BBMenu.AddMenuItem(menuItem);
			}

			menuWindow.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());

			return (menuWindow.BBMenu as NativeMenu).Menu;
		}
		#endregion
	}
}
