/*
 * Styled table view that adds the explorer's context menu. Control-click and right-click select
 * the row under the pointer and then ask the ExplorerViewModel in DataContext for menu items. A
 * menu is shown only when the command returns at least one item. A control-click that shows a menu
 * skips the base mouse-down handling.
 */
using System;
using System.Linq;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using AppKit;
using Foundation;

namespace Mac.Common.UI.View.Studio
{
    public class ExplorerTableView : BBStyledTableView
    {
        private static readonly MenuFactory _menuFactory = new MenuFactory(new ImageConverter());

        public object DataContext { get; set; }

        /// <summary>
        /// When no menu appears, base.MouseDown still runs, so an ordinary control-click keeps its
        /// default table behaviour.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
            if (theEvent.ModifierFlags.HasFlag(NSEventModifierMask.ControlKeyMask))
            {
                SelectItemForEvent(theEvent);
                if (TryShowContextMenu(theEvent))
                {
                    return;
                }
            }

            base.MouseDown(theEvent);
        }

        public override void RightMouseDown(NSEvent theEvent)
        {
            base.RightMouseDown(theEvent);
            SelectItemForEvent(theEvent);
            TryShowContextMenu(theEvent);
        }

        /// <summary>
        /// Selecting a row not yet selected replaces the selection, since SelectRow gets false for
        /// extending. Clicking inside the current selection keeps it intact so the menu acts on
        /// every selected row. Clicking below the last row yields -1 and clears the selection.
        /// </summary>
        private void SelectItemForEvent(NSEvent theEvent)
        {
            var location = this.ConvertPointFromView(theEvent.LocationInWindow, null);
            var row = GetRow(location);
            GetColumn(location);
            if (row < 0)
            {
                DeselectAll(this);
                return;
            }

            if (!SelectedRows.Contains((nuint) row))
            {
                SelectRow(row, false);
            }
        }

        /// <summary>
        /// Returns true only after a menu has actually been popped up at the click point.
        /// </summary>
        private bool TryShowContextMenu(NSEvent theEvent)
        {
            if (!(DataContext is ExplorerViewModel vm))
            {
                return false;
            }

            var args = new MenuOpenedEventArgs();
            if (vm.ContextMenuCommand is { } command && command.CanExecute(args))
            {
                command.Execute(args);
            }

            if (args.Items?.Any() != true)
            {
                return false;
            }

            var location = this.ConvertPointFromView(theEvent.LocationInWindow, null);
            var contextMenu = _menuFactory.Create(args.Items);
            contextMenu.PopUpMenu(null, location, this);
            return true;
        }
    }
}
