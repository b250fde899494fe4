/*
 * Outline view that turns mouse clicks into navigation commands on the DocumentTabViewModel taken
 * from the owning controller's DataContext. A plain click first goes through the standard outline
 * handling, then the first selected item is sent to the click or double-click command.
 * Right-clicks and control-clicks select the row under the pointer and pop up a menu that the
 * context menu command fills.
 */
using System;
using System.Linq;
using AppKit;
using ValviDor.ViewModel.Core.Studio;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using Foundation;

namespace Mac.Common.UI.View.Studio
{
	public class DoubleClickOutlineView : NSOutlineView
	{
		private readonly DocumentsNavigationViewController _documentsNavigationVC;
		private static readonly MenuFactory _menuFactory = new MenuFactory(new ImageConverter());

		public DoubleClickOutlineView(DocumentsNavigationViewController pDocumentsNavigationVC) : base()
		{
			_documentsNavigationVC = pDocumentsNavigationVC;
		}

		public override void MouseDown(NSEvent theEvent)
		{
			// Control-click acts as a right-click. If no menu items come back, it falls through to
			// normal click handling.
			if (theEvent.ModifierFlags.HasFlag(NSEventModifierMask.ControlKeyMask))
			{
				SelectItemForEvent(theEvent);
				if (TryShowContextMenu(theEvent))
					return;
			}

			base.MouseDown(theEvent);

			if (!(_documentsNavigationVC?.DataContext is DocumentTabViewModel vm))
				return;

			var selectedItems = vm.Navigation?.GetSelectedItems();
			if (selectedItems == null || selectedItems.Count == 0)
				return;

			// Only the first selected item is passed on, and a triple click runs neither command.
			if (theEvent.ClickCount == 1)
				vm.Navigation?.ClickCommand?.Execute(selectedItems[0]);
			else if (theEvent.ClickCount == 2)
				vm.Navigation?.DoubleClickCommand?.Execute(selectedItems[0]);
		}

		public override void RightMouseDown(NSEvent theEvent)
		{
			base.RightMouseDown(theEvent);

			SelectItemForEvent(theEvent);
			TryShowContextMenu(theEvent);
		}

		private void SelectItemForEvent(NSEvent theEvent)
		{
			var point = ConvertPointFromView(theEvent.LocationInWindow, null);
			var row = (nint)GetRow(point);
			// Clicking empty space clears the selection. Clicking a row that is already selected
			// keeps a multi-row selection intact, so the menu applies to all of those rows.
			if (row < 0)
			{
				SelectRows(new NSIndexSet(), false);
			}
			else if (!SelectedRows.Contains((nuint)row))
			{
				SelectRows(NSIndexSet.FromIndex(row), false);
			}
		}

		private bool TryShowContextMenu(NSEvent theEvent)
		{
			if (!(_documentsNavigationVC?.DataContext is DocumentTabViewModel vm))
				return false;

			var args = new MenuOpenedEventArgs();
			var command = vm.Navigation?.ContextMenuCommand;
			if (command?.CanExecute(args) == true)
				command.Execute(args);

			if (args.Items?.Any() != true)
				return false;

			// The menu opens at the click point converted into this view's coordinates.
			var point = ConvertPointFromView(theEvent.LocationInWindow, null);
			var menu = _menuFactory.Create(args.Items);
			menu.PopUpMenu(null, point, this);
			return true;
		}
	}
}
