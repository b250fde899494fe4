/*
 * Draws a tool set's items as a grid through ToolSetRenderer and handles input on it. Clicks
 * activate items under the pointer, double-clicks toggle an item between drawing and properties
 * mode, and right-clicks build a context menu. Drags serialize the active item onto the drag
 * pasteboard, and drops either move it within this view or insert a copy. All of these share the
 * application tool chest's ActiveItem. Frame changes re-lay out rows, rebuild per-cell tooltips,
 * and reload the parent outline view whenever the computed height no longer matches the frame.
 */
using System;
using System.Linq;
using AppKit;
using Mirilix.Apple.PDF;
using CoreGraphics;
using PlatformCommon.ToolChest;
using Foundation;
using System.Drawing;
using Mirilix.Core.Graphics;
using Mirilix.Types.Core.General;
using static Mirilix.PDF.Adapter.Adapters;
using Mirilix.PDF.Annotations;
using Mirilix.Framework.Menu;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.Apple.Resources;
using Mirilix.MacCommon.Properties;
using SelleTro.Framework;
using Mac.Common.User;
using Mac.Common.Application;
using Mirilix.Framework.View.Input;

namespace Mac.Common
{
    public class ToolSetView : NSView, IToolSetCell
    {
        private ToolSetRenderer m_oRenderer;
        /// <summary>
        /// Held weakly, so this view does not keep its outline view alive; Parent returns null once
        /// it is gone.
        /// </summary>
        private WeakReference<NSOutlineView> m_oParentOutlineView;
        private NSTrackingArea m_oTrackingArea;
        private IMenuWindow m_oContextMenu;
        private NSObject m_oFrameObserver;
        private readonly Mirilix.PDF.Dependencies.IPDFGraphicsFactory m_oPDFGraphicsFactory;

        public ToolSetView(ToolSet pToolSet, NSOutlineView pParent)
        {
            m_oParentOutlineView = new WeakReference<NSOutlineView>(pParent);
            m_oPDFGraphicsFactory = Mirilix.PDF.Dependencies.PDFFactory.Worker.CreatePDFGraphicsFactory();
            ToolSet = pToolSet;
            m_oRenderer = new ToolSetRenderer(this);

            // The token is kept so Dispose can remove exactly this observer.
            m_oFrameObserver = NSNotificationCenter.DefaultCenter.AddObserver(NSView.FrameChangedNotification, FrameChanged, this);
            ToolSet.OnActiveItemChanged += ToolSetOnActiveItemChanged;
            ToolSet.OnItemRefreshed += ToolSetOnItemRefreshed;

            RegisterDragTypes();
        }

        public NSOutlineView Parent
        {
            get { return m_oParentOutlineView?.GetTarget(); }
        }

        public float Height
        {
            get; protected set;
        }

        public override bool IsFlipped
        {
            get { return true; }
        }

        public ToolSet ToolSet
        {
            get; set;
        }

        public ToolChest ToolChest
        {
            get { return AApplicationMac.Core.ToolChest; }
        }

        public float ItemHeight
        {
            // Each cell is the tool chest's item size plus 8 points of padding; an item size of 24
            // gives 32-point cells.
            get { return ToolChest.ItemSize + 8; }
        }

        public virtual bool DetailsMode
        {
            get { return ToolSet.DetailsMode; }
        }

        public float HeaderHeight
        {
            // Popup doesn't have Header
            get { return (DetailsMode ? 22 : 0); }
        }

        public virtual bool IsRecents
        {
            get { return ToolSet == AApplicationMac.Core.ToolChest.RecentsToolSet; }
        }

        public BBRectangleF ExpandRectangle
        {
            // A 15-point strip along the right edge at full height; a 200-point-wide view puts it
            // at x = 185.
            get { return new BBRectangleF((float)this.Frame.Width - 15f, 0, 15f, (float)this.Frame.Height); }
        }

