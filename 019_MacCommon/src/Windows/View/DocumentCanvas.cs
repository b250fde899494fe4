/*
 * Connects a document pane's drawing view to annotation events and keeps track of the pane's
 * usable size. The constructor creates a DocumentCanvasView and subscribes to annotation add,
 * update and delete events, the end of an annotation batch, and annotation rebuilds; each of these
 * causes a redraw. It also watches for changes to the preferred scroller style and to the view's
 * frame, and both cause the size to be recalculated. Most refresh and cursor calls are passed
 * straight to the view. Unhook removes every subscription and observer that the constructor
 * registers.
 */
using AppKit;
using Mirilix.Apple.PDF;
using Mirilix.Core.Framework.DocumentView;
using VeldaTix;
using CoreGraphics;
using Foundation;
using Mac.Common.Application;
using System;
using System.Collections.Generic;
using System.Drawing;
using Mirilix.Framework.View.Input;
using Mac.Common.Controls;
using Mirilix.PDF.Annotations;
using Mirilix.Core;
using Mirilix.Core.Framework;
using PlatformCommon;
using Mirilix.Core.Utilities;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Util;
using Mirilix.Core.Application.Annotations;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Core.Graphics;

namespace Mac.Common.Windows.View
{
	public class DocumentCanvas : ADocumentCanvas
	{
		/// <summary>
		/// Written by SetSizeWithScrollBars inside a main-thread callback and returned by Size.
		/// </summary>
		private BBSize _size;
		private NSObject _scrollerStyleObserver;
		private NSObject _frameObserver;

		public DocumentCanvas(ViewManager pViewManager) {
			ViewManager = pViewManager;
			View = new DocumentCanvasView(this);
			
			Mirilix.Framework.Redline.Core.BatchAnnotationManager.OnEndBatch += HandleOnEndBatch;
			
			Mirilix.Framework.Redline.Core.Documents.OnAnnotationUpdate += HandleOnAnnotationUpdate;
			Mirilix.Framework.Redline.Core.Documents.OnAnnotationAdd += HandleOnAnnotationUpdate;
			Mirilix.Framework.Redline.Core.Documents.OnAnnotationDelete += HandleOnAnnotationUpdate;
			PlatformRedlineBase.Platform.OnAnnotationsRebuild += PlatformRedlineBase_Platform_OnAnnotationsRebuild;
			
			_scrollerStyleObserver = NSNotificationCenter.DefaultCenter.AddObserver(NSScroller.PreferredStyleChangedNotification, obj => {
				SetSizeWithScrollBars();
			});

			// Passing View as the object means only frame changes of this canvas's own view
			// trigger a recalculation.
			_frameObserver = NSNotificationCenter.DefaultCenter.AddObserver(NSView.FrameChangedNotification, obj => {
				SetSizeWithScrollBars();
			}, View);

			// Sets an initial size before any frame or style notification has arrived.
			SetSizeWithScrollBars();
		}

		public void SetSizeWithScrollBars() {
			//Need to invoke this on the main thread, which might not be the case if we are resizing a collapsed panel
			MainThreadInvoker.ExecuteOnMainThread(() => {
				// Overlay scrollers float over the content, so the whole frame is usable. The full
				// frame is also used when the view has no horizontal scroller.
				if (NSScroller.PreferredScrollerStyle == NSScrollerStyle.Overlay || DocumentCanvasView.HorizontalScroller == null) {
					_size = View.Frame.Size.ToBBSize();
				} else {
					var hscWidth = NSScroller.GetScrollerWidth(DocumentCanvasView.HorizontalScroller.ControlSize, NSScroller.PreferredScrollerStyle);
					var vscWidth = NSScroller.GetScrollerWidth(DocumentCanvasView.VerticalScroller.ControlSize, NSScroller.PreferredScrollerStyle);
					// Legacy scrollers take space from the frame. For example, an 800x600 frame
					// with two 15-point scrollers gives a size of 785x585, truncated to int.
					_size = new BBSize((int)(View.Frame.Width - hscWidth), (int)(View.Frame.Height - vscWidth));
				}
			}, false);
		}

		public ViewManager ViewManager {
			get; private set;
		}

		private void PlatformRedlineBase_Platform_OnAnnotationsRebuild(Mirilix.PDF.Document pDocument, String pString) {
			RefreshFromInteraction();
		}
		
