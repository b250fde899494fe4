/*
 * Paints a document's pages in an AppKit view, mixing direct drawing with a cached bitmap rendered
 * off the main thread. DrawRect first paints white page backgrounds. It then draws page content
 * directly when recent draws were fast; otherwise it shows the cached ScreenImage and, if that
 * image no longer matches the current offset, scale, active page or frame size, starts a short
 * one-shot timer. The timer renders all fitted pages into an offscreen bitmap on a pool thread.
 * While that render runs, progress events snapshot the partial bitmap as a build-up image and
 * invalidate only the regions the old image does not cover. Two lock objects guard the render and
 * the image fields. Annotations, selection, grid and drag-and-drop input are handled on top of the
 * page content.
 */
using System;
using AppKit;
using CoreGraphics;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Util;
using Mirilix.Apple.PDF;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using System.Collections.Generic;
using PlatformCommon;
using Mirilix.PDF;
using ValviDor.ViewModel.Core;
using Mirilix.PDF.Preferences.GroupPreferences;
using Foundation;
using Mac.Common.Application;
using System.Diagnostics;
using Mirilix.PDF.Fonts.TextData;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Cloning;
using Mirilix.PDF.Spaces;
using SelleTro.Framework;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.Views;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.Core.Framework;
using Mac.Common.Windows.View;
using PlatformCommon.ToolChest;
using Mirilix.PDF.Dependencies;
using System.Timers;

namespace Mac.Common
{
  public partial class DrawingView : NSView
  {	
		/// <summary>
		/// Milliseconds the one-shot render timer waits before starting a background render.
		/// </summary>
		const int RENDER_WAIT = 20;
		/// <summary>
		/// A background render faster than 33 ms switches to direct drawing in DrawRect; direct
		/// draws then stay in that mode while they finish under 33 + 150 = 183 ms.
		/// </summary>
		const int BUFFER_THRESHOLD = 33;
		const int BUFFER_THRESHOLD_TOLERANCE = 150;
		/// <summary>
		/// Key passed to the page collection's priority lock enter, exit and abort calls for this
		/// view's drawing.
		/// </summary>
		const float DRAW_ID = 2;
		const float DRAW_ID_SWEETEN = 2.1f;
		/// <summary>
		/// Settle delay in milliseconds; the countdown restarts on every paint, so the settled
		/// notice comes 250 ms after the last paint.
		/// </summary>
		const int SETTLER_WAIT = 250; 

		/// <summary>
		/// Held weakly; every access goes through GetTarget.
		/// </summary>
		private WeakReference<DocumentContext> m_oDocumentContext;
		/// <summary>
		/// True when page content is drawn directly in DrawRect instead of from the cached bitmap.
		/// </summary>
		private bool m_bDrawRealTime;
		private System.Timers.Timer m_oRenderTimer;
		/// <summary>
		/// Last fully rendered bitmap together with the offset, scale and active page it was
		/// rendered for; replaced and drawn under m_oBuildupSyncRoot.
		/// </summary>
		private ScreenImage m_oScreenImage;
		/// <summary>
		/// Frame taken from frame-change notifications; it sizes the background bitmap and is
		/// compared against the cached image size.
		/// </summary>
		private CGRect m_rFrame;
		private System.Timers.Timer m_oSettleTimer;
		/// <summary>
		/// Snapshot of a render still in progress; DrawRect uses the build-up path whenever this is
		/// non-null.
		/// </summary>
		private ScreenImage m_oBuildUpImage;
		/// <summary>
		/// Non-null only while DrawInThread runs; it is also used as the lock object for progress
		/// snapshots.
		/// </summary>
		private ThreadDrawingContext m_oThreadDrawingContext;
		/// <summary>
		/// Serializes whole background renders.
		/// </summary>
		private object m_oSyncRoot;
		/// <summary>
		/// Guards the two ScreenImage fields shared by the timer thread, progress events and the
		/// main thread.
		/// </summary>
		private object m_oBuildupSyncRoot;
		private NSObject _frameChangedObserver;
		private bool _disposed;
		private readonly IPDFGraphicsFactory m_oPDFGraphicsFactory;

		private ControlPointRenderer m_oControlPointRenderer;