        public bool HasExpandArrow
        {
            // Only the recents set gets an arrow, and only when its items would not fit side by
            // side: 10 items × 32 = 320 is wider than a 200-point view, so the arrow appears.
            get { return (IsRecents && (this.Frame.Width < (ToolSet.ItemCount * (nfloat)ItemHeight))); }
        }

        public ToolSetRenderer Renderer
        {
            get { return m_oRenderer; }
        }

        public void Refresh()
        {
            this.NeedsDisplay = true;
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            DrawItems(dirtyRect);

            if (HasExpandArrow)
            {
                DrawExpandArrow();
            }
        }

        protected void DrawItems(CGRect dirtyRect)
        {
            var oPDFGraphics = m_oPDFGraphicsFactory.CreatePDFGraphics();
            oPDFGraphics.FillColor = PlatformAdapter.GraphicsAdapter.GetToolChestBackgroundColor();
            // The dirty area is cleared to the tool chest background before the renderer paints,
            // so stale pixels are covered.
            oPDFGraphics.FillRectangle(dirtyRect.ToBBRectF());

            m_oRenderer.Draw(this.Bounds.ToBBRectF(), oPDFGraphics);
        }

        private void DrawExpandArrow()
        {
            var pGraphics = m_oPDFGraphicsFactory.CreatePDFGraphics();
            pGraphics.FillColor = PlatformAdapter.GraphicsAdapter.GetDarkGrayColor();
            pGraphics.FillRectangle(ExpandRectangle);

            var oPath = pGraphics.CreateGraphicsPath();

            var nArrowHeight = 10f;
            // A right-pointing triangle 10 points tall, centered vertically and inset 4 points.
            // For a 32-point-high strip the corners are (X+4, 11), (Right−4, 16) and (X+4, 21).
            var oPoint1 = new BBPointF(ExpandRectangle.X + 4, ExpandRectangle.Y + ((ExpandRectangle.Height - nArrowHeight) / 2));
            var oPoint2 = new BBPointF(ExpandRectangle.Right - 4, ExpandRectangle.Height / 2);
            var oPoint3 = new BBPointF(ExpandRectangle.X + 4, ExpandRectangle.Y + ((ExpandRectangle.Height + nArrowHeight) / 2));
            oPath.AddLine(oPoint1, oPoint2);
            oPath.AddLine(oPoint2, oPoint3);
            oPath.AddLine(oPoint3, oPoint1);

            pGraphics.FillPath(pGraphics.CreateBrush(BBColor.White), oPath);
        }

        public void FrameChanged(NSNotification pNotification)
        {
            // Zero width is skipped, so no layout or tooltip work is done while the view is
            // collapsed or not yet sized.
            if (Frame.Width > 0)
            {
                LayoutItems();
                RemoveAllToolTips();
                // Registers one tooltip rectangle per cell, with this view as owner so AppKit
                // calls StringForTooltip. A 100×64 frame with 32-point cells gives 4 columns × 2
                // rows = 8 rectangles.
                for (float nX = 0; nX < Frame.Width; nX += ItemHeight)
                {
                    for (float nY = 0; nY < Frame.Height; nY += ItemHeight)
                    {
                        AddToolTip(new CGRect(nX, nY, ItemHeight, ItemHeight), this, IntPtr.Zero);
                    }
                }
            }
        }

        public virtual void LayoutItems()
        {
            // The renderer computes the rows for the current width and returns the total height
            // needed.
            Height = m_oRenderer.LayoutRows((float)Frame.Width, IsRecents);

            // When the needed height differs from the frame, the outline view is reloaded so it
            // can re-query row heights.
            if (!BBMath.Equals((double)Height, (double)Frame.Height))
            {
                Parent?.ReloadData();
            }
        }

        public override void MouseDown(NSEvent theEvent)
        {
            // Converts from window coordinates into this flipped view's coordinates, which the
            // renderer expects.
            var oPoint = ConvertPointFromView(theEvent.LocationInWindow, null);
            if (theEvent.ClickCount == 2)
            {
                // On a double-click with nothing active, the item under the pointer is activated
                // first so the toggle below has a target.
                if (AApplicationMac.Core.ToolChest.ActiveItem == null)
                {
                    ActivateItem(oPoint);
                }
                if (AApplicationMac.Core.ToolChest.ActiveItem != null)
                {
                    ToggleMode();
                }
            }
            else
            {
                ActivateItem(oPoint);
            }
        }

