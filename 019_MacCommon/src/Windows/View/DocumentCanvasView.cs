/*
 * Scroll view that hosts a document: a DocumentContentView sized larger than the visible area by
 * buffer margins, with a DrawingView laid over the visible part of it. The scroll position and the
 * document context's screen offset are kept in step both ways. Refresh turns the context offset
 * into a scroll point, and BoundsChanged turns a user scroll back into a context offset.
 * UpdateDocumentContext rebuilds both child views for a new context. Mouse, wheel, pinch and menu
 * events go to the application's input manager, several of them after this canvas's view manager
 * is activated. Unhook must be called to detach the observers and static event handlers registered
 * in the constructor.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
using Mac.Common.Windows.View;
using SelleTro.Framework;
using Mirilix.Framework;
using Mirilix.Framework.Util;
using Mirilix.Core.Framework.DocumentView;
using PlatformCommon;
using Mac.Common.Application;
using Mirilix.Framework.Views;
using Mirilix.Core.Application;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mac.Common.Util;
using VeldaTix.Cocoa.Mac; using MacGraphicsUtil = VeldaTix.Cocoa.Mac.MacGraphicsUtil;
using static Mirilix.Framework.Redline;
using Mirilix.PDF;

namespace Mac.Common.Windows.View
{
	public class DocumentCanvasView : NSScrollView
	{
		#region Public
		/// <summary>
		/// Multiplier applied to this view's own width and height in the content view's
		/// minimum-size constraints.
		/// </summary>
		public const float BUFFER_FACTOR = 1.5f;
		#endregion

		#region Private
		/// <summary>
		/// Held weakly, so this view does not keep its canvas alive; every use goes through
		/// GetTarget.
		/// </summary>
		private WeakReference<DocumentCanvas> m_oDocumentCanvas;
		private DocumentContentView m_oDocumentContentView;
		/// <summary>
		/// Created once per content view and removed along with it, so a new content view gets
		/// fresh constraints.
		/// </summary>
		private NSLayoutConstraint m_oHeightContentConstraint;
		private NSLayoutConstraint m_oWidthContentConstraint;
		private DrawingView m_oDrawingView;
		private NSTrackingArea m_oTrackingArea;
		private NSObject m_oBoundsObserver;
		private NSObject m_oFrameObserver;
		#endregion

		public DocumentCanvasView (DocumentCanvas pCanvas)
		{
			m_oDocumentCanvas = new WeakReference<DocumentCanvas> (pCanvas);
			BackgroundColor = Constants.LIGHT_GREY;
			// Bounds changes of the clip view are scrolls; they drive BoundsChanged, which writes
			// the new position back into the document context.
			m_oBoundsObserver = NSNotificationCenter.DefaultCenter.AddObserver (NSView.BoundsChangedNotification, BoundsChanged, ContentView);
			m_oFrameObserver = NSNotificationCenter.DefaultCenter.AddObserver (NSView.FrameChangedNotification, FrameChanged, this);
			// Makes the clip view redraw exposed content instead of copying existing pixels while
			// scrolling.
			ContentView.CopiesOnScroll = false;

			// These static event subscriptions stay registered until Unhook removes them.
			Mirilix.Core.Application.EventsCore.Dispatcher.OnDocumentContextPageSwitch += HandleOnDocumentContextPageSwitch;

			Mirilix.Framework.Redline.Core.Documents.OnPageRotate += HandleOnPageRotate;
		}

		void HandleOnPageRotate (Page pPage)
		{
			ForceRedraw ();
		}

		#region Public Methods

		/// <summary>
		///  Handles forcing a complete redraw of a document canvas
		/// </summary>
		public void ForceRedraw ()
		{
			MainThreadInvoker.ExecuteInvokeOnMainThread (() => {
				if (m_oDrawingView != null) {
					m_oDrawingView.ForceRedraw ();
				}
			});
		}

		/// <summary>
		/// Refreshes the CONTENT of the canvas, thus updating the buffers, 
		/// scroll bars and the drawing view
		/// </summary>
		public void Refresh ()
		{
			Refresh (new CGRect (0, 0, Frame.Width, Frame.Height));
		}

		/// <summary>
		/// Turns the context's screen offset into a scroll point, the inverse of BoundsChanged.
		/// With WidthBuffer 100 and ScreenOffset.X 40 the view scrolls to x 60, and BoundsChanged
		/// reading x 60 gives back 100 - 60 = 40. Y also adds the active page's height offset.
		/// </summary>
		public void Refresh (CGRect pRect)
		{
			if (m_oDocumentContentView != null) {
				var oCtx = m_oDocumentCanvas.GetTarget().DocumentContext as IDocumentContext;

				var fHeightOffset = (nfloat)oCtx.GetPageHeightOffset (oCtx.ActivePage);
				nfloat fScrollX = m_oDocumentContentView.WidthBuffer - oCtx.ScreenOffset.X;
				nfloat fScrollY = (fHeightOffset) + m_oDocumentContentView.HeightBuffer - oCtx.ScreenOffset.Y;

				// Layout runs first so the content view's frame, which sets the scroll limits, is
				// current.
				LayoutSubtreeIfNeeded ();
				// Clamps the point into the scrollable range and, where it clamps, stores a
				// matching offset back into the context.
				AdjustOffsetForScrollBounds (ref fScrollX, ref fScrollY, fHeightOffset);
				m_oDocumentContentView.ScrollPoint (new CGPoint (fScrollX, fScrollY));
				if (oCtx.ScaleType == ZoomFitEnu.FitPage) {
					m_oDocumentContentView.EnclosingScrollView.HasHorizontalScroller = false;
				} else {
					m_oDocumentContentView.EnclosingScrollView.HasHorizontalScroller = true;
				}
			}

			if(m_oDrawingView != null)
			{
				// Stops any render in progress before the area is marked for redrawing.
				m_oDrawingView.CancelRender();
				m_oDrawingView.SetNeedsDisplayInRect (pRect);
			}
		}

		/// <summary>
		/// Redraws the drawing view.
		/// </summary>
		public void RefreshFromInteraction() {
			MainThreadInvoker.ExecuteOnMainThread(() => RefreshFromInteraction(new CGRect(0, 0, Frame.Width, Frame.Height)));
		}

		/// <summary>
		/// Redraws the drawing view in the specified area.
		/// </summary>
		public void RefreshFromInteraction(CGRect pRect) {
			if(m_oDrawingView != null)
			{
				m_oDrawingView.CancelRender();
				m_oDrawingView.SetNeedsDisplayInRect(pRect);
			}
		}

		/// <summary>
		/// Clamps the scroll point to 0..max on each axis and always writes the context's pixel
		/// offset, leaving an axis unchanged when it was in range. The maximum is content size plus
		/// scroller width minus this view's size, and overlay scrollers count as 0 wide. For
		/// example, content 3000 wide, view 1000 and a 15-wide legacy scroller give a max of 2015.
		/// A requested x of 2500 then becomes 2015, and offset X becomes WidthBuffer - 2015.
		/// </summary>
		void AdjustOffsetForScrollBounds (ref nfloat pScrollX, ref nfloat pScrollY, nfloat pHeightOffset)
		{
			var oCtx = m_oDocumentCanvas.GetTarget().DocumentContext as IDocumentContext;

			nfloat fLocalX = (nfloat)oCtx.ScreenOffset.X;
			nfloat fLocalY = (nfloat)oCtx.ScreenOffset.Y;

			// Below zero, the offset is set to the value that matches scroll position 0.
			if (pScrollX < 0) {
				fLocalX = m_oDocumentContentView.WidthBuffer;
				pScrollX = 0;
			}

			if (pScrollY < 0) {
				fLocalY = m_oDocumentContentView.HeightBuffer + pHeightOffset;
				pScrollY = 0;
			}

			var bIsOverlayScroll = NSScroller.PreferredScrollerStyle == NSScrollerStyle.Overlay;
			nfloat fHoriScrollBarWidth = bIsOverlayScroll ? 0f 
				: NSScroller.GetScrollerWidth (HorizontalScroller.ControlSize, NSScroller.PreferredScrollerStyle);
			nfloat fVertScrollBarWidth = bIsOverlayScroll ? 0f
				: NSScroller.GetScrollerWidth (VerticalScroller.ControlSize, NSScroller.PreferredScrollerStyle);

			nfloat fMaxScrollX = (m_oDocumentContentView.Frame.Width + fHoriScrollBarWidth - this.Frame.Width);
			nfloat fMaxScrollY = (m_oDocumentContentView.Frame.Height + fVertScrollBarWidth - this.Frame.Height);

			if (pScrollX > fMaxScrollX) {
				fLocalX = m_oDocumentContentView.WidthBuffer - fMaxScrollX;
				pScrollX = fMaxScrollX;
			}

			if (pScrollY > fMaxScrollY) {
				// The Y correction adds back the page height offset that Refresh included in the
				// scroll point.
				fLocalY = m_oDocumentContentView.HeightBuffer - fMaxScrollY + pHeightOffset;
				pScrollY = fMaxScrollY;
			}

            oCtx.SetPixelOffset(new Mirilix.Core.Graphics.BBPointF((float)fLocalX, (float)fLocalY), false);
		}

		/// <summary>
		/// Replaces the child views for a new context, or only removes them when the context is
		/// null. Order matters here: the constraints need the content view, and the drawing view is
		/// laid out against the content view's laid-out frame.
		/// </summary>
		public void UpdateDocumentContext (DocumentContext pDocumentContext)
		{
			RemoveDocumentContentView ();

			if (pDocumentContext != null) {
				// Saved before the views are rebuilt and restored afterwards. Building and laying
				// out the views can scroll the clip view, and BoundsChanged then writes a
				// different offset into the context.
				var pixelOffset = pDocumentContext.ScreenOffset;
				var pageIndex = pDocumentContext.ActivePageIndex;

				ShowScrollBars ();
				AddDocumentContentView (pDocumentContext);
				UpdateContentViewConstraint ();
				m_oDocumentContentView.LayoutSubtreeIfNeeded ();
				AddDrawingView (pDocumentContext);

				pDocumentContext.ActivePageIndex = pageIndex;
				pDocumentContext.SetPixelOffset(pixelOffset, false);
			} else {
				HideScrollBars ();
			}
				
			// Runs for a null context too; both steps inside Refresh check their view for null
			// first.
			Refresh ();
		}

		/// <summary>
		/// Undoes the constructor's registrations and removes the child views; without it, the
		/// static events and the notification center keep calling into this view.
		/// </summary>
		public void Unhook()
		{
			RemoveDocumentContentView ();
			Mirilix.Core.Application.EventsCore.Dispatcher.OnDocumentContextPageSwitch -= HandleOnDocumentContextPageSwitch;
			Mirilix.Framework.Redline.Core.Documents.OnPageRotate -= HandleOnPageRotate;
			if (m_oBoundsObserver != null) {
				NSNotificationCenter.DefaultCenter.RemoveObserver (m_oBoundsObserver);
				m_oBoundsObserver = null;
			}
			if (m_oFrameObserver != null) {
				NSNotificationCenter.DefaultCenter.RemoveObserver (m_oFrameObserver);
				m_oFrameObserver = null;
			}
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// Tears down the content view and the drawing view inside it, then drops both size
		/// constraints. AddHeightConstraintIfNeeded and AddWidthConstraintIfNeeded then create new
		/// ones for the next content view.
		/// </summary>
		private void RemoveDocumentContentView()
		{
			if (m_oDocumentContentView != null) {
				m_oDocumentContentView.Unhook ();
				m_oDocumentContentView.RemoveFromSuperview ();
				m_oDocumentContentView.Dispose ();
				if (m_oDrawingView != null) {
					m_oDrawingView.UnHookEvents ();
				}
				m_oDrawingView = null;
			}
			m_oDocumentContentView = null;
			if (m_oWidthContentConstraint != null) {
				RemoveConstraint (m_oWidthContentConstraint);
			}
			if (m_oHeightContentConstraint != null) {
				RemoveConstraint (m_oHeightContentConstraint);
			}
			m_oHeightContentConstraint = null;
			m_oWidthContentConstraint = null;
		}

		private void AddDocumentContentView (DocumentContext pDocumentContext)
		{
			// The content view becomes the scroll view's document view, the view that actually
			// scrolls.
			m_oDocumentContentView = new DocumentContentView (pDocumentContext);
			AddSubview (m_oDocumentContentView);
			DocumentView = m_oDocumentContentView;
		}

		private void ShowScrollBars ()
		{
			HasHorizontalScroller = true;
			HasVerticalScroller = true;
		}

		private void HideScrollBars ()
		{
			HasHorizontalScroller = true;
			HasVerticalScroller = true;
		}

		/// <summary>
		/// Any previous drawing view is detached and disposed before the new one is added to the
		/// content view and given keyboard focus.
		/// </summary>
		private void AddDrawingView (DocumentContext pDocumentContext)
		{
			if (m_oDrawingView != null) {
				m_oDrawingView.RemoveFromSuperview ();
				m_oDrawingView.UnHookEvents ();
				m_oDrawingView.Dispose ();
			}
			m_oDrawingView = new DrawingView (pDocumentContext);
			m_oDocumentContentView.AddSubview (m_oDrawingView);
			LayoutDrawingView ();
			m_oDrawingView.BecomeFirstResponder ();
		}

		/// <summary>
		/// Requires a content view, because the constraint constants are read from its Height and
		/// Width; each call re-applies the current content size.
		/// </summary>
		public void UpdateContentViewConstraint()
		{			
			AddHeightConstraintIfNeeded ();
			AddWidthConstraintIfNeeded ();

			m_oHeightContentConstraint.Constant = m_oDocumentContentView.Height;
			m_oWidthContentConstraint.Constant = m_oDocumentContentView.Width;
		}

		private void AddHeightConstraintIfNeeded()
		{
			if (m_oHeightContentConstraint == null) {
				// Content height must be at least 1.5 times this view's height plus the content
				// view's own Height. For example, a view 800 high and a Height of 1000 give a
				// minimum of 2200.
				m_oHeightContentConstraint = NSLayoutConstraint.Create (m_oDocumentContentView, NSLayoutAttribute.Height, 
					NSLayoutRelation.GreaterThanOrEqual, this, NSLayoutAttribute.Height, BUFFER_FACTOR, m_oDocumentContentView.Height);
				AddConstraint (m_oHeightContentConstraint);
			}
		}

		private void AddWidthConstraintIfNeeded()
		{
			if (m_oWidthContentConstraint == null) {
				m_oWidthContentConstraint = NSLayoutConstraint.Create (m_oDocumentContentView, NSLayoutAttribute.Width, 
					NSLayoutRelation.GreaterThanOrEqual, this, NSLayoutAttribute.Width, BUFFER_FACTOR, m_oDocumentContentView.Width);
				AddConstraint (m_oWidthContentConstraint);
			}
		}

		/// <summary>
		/// Pins the drawing view to the visible rect's origin inside the content view, at this
		/// view's size, so it covers the visible area while the content scrolls under it.
		/// </summary>
		private void LayoutDrawingView()
		{
			if (m_oDrawingView != null) {
				
				m_oDrawingView.Frame = new CGRect (ContentView.DocumentVisibleRect().Location, Frame.Size);
				m_oDrawingView.NeedsDisplay = true;
			}
		}


		#endregion
		#region Events
		/// <summary>
		/// Converts the clip view's visible origin into a context offset. It runs only when the
		/// canvas still shows the same context as the content view, which skips notifications for
		/// an absent or replaced context.
		/// </summary>
		public void BoundsChanged (NSNotification pNotification)
		{
			if (m_oDocumentCanvas.GetTarget().DocumentContext != null && m_oDocumentCanvas.GetTarget().DocumentContext == m_oDocumentContentView.DocumentContext) {

				var oCtx = m_oDocumentCanvas.GetTarget ().DocumentContext as IDocumentContext;
                oCtx.GetFitPages();
				float fHeightOffset = oCtx.GetPageHeightOffset (m_oDocumentCanvas.GetTarget ().DocumentContext.ActivePage);

				NSClipView docView = pNotification.Object as NSClipView;

				var pPoint = docView.DocumentVisibleRect ().Location.ToBBPointF ();
				oCtx.SetPixelOffset(new BBPointF (-pPoint.X + m_oDocumentContentView.WidthBuffer, 
					fHeightOffset - pPoint.Y + m_oDocumentContentView.HeightBuffer), false);				

				LayoutDrawingView ();
				UpdateTrackingRect ();
			}
		}

		/// <summary>
		/// Replaces the tracking area on every scroll; removing the old one first keeps them from
		/// piling up. The options deliver enter, exit and move events over the visible rect even
		/// when the window is inactive.
		/// </summary>
		private void UpdateTrackingRect()
		{
			if (m_oTrackingArea != null) {
				RemoveTrackingArea (m_oTrackingArea);
			}
			var options = NSTrackingAreaOptions.ActiveInActiveApp | NSTrackingAreaOptions.MouseEnteredAndExited |
				NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect;
			m_oTrackingArea = new NSTrackingArea (Bounds, options, this, new NSDictionary ());
			AddTrackingArea (m_oTrackingArea);
		}

		/// <summary>
		/// On resize, the drawing view is fitted to the new frame and the canvas recomputes its
		/// size.
		/// </summary>
		public void FrameChanged (NSNotification pNotification)
		{
			LayoutDrawingView ();
			m_oDocumentCanvas.GetTarget().RefreshSize ();
		}


		/// <summary>
		/// Returns the width buffer of this view
		/// </summary>
		/// <value>The width buffer.</value>
		public float WidthBuffer
		{
			// Reads the current content view, so one must exist, as after UpdateDocumentContext
			// with a non-null context.
			get{ return m_oDocumentContentView.WidthBuffer;}
		}

		public float HeightBuffer
		{
			get { return m_oDocumentContentView.HeightBuffer; }
		}


		#endregion

		#region Abstract

		public override bool AcceptsFirstResponder ()
		{
			return true;
		}

		public override void MouseUp (NSEvent theEvent)
		{
			AApplicationMac.Core.InputManager.MouseUp (theEvent);
		}

		public override void MouseDown (NSEvent theEvent)
		{
			// Activates this document's view manager before forwarding, so the input manager acts
			// on the clicked document; the view also takes first responder.
			AApplicationMac.Core.DocumentViewManager.DoActivate (this.m_oDocumentCanvas.GetTarget().ViewManager);
			this.Window.MakeFirstResponder(this);
			AApplicationMac.Core.InputManager.MouseDown (theEvent);
		}

		public override void MouseDragged (NSEvent theEvent)
		{
			AApplicationMac.Core.InputManager.MouseDragged (theEvent);
		}

		public override void ScrollWheel (NSEvent theEvent)
		{
            // Base the scrolling on the currently active document
            AApplicationMac.Core.DocumentViewManager.DoActivate(this.m_oDocumentCanvas.GetTarget().ViewManager);

            // A false result means the input manager did not handle the wheel event, so default
            // scrolling applies.
            if (!AApplicationMac.Core.InputManager.ScrollWheel (theEvent)) {
				base.ScrollWheel (theEvent);
			}
		}

		public override void MagnifyWithEvent (NSEvent theEvent)
		{
            AApplicationMac.Core.DocumentViewManager.DoActivate(this.m_oDocumentCanvas.GetTarget().ViewManager);
            AApplicationMac.Core.InputManager.Pinch (theEvent);
		}

		public override void MouseMoved (NSEvent theEvent)
		{
			base.MouseMoved (theEvent);
			// A mouse move over the canvas makes its window key when it isn't already.
			if (!this.Window.IsKeyWindow) {
				this.Window.BecomeKeyWindow ();
			}
			AApplicationMac.Core.InputManager.MouseMoved (theEvent);
		}

		public override void MouseEntered (NSEvent theEvent)
		{
			base.MouseEntered (theEvent);
			AApplicationMac.Core.InputManager.MouseEntered (this.m_oDocumentCanvas.GetTarget());
		}

		public override void MouseExited (NSEvent theEvent)
		{
			base.MouseExited (theEvent);
			AApplicationMac.Core.InputManager.MouseExited (this.m_oDocumentCanvas.GetTarget());
		}

		public override NSMenu MenuForEvent (NSEvent theEvent)
		{
			AApplicationMac.Core.DocumentViewManager.DoActivate (this.m_oDocumentCanvas.GetTarget().ViewManager);

			return AApplicationMac.Core.InputManager.MenuForEvent (theEvent);
		}

		public override bool AcceptsFirstMouse (NSEvent theEvent)
		{
			return true;
		}

		/// <summary>
		/// Raised for any document context; only the single-page layout triggers a refresh of this
		/// canvas.
		/// </summary>
		private void HandleOnDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
		{
			if(pDocumentContext.PageLayout == PageLayoutEnum.SinglePage)
			{
				Refresh();
			}
		}

		public override void OtherMouseDragged (NSEvent theEvent)
		{
			base.OtherMouseDragged (theEvent);
			AApplicationMac.Core.InputManager.MiddleMouseDrag (theEvent);
		}

		public override void OtherMouseUp (NSEvent theEvent)
		{
			base.OtherMouseUp (theEvent);
			AApplicationMac.Core.InputManager.MiddleMouseUp (theEvent);
		}

		/// <summary>
		/// Middle-button presses activate the document like left clicks, while middle drags and
		/// releases are forwarded without activating.
		/// </summary>
		public override void OtherMouseDown (NSEvent theEvent)
		{
			AApplicationMac.Core.DocumentViewManager.DoActivate (this.m_oDocumentCanvas.GetTarget().ViewManager);
			base.OtherMouseDown (theEvent);
			AApplicationMac.Core.InputManager.MiddleMouseDown (theEvent);
		}
		#endregion
	}
}
