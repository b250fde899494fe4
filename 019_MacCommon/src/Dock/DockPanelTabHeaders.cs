/*
 * A strip of dock tab headers for one dock panel, laid out in a single row or column with Auto
 * Layout, with a right-click menu and drag-and-drop reordering. AddHeader and RemoveHeader keep
 * m_oHeaders in display order, and UpdateConstraints rebuilds the linear layout from that list,
 * the orientation and the padding. During a drag, DraggingUpdated turns the pointer position into
 * a slot index shown by the position indicator overlay. PerformDragOperation then compares that
 * slot with the tab's current index and raises TabDragged. The indicator is stretched over the
 * whole strip and is re-added after each new header so it stays the last subview.
 */
using System;
using System.Collections.Generic;
using Mirilix.Framework;
using Mirilix.Foundation.Core;
using SelleTro;
using SelleTro.Framework;
using CoreGraphics;
using Mac.Common.Application;
using Mac.Common.Menu;
using Mac.Common.Util;
using MacUIControls;
using AppKit;
using Mirilix.Foundation.Core.DockTabs;
using Foundation;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Menu;
using Mirilix.Apple.Utilities;

namespace Mac.Common.Dock
{
    public class DockPanelTabHeaders : BBViewLayerBacked
    {
        public const int HeaderHeight = 28;
        
        /// <summary>
        /// Used three ways: the gap between headers in the layout, part of the slot size in the
        /// drop-index math, and the width of the border line drawn in DrawRect.
        /// </summary>
        public const int PADDING = 2;
        /// <summary>
        /// Slot length along the strip used to turn a drag position into an index, and the size
        /// handed to the position indicator.
        /// </summary>
        public const int HEADER_WIDTH = 32;

        /// <summary>
        /// Headers in display order; a header's position in this list is the index used in
        /// drag-and-drop and in TabDragged.
        /// </summary>
        private List<IDockTabHeader> m_oHeaders;
        /// <summary>
        /// Constraints this view added in the last layout pass, kept so the next pass can remove
        /// exactly those before adding new ones.
        /// </summary>
        private List<NSLayoutConstraint> m_oConstraints;
        private HeaderPositionIndicatorView _positionIndicatorView;
        private TabOrientation _orientation;
        /// <summary>
        /// Held weakly so this view does not keep its panel controller alive.
        /// </summary>
        private WeakReference<DockPanelController> _controller;

        public DockPanelTabHeaders(DockPanelController pController)
        {
            _controller = new WeakReference<DockPanelController>(pController);
            m_oHeaders = new List<IDockTabHeader>();
            m_oConstraints = new List<NSLayoutConstraint>();
            // This virtual call runs from the constructor, so an override executes before any
            // subclass constructor body has run.
            RegisterDragTypes();

            _positionIndicatorView = new HeaderPositionIndicatorView(HEADER_WIDTH);
            _positionIndicatorView.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSubview(_positionIndicatorView);
            // The indicator covers the whole strip so it can mark a drop position anywhere along
            // it.
            ConstraintUtilities.ApplyFillConstraint(this, _positionIndicatorView, this);
        }

        /// <summary>
        /// Arguments are the dragged tab, the target slot, the panel it came from and its previous
        /// index in this strip.
        /// </summary>
        public event Action<IDockTab, int, DockPanelController, int> TabDragged;