        /// <summary>
        /// The selector matches the one AppKit calls on a tooltip owner, which this view is because
        /// FrameChanged passes this to AddToolTip.
        /// </summary>
        [Export("view:stringForToolTip:point:userData:")]
        public NSString StringForTooltip(NSView pView, NSObject pTag, CGPoint pPoint, IntPtr pUserData)
        {
            var oItem = m_oRenderer.GetItemFromPoint(pPoint.ToBBPointF());
            return new NSString(GetToolTipText(oItem));
        }

        private string GetToolTipText(ToolChestItem pItem)
        {
            if (pItem != null)
            {
                var oAnnotation = pItem.PrimaryAnnotation as AnnotationMarkup;
                if (oAnnotation != null)
                {
                    var strText = oAnnotation.Subject;
                    // Only tease apart contents when it is not empty and not equal to the subject
                    // When in display mode, only display the top level name to avoid the contents containing contents date author
                    // author is the primary reason for this
                    if (pItem.DisplayMode == ToolChestItem.ToolChestItemDisplayMode.Drawing)
                    {
                        var strContents = oAnnotation.Contents;
                        // Contents equal to the subject are not repeated; subject "Cloud" with
                        // contents "Cloud" gives just "Cloud".
                        if (!string.IsNullOrEmpty(strContents) && strContents.Length > 1 && strContents != strText)
                        {
                            strText = strText + "\r" + strContents;
                        }
                    }
                    if (!string.IsNullOrEmpty(oAnnotation.Label))
                    {
                        strText = strText + "\r" + "Label: " + oAnnotation.Label;
                    }

                    return strText ?? string.Empty;
                }
            }
            return string.Empty;
        }

        private void ToggleMode()
        {
            // Only items that support toggling are switched; SetInteraction is then called so the
            // tool chest picks up the new mode.
            if (AApplicationMac.Core.ToolChest.ActiveItem != null && AApplicationMac.Core.ToolChest.ActiveItem.SupportsToggleMode)
            {
                if (AApplicationMac.Core.ToolChest.ActiveItem.DisplayMode == ToolChestItem.ToolChestItemDisplayMode.Drawing)
                {
                    AApplicationMac.Core.ToolChest.ActiveItem.DisplayMode = ToolChestItem.ToolChestItemDisplayMode.Properties;
                }
                else
                {
                    AApplicationMac.Core.ToolChest.ActiveItem.DisplayMode = ToolChestItem.ToolChestItemDisplayMode.Drawing;
                }
                AApplicationMac.Core.ToolChest.SetInteraction();
            }
        }

        private void ActivateItem(CGPoint pPoint)
        {
            // A click inside the expand strip opens the popover with the full set, anchored to the
            // strip, and clears the active item. Any other click is passed to the renderer.
            if (HasExpandArrow && ExpandRectangle.Contains(pPoint.ToBBPointF()))
            {
                AApplicationMac.Core.ToolChest.ActiveItem = null;
                ToolSetPopover.PresentToolSetPopover(ExpandRectangle.ToRect(), ToolSet, this);
            }
            else
            {
                m_oRenderer.ActivateItem(pPoint.ToBBPointF());
            }
        }

        public virtual void ToolSetOnActiveItemChanged()
        {
            // Assumes the dock holds a "Tool Chest" tab of type ToolChestTab, since the cast
            // result is used without a check.
            var pTab = Core.DockTabs["Tool Chest"] as ToolChestTab;
            pTab.Refresh();
            this.NeedsDisplay = true;
        }

        public void ToolSetOnItemRefreshed()
        {
            this.NeedsDisplay = true;
        }

        public void DetachEvents()
        {
            ToolSet.OnActiveItemChanged -= ToolSetOnActiveItemChanged;
        }

