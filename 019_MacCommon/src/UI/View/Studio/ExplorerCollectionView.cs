/*
 * Collection view that adds context-menu handling driven by a view model assigned to DataContext.
 * Control-click and right-click both select the item under the pointer, then ask the view model's
 * ContextMenuCommand to fill a MenuOpenedEventArgs and pop up a menu built from its Items. A
 * control-click that yields a menu does not reach the base mouse-down handling. A control-click
 * that yields no menu falls through to it.
 */
using System;
using System.Linq;
using ValviDor.ViewModel.Core.Studio;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using AppKit;
using Foundation;

namespace Mac.Common.UI.View.Studio
{
    public class ExplorerCollectionView : NSCollectionView
    {
        /// <summary>
        /// Shared by every instance of this view; it builds the menu from the command's Items.
        /// </summary>
        private static readonly MenuFactory _menuFactory = new MenuFactory(new ImageConverter());

        /// <summary>
        /// Set from outside. Only an ExplorerViewModel enables the context menu; any other value
        /// makes TryShowContextMenu return false.
        /// </summary>
        public object DataContext { get; set; }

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
        /// Keeps an existing multi-selection when the click lands inside it, so the menu applies to
        /// all selected items. For example, with items 2 and 5 selected, clicking 5 leaves both
        /// selected, while clicking 3 selects only 3. Clicking empty space clears the selection.
        /// </summary>
        private void SelectItemForEvent(NSEvent theEvent)
        {
            // A null view converts from window coordinates into this view's coordinates.
            var location = this.ConvertPointFromView(theEvent.LocationInWindow, null);
            var path = GetIndexPath(location);
            // GetIndexPath yields null when no item is under the point, which maps to -1.
            var row = path?.Item ?? -1;
            if (row < 0)
            {
                SelectionIndexes = new NSIndexSet();
                return;
            }

            if (!SelectionIndexes.Contains((nuint) row))
            {
                SelectionIndexes = NSIndexSet.FromIndex(row);
            }
        }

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
