/*
 * Plain view that shows the explorer's context menu on control-click or right-click when the
 * pointer is over no item. It uses the same ExplorerViewModel command flow as the list views but
 * changes no selection.
 */
using System.Linq;
using ValviDor.ViewModel.Core.Studio;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using AppKit;

namespace Mac.Common.UI.View.Studio
{
    public class ExplorerEmptyView : NSView
    {
        private static readonly MenuFactory _menuFactory = new MenuFactory(new ImageConverter());

        public object DataContext { get; set; }

        public override void MouseDown(NSEvent theEvent)
        {
            // The base handler runs only if this is not a control-click or no menu was shown.
            if (theEvent.ModifierFlags.HasFlag(NSEventModifierMask.ControlKeyMask) && TryShowContextMenu(theEvent))
            {
                return;
            }

            base.MouseDown(theEvent);
        }

        public override void RightMouseDown(NSEvent theEvent)
        {
            // The base handler runs before the menu is tried, and the menu's result is ignored
            // here.
            base.RightMouseDown(theEvent);
            TryShowContextMenu(theEvent);
        }

        private bool TryShowContextMenu(NSEvent theEvent)
        {
            if (!(DataContext is ExplorerViewModel vm))
            {
                return false;
            }

            // The command receives this args object, and only the Items left on it afterwards
            // decide whether a menu appears.
            var args = new MenuOpenedEventArgs();
            if (vm.ContextMenuCommand is { } command && command.CanExecute(args))
            {
                command.Execute(args);
            }

            // Covers both a null and an empty Items list. Either case returns false, so MouseDown
            // falls back to the base handler.
            if (args.Items?.Any() != true)
            {
                return false;
            }

            var location = ConvertPointFromView(theEvent.LocationInWindow, null);
            var contextMenu = _menuFactory.Create(args.Items);
            contextMenu.PopUpMenu(null, location, this);
            return true;
        }
    }
}