        protected override void Dispose(bool disposing)
        {
            // Removes the frame observer so the notification center no longer calls FrameChanged
            // on this view.
            NSNotificationCenter.DefaultCenter.RemoveObserver(m_oFrameObserver);
            base.Dispose(disposing);
        }

        public override NSMenu MenuForEvent(NSEvent theEvent)
        {
            var oPoint = ConvertPointFromView(theEvent.LocationInWindow, null);
            // Clearing the active item first means a right-click on an empty spot returns no menu,
            // instead of a menu for the previously active item.
            AApplicationMac.Core.ToolChest.ActiveItem = null;
            ActivateItem(oPoint);
            if (AApplicationMac.Core.ToolChest.ActiveItem != null)
            {
                return BuildToolChestItemMenu(AApplicationMac.Core.ToolChest.ActiveItem);
            }
            else
            {
                return null;
            }
        }

        private NSMenu BuildToolChestItemMenu(ToolChestItem pItem)
        {
            var oMenu = Redline.Factory.GetContextMenu();

            // Reset Sequence
            var oResetSequence = AApplicationMac.Core.FeatureManager["ResetSequence"]
                .BuildMenuItemAllowInvisible();

            // Delete
            var oMenuItemDelete = Redline.Factory.GetMenuItem(
                Resources.StrFeatureDelete,
                ResourcesMac.ToolChestDelete,
                null,
                (sender, ev) =>
                {
                    AApplicationMac.Core.ToolChest.DeleteActiveItem();
                });

            oMenu.BBMenu.AddMenuItem(oResetSequence);
            oMenu.BBMenu.AddMenuItem(oMenuItemDelete);

            var oMenuTogglePropertiesMode = Redline.Factory.GetMenuItem(
                Resources.StrToolChestPropertiesMode,
                string.Empty,
                null,
                (sender, ev) =>
                {
                    pItem.DisplayMode = ToolChestItem.ToolChestItemDisplayMode.Properties;
                    AApplicationMac.Core.ToolChest.SetInteraction();
                });

            var oMenuToggleDrawingMode = Redline.Factory.GetMenuItem(
                Resources.StrToolChestDrawingMode,
                string.Empty,
                null,
                (sender, ev) =>
                {
                    pItem.DisplayMode = ToolChestItem.ToolChestItemDisplayMode.Drawing;
                    AApplicationMac.Core.ToolChest.SetInteraction();
                });

            // Only the mode switch away from the item's current mode is offered: a Drawing item
            // gets "Properties mode" and vice versa.
            if (pItem.SupportsToggleMode)
            {
                if (pItem.DisplayMode == ToolChestItem.ToolChestItemDisplayMode.Drawing)
                {
                    oMenu.BBMenu.AddMenuItem(oMenuTogglePropertiesMode);
                }
                else
                {
                    oMenu.BBMenu.AddMenuItem(oMenuToggleDrawingMode);
                }
            }

            // Keeps a reference to the menu wrapper after this method returns.
            m_oContextMenu = oMenu;

            // Depends on the factory returning a NativeContextMenu to reach the native NSMenu.
            return (oMenu as NativeContextMenu).Menu;
        }

