using AppKit;
using Mirilix.Core.Application;
using static Mirilix.Framework.Redline;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Menu;
using Mac.Common.Application;
using CoreGraphics;
namespace Mac.Common
{
    /// <summary>
    /// Outline view for the layers dock tab.
    /// </summary>
    public class LayerOutlineView : NSOutlineView
    {
        public LayerOutlineView()
        {

        }

        /// <summary>
        /// Right-click picks the row under the cursor first, so the menu is built for that layer,
        /// or for no layer when over empty space.
        /// </summary>
        public override NSMenu MenuForEvent(NSEvent theEvent)
        {
            // Window coordinates must be converted to view coordinates before the row hit test.
            CGPoint mousePos = ConvertPointFromView(theEvent.LocationInWindow, null);
            var row = GetRow(mousePos);
            if (row != -1)
            {
                //selecting the row here so the menu content can key off the selected node.
                SelectRow(row, false);
            }
            else
            {
                // Clearing the selection lets layer-specific menu items see no selected row and
                // disable.
                DeselectAll(null);
            }

            var menu = (AApplicationMac.Core.MenuManager.CreateLayerTabContextMenu().BBMenu as NativeMenu);
            return menu.Menu;
        }
    }
}