        public DockPanelController Controller
        {
            get { return _controller.GetTarget(); }
        }
        public override AppKit.NSMenu MenuForEvent(NSEvent theEvent)
        {
            // HitTest expects a point in the superview's coordinate system, so the window location
            // is converted into the superview's coordinates rather than this view's.
            CGPoint ptClick = Superview.ConvertPointFromView(theEvent.LocationInWindow, null);

            DockTabHeader dockTabHeader = HitTest(ptClick) as DockTabHeader;

            // Picking an entry in the Show submenu moves that tab here: it is taken out of
            // whatever panel holds it, added to this panel and selected.
            IMenuItem[] oDockList = AApplicationMac.Core.DockContainer.BuildDockTabMenuItemList(
                delegate (IDockTabItem pTabItem)
                {
                    IDockTab oDockTab = pTabItem.GetDockTab();

                    DockPanelController panel = oDockTab.DockParent as DockPanelController;
                    if (panel != null)
                    {
                        panel.RemoveTab(oDockTab);
                    }

                    Controller.AddTab(oDockTab);
                    Controller.SelectTab(oDockTab.Header);
                });


            NSMenu contextMenu = new NSMenu();
            contextMenu.AutoEnablesItems = false;

            NSMenuItem showDock = new NSMenuItem(Resources.StrShow);
            showDock.Submenu = new NSMenu();

            // Hide removes the tab whose header was right-clicked; a click on empty strip space
            // leaves dockTabHeader null and the item disabled.
            NSMenuItem hideDock = new NSMenuItem(Resources.StrHide, delegate
            {
                if (dockTabHeader != null)
                {
                    IDockTab t = dockTabHeader.DockTabItem.GetDockTab();
                    Controller.RemoveTab(t);
                }
            });

                                    contextMenu.AddItem(showDock);
            contextMenu.AddItem(hideDock);

            foreach (IMenuItem oMenu in oDockList)
            {
                showDock.Submenu.AddItem((oMenu as NativeMenuItem).Item);
            }

            hideDock.Enabled = (dockTabHeader != null);
            return contextMenu;
        }

        public TabOrientation Orientation
        {
            get { return _orientation; }
            set
            {
                _orientation = value;
                // The indicator needs the same orientation so its drop marker runs in the same
                // direction as the headers.
                _positionIndicatorView.Orientation = Orientation;
            }
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);
            CGContext gc = NSGraphicsContext.CurrentContext.GraphicsPort;

            // Strokes a PADDING-wide line along y = 0 for a horizontal strip, or along the right
            // edge for a vertical one, using the dirty rectangle's size.
            switch (Orientation)
            {
                case TabOrientation.Horizontal:
                {
                    gc.MoveTo(0, 0);
                    gc.AddLineToPoint(dirtyRect.Width, 0);
                }
                    break;
                case TabOrientation.Vertical:
                {
                    gc.MoveTo(dirtyRect.Width, 0);
                    gc.AddLineToPoint(dirtyRect.Width, dirtyRect.Height);
                }
                    break;
            }

            gc.SetLineWidth(PADDING);
            gc.SetStrokeColor(CommonUtilities.GetCGColor(Constants.JUICY_BLUE));
            gc.StrokePath();
        }

        public void AddHeader(IDockTabHeader pHeader, int pIndex)
        {
            // Only DockTabHeader instances are added as subviews and tracked; any other header
            // type is ignored, though the indicator is still re-added below.
            DockTabHeader oHeader = pHeader as DockTabHeader;

            if (oHeader != null)
            {
                AddSubview(oHeader);
                oHeader.TranslatesAutoresizingMaskIntoConstraints = false;
                // An index from 0 to Count inserts at that slot; anything else, such as -1,
                // appends to the end.
                if (pIndex >= 0 && pIndex <= m_oHeaders.Count)
                {
                    m_oHeaders.Insert(pIndex, pHeader);
                }
                else
                {
                    m_oHeaders.Add(pHeader);
                }
            }

            // Removing and re-adding the indicator makes it the last subview, so it draws above
            // the header just added.
            _positionIndicatorView.RemoveFromSuperview();
            AddSubview(_positionIndicatorView);
            ConstraintUtilities.ApplyFillConstraint(this, _positionIndicatorView, this);
        }

        /// <summary>
        /// Returns the header's former position, or -1 when the header is null, not a
        /// DockTabHeader, or not in the list.
        /// </summary>
        public int RemoveHeader(IDockTabHeader pHeader)
        {
            int index = -1;
            if (pHeader != null)
            {
                DockTabHeader oHeader = pHeader as DockTabHeader;
                if (oHeader != null)
                {
                    index = m_oHeaders.IndexOf(pHeader);
                    m_oHeaders.Remove(pHeader);
                    oHeader.RemoveFromSuperview();
                    // The remaining headers are laid out again so the gap left by the removed one
                    // closes.
                    UpdateConstraints();
                }
            }
            return index;
        }

