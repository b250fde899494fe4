/*
 * Shows a tool set's tools in a transient popover beside a small arrow, and keeps at most one such
 * popover open at a time. ArrowView draws a white triangle pointing right and, when clicked, asks
 * ToolSetPopover to present its set; the static presenter closes the previous popover first and
 * remembers the new one. The popover content is a ToolSetPopoverView that is three item heights
 * wide and laid out to find its height, then wrapped in a scroll view capped at 500 points high.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
using PlatformCommon.ToolChest;

namespace Mac.Common
{
    /// <summary>
    /// Displays the tools from a toolset in a popover.  This is used when the recents panel is minimized.
    /// </summary>
    public class ToolSetPopoverView : ToolSetView
	{
		public ToolSetPopoverView(ToolSet pToolSet) : base(pToolSet, null)
		{
			this.DetachEvents();
		}

		public override bool IsRecents
		{
			get
			{
				return false;
			}
		}

		public override void LayoutItems()
		{
			// Stores the height the rows need at the current frame width; Present reads Height to
			// size the frame.
			Height = Renderer.LayoutRows((float)this.Frame.Width, false);
		}

		public override void ToolSetOnActiveItemChanged()
		{
			// A change of active item only triggers a redraw, not a new layout.
			this.NeedsDisplay = true;
		}

		//The details mode uses a different cell renderer for list mode
		public override bool DetailsMode
		{
			get
			{
				return false;
			}
		}
	}

    /// <summary>
    /// Manages the state of the toolset popover
    /// </summary>
	public class ToolSetPopover
    {
        NSPopover m_oPopover;
        /// <summary>
        /// Shared across all instances so that each new presentation can close the popover shown
        /// before it.
        /// </summary>
        static NSPopover s_oCurrentPopover;

        public ToolSetPopover()
        {
            m_oPopover = new NSPopover();
            // Transient popovers close when the user interacts outside them.
            m_oPopover.Behavior = NSPopoverBehavior.Transient;
        }

        public static void PresentToolSetPopover(CGRect pPresenterRect, ToolSet pToolSet, NSView pPresenterView)
        {
            if (s_oCurrentPopover != null)
            {
                s_oCurrentPopover.Close();
            }

            ToolSetPopover lPopover = new ToolSetPopover();
            s_oCurrentPopover = lPopover.Popover;
            lPopover.Present(pPresenterRect, pToolSet, pPresenterView);
        }

        public NSPopover Popover
        {
            get
            {
                return m_oPopover;
            }
        }

        public void Present(CGRect pPresenterRect, ToolSet pToolSet, NSView pPresenterView)
        {
            NSViewController lViewController = new NSViewController();
            ToolSetPopoverView lView = new ToolSetPopoverView(pToolSet);

            //Layout the rows in a 3 column wide layout and then resize the frame to its minimum height
            lView.Frame = new CGRect(0, 0, lView.ItemHeight * 3, 0);
            lView.LayoutItems();
            // With an ItemHeight of 40 the view is 120 wide; if its rows need 600 points, the
            // scroll area below is 120 by 500.
            lView.Frame = new CGRect(0, 0, lView.ItemHeight * 3, lView.Height);

            nfloat lWidth = lView.Frame.Width;
            nfloat lHeight = (nfloat)System.Math.Min((double)lView.Frame.Height, 500);
            NSScrollView lScrollArea = new NSScrollView(new CGRect(0, 0, lWidth, lHeight));
            lScrollArea.DocumentView = lView;

            nfloat lWidthForHeightRequirement = lWidth;

            //If the tool set view is larger than the scrollarea then enable a vertical scroller and adjust the width
            //to accompdate for the width of the scroller
            if (lView.Frame.Height > lScrollArea.Frame.Height)
            {
                lScrollArea.HasVerticalScroller = true;
                // Overlay scrollers float over the content and take no width, so only the other
                // scroller style widens the popover; a 15-point scroller makes the 120-wide
                // example 135 wide.
                if (NSScroller.PreferredScrollerStyle != NSScrollerStyle.Overlay)
                {
                    nfloat lScrollerWidth = NSScroller.GetScrollerWidth(lScrollArea.VerticalScroller.ControlSize, NSScroller.PreferredScrollerStyle);
                    lWidthForHeightRequirement += lScrollerWidth;
                }

                // Only the width grows; the height stays at the capped value.
                lScrollArea.Frame = new CGRect(0, 0, lWidthForHeightRequirement, lHeight);
            }

            lViewController.View = lScrollArea;
            m_oPopover.ContentViewController = lViewController;
            // The content size uses the widened width so the view and its scroller both fit.
            m_oPopover.ContentSize = new CGSize(lWidthForHeightRequirement, lHeight);
            m_oPopover.Show(pPresenterRect, pPresenterView, NSRectEdge.MaxXEdge);
        }
    }

    /// <summary>
    /// A white arrow pointing to the right that shows the toolset popover when clicked
    /// </summary>
    public class ArrowView : NSView
    {
        PlatformCommon.ToolChest.ToolSet m_oToolset;
        NSTrackingArea m_oTrackingArea;

        readonly Mirilix.PDF.Dependencies.IPDFGraphicsFactory m_oPDFGraphicsFactory;

        public ArrowView(PlatformCommon.ToolChest.ToolSet pToolset)
        {
            m_oToolset = pToolset;
            this.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oPDFGraphicsFactory = Mirilix.PDF.Dependencies.PDFFactory.Worker.CreatePDFGraphicsFactory();

            // Every frame change of this view rebuilds the tracking area to match the new bounds.
            NSNotificationCenter.DefaultCenter.AddObserver(NSView.FrameChangedNotification, (pNotification) => FrameChanged(pNotification), this);
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            var lGraphics = m_oPDFGraphicsFactory.CreatePDFGraphics(null, Mirilix.PDF.PDFGraphics.Rendering.APDFGraphicsType.None);
            var lLocations = lGraphics.CreateGraphicsPath();

            float lWidth = 10;
            // The triangle is 10 points tall, centered vertically, with its tip 4 points from the
            // right edge; for 20 by 30 bounds the points are (4,10), (16,15) and (4,20).
            var lLeft = new Mirilix.Core.Graphics.BBPointF((float)(this.Bounds.X) + 4, (float)(this.Bounds.Y + (this.Bounds.Height - lWidth) / 2));
            var lRight = new Mirilix.Core.Graphics.BBPointF((float)this.Bounds.Right - 4, (float)this.Bounds.Height / 2);
            var lBottom = new Mirilix.Core.Graphics.BBPointF((float)(this.Bounds.X) + 4, (float)(this.Bounds.Y + (this.Bounds.Height + lWidth) / 2));
            lLocations.AddLine(lLeft, lRight);
            lLocations.AddLine(lRight, lBottom);
            lLocations.AddLine(lBottom, lLeft);
            lGraphics.FillPath(lGraphics.CreateBrush(Mirilix.Core.Graphics.BBColor.White), lLocations);
        }

        public override void MouseDown(NSEvent theEvent)
        {
            // Passing this view's own bounds and the view itself makes the popover appear on the
            // arrow's right edge.
            ToolSetPopover.PresentToolSetPopover(Bounds, m_oToolset, this);
        }

        public void FrameChanged(NSNotification pNotification)
        {
            // The old area is removed before a new one is added, so only one tracking area follows
            // the current bounds.
            if (m_oTrackingArea != null)
            {
                RemoveTrackingArea(m_oTrackingArea);
            }

            NSTrackingAreaOptions lOptions = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.InVisibleRect | NSTrackingAreaOptions.ActiveAlways;
            m_oTrackingArea = new NSTrackingArea(Bounds, lOptions, this, new NSDictionary());
            AddTrackingArea(m_oTrackingArea);
        }
    }
}