		public DrawingView(DocumentContext pContext)
		{
			m_oPDFGraphicsFactory = PDFFactory.Worker.CreatePDFGraphicsFactory();
			m_oDocumentContext = new WeakReference<DocumentContext>(pContext);
			m_bDrawRealTime = false;
			// AutoReset is off, so each StartRenderTimer produces at most one render.
			m_oRenderTimer = new System.Timers.Timer(RENDER_WAIT);
			m_oRenderTimer.AutoReset = false;
			m_oRenderTimer.Elapsed += RenderTimer_Elapsed;
			m_oSettleTimer = new System.Timers.Timer(SETTLER_WAIT);
			m_oSettleTimer.Enabled = false;
			m_oSettleTimer.Elapsed += m_oSettleTimer_Elapsed;
			// Gives FrameChanged the new frame before the next render uses it.
			_frameChangedObserver = NSNotificationCenter.DefaultCenter.AddObserver(FrameChangedNotification, FrameChanged, this);
			Redline.Core.Documents.OnProgressDraw += Documents_OnProgressDraw;
			Redline.Core.Documents.OnDocSaved += Documents_OnDocSaved;
			m_oSyncRoot = new Object();
			m_oBuildupSyncRoot = new Object();
			m_oControlPointRenderer = new ControlPointRenderer();
			RegisterDragTypes();
		}

		/// <summary>
		/// Removes the subscriptions made in the constructor and stops pending or running renders;
		/// until it runs, the Documents events keep a delegate referring to this view.
		/// </summary>
		public void UnHookEvents()
		{
			StopRenderTimer();
			CancelRender();
			Redline.Core.Documents.OnProgressDraw -= Documents_OnProgressDraw;
			Redline.Core.Documents.OnDocSaved -= Documents_OnDocSaved;
			NSNotificationCenter.DefaultCenter.RemoveObserver(_frameChangedObserver);
		}

		/// <summary>
		/// A resize invalidates any render in progress, because the bitmap size is taken from
		/// m_rFrame.
		/// </summary>
		public void FrameChanged(NSNotification pNotification)
		{
			CancelRender();
			var notification = pNotification.Object as NSView;
			m_rFrame = notification.Frame;
		}

		/// <summary>
		/// Flipped coordinates put the origin at the top left, so page offsets grow downward.
		/// </summary>
		public override bool IsFlipped
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Identifies this view's draws in Documents_OnProgressDraw so that progress from other
		/// canvases is ignored.
		/// </summary>
		public int ProgressID
		{
			get
			{
				var view = m_oDocumentContext.GetTarget().DocumentCanvas as DocumentCanvas;
				return view.ProgressID;
			}
		}

		/// <summary>
		/// The timer is disabled before notifying, so one settle event follows each burst of
		/// paints.
		/// </summary>
		void m_oSettleTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			m_oSettleTimer.Enabled = false;
			PlatformRedlineBase.Platform.DoDocumentContextSettled(m_oDocumentContext.GetTarget());
		}

		/// <summary>
		/// Stop then Start restarts the 250 ms countdown from zero.
		/// </summary>
		internal void StartSettler()
		{
			m_oSettleTimer.Stop();
			m_oSettleTimer.Start();
		}

		private void StartRenderTimer()
		{
			m_oRenderTimer.Enabled = true;
		}

		private void StopRenderTimer()
		{
			m_oRenderTimer.Enabled = false;
		}