        public override void MouseDragged(NSEvent theEvent)
        {
            base.MouseDragged(theEvent);

            var pointInWindow = ConvertPointFromView(theEvent.LocationInWindow, null);
            if (AApplicationMac.Core.ToolChest.ActiveItem == null)
            {
                m_oRenderer.ActivateItem(pointInWindow.ToBBPointF());
            }
            if (AApplicationMac.Core.ToolChest.ActiveItem != null)
            {
                var oSourceImage = AApplicationMac.Core.ToolChest.ActiveItem.Image.Image;
                var nDeviceScale = Core.BaseDeviceScale;
                // Source pixels are divided by the device scale, so a 64-pixel image at scale 2
                // becomes a 32-point drag image.
                var nWidth = (float)oSourceImage.Width / nDeviceScale;
                var nHeight = (float)oSourceImage.Height / nDeviceScale;
                NSImage oImage = new NSImage(new CGSize(nWidth, nHeight));
                // The focus is flipped so the image is drawn top-down, matching this view's
                // flipped coordinates.
                oImage.LockFocusFlipped(true);
                var oRectangle = new CGRect(0, 0, nWidth, nHeight);
                NSGraphicsContext.CurrentContext.GraphicsPort.DrawImage(oRectangle, oSourceImage);
                oImage.UnlockFocus();

                // store our Item
                var oData = PlatformCommon.PlatformCommonUtilities.ObjectToByteArray(AApplicationMac.Core.ToolChest.ActiveItem.CopyItem);
                var draggingPasteboard = NSPasteboard.FromName(NSPasteboard.NSDragPasteboardName);

                draggingPasteboard.ClearContents();
                draggingPasteboard.SetDataForType(NSData.FromArray(oData), "Mirilix.Framework.View.Input.BBCopyItem");

                // The drag source carries the live item and this view, which the drop side uses to
                // choose between moving and copying.
                DragImage(oImage, pointInWindow, CGSize.Empty, theEvent, draggingPasteboard, new ToolChestItemDragSource(AApplicationMac.Core.ToolChest.ActiveItem, this), false);
            }
        }

        public override bool PerformDragOperation(NSDraggingInfo sender)
        {
            // Drags not started by a ToolChestItemDragSource are refused by returning false.
            if (sender.DraggingSource is ToolChestItemDragSource pItemSource)
            {
                var oNewItem = new ToolChestItem(pItemSource.Item.CopyItem, pItemSource.Item.PrimaryAnnotation.NameID)
                {
                    DisplayMode = pItemSource.Item.DisplayMode
                };

                // The drop point is converted from window coordinates and mapped to an insertion
                // index by the renderer.
                var nIndex = this.m_oRenderer.GetIndexFromPoint(ConvertPointFromView(sender.DraggingLocation, null).ToBBPointF());
                // A drop back onto the originating view reorders the existing item; a drop onto
                // another set inserts the new copy, which keeps the source item's display mode.
                if (pItemSource.OriginalView == this)
                {
                    AApplicationMac.Core.ToolChest.MoveItem(ToolSet, pItemSource.Item, nIndex);
                }
                else
                {
                    AApplicationMac.Core.ToolChest.InsertItem(ToolSet, oNewItem, nIndex);
                }
                return true;
            }
            return false;
        }

        public override NSDragOperation DraggingEntered(NSDraggingInfo sender)
        {
            if (sender.DraggingSource is ToolChestItemDragSource pItemSource)
            {
                // The drag cursor shows a move within the same view and a copy between views.
                if (pItemSource.OriginalView == this)
                {
                    return NSDragOperation.Move;
                }
                return NSDragOperation.Copy;
            }

            return NSDragOperation.None;
        }

        protected virtual void RegisterDragTypes()
        {
            RegisterForDraggedTypes(new[]
            {
                "Mirilix.Framework.View.Input.BBCopyItem",
            });
        }

        public override bool AcceptsFirstMouse(NSEvent theEvent)
        {
            // Accepting the first click lets a tool be picked even when the window is not yet key.
            return true;
        }

        #region Cross View Tool Chest Drag

        /// <summary>
        /// Carries the dragged item and its originating view, so drop targets can tell a local
        /// reorder from a cross-set copy.
        /// </summary>
        public class ToolChestItemDragSource : NSDraggingSource
        {
            public ToolChestItemDragSource(ToolChestItem pItem, ToolSetView pOriginalView)
            {
                Item = pItem;
                OriginalView = pOriginalView;
            }

            public ToolChestItem Item
            {
                get; private set;
            }

            public ToolSetView OriginalView
            {
                get; private set;
            }

            public override NSDragOperation DraggingSourceOperationMaskForLocal(bool flag)
            {
                // Local drags allow both move and copy; DraggingEntered on the target picks
                // between them.
                return NSDragOperation.Move | NSDragOperation.Copy;
            }
        }

        #endregion
    }
}
