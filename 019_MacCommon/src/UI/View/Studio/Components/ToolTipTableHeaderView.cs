/*
 * Table header views that show a fixed tooltip when the pointer enters, plus an explorer variant
 * that pops up a column menu on right-click or control-click. The menu items come from the view
 * model in DataContext: its ColumnContextMenuCommand fills a MenuOpenedEventArgs, and a shared
 * MenuFactory builds the menu from those items.
 */
using System;
using System.Drawing;
using AppKit;
using CoreGraphics;
using Foundation;
using Mirilix.Core.Localization.Properties;
using ValviDor.ViewModel.Core.Studio;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using System.Linq;

namespace Mac.Common.UI.View.Studio.Components
{
    public class ToolTipTableHeaderView : NSTableHeaderView
    {
        #region Member Variables

        private NSTrackingArea _trackingArea;
        private string _toolTip;

        #endregion Member Variables

        #region Constructors

        public ToolTipTableHeaderView(string pToolTip)
        {
            _toolTip = pToolTip;

            // An empty rect works here because InVisibleRect keeps the area matched to the visible
            // rect; the area is only added in UpdateTrackingAreas.
            _trackingArea = new NSTrackingArea(RectangleF.Empty,
                NSTrackingAreaOptions.InVisibleRect |
                NSTrackingAreaOptions.ActiveAlways |
                NSTrackingAreaOptions.MouseEnteredAndExited,
                this, null);
        }

        #endregion Constructors

        #region Methods

        #region NSView Overrides

        public override void UpdateTrackingAreas()
        {
            base.UpdateTrackingAreas();

            // AppKit may call this repeatedly, so the area is added only when it is not yet
            // registered, which avoids duplicates.
            if (Array.IndexOf(TrackingAreas(), _trackingArea) == -1)
            {
                AddTrackingArea(_trackingArea);
            }
        }

        #endregion NSView Overrides

        #region NSResponder Overrides

        public override void MouseEntered(NSEvent pEvent)
        {
            ToolTip = _toolTip;
            base.MouseEntered(pEvent);
        }

        #endregion NSResponder Overrides

        #endregion Methods
    }

    public class ExplorerTableHeaderView : ToolTipTableHeaderView
    {
        private static readonly MenuFactory _menuFactory = new MenuFactory(new ImageConverter(null));

        public ExplorerTableHeaderView()
            : base(Resources.StrRightClickToShowHideColumns)
        {
        }

        public object DataContext
        {
            get;
            set;
        }

        public override void MouseDown(NSEvent theEvent)
        {
            // Control-click acts as a right-click; if no menu is shown, the click falls through to
            // normal header handling.
            if (theEvent.ModifierFlags.HasFlag(NSEventModifierMask.ControlKeyMask))
            {
                if (TryShowContextMenu(theEvent))
                    return;
            }

            base.MouseDown(theEvent);
        }

        public override void RightMouseDown(NSEvent theEvent)
        {
            base.RightMouseDown(theEvent);

            TryShowContextMenu(theEvent);
        }

        /// <summary>
        /// Returns false when DataContext is not an ExplorerViewModel or the command gives no
        /// items, so callers can fall back. The event's window location is converted into this
        /// view's coordinates to position the menu.
        /// </summary>
        private bool TryShowContextMenu(NSEvent theEvent)
        {
            if (!(DataContext is ExplorerViewModel vm))
                return false;

            var menuEventArgs = new MenuOpenedEventArgs();
            vm.ColumnContextMenuCommand?.Execute(menuEventArgs);

            if (!(menuEventArgs.Items?.Any() ?? false))
                return false;

            var point = ConvertPointFromView(theEvent.LocationInWindow, null);
            _menuFactory.CreateColumnMenu(menuEventArgs.Items).PopUpMenu(null, point, this);

            return true;
        }
    }
}
