/*
 * Outline view of studio recents whose rows show sessions or projects, turning clicks into
 * view-model commands. A right-click on a project row selects that row and builds a context menu.
 * The menu has Delete only when the delete command can execute for that project, and other rows
 * get the default menu. A left click on any row selects it and awaits joining the session or
 * project it shows. It then clears the selection and passes the event to the base class.
 */
using System;

using CoreGraphics;
using AppKit;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Framework.Menu;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.MacCommon.Properties;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Apple.Resources;
using Mirilix.PDF;
namespace Mac.Common
{
	public class LoggedInHostOutlineView : NSOutlineView
	{
		public LoggedInHostOutlineView(StudioRecentsViewModel pViewModel)
		{
			ViewModel = pViewModel;
		}

		public StudioRecentsViewModel ViewModel { get; private set; }

		public override NSMenu MenuForEvent(NSEvent theEvent)
		{
			// The click is converted from window coordinates to this view's coordinates before
			// hit-testing the row.
			CGPoint location = ConvertPointFromView(theEvent.LocationInWindow, null);
			int clickRow = (int)GetRow(location);

			OutlineNode childItem = ItemAtRow(clickRow) as OutlineNode;

			if (childItem != null)
			{
				var child = childItem.View as ProjectCell;

				if (child != null)
				{
					//Ensure that the cell we are right-clicking on is selected
					SelectRow(clickRow, false);

					return GetContextMenu(child);
				}
			}

			return base.MenuForEvent(theEvent);
		}

		private NSMenu GetContextMenu(ProjectCell pCell)
		{
			StudioProjectInfo project = pCell.Project;

			// A fresh menu is built on each right-click, so the Delete entry reflects the
			// project's current CanExecute.
			IMenuWindow menuWindow = Redline.Factory.GetContextMenu();

			IMenuItem deleteMenuItem = null;

			if (ViewModel.DeleteProjectCommand.CanExecute(project))
			{
                deleteMenuItem = Redline.Factory.GetMenuItem(Mirilix.Apple.Resources.Resources.StrDelete, ResourcesMac.MarkupListDelete, null, (a, b) => {

					ViewModel.DeleteProjectCommand.Execute(project);
				});

				menuWindow.BBMenu.AddMenuItem(deleteMenuItem);
			}

			// The native AppKit menu is taken from the framework wrapper. It is empty when Delete
			// was not added.
			return (menuWindow.BBMenu as NativeMenu).Menu;
		}

		/// <summary>
		/// Because of async void, AppKit gets control back at each await, and DeselectAll and
		/// base.MouseDown run only once the join command finishes.
		/// </summary>
		public override async void MouseDown(NSEvent theEvent)
		{
			var location = ConvertPointFromView(theEvent.LocationInWindow, null);

			var row = GetRow(location);

			// A negative row means the click hit no row, so neither selection nor the base handler
			// runs.
			if (row < 0)
			{
				return;
			}
			
			//For some reason, the Outline menu wont select anything until clicking a second time.
			//Try forcing a selection ourselves.
			SelectRow(row, false);

			var view = (ItemAtRow(row) as OutlineNode).View;

			// A view that is neither cell type runs no command but is still deselected below.
			if (view is SessionCell)
			{
				var cell = view as SessionCell;
				var session = cell.Session;

				await ViewModel.JoinSessionCommand.ExecuteAsync(session);
			} 
			else if (view is ProjectCell)
			{
				var cell = view as ProjectCell;

				var project = cell.Project;
				
				await ViewModel.JoinProjectCommand.ExecuteAsync(project);
			}

			DeselectAll(null);

		    base.MouseDown(theEvent);
		}
	}
}
