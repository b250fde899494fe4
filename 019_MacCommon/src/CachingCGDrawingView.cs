using AppKit;
using Mirilix.Apple.PDF;
using Mirilix.Core.PDF.Adapter.PageRenderCaching;
using Mirilix.Core.PDF.Adapter.PageRenderCaching.Interfaces;
using Mirilix.Framework.Util;
using Mirilix.PDF;
using Mirilix.Core.Graphics;
using ValviDor.Model.Core.Interfaces;
using ValviDor.Model.PDF.Core.Models;
using ValviDor.Model.PDF.Core.PageRenderCaching;
using ValviDor.Model.PDF.Core.PageRenderCaching.Background;
using SelleTro.Framework;
using CoreGraphics;
using Foundation;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Timer = System.Timers.Timer;

namespace Mac.Common
{
	// This is the forecground window that is used to draw the document on
	public class CachingCGDrawingView : NSView, IMacRenderingView
	{
		#region ConstantsAndFields
		/// <summary>
		/// Delay, in milliseconds, of the one-shot render timer; the timer does nothing when it
		/// elapses, so only its Enabled state changes.
		/// </summary>
		private const int RENDER_WAIT = 20;             // Wait time in miliseconds after we last 'notified' it was time to draw
		private const int BUFFER_THRESHOLD = 33;
		private const int BUFFER_THRESHOLD_TOLERANCE = 150;
		private const float DRAW_ID = 2f;
		private const float DRAW_ID_SWEETEN = 2.1f;
		/// <summary>
		/// Settle fires 250 ms after the last StartSettler call, because each call restarts the
		/// timer and so pushes the notification back.
		/// </summary>
		private const int SETTLER_WAIT = 250;    // Wait time after last drawing event is finished before performing a settle operation (ie send settle notification)
		private readonly ForegroundRenderLayer _activeRenderLayer;
		private readonly CGCacheUtilities _cacheUtilities;
		/// <summary>
		/// Held weakly so the view does not keep the document context alive; GetTarget can return
		/// null once the context is collected.
		/// </summary>
		private readonly WeakReference<PlatformCommon.DocumentContext> _documentContext;
		private readonly Timer _renderTimer;
		private readonly Timer _settleTimer;
		private readonly NSObject _frameChangedObserver;
		private readonly Common.UI.View.VisiblePageTracker _pageTracker;
		#endregion
		public NSView AsNSView() => this;

		public CachingCGDrawingView(PlatformCommon.DocumentContext documentContext)
		{
			_documentContext = new WeakReference<PlatformCommon.DocumentContext>(documentContext);
			_cacheUtilities = new CGCacheUtilities(_documentContext.GetTarget(), this);
			// The layers are nested outermost first: foreground over settling background over page
			// content, and all share the same cache utilities.
			_activeRenderLayer = new ForegroundRenderLayer(_cacheUtilities,
				new SettlingBackgroundRenderLayer(_cacheUtilities, new PageContentRenderLayer(_cacheUtilities)));


			_renderTimer = new Timer(RENDER_WAIT);
			// One-shot timer, so ForceRedraw has to enable it again for each redraw.
			_renderTimer.AutoReset = false;
			_renderTimer.Elapsed += RenderTimer_Elapsed;

			_settleTimer = new Timer(SETTLER_WAIT);
			_settleTimer.Enabled = false;
			_settleTimer.Elapsed += m_oSettleTimer_Elapsed;

			_pageTracker = new Common.UI.View.VisiblePageTracker(ApplePDFGraphicsFactory.Instance, this);

			// The observer token is kept so UnHookEvents can remove the same registration.
			_frameChangedObserver = NSNotificationCenter.DefaultCenter.AddObserver(NSView.FrameChangedNotification, FrameChanged, this);

			// These are static events, so they hold this view alive until UnHookEvents removes the
			// handlers.
			Mirilix.Framework.Redline.Core.Documents.OnProgressDraw += Documents_OnProgressDraw;
			Mirilix.Framework.Redline.Core.Documents.OnDocSaved += Documents_OnDocSaved;

			RegisterDragTypes();
		}

		/// <summary>
		/// Call this before the view is discarded; otherwise the static document events and the
		/// frame observer keep pointing at it.
		/// </summary>
		public void UnHookEvents()
		{
			StopRenderTimer();
			CancelRender();

			Mirilix.Framework.Redline.Core.Documents.OnProgressDraw -= Documents_OnProgressDraw;
			Mirilix.Framework.Redline.Core.Documents.OnDocSaved -= Documents_OnDocSaved;

			NSNotificationCenter.DefaultCenter.RemoveObserver(_frameChangedObserver);
		}