        public override void UpdateConstraints()
        {
            base.UpdateConstraints();

            // With no headers, nothing is recomputed and the constraints from the previous pass
            // stay in place.
            if (m_oHeaders == null || m_oHeaders.Count == 0)
            {
                return;
            }

            //remove old constraints
            RemoveConstraints(m_oConstraints.ToArray());
            m_oConstraints.Clear();

            //construct constraints
            var facilitator = ConstraintUtilities.GetDefaultFacilitator<IDockTabHeader>();
            facilitator.Parent = this;
            facilitator.Views = m_oHeaders;
            facilitator.Constraints = m_oConstraints;
            facilitator.Orientation = Orientation;
            facilitator.Padding = PADDING;
            // The facilitator appends the new constraints to m_oConstraints, which is why that
            // list was cleared first.
            ConstraintUtilities.LayoutControlsLinearly<DockTabHeader, IDockTabHeader>(facilitator);

            //apply the constraints onto the parent
            AddConstraints(m_oConstraints.ToArray());
        }

        public override bool PerformDragOperation(NSDraggingInfo sender)
        {
            var source = sender.DraggingSource as DockTabDragSource;

            if (source != null)
            {
                sender.DraggingPasteboard.ClearContents();

                // A tab dragged in from another panel is not in this list, so oldIndex is -1 and
                // the drop always counts as a move.
                int oldIndex = m_oHeaders.IndexOf(source.Tab.Header);
                int newIndex = _positionIndicatorView.DraggingIndex;

                // Dropping a tab back on its own slot changes nothing and reports the drop as not
                // performed.
                if (oldIndex != newIndex)
                {
                    // The tab is taken out of its source panel before TabDragged is raised.
                    source.Panel.RemoveTab(source.Tab);
                    if (TabDragged != null)
                    {
                        TabDragged(source.Tab, newIndex, source.Panel, oldIndex);
                    }
                    ResetDraggingIndex();
                    return true;
                }
            }

            ResetDraggingIndex();
            return false;
        }

        void ResetDraggingIndex()
        {
            // -1 is the value used here for no drop position, and redrawing clears the marker.
            _positionIndicatorView.DraggingIndex = -1;
            _positionIndicatorView.NeedsDisplay = true;
        }

        /// <summary>
        /// Only drags started from a dock tab are accepted, as a move; anything else is refused.
        /// </summary>
        public override NSDragOperation DraggingEntered(NSDraggingInfo sender)
        {
            var source = sender.DraggingSource as DockTabDragSource;

            if (source != null)
            {
                return NSDragOperation.Move;
            }
            return NSDragOperation.None;
        }

        public override NSDragOperation DraggingUpdated(NSDraggingInfo sender)
        {
            CGPoint loc = ConvertPointFromView(sender.DraggingLocation, null);

            // For a vertical strip the distance is measured down from the top edge, by subtracting
            // the y value from the frame height.
            nfloat toCompare = 0;
            switch (Orientation)
            {
                case TabOrientation.Vertical:
                    toCompare = Frame.Height - loc.Y;
                    break;
                case TabOrientation.Horizontal:
                    toCompare = loc.X;
                    break;
            }

            // Integer truncation picks the slot: horizontally, with slots of 32 + 2 = 34, an x of
            // 70 gives 70 / 34 = 2.
            int newIndex = (int)(toCompare / (HEADER_WIDTH + PADDING));
            // A position past the last header is clamped to Count, the slot after the final tab.
            if (newIndex > m_oHeaders.Count)
            {
                newIndex = m_oHeaders.Count;
            }

            _positionIndicatorView.DraggingIndex = newIndex;
            _positionIndicatorView.NeedsDisplay = true;

            return base.DraggingUpdated(sender);
        }

        public override void DraggingExited(NSDraggingInfo sender)
        {
            _positionIndicatorView.DraggingIndex = -1;
            _positionIndicatorView.NeedsDisplay = true;
            base.DraggingExited(sender);
        }

        /// <summary>
        /// Only drags whose pasteboard carries the "DockTabPasteboard" type are delivered to this
        /// view.
        /// </summary>
        protected virtual void RegisterDragTypes()
        {
            this.RegisterForDraggedTypes(new string[] { "DockTabPasteboard" });
        }
    }
}