		/// <summary>
		/// Runs on a pool thread because System.Timers raises Elapsed there. After the render, the
		/// build-up image is dropped so the next paint shows the finished ScreenImage.
		/// </summary>
		private void RenderTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			StopRenderTimer();
			var pageViews = m_oDocumentContext.GetTarget().GetFitPages((int)m_rFrame.Height);
			lock (m_oSyncRoot){
				DrawInThread(pageViews);
				lock (m_oBuildupSyncRoot){
					m_oBuildUpImage = null;
				}
			}
			// AppKit invalidation must happen on the main thread; _disposed skips views torn down
			// while the render was running.
			BeginInvokeOnMainThread(delegate{
				if (!_disposed){
					NeedsDisplay = true;
				}
			});
		}

		/// <summary>
		/// Aborts the priority lock held under DRAW_ID so a long page draw stops early.
		/// </summary>
		public void CancelRender()
		{
			m_oDocumentContext.GetTarget().Document.Pages.PriorityLockAbort(DRAW_ID,false);
		}

		protected override void Dispose(bool disposing)
		{
			_disposed = true;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Paint order is white pages, page content (build-up or normal), annotations,
		/// input-manager overlay; errors are reported rather than thrown to AppKit.
		/// </summary>
		public override void DrawRect(CGRect dirtyRect)
		{
			try{
				var context = NSGraphicsContext.CurrentContext.GraphicsPort;
				APDFGraphics g = new PDFGraphicsCG(m_oPDFGraphicsFactory, context);
				var pageViews = m_oDocumentContext.GetTarget().GetFitPages((int)Frame.Height);
				DrawWhitePages(g, pageViews);
				if (m_oBuildUpImage != null){
					DrawBuildUp(g, pageViews, dirtyRect.ToBBRectF());
				}else{
					DrawNormal(g, pageViews, dirtyRect.ToBBRectF());
				}
				SupplementalPaint(g);
				StartSettler();
				AApplicationMac.Core.PageManager.DoDocumentViewRefreshed(m_oDocumentContext.GetTarget(),pageViews);
			}catch (Exception e){
				PDFUtil.Report.Err(e);
			}
		}

		private void SupplementalPaint(APDFGraphics g)
		{
			AApplicationMac.Core.InputManagerInterface.Paint(m_oDocumentContext.GetTarget().DocumentCanvas as IDocumentCanvas, g);
		}

		/// <summary>
		/// Cancels any background render first, then either draws content directly or draws the
		/// cached image and schedules a fresh render when the image is stale.
		/// </summary>
		void DrawNormal(APDFGraphics pGraphics, List<PageView> pPageViews, BBRectangleF pDirtyRect)
		{
			StopRenderTimer();
			pGraphics.PushGS(GSCloneEnum.EVERYTHING);
			var document = m_oDocumentContext.GetTarget().Document;
			document.Pages.PriorityLockAbort(DRAW_ID,false);
			if (m_bDrawRealTime) {
				bool result = DrawRealTime(pGraphics, pPageViews);
				if (!result) {
					m_bDrawRealTime = false;
				}
			}
			// DrawImageFromThread runs only when not drawing in real time, including when a direct
			// draw just failed above.
			if (!m_bDrawRealTime && !DrawImageFromThread(pGraphics, pDirtyRect)) {
				StartRenderTimer();
			} 
			pGraphics.PopGS();
			TryDrawAnnotations(pGraphics, pPageViews, pDirtyRect);
		}

		/// <summary>
		/// Always returns true; callers ignore the result.
		/// </summary>
		bool TryDrawAnnotations(APDFGraphics pGraphics, List<PageView> pPageViews, BBRectangleF pDirtyRect)
		{
			DrawAnnotationsAndTextSelection(pGraphics, pPageViews, pDirtyRect);
			return true;
		}

		/// <summary>
		/// The old ScreenImage is drawn after the build-up image, so the partial bitmap shows only
		/// where the old one does not cover.
		/// </summary>
		void DrawBuildUp(APDFGraphics pGraphics, List<PageView> pPageViews, BBRectangleF pDirtyRect)
		{
			lock (m_oBuildupSyncRoot) {
				DrawScreenImage(pGraphics, m_oBuildUpImage);
				DrawScreenImage(pGraphics, m_oScreenImage);
			}
			TryDrawAnnotations(pGraphics, pPageViews, pDirtyRect);
		}

		void DrawScreenImage(APDFGraphics pGraphics, ScreenImage pScreenImage)
		{
			if (pScreenImage != null) {
				pScreenImage.Draw(pGraphics, m_oDocumentContext.GetTarget().ScreenOffset, m_oDocumentContext.GetTarget().Scale, m_oDocumentContext.GetTarget().ActivePageIndex);
			}
		}

		/// <summary>
		/// Draws whatever cached image exists, then returns true only if it still matches the
		/// current view, so false means a new render is needed.
		/// </summary>
		bool DrawImageFromThread(APDFGraphics pGraphics, BBRectangleF pRect)
		{
			var result = true;
			lock (m_oBuildupSyncRoot) {
				DrawScreenImage(pGraphics, m_oScreenImage);
			}
			result = !ScreenImageNeedsRedraw(pRect);
			return result;
		}

		/// <summary>
		/// A cached image is stale when its offset, scale or page differ from the view, or the
		/// frame grew past its pixel size. If a render is running, that render's parameters decide
		/// instead, so a matching render in progress stops another being scheduled.
		/// </summary>
		private bool ScreenImageNeedsRedraw(BBRectangleF pRect)
		{
			bool needsRedraw = true;
			if (m_oScreenImage != null){
				needsRedraw = IsOffsetAndScaleChanged(m_oScreenImage.DocumentContextOffset, m_oDocumentContext.GetTarget().Scale, m_oScreenImage.ActivePageIndex);
				if ((int)m_rFrame.Width > m_oScreenImage.Width || (int)m_rFrame.Height > m_oScreenImage.Height){
					needsRedraw = true;
				}
			}

			if (m_oThreadDrawingContext != null){
				lock (m_oThreadDrawingContext){
					//check that its not disposed
					if (m_oThreadDrawingContext != null){
						needsRedraw = IsOffsetAndScaleChanged(m_oThreadDrawingContext.Offset, m_oThreadDrawingContext.Scale, m_oThreadDrawingContext.ActivePageIndex);
					}
				}
			}
			return needsRedraw;
		}

		/// <summary>
		/// Returns false only when all three helpers return true, meaning offset, scale and active
		/// page all equal the current ones.
		/// </summary>
		private bool IsOffsetAndScaleChanged(BBPointF pOffset, float pScale, int pPageIndex)
		{
			if (IsOffsetChanged(pOffset) && IsScaleChanged(pScale) && IsPageChanged(pPageIndex)){
				return false;
			}else{
				return true;
			}
		}

		/// <summary>
		/// Each of these three helpers returns true when the given value matches the document
		/// context's current value.
		/// </summary>
		private bool IsScaleChanged(float pScale)
		{
			return BBMath.Equals(pScale,m_oDocumentContext.GetTarget().Scale);
		}

		private bool IsOffsetChanged(BBPointF pOffset)
		{
			return PDFUtil.ComparePoint(pOffset, m_oDocumentContext.GetTarget().ScreenOffset);
		}


		private bool IsPageChanged(int pPageIndex)
		{
			return m_oDocumentContext.GetTarget().ActivePageIndex == pPageIndex;
		}

		/// <summary>
		/// For each page: spaces on the active page, viewports, annotations and text selection in
		/// page space, control points, per-page buttons, then the grid.
		/// </summary>
		void DrawAnnotationsAndTextSelection(APDFGraphics pGraphics, List<PageView> pPageViews, BBRectangleF pClipRect)
		{
			foreach (PageView pageView in pPageViews) {
				if (pageView.Page == m_oDocumentContext.GetTarget().ActivePage) {
					foreach (Space space in pageView.Page.Spaces) {
						PaintSpace(pGraphics, space);
					}
				}
				AApplicationMac.Core.DrawViewports(pageView.Page, pGraphics);
				pGraphics.PushGS (GSCloneEnum.EVERYTHING);
				pGraphics.TranslateTransform (pageView.Offset.X, pageView.Offset.Y);
				pGraphics.PushGS(GSCloneEnum.EVERYTHING);
				// The clip rectangle is converted to PDF space so annotation bounds can be tested
				// against it.
				DrawAnnotationsAnsTextSelectionNoLock (
					pageView.Page, 
					pGraphics, 
					pageView.ScreenToPDF(m_oDocumentContext.GetTarget(),pClipRect, AFramework.BaseScaleX,AFramework.BaseScaleY), 
					ProgressID, 
					m_oDocumentContext.GetTarget().Rotation,
					m_oDocumentContext.GetTarget().Scale,
					Redline.BaseScaleX
				);
				pGraphics.PopGS();
				// Control points are drawn while the page translation is still pushed, so they
				// share the page's screen origin.
				if (m_oDocumentContext.GetTarget().ActivePageIndex == pageView.Page.Index) {
					DrawControlPoints(pGraphics);
				}
				pGraphics.PopGS();
				DrawDownAnnotations(pageView.Page, pGraphics);

				AApplicationMac.Core.PlatformFactory.GetMarkupButtonManager().DrawButtons(m_oDocumentContext.GetTarget(), pageView.Page, pGraphics);
				// The grid gets the whole view bounds as its clip rather than the dirty rectangle.
				DrawGrid(pGraphics, pageView, Bounds.ToBBRectF());
			}
		}

		/// <summary>
		/// Builds the screen-to-PDF transform: scale, move to the center of the rotated page,
		/// rotate by page plus document rotation, flip Y, then move the crop box center to the
		/// origin.
		/// </summary>
		void DrawAnnotationsAnsTextSelectionNoLock(Page pPage, APDFGraphics pGraphics, BBRectangleF pClipRect, int pProgressID, int pDocRotation, float pScale, float pBaseScale){
			float width = pPage.Width;
			float height = pPage.Height;
			// At 90 or 270 degrees the displayed width and height swap, for example 612 by 792
			// becomes 792 by 612.
			if (pDocRotation % 180 == 90){
				float num = width;
				width = height;
				height = num;
			}
			pGraphics.ScaleTransform(pScale, pScale);
			pGraphics.TranslateTransform(width / 2f, height / 2f);
			pGraphics.RotateTransform((pPage.Rotate + pDocRotation) % 360);
			pGraphics.ScaleTransform(1f, -1f);
			pGraphics.TranslateTransform(-pPage.CropBox.X, -pPage.CropBox.Y);
			pGraphics.TranslateTransform(pPage.CropBox.Width / -2f, pPage.CropBox.Height / -2f);

			pPage.Annotations.Load(false, true);
			foreach (Annotation current in pPage.Annotations.AnnotationsWithRemote){
				// Hidden annotations and those outside the clip are skipped; each drawn annotation
				// gets its own graphics state.
				if ((!current.Hidden)&&(pClipRect.IntersectsWith(current.Rect))){
					pGraphics.PushGS(GSCloneEnum.EVERYTHING);
					current.Draw(pGraphics,pClipRect, pDocRotation, pScale,pBaseScale,false, current.Dim, false);
					pGraphics.PopGS();
				}
			}
			// All selected text metrics are added to one path and filled once with winding fill.
			if (pPage.IsTextLoaded && pPage.TextData.IsTextSelected)
			{
				List<PDFTextSelectionMetric> selectedTextMetrics = pPage.TextData.GetSelectedTextMetrics();
				IPDFGraphicsPath aPDFGraphicsPath = pGraphics.CreateGraphicsPath();
				foreach (PDFTextSelectionMetric metric in selectedTextMetrics)
				{
					metric.UpdateSelection(aPDFGraphicsPath);
				}
				IPDFBrush brush = pGraphics.CreateBrush(GraphicUtil.SELECT_COLOR);
				aPDFGraphicsPath.FillMode = PDFFillMode.WINDING;
				pGraphics.FillPath(brush, aPDFGraphicsPath);
				aPDFGraphicsPath.Dispose();
			}
		}

		void DrawDownAnnotations(Page pPage, APDFGraphics g){
		
  		}

		/// <summary>
		/// The index passed with each active annotation tells the renderer its position in the
		/// selection list.
		/// </summary>
		void DrawControlPoints(APDFGraphics pGraphics)
		{
			List<Annotation> activeAnnotations = m_oDocumentContext.GetTarget().ActiveAnnotations;
			if (activeAnnotations != null)
			{
				for (int i = 0; i < activeAnnotations.Count; i++)
				{
					Annotation pAnnotation = activeAnnotations[i];
					m_oControlPointRenderer.DrawControlPoints(pGraphics, pAnnotation,i, false);
				}
			}
		}

		/// <summary>
		/// The active page gets a blue outline on top of its white background.
		/// </summary>
		void DrawWhitePages(APDFGraphics pGraphics, List<PageView> pPageViews)
		{
			foreach (PageView pageView in pPageViews) {
				pGraphics.PushGS (GSCloneEnum.EVERYTHING);
				pGraphics.TranslateTransform (pageView.Offset.X, pageView.Offset.Y);
				BBRectangleF pPageRect = new BBRectangleF (0, 0, m_oDocumentContext.GetTarget().GetScaledWidth (pageView.Page), m_oDocumentContext.GetTarget().GetScaledHeight (pageView.Page));
				pGraphics.FillColor = BBColor.White;
				pGraphics.FillRectangle (pPageRect);
				if (m_oDocumentContext.GetTarget().ActivePageIndex == pageView.Page.Index) {
					DrawActivePageOutLine (new BBRectangleF (0, 0, m_oDocumentContext.GetTarget ().GetScaledWidth (pageView.Page), m_oDocumentContext.GetTarget ().GetScaledHeight (pageView.Page)), pGraphics);
				}     
				pGraphics.PopGS ();
			}
		}

		/// <summary>
		/// Renders all pages into an offscreen bitmap the size of m_rFrame and, on full success,
		/// makes it the new ScreenImage and updates the real-time flag from how long it took.
		/// </summary>
		void DrawInThread(List<PageView> pPageViews)
		{
			PDFGraphicsCG g = new PDFGraphicsCG(m_oPDFGraphicsFactory,null);
			var pageView = m_oDocumentContext.GetTarget ();
			var offset = pageView.ScreenOffset;
			float scale = pageView.Scale;
			int activePageIndex = pageView.ActivePageIndex;
			int width = (int)m_rFrame.Width;
			int height = (int)m_rFrame.Height;
			// 8 bits per component and width*4 bytes per row give four bytes per pixel in device
			// RGB.
			g.CreateScaledBackgroundGraphics(width,height,8,width*4, CGColorSpace.CreateDeviceRGB());
			g.ScaleTransform(Redline.Core.BaseDeviceScale, Redline.Core.BaseDeviceScale);
			// Published before drawing so progress events can snapshot the partial bitmap.
			m_oThreadDrawingContext = new ThreadDrawingContext (offset,scale,g.RawGraphics as CGBitmapContext,activePageIndex);
			var sw = new Stopwatch();
			sw.Start();
			bool fullRealTime = DrawRealTime(g, pPageViews);
			sw.Stop();
			// On an aborted or failed draw the old ScreenImage is kept.
			if (fullRealTime) {
				var raw = (g.RawGraphics as CGBitmapContext);
				CGImage img = raw.ToImage();
				lock (m_oBuildupSyncRoot) {
					if (m_oScreenImage != null){
						m_oScreenImage.Dispose();
					}
					m_oScreenImage = new ScreenImage (offset, img, scale,activePageIndex);
				}
				DisposeBuildUpImage ();
				SetRealTimeDraw (sw.ElapsedMilliseconds);
			} 
			lock (m_oBuildupSyncRoot) {
				m_oBuildUpImage = null;
			}
			// Clearing under its own lock lets progress handlers holding the lock finish with a
			// non-null context.
			if (m_oThreadDrawingContext != null){
				lock(m_oThreadDrawingContext){
					m_oThreadDrawingContext = null;
				}
			}
			g.Dispose ();
		}

		/// <summary>
		/// Draws every page at its offset while holding the DRAW_ID priority lock. It returns false
		/// as soon as a page draw fails, and on success updates the real-time flag with the 183 ms
		/// tolerance.
		/// </summary>
		bool DrawRealTime(APDFGraphics pGraphics, List<PageView> pPageViews)
		{
			m_oDocumentContext.GetTarget().Document.Pages.PriorityLockEnter(DRAW_ID,false);
			bool result = false;
			try{
			var sw = new Stopwatch();
			sw.Start();
			foreach (PageView pageView in pPageViews) {
				pGraphics.PushGS (GSCloneEnum.EVERYTHING);
				pGraphics.TranslateTransform (pageView.Offset.X, pageView.Offset.Y);
				DimmerViewModel dimmerViewModel = m_oDocumentContext.GetTarget().DimmerViewModel;
				result = pageView.Page.Draw (pGraphics, BBRectangleF.Empty, ProgressID, m_oDocumentContext.GetTarget().Scale, Redline.BaseScaleX,false, dimmerViewModel.Enabled);
				pGraphics.PopGS ();
				if (!result) {
					break;
				}
			}
			sw.Stop();
			if (result){
				SetRealTimeDrawWithBuffer (sw.ElapsedMilliseconds);
			}
			}finally{
				// The lock is released even if a page draw throws.
				m_oDocumentContext.GetTarget().Document.Pages.PriorityLockExit(DRAW_ID);
			}
			return result;
		}

		/// <summary>
		/// Example: a 25 ms background render turns real-time drawing on; a 40 ms render turns it
		/// off.
		/// </summary>
		private void SetRealTimeDraw(long pMilliseconds){
			m_bDrawRealTime = pMilliseconds < BUFFER_THRESHOLD;
		}

		/// <summary>
		/// Example: a 150 ms direct draw keeps real-time drawing on; a 200 ms draw turns it off.
		/// </summary>
		private void SetRealTimeDrawWithBuffer(long pMilliseconds){
			m_bDrawRealTime = pMilliseconds < BUFFER_THRESHOLD + BUFFER_THRESHOLD_TOLERANCE;
		}

		void DrawActivePageOutLine(BBRectangleF pPageRect, APDFGraphics pGraphics)
		{
			// Grows the rectangle half a unit on each side: 100 by 200 at the origin becomes
			// (-0.5, -0.5, 101, 201).
			BBRectangleF rect = new BBRectangleF(pPageRect.X - 0.5f, pPageRect.Y - 0.5f, pPageRect.Width + 1, pPageRect.Height + 1);
			pGraphics.StrokeColor = BBColor.BB_BLUE10;
			pGraphics.DrawRectangle(rect);
		}

		void DisposeBuildUpImage(){
			lock (m_oBuildupSyncRoot) {
				if (m_oBuildUpImage != null){
					m_oBuildUpImage.Dispose();
				}
			}
		}

		/// <summary>
		/// Called for each progress step of a page draw. Only progress from this view's render,
		/// while one is running, creates a snapshot and invalidates the regions it newly fills.
		/// </summary>
		void Documents_OnProgressDraw(Page pPage, float pProgress, int pProgressID)
		{
			try{
				if (m_oThreadDrawingContext != null){
					if (pProgressID == ProgressID) {
						lock (m_oThreadDrawingContext) {
							DisposeBuildUpImage();
							lock (m_oBuildupSyncRoot) {
								// Snapshots the thread's bitmap under the image lock so
								// DrawBuildUp never sees a half-set field.
								m_oBuildUpImage = new ScreenImage(m_oThreadDrawingContext);
							}
							BeginInvokeOnMainThread(delegate{
								List<BBRectangleF> rects = GetRectsToUpdate();
								foreach (BBRectangleF rect in rects){
									SetNeedsDisplayInRect(rect.ToRect());
								}
							});
						}
					}
				}
			}catch (System.Exception e){
				// Any failure drops the build-up image so painting falls back to the normal path.
				DisposeBuildUpImage();
				Mirilix.PDF.Util.PDFUtil.Report.Err(e);
			}
		}

		/// <summary>
		/// Returns the screen rectangles the build-up image adds: its whole area if there is no old
		/// image or the page differs, otherwise the strips outside the old image's rectangle; empty
		/// if nothing is building or the context is gone.
		/// </summary>
		private List<BBRectangleF> GetRectsToUpdate(){
			lock (m_oBuildupSyncRoot) {
				var result = new List<BBRectangleF>();
				var docContext = m_oDocumentContext.GetTarget();
				if (m_oBuildUpImage == null || docContext == null) {
					return result;
				}
				var offset = docContext.ScreenOffset;

				float scale = docContext.Scale;
				var drawRect = m_oBuildUpImage.GetRectToDrawTo(offset,scale);
				if (m_oScreenImage == null || m_oScreenImage.ActivePageIndex != m_oBuildUpImage.ActivePageIndex){
					result.Add(drawRect);
					return result;
				}
				var old = m_oScreenImage.GetRectToDrawTo (offset, scale);
				return RectsNotIntersecting(old,drawRect);
			}
		}

		/// <summary>
		/// Splits the outer rectangle into up to four strips around its intersection with the inner
		/// one. Example: outer (0,0,100,100) and intersection (20,30,50,40) give (0,0,20,100),
		/// (20,0,50,30), (20,70,50,30) and (70,0,30,100).
		/// </summary>
		private List<BBRectangleF> RectsNotIntersecting(BBRectangleF pInner, BBRectangleF pOuter){
			var intersect = BBRectangleF.Intersect(pInner,pOuter);
			var up = new BBRectangleF(pOuter.X,pOuter.Y,intersect.X - pOuter.X, pOuter.Height);
			var down = new BBRectangleF(intersect.X,pOuter.Y, intersect.Width, intersect.Y - pOuter.Y);
			var left = new BBRectangleF(intersect.X,intersect.Bottom, intersect.Width, pOuter.Bottom - intersect.Bottom);
			var right = new BBRectangleF(intersect.Right,pOuter.Y, pOuter.Right - intersect.Right, pOuter.Height);

			var rects = new List<BBRectangleF>();
			AddRect(up,rects);
			AddRect(down,rects);
			AddRect(left,rects);
			AddRect(right,rects);
			return rects;
		}

		/// <summary>
		/// Drops zero or negative strips, such as when the intersection touches an edge of the
		/// outer rectangle.
		/// </summary>
		private void AddRect(BBRectangleF pRect, List<BBRectangleF> pRects){
			if (pRect.Width > 0 && pRect.Height > 0){
				pRects.Add(pRect);
			}
		}

		void Documents_OnDocSaved(Document pDocument)
		{
			ForceRedraw();
		}

		/// <summary>
		/// Discards the cached image so the next paint cannot reuse it, then schedules a fresh
		/// background render.
		/// </summary>
		public void ForceRedraw()
		{
			CancelRender();
			if (m_oScreenImage != null){
				m_oScreenImage.Dispose();
				m_oScreenImage = null;
			}
			StartRenderTimer ();
		}

		void DrawGrid(APDFGraphics pGraphics, PageView pPageView, BBRectangleF pClipRect) {
			// get grid prefs
			if (APreferences.Keg.ShowGrid) {
				// get page height and width in scaled screen coordinates
				float width = m_oDocumentContext.GetTarget().GetScaledWidth(pPageView.Page);
				float height = m_oDocumentContext.GetTarget().GetScaledHeight(pPageView.Page);
				float startX = pPageView.Offset.X;
				float startY = pPageView.Offset.Y;
				float endX = startX + width;
				float endY = startY + height;
				// get height and width of page (pdf coordinates)
				float pageHeight;
				float pageWidth;
				// For 90 and 270 degrees the PDF width and height are swapped to match the screen
				// orientation.
				switch (m_oDocumentContext.GetTarget().Rotation % 360) {
					case 90:
					case 270:
						pageHeight = pPageView.Page.Width;
						pageWidth = pPageView.Page.Height;
						break;
					default:
						pageHeight = pPageView.Page.Height;
						pageWidth = pPageView.Page.Width;
						break;
				};
				// get number of grid squares (based on units set). diagram dimension in x and y direction
				float dimInInches = AApplicationMac.Core.UnitsManager.GridSpacingInPoints;
				// Example: a 612-point page width, 72-point spacing and 1224 px scaled width give
				// 8.5 squares, 144 px spacing and 1224 - 8*144 = 72 px spare.
				float spacesInX = pageWidth / dimInInches;
				float spacesInY = pageHeight / dimInInches;
				// compute device pixel dimensions of grid square
				float spacingInPx = width / spacesInX;
				// compute how many pixels extra we have on our rectangle
				float xSpare = width - (int)(spacesInX) * spacingInPx;
				float ySpare = height - (int)(spacesInY) * spacingInPx;
				// center points on page
				switch (m_oDocumentContext.GetTarget().Rotation % 360) {
					// The spare remainder moves the start only on the sides that rotation puts at
					// the top or left.
					case 90:
						startX += xSpare;
						break;
					case 180:
						startX += xSpare;
						startY += ySpare;
						break;
					case 270:
						startY += ySpare;
						break;
				}
				// if it's too tiny, double the spacing in each direction
				if (spacingInPx < 16) {
					// Example: 10 px spacing doubles to 20 px, so dots are never closer than 16
					// px.
					while (spacingInPx < 16) {
						spacingInPx *= 2;	
					}
				}
				float viewWidth = m_oDocumentContext.GetTarget().DocumentCanvas.Size.Width;
				float viewHeight = m_oDocumentContext.GetTarget().DocumentCanvas.Size.Height;
				// Dots are kept only strictly inside the clip grown by one unit on each side.
				float minX = pClipRect.X - 1f;
				float minY = pClipRect.Y - 1f;
				float maxX = pClipRect.Right + 1f;
				float maxY = pClipRect.Bottom + 1f;
				// Each dot is a 2 by 2 square centered on the grid point; all dots are filled with
				// one path fill.
				BBRectangleF rect1 = new BBRectangleF(0,0,2f, 2f);
				IPDFGraphicsPath path = pGraphics.CreateGraphicsPath();
				for(float x = startX; x < endX; x += spacingInPx) {
					for(float y = startY; y < endY; y += spacingInPx) {

						if (x > minX && y > minY && x < maxX && y < maxY) {
							rect1.X = x - 1f;
							rect1.Y = y - 1f;
							path.AddRectangle(rect1); 
						}

					}
				}
				var gray = pGraphics.CreateBrush(BBColor.Gray);
				pGraphics.FillPath(gray, path);
			}
		}
		#region drag and drop handlers

		/// <summary>
		/// Activates this view's canvas before the drag is checked; any active tool-mode item
		/// refuses the drop.
		/// </summary>
		public override NSDragOperation DraggingEntered(NSDraggingInfo sender)
		{
			if (!(m_oDocumentContext.GetTarget() == null))
			{
				AApplicationMac.Core.DocumentViewManager.DoActivate((m_oDocumentContext.GetTarget().DocumentCanvas as DocumentCanvas).ViewManager);
			}
			sender.EnumerateDraggingItems(NSDraggingItemEnumerationOptions.ClearNonenumeratedImages, this, new NSPasteboardReading[0], new NSDictionary(), delegate (NSDraggingItem item, nint index, ref bool stop)
			{
			});
			ToolChestItem activeItem = AApplicationMac.Core.ToolChest.ActiveItem;
			if (activeItem != null && activeItem.DisplayMode == ToolChestItem.ToolChestItemDisplayMode.Tool)
			{
				return NSDragOperation.None;
			}
			return NSDragOperation.Move;
		}

		/// <summary>
		/// While dragging, the pointer is converted into the active canvas view's coordinates and
		/// sent to the input manager as a drag.
		/// </summary>
		public override NSDragOperation DraggingUpdated(NSDraggingInfo sender)
		{
			ToolChestItem activeItem = AApplicationMac.Core.ToolChest.ActiveItem;
			if (activeItem != null && activeItem.DisplayMode == ToolChestItem.ToolChestItemDisplayMode.Tool)
			{
				return NSDragOperation.None;
			}
			CGPoint cGPoint = ((NSView)(AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas as DocumentCanvas).DocumentCanvasView).ConvertPointFromView(sender.DraggingLocation, null);
			AApplicationMac.Core.InputManager.Drag(cGPoint.ToBBPointF(), 1);
			return NSDragOperation.Move;
		}

		/// <summary>
		/// The drop is delivered as a mouse-up at the converted point; false is returned to AppKit.
		/// </summary>
		public override bool PerformDragOperation(NSDraggingInfo sender)
		{
			CGPoint cGPoint = ((NSView)(AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas as DocumentCanvas).DocumentCanvasView).ConvertPointFromView(sender.DraggingLocation, null);
			AApplicationMac.Core.InputManager.MouseUp(cGPoint.ToBBPointF(), 1);
			return false;
		}

		/// <summary>
		/// Only pasteboard items of this one type are accepted as drops.
		/// </summary>
		private void RegisterDragTypes()
		{
			RegisterForDraggedTypes(new string[]
			{
				"Mirilix.Framework.View.Input.BBCopyItem"
			});
		}
		#endregion

		/// <summary>
		/// The first click in an inactive window is processed instead of only activating the
		/// window.
		/// </summary>
		public override bool AcceptsFirstMouse(NSEvent theEvent)
		{
			return true;
		}

		/// <summary>
		/// Activates this view's canvas so the input manager builds the context menu for this
		/// document.
		/// </summary>
		public override NSMenu MenuForEvent(NSEvent theEvent)
		{
			AApplicationMac.Core.DocumentViewManager.DoActivate((m_oDocumentContext.GetTarget().DocumentCanvas as DocumentCanvas).ViewManager);
			return AApplicationMac.Core.InputManager.MenuForEvent(theEvent);
		}
	}
}