		public void FrameChanged(NSNotification notification)
		{
			// A resize makes any render in progress the wrong size, so it is aborted.
			CancelRender();
		}

		#region IMacRenderingView Implementation

		// Flip coordinate system so Y comes from the upper left
		public override bool IsFlipped => true;

		/// <summary>
		/// Throws if DocumentCanvas is not a Common.Windows.View.DocumentCanvas, because the "as"
		/// cast gives null before the property read.
		/// </summary>
		public int ProgressID => (_documentContext.GetTarget().DocumentCanvas as Common.Windows.View.DocumentCanvas).ProgressID;

		private void m_oSettleTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Disabling the timer first makes the settle notification fire once per StartSettler
			// burst instead of every 250 ms.
			_settleTimer.Enabled = false;
			PlatformCommon.PlatformRedlineBase.Platform.DoDocumentContextSettled(_documentContext.GetTarget());
		}
		internal void StartSettler()
		{
			// Stop and then Start restarts the 250 ms countdown from now, which debounces repeated
			// calls.
			_settleTimer.Stop();
			_settleTimer.Start();
		}

		private void StartRenderTimer()
		{
			_renderTimer.Enabled = true;
		}

		private void StopRenderTimer()
		{
			_renderTimer.Enabled = false;
		}

		private void RenderTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Not in use.
		}

		public void CancelRender()
		{
			// CancelRender doesn't explicitly trigger a render, but we don't want it to have a higher priority than the render,
			// so we use the render's ID.
			_documentContext.GetTarget().Document.Pages.PriorityLockAbort(DRAW_ID, false);
		}


		#region Drawing
		public override void DrawRect(CGRect dirtyRect)
		{
			try
			{
				// Wraps the current AppKit context; it is only valid inside this DrawRect call.
				var graphics = new PDFGraphicsCG(NSGraphicsContext.CurrentContext.GraphicsPort);
				var graphicsContext = new GraphicsContext(graphics);
				var context = _documentContext.GetTarget();
				var activePage = context.ActivePage;
				var activeAnns = context.ActiveAnnotations;
				// Takes the pages that fit in the current frame height, each with its display
				// rectangle.
				var pageVisibiltyDictionary = context.GetFitPages((int)Frame.Height);
				_pageTracker.TrackPageChanges(pageVisibiltyDictionary, ProgressID);

				var pageViews = new List<CachePageView>(pageVisibiltyDictionary.Count);
				foreach (var pageView in pageVisibiltyDictionary)
				{
					var isActive = pageView.Page == activePage;
					var loadingTask = _pageTracker.GetLoadingTask(pageView.Page);
					// Only the active page carries the active annotations; other pages render with
					// none.
					var anns = isActive ? activeAnns : null;
					pageViews.Add(new CachePageView(new Mirilix.Core.PDF.Adapter.Models.PageRenderAdapter(pageView.Page, loadingTask, anns),
						isActive, pageView.DisplayRectangle));
				}

				// First try to draw what we can without waiting
				if (_cacheUtilities.DrawIterativeSurface(graphics, pageViews))
				{
					// Will cancel pending redraws that are lower priority if the drawing is done
					Application.AApplicationMac.Core.PageManager.DoDocumentViewRefreshed(context, pageVisibiltyDictionary);
					// The fast path already drew everything from the cached surface, so the slower
					// layered render is skipped.
					return;
				}

				// Else, we take the 'slow road' and wait for the drawing surface. But User controls can try to draw with the old surfce while we wait.
				var clipRect = new Mirilix.Core.Graphics.BBRectangle(0, 0, (int)Frame.Width, (int)Frame.Height);
				// The viewport covers the whole frame from origin (0,0), not only dirtyRect, and
				// uses a rounded screen offset.
				var viewport = new Viewport(clipRect, pageViews, context.Scale, Mirilix.Framework.Redline.BaseScaleX, context.Rotation, Mirilix.Core.Graphics.BBPoint.Round(context.ScreenOffset), false, ProgressID);
				_activeRenderLayer.Draw(graphicsContext, viewport, clipRect);

				// Will cancel pending redraws, to avoid redraws being just larger.
				Application.AApplicationMac.Core.PageManager.DoDocumentViewRefreshed(context, pageVisibiltyDictionary);
			}
			catch (Exception oEx)
			{
				// Exceptions are reported and swallowed, so a failed draw leaves the frame partly
				// drawn instead of crashing AppKit's draw cycle.
				Mirilix.PDF.Util.PDFUtil.Report.Err(oEx);
			}
		}
		#endregion Drawing


		/// <summary>
		/// Progress notifications are accepted but ignored.
		/// </summary>
		private void Documents_OnProgressDraw(Page page, float progress, int progressId) { }

		private void Documents_OnDocSaved(Document document) => ForceRedraw();

		public void ForceRedraw()
		{
			// Order matters: abort the old render, arm the timer, then invalidate the whole frame
			// so DrawRect runs again.
			CancelRender();
			StartRenderTimer();   // Redraw
			SetNeedsDisplayInRect(new CGRect(0, 0, Frame.Width, Frame.Height));
		}
		#endregion IMacRenderingView Implementation


		#region Drag/Drop
		public override NSDragOperation DraggingEntered(NSDraggingInfo sender)
		{
			// Windows does it on _OnDocumentActivated we don't have a good way to detect focuse so we activate when we drag/drop into
			// the document to allow drag into document from Tool Chest.
			if (_documentContext.GetTarget() != null)
			{
					// Activating on drag entry lets tools dragged from the Tool Chest drop into
					// this document even when its window was not focused.
					Application.AApplicationMac.Core.DocumentViewManager.DoActivate((_documentContext.GetTarget().DocumentCanvas as Common.Windows.View.DocumentCanvas).ViewManager);
			}

			// Enumerating with empty classes and a no-op block is done only for the
			// ClearNonenumeratedImages option.
			sender.EnumerateDraggingItems(NSDraggingItemEnumerationOptions.ClearNonenumeratedImages, this, new NSPasteboardReading[] { },
					new NSDictionary(),
					(NSDraggingItem _, nint __, ref bool ___) => { });

			var fActiveItem = Application.AApplicationMac.Core.ToolChest.ActiveItem;
			// Single-click tools cannot be placed by dragging, so the drop is refused.
			if (fActiveItem != null && fActiveItem.DisplayMode == PlatformCommon.ToolChest.ToolChestItem.ToolChestItemDisplayMode.SingleClick)
				return NSDragOperation.None;
			else
				return NSDragOperation.Move;
		}

		public override NSDragOperation DraggingUpdated(NSDraggingInfo sender)
		{
			var fActiveItem = Application.AApplicationMac.Core.ToolChest.ActiveItem;
			if (fActiveItem != null && fActiveItem.DisplayMode == PlatformCommon.ToolChest.ToolChestItem.ToolChestItemDisplayMode.SingleClick)
				return NSDragOperation.None;
			else
			{
				// Update Point in Document coordinates for drop
				CGPoint ptInDocView = (Application.AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas as Common.Windows.View.DocumentCanvas).DocumentCanvasView.ConvertPointFromView(sender.DraggingLocation, null);
				// The location is converted into the canvas view's coordinates before it goes to
				// the input manager as a drag.
				Application.AApplicationMac.Core.InputManager.Drag(ptInDocView.ToBBPointF(), 1);
				return NSDragOperation.Move;
			}
		}

		public override bool PerformDragOperation(NSDraggingInfo sender)
		{
			// ** NOTE ** On Windows, this is only called for actions which are designed to be toolchest drags, and a mouse
			// interaction is started.  However, on the Mac, it's simpler to treat it like a mouse-up, since we can't necessarily
			// tell where the drag is originating.
			CGPoint ptInDocView = (Application.AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas as Common.Windows.View.DocumentCanvas).DocumentCanvasView.ConvertPointFromView(sender.DraggingLocation, null);
			// The drop is handled as a mouse-up at the drop point.
			Application.AApplicationMac.Core.InputManager.MouseUp(ptInDocView.ToBBPointF(), 1);

			return false; // framework will check for any rejected files once the mouse down/up actions are complete
		}

		void RegisterDragTypes()
		{
			// Only this pasteboard type is accepted for drops.
			RegisterForDraggedTypes(new string[] { "Mirilix.Framework.View.Input.BBCopyItem" });
		}
		#endregion Drag/Drop


		#region Mouse Events

		/// <summary>
		/// Lets the first click in an inactive window act on the document instead of only focusing
		/// it.
		/// </summary>
		public override bool AcceptsFirstMouse(NSEvent theEvent) => true;

		public override NSMenu MenuForEvent(NSEvent theEvent)
		{
			// The document is activated first so the input manager builds its menu for this
			// document.
			Application.AApplicationMac.Core.DocumentViewManager.DoActivate((_documentContext.GetTarget().DocumentCanvas as Common.Windows.View.DocumentCanvas).ViewManager);
			return Application.AApplicationMac.Core.InputManager.MenuForEvent(theEvent);
		}
		#endregion Mouse Events
	}
}
