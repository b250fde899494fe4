/*
 * Shows a dropdown of count marker shapes as icon-only menu items. It runs a caller-supplied
 * refresh action each time it is activated and reloads its items when the color changes.
 */
using Mirilix.MacCommon.Properties;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using PlatformCommon;
using System;
using AppKit;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Count
{
    public class CountTypeDropdownButton : ABBStyledDropdownButton<CountTypeDropdownListItem>
    {
        private readonly Action _viewRefreshAction;

        public CountTypeDropdownButton (Action pViewRefreshAction) : base(new BBStyledDropdownCell())
        {
            _viewRefreshAction = pViewRefreshAction;
            // The subscription is undone in Dispose.
            Activated += DoViewRefresh;
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing) {
                // Unsubscribing only on an explicit dispose stops the button from calling the
                // refresh action after disposal.
                Activated -= DoViewRefresh;
            }
            base.Dispose(disposing);
        }

        protected override void HandleColorChanged(object sender, EventArgs e)
        {
            base.HandleColorChanged(sender, e);

            // <!> When the items are rendered with X's and checkmarks, a color change requires the icons to be changed, too
            ReloadItems(true);
        }

        /// <summary>
        /// Items carry no title, so the shape icon alone identifies each entry.
        /// </summary>
        protected override NSMenuItem CreateMenuItem(CountTypeDropdownListItem pItem)
        {
            // An item without an icon falls back to the delete image, so the menu entry is never
            // blank.
            return new NSMenuItem()
            {
                Title = string.Empty,
                Image = pItem.Icon?.GetImage() ?? ImageUtilities.GetImage(ResourcesMac.MarkupListDelete)
            };
        }

        /// <summary>
        /// The width is fixed at 50 points, while the height still comes from the base control.
        /// </summary>
        public override CoreGraphics.CGSize IntrinsicContentSize => new CoreGraphics.CGSize(50, base.IntrinsicContentSize.Height);

        private void DoViewRefresh (object sender, EventArgs e)
        {
            _viewRefreshAction?.Invoke();
        }
    }
}