		private void HandleOnAnnotationUpdate(Annotation pAnnotation) {
			// Temporary documents never cause a redraw. While a batch is queueing, single events
			// are skipped because HandleOnEndBatch redraws once when the batch ends.
			if (!pAnnotation.Document.IsTemp && !Mirilix.Framework.Redline.Core.BatchAnnotationManager.AnyQueueing) {
				RefreshFromInteraction();
			}
		}

		private void HandleOnEndBatch(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading) {
			RefreshFromInteraction();
		}

		public NSView View { get; set; }
		
		public DocumentCanvasView DocumentCanvasView {
			get {
				// Returns null if View has been set to a view of another type.
				return View as DocumentCanvasView;
			}
		}
			
		public void ProcessDocClose(Mirilix.PDF.Document pDocument)
		{
		}

		public override void Refresh() {
			DocumentCanvasView.Refresh();
		}

		public void Refresh(CoreGraphics.CGRect pRect) {
			DocumentCanvasView.Refresh(pRect);
		}
		
		public void UpdateDocumentContext(DocumentContext pDocumentContext) {
			// The base DocumentContext is set first, so RefreshSize and callers that read it see
			// the same context as the view.
			DocumentContext = pDocumentContext;
			DocumentCanvasView.UpdateDocumentContext(pDocumentContext);
		}

		public void RefreshSize() {
			if (DocumentContext != null) {
				// FirstPage and FitVisible keep the current zoom. Height, Window and Width fit
				// again to the new size; only Width passes false as the second argument. Any other
				// scale type skips the fit, but the canvas is still refreshed. With no context,
				// nothing is done.
				switch (DocumentContext.ScaleType) {
					case ZoomFitEnu.FirstPage:
					case ZoomFitEnu.FitVisible:
						break;
					case ZoomFitEnu.Height:
					case ZoomFitEnu.Window:
						DocumentContext.ZoomFit(DocumentContext.ScaleType, true);
						break;
					case ZoomFitEnu.Width:
						DocumentContext.ZoomFit(DocumentContext.ScaleType, false);
						break;
				}

				Refresh();
			}
		}

		public override BBSize Size {
			get {
				// Each read schedules a recalculation first and then returns the stored size.
				SetSizeWithScrollBars();
				return _size;
			}
		}
		
		public override void SetDocumentCursor(ICursor pCursor)
		{
			// If the cursor's native object is not an NSCursor, the view's cursor is set to null.
			DocumentCanvasView.DocumentCursor = pCursor.Cursor as AppKit.NSCursor;
		}

		public override void RefreshFromInteraction()
		{
			DocumentCanvasView.RefreshFromInteraction();
		}

		public override void RefreshActiveAnnotation()
		{
			Refresh();
		}

		public override void RefreshFromInteraction(Mirilix.Core.Graphics.BBRectangleF pRect)
		{
			DocumentCanvasView.RefreshFromInteraction(pRect.ToRect());
		}

		public override void RefreshDisplay() {
			Refresh();
		}

		public override void RefreshAnnotView(List<Annotation> pAnnotations) {

		}
		
		public void Unhook()
		{
			// The view detaches first, then the canvas's own event handlers and notification
			// observers are removed.
			DocumentCanvasView.Unhook();

			Mirilix.Framework.Redline.Core.BatchAnnotationManager.OnEndBatch -= HandleOnEndBatch;
			Mirilix.Framework.Redline.Core.Documents.OnAnnotationUpdate -= HandleOnAnnotationUpdate;
			Mirilix.Framework.Redline.Core.Documents.OnAnnotationAdd -= HandleOnAnnotationUpdate;
			Mirilix.Framework.Redline.Core.Documents.OnAnnotationDelete -= HandleOnAnnotationUpdate;
			PlatformRedlineBase.Platform.OnAnnotationsRebuild -= PlatformRedlineBase_Platform_OnAnnotationsRebuild;

			// The null checks and resets make a second call to Unhook harmless.
			if (_scrollerStyleObserver != null) {
				NSNotificationCenter.DefaultCenter.RemoveObserver(_scrollerStyleObserver);
				_scrollerStyleObserver = null;
			}
			if (_frameObserver != null) {
				NSNotificationCenter.DefaultCenter.RemoveObserver(_frameObserver);
				_frameObserver = null;
			}
		}

		public override void Activate() {
			// Activation goes through the application-wide document view manager, passing this
			// pane.
			AApplicationMac.Core.DocumentViewManager.DoActivate(ViewManager);
		}
	}
}
