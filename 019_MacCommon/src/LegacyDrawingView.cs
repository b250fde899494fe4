/*
 * Renders document pages into an AppKit view, mixing direct drawing with a bitmap cache rendered
 * on a timer thread. DrawRect paints white page backgrounds first. It then either draws the pages
 * live, when the last render was fast enough, or shows the cached ScreenImage and starts a short
 * one-shot timer to rebuild that image once its offset, scale or active page no longer match the
 * context. The timer handler renders into a bitmap under m_oSyncRoot, and document progress events
 * snapshot that partial bitmap into a build-up image and invalidate only the newly covered areas.
 * Images are swapped under m_oBuildupSyncRoot, annotations, selection, control points and grid are
 * painted live on top, and drag and menu events go to the application's input manager.
 */
using AppKit;
using Mirilix.Apple.PDF;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Framework;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Util;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Database;
using Mirilix.PDF.Fonts.TextData;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Spaces;
using SelleTro.Framework;
using CoreGraphics;
using Foundation;
using Mac.Common.Application;
using Mac.Common.Windows.View;
using PlatformCommon;
using PlatformCommon.ToolChest;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Timers;
using System.Linq;
using Mirilix.Types.Annotations.Markup;
using System.Threading;
using DrawParams = Mirilix.PDF.PDFGraphics.DrawParams;


namespace Mac.Common
{
    public partial class LegacyDrawingView : DrawingViewBase
    {
        /// <summary>
        /// Delay in milliseconds of the one-shot render timer, so that a burst of draw requests
        /// starts a single background render.
        /// </summary>
        private const int RENDER_WAIT = 20;
        /// <summary>
        /// A full render in milliseconds must finish under this value for the next DrawRect to draw
        /// pages live instead of from the cached image.
        /// </summary>
        private const int BUFFER_THRESHOLD = 33;
        /// <summary>
        /// Extra milliseconds allowed when the timing comes from DrawRealTime alone, giving a limit
        /// of 33 + 150 = 183 ms.
        /// </summary>
        private const int BUFFER_THRESHOLD_TOLERANCE = 150;
        //Draw with some priority but not super high
        private const float DRAW_ID = 2f;

        //Draw with a little higher priority that the date
        private const float DRAW_ID_SWEETEN = 2.1f;

        // This wait is exessively long but it is required
        // because there are some updates in the document view
        // that occur if it sits idle long enough. If we do not
        // wait long enough it will force a re-condense driving
        // thumbnail scroll behavior crazy.
        private const int SETTLER_WAIT = 250;

        /// <summary>
        /// Side length of each grid dot in view units; the dot is centred on its grid point.
        /// </summary>
        private const float GRID_DOT_SIZE = 2f;

        /// <summary>
        /// Held weakly, so the view does not keep its document context alive; each use calls
        /// GetTarget.
        /// </summary>
        private WeakReference<DocumentContext> m_oDocumentContext;
        /// <summary>
        /// Set from the measured render time; when true, DrawNormal draws the pages directly
        /// instead of from the bitmap cache.
        /// </summary>
        private bool m_bDrawRealTime;
        private System.Timers.Timer m_oRenderTimer;
        /// <summary>
        /// Last completed background render, tagged with the offset, scale and active page it was
        /// drawn for. It is replaced under m_oBuildupSyncRoot.
        /// </summary>
        private ScreenImage m_oScreenImage;
        /// <summary>
        /// Copy of the frame taken from frame-change notifications, which the timer thread uses for
        /// its bitmap size and visible pages instead of reading Frame.
        /// </summary>
        private CGRect m_rFrame;
        private System.Timers.Timer m_oSettleTimer;
        /// <summary>
        /// Snapshot of a background render that is still in progress. When it is set, DrawRect
        /// shows it under the previous screen image.
        /// </summary>
        private ScreenImage m_oBuildUpImage;
        /// <summary>
        /// Non-null only while DrawInThread runs. It carries the bitmap being filled and the
        /// parameters it was started with, and it is itself used as a lock.
        /// </summary>
        private ThreadDrawingContext m_oThreadDrawingContext;
        /// <summary>
        /// Held for the whole background render, so that two timer callbacks never render at once.
        /// </summary>
        private object m_oSyncRoot;
        private object m_oBuildupSyncRoot;
        private ControlPointRenderer m_oControlPointRenderer;
        private NSObject _frameChangedObserver;
        private bool _disposed;

        /// <summary>
        /// One token source per page view. A page's previous source is cancelled before each new
        /// draw of that page, and a fresh one is stored after it.
        /// </summary>
        private readonly Dictionary<PageView, System.Threading.CancellationTokenSource> _cancellationTokens;

        private readonly IPDFGraphicsFactory m_oPDFGraphicsFactory;

        public LegacyDrawingView(DocumentContext pContext)
        {
            m_oPDFGraphicsFactory = ApplePDFGraphicsFactory.Instance;
            // Stored as a weak reference, so that the view does not extend the lifetime of the
            // context.
            m_oDocumentContext = new WeakReference<DocumentContext> (pContext);
            m_bDrawRealTime = false;

            m_oRenderTimer = new System.Timers.Timer(RENDER_WAIT);
            // One-shot: the timer fires once per StartRenderTimer call and is re-armed only by
            // later draws or ForceRedraw.
            m_oRenderTimer.AutoReset = false;
            m_oRenderTimer.Elapsed += RenderTimer_Elapsed;

            m_oSettleTimer = new System.Timers.Timer(SETTLER_WAIT);
            // AutoReset stays at its default of true, so the elapsed handler disables the timer
            // itself.
            m_oSettleTimer.Enabled = false;
            m_oSettleTimer.Elapsed += m_oSettleTimer_Elapsed;

            // Registered with this view as the sender filter, so only this view's own frame
            // changes update m_rFrame.
            _frameChangedObserver = NSNotificationCenter.DefaultCenter.AddObserver(NSView.FrameChangedNotification, new Action<NSNotification>(FrameChanged), this);

            // These document-wide events are removed again in UnHookEvents. Without that, the
            // static event source would keep calling into this view.
            Redline.Core.Documents.OnProgressDraw += Documents_OnProgressDraw;
            Redline.Core.Documents.OnDocSaved += Documents_OnDocSaved;

            m_oSyncRoot = new object();
            m_oBuildupSyncRoot = new object();

            _cancellationTokens = new Dictionary<PageView, System.Threading.CancellationTokenSource>();

            m_oControlPointRenderer = new ControlPointRenderer();
            RegisterDragTypes();
        }

        /// <summary>
        /// Undoes everything the constructor hooked up and stops any pending or running render, so
        /// no timer callback or progress event reaches the view afterwards.
        /// </summary>
        public override void UnHookEvents()
        {
            StopRenderTimer();
            CancelRender();
            Redline.Core.Documents.OnProgressDraw -= Documents_OnProgressDraw;
            Redline.Core.Documents.OnDocSaved -= Documents_OnDocSaved;
            NSNotificationCenter.DefaultCenter.RemoveObserver(_frameChangedObserver);
        }

        public override void Redraw()
        {
            NeedsDisplay = true;
        }

        /// <summary>
        /// A frame change makes the current render stale, so it is aborted before the new frame is
        /// recorded for the next background render.
        /// </summary>
        public void FrameChanged(NSNotification pNotification)
        {
            CancelRender();
            m_rFrame = (pNotification.Object as NSView).Frame;
        }

        public override bool IsFlipped
        {
            get { return true; }
        }

        public int ProgressID
        {
            get { return (m_oDocumentContext.GetTarget().DocumentCanvas as DocumentCanvas)!.ProgressID; }
        }

        /// <summary>
        /// Runs once, 250 ms after the last StartSettler call, then tells the platform layer that
        /// the context has settled.
        /// </summary>
        void m_oSettleTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            m_oSettleTimer.Enabled = false;
            PlatformRedlineBase.Platform.DoDocumentContextSettled(m_oDocumentContext.GetTarget());
        }

        // This function waits the SETTLER_WAIT amount of time before
        // considering the document context settled for the first time
        // when it finally is settled the delegates can do things that
        // do not require high responsiveness for the control.
        internal void StartSettler()
        {
            // Stopping before starting restarts the countdown, so each redraw pushes the settled
            // notification back by a full SETTLER_WAIT.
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
        /// Runs on a timer thread. It renders the visible pages for the stored frame height into a
        /// new screen image, drops any build-up snapshot, and then asks the main thread to
        /// redisplay.
        /// </summary>
        private void RenderTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            StopRenderTimer();
            var visiblePages = m_oDocumentContext.GetTarget().GetFitPages((int)m_rFrame.Height);

            lock (m_oSyncRoot)
            {
                DrawInThread(visiblePages);

                lock (m_oBuildupSyncRoot)
                {
                    // Cleared under the build-up lock so that DrawRect switches back from the
                    // build-up path to the normal path.
                    m_oBuildUpImage = null;
                }
            }

            // NeedsDisplay is set on the main thread. The disposed check skips views that were
            // disposed while the render ran.
            BeginInvokeOnMainThread(() =>
            {
                if (!_disposed)
                    NeedsDisplay = true;
            });
        }

        public override void CancelRender(object pCaller = null)
        {
            // Aborts work held under the DRAW_ID priority lock, but only once the document has a
            // catalog.
            if (m_oDocumentContext.GetTarget().Document.DocCatalog != null)
            {
                m_oDocumentContext.GetTarget().Document.Pages.PriorityLockAbort(DRAW_ID, false);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Marks the view so that main-thread callbacks queued by a background render skip it.
            _disposed = true;
            base.Dispose(disposing);
        }

        //Main drawing function
        public override void DrawRect(CGRect dirtyRect)
        {
            try
            {
                // Wraps the current AppKit graphics port, so all drawing below lands in this
                // view's context.
                APDFGraphics graphics = new PDFGraphicsCG(NSGraphicsContext.CurrentContext.GraphicsPort);
                List<PageView> visiblePages = m_oDocumentContext.GetTarget().GetFitPages((int)this.Frame.Height);

                DrawWhitePages(graphics, visiblePages);

                // While a background render is in progress, its partial snapshot is shown.
                // Otherwise the live or cached page content is used.
                if (m_oBuildUpImage != null)
                    DrawBuildUp(graphics, visiblePages, dirtyRect.ToBBRectF());
                else
                    DrawNormal(graphics, visiblePages, dirtyRect.ToBBRectF());

                SupplementalPaint(graphics);
                // Every completed draw restarts the settle countdown.
                StartSettler();
                //Notify AppBase so the PageManager doesn't change the active page to the one near the screen center
                AApplicationMac.Core.PageManager.DoDocumentViewRefreshed(m_oDocumentContext.GetTarget(), visiblePages);
            }
            catch (Exception ex)
            {
                // Errors are reported and swallowed, so a failed draw leaves the view without
                // throwing into AppKit.
                PDFUtil.Report.Err(ex);
            }
        }

        private void SupplementalPaint(APDFGraphics g)
        {
            AApplicationMac.Core.InputManagerInterface.Paint(m_oDocumentContext.GetTarget().DocumentCanvas as IDocumentCanvas, g);
        }

        /// <summary>
        /// Draws page content either live or from the cached image. Live drawing is tried first
        /// when m_bDrawRealTime is set; a failed live draw turns it off and falls back to the
        /// cache. If the cache is stale or missing, the one-shot render timer is started.
        /// </summary>
        private void DrawNormal(APDFGraphics pGraphics, List<PageView> pPageViews, BBRectangleF pDirtyRect)
        {
            StopRenderTimer();
            pGraphics.PushGS(GSCloneEnum.Colors);
            // Aborts any background render holding the page lock before drawing on the main
            // thread.
            m_oDocumentContext.GetTarget().Document.Pages.PriorityLockAbort(DRAW_ID, false);

            // Note that Apple's implementation of DrawRect is closely tied to the underlying screen
            // resolution. All of their drawing functions account for this.
            if (m_bDrawRealTime)
            {
                if (!DrawRealTime(pGraphics, pPageViews))
                    m_bDrawRealTime = false;
            }

            // The cached image is still drawn even when stale. The render timer then replaces it
            // about 20 ms later.
            if (!m_bDrawRealTime && !DrawImageFromThread(pGraphics, pDirtyRect))
            {
                StartRenderTimer();
            }

            pGraphics.PopGS();
            TryDrawAnnotations(pGraphics, pPageViews, pDirtyRect);
        }

        /// <summary>
        /// Always returns true; the caller ignores the result.
        /// </summary>
        private bool TryDrawAnnotations(APDFGraphics pGraphics, List<PageView> pPageViews, BBRectangleF pDirtyRect)
        {
            // Draw everything for the redline document
            DrawAnnotationsAndTextSelection(pGraphics, pPageViews, pDirtyRect);

            return true;
        }

        private void DrawBuildUp(APDFGraphics pGraphics, List<PageView> pPageViews, BBRectangleF pDirtyRect)
        {
            // The build-up and screen images are read under one lock because the progress handler
            // and the background render replace them from another thread.
            lock (m_oBuildupSyncRoot)
            {
                // The build-up snapshot is drawn first and the older screen image over it. The
                // partial render therefore shows only where the old image does not reach, matching
                // the rectangles chosen by GetRectsToUpdate.
                DrawScreenImage(pGraphics, m_oBuildUpImage);
                DrawScreenImage(pGraphics, m_oScreenImage);
            }
            TryDrawAnnotations(pGraphics, pPageViews, pDirtyRect);
        }

        /// <summary>
        /// A null image draws nothing. Otherwise the image is placed using the context's current
        /// offset, scale and active page.
        /// </summary>
        private void DrawScreenImage(APDFGraphics pGraphics, ScreenImage pScreenImage)
        {
            if (pScreenImage == null)
                return;

            pScreenImage.Draw(pGraphics, m_oDocumentContext.GetTarget().ScreenOffset, 
                m_oDocumentContext.GetTarget().Scale, m_oDocumentContext.GetTarget().ActivePageIndex);
        }

        /// <summary>
        /// Draws whatever cached image exists, then returns true only if it already matches the
        /// current view.
        /// </summary>
        private bool DrawImageFromThread(APDFGraphics pGraphics, BBRectangleF pRect)
        {
            lock (m_oBuildupSyncRoot)
                DrawScreenImage(pGraphics, m_oScreenImage);
            return !ScreenImageNeedsRedraw(pRect);
        }

        /// <summary>
        /// Starts from true, so a missing image with no render in progress needs a redraw. When a
        /// background render is in progress, its parameters decide the answer, replacing the result
        /// computed from the existing image.
        /// </summary>
        private bool ScreenImageNeedsRedraw(BBRectangleF pRect)
        {
            bool bNeedsRedraw = true;

            //Check the existing image
            if (m_oScreenImage != null)
            {
                bNeedsRedraw = IsOffsetAndScaleChanged(m_oScreenImage.DocumentContextOffset, m_oDocumentContext.GetTarget().Scale, m_oScreenImage.ActivePageIndex);

                //If the entire size is definetly different no point in checking page by page
                if ((int)m_rFrame.Width > m_oScreenImage.Width
                    || (int)m_rFrame.Height > m_oScreenImage.Height)
                    bNeedsRedraw = true;
            }

            //Now check the threading context
            if (m_oThreadDrawingContext != null)
            {
                lock (m_oThreadDrawingContext)
                {
                    if (m_oThreadDrawingContext != null) //Have to check again because ondrawn of the image will null this out
                        bNeedsRedraw = IsOffsetAndScaleChanged(m_oThreadDrawingContext.Offset, m_oThreadDrawingContext.Scale, m_oThreadDrawingContext.ActivePageIndex);
                }
            }

            return bNeedsRedraw;
        }

        /// <summary>
        /// Returns false only when all three helpers return true. IsScaleChanged and IsPageChanged
        /// return true when the given value equals the context's current one, so a full match means
        /// no redraw.
        /// </summary>
        private bool IsOffsetAndScaleChanged(BBPointF pOffset, float pScale, int pPageIndex)
        {
            if (IsOffsetChanged(pOffset) && IsScaleChanged(pScale) && IsPageChanged(pPageIndex))
                return false;

            return true;
        }

        private bool IsScaleChanged(float pScale)
        {
            return BBMath.Equals(pScale, m_oDocumentContext.GetTarget().Scale);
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
        /// For each page: draws text spaces on the active page, then viewports, then annotations
        /// and selection in page space. Control points are drawn on the active page only. Markup
        /// buttons and the grid are drawn afterwards in view coordinates.
        /// </summary>
        private void DrawAnnotationsAndTextSelection(APDFGraphics pGraphics, List<PageView> pPageViews, BBRectangleF pClipRect)
        {
            foreach (var oPageView in pPageViews)
            {
                var activeDocumentContext = m_oDocumentContext.GetTarget();
                //We will only draw text for the active page
                if (oPageView.Page == activeDocumentContext.ActivePage)
                {
                    foreach (Space space in oPageView.Page.Spaces)
                    {
                        PaintSpace(pGraphics, space);
                    }
                }

                AApplicationMac.Core.DrawViewports(oPageView.Page, pGraphics, activeDocumentContext);

                pGraphics.PushGS(GSCloneEnum.Colors);
                // The outer state holds the page offset. The inner push keeps the PDF-space
                // transform from leaking into the control-point drawing.
                pGraphics.TranslateTransform(oPageView.Offset.X, oPageView.Offset.Y);

                pGraphics.PushGS(GSCloneEnum.Colors);
                // The dirty rectangle is converted into PDF space, so annotations can be culled
                // against their own rectangles.
                DrawAnnotationsAnsTextSelectionNoLock(oPageView.Page, pGraphics,
                                                      oPageView.ScreenToPDF(m_oDocumentContext.GetTarget().Rotation, m_oDocumentContext.GetTarget().Scale,
                                                                            pClipRect,
                                                                            AFramework.BaseScaleX, AFramework.BaseScaleY),
                                                      ProgressID,
                                                      m_oDocumentContext.GetTarget().Rotation,
                                                      m_oDocumentContext.GetTarget().Scale,
                                                      Redline.BaseScaleX);
                pGraphics.PopGS();
                if (m_oDocumentContext.GetTarget().ActivePageIndex == oPageView.Page.Index)
                    DrawControlPoints(pGraphics);
                pGraphics.PopGS();

                DrawDownAnnotations(oPageView.Page, pGraphics);

                AApplicationMac.Core.PlatformFactory.GetMarkupButtonManager().DrawButtons(m_oDocumentContext.GetTarget(),oPageView.Page, pGraphics);
                // The grid is clipped against the whole view bounds rather than the dirty
                // rectangle.
                DrawGrid(pGraphics, oPageView, this.Bounds.ToBBRectF());
            }
        }

        /// <summary>
        /// Builds a transform from PDF page space to the page's screen box, then draws visible
        /// annotations and the text selection in that space.
        /// </summary>
        private void DrawAnnotationsAnsTextSelectionNoLock(Mirilix.PDF.Page pPage, APDFGraphics pGraphics, BBRectangleF pClipRect, 
                                                           int pProgressID, int pDocRotation, float pScale, float pBaseScale)
        {
            var nWidth = pPage.Width;
            var nHeight = pPage.Height;
            // At 90 or 270 degrees of document rotation the on-screen box is transposed. For
            // example, a 612 x 792 page is laid out 792 wide and 612 high.
            if (pDocRotation % 180 == 90)
            {
                var nTemp = nWidth;
                nWidth = nHeight;
                nHeight = nTemp;
            }

            // The steps scale, move the origin to the box centre, rotate by the page rotation plus
            // document rotation, flip Y for PDF's upward axis, and then shift so that the crop box
            // centre lands on that origin.
            pGraphics.ScaleTransform(pScale, pScale);
            pGraphics.TranslateTransform(nWidth / 2, nHeight / 2);
            pGraphics.RotateTransform(((int)pPage.Rotate + pDocRotation) % 360);
            pGraphics.ScaleTransform(1, -1);
            pGraphics.TranslateTransform(-pPage.CropBox.X, -pPage.CropBox.Y);
            pGraphics.TranslateTransform(pPage.CropBox.Width / -2, pPage.CropBox.Height / -2);

            // Annotations are loaded before they are enumerated, so a page drawn for the first
            // time still shows them.
            pPage.Annotations.Load(false, true);

            // Draw Annotations
            foreach (var oAnnot in pPage.Annotations.AnnotationsWithRemote)
            {
                // Hidden annotations are skipped, as are annotations whose rectangle misses the
                // clip. Each is drawn in its own graphics state, so colour changes do not carry
                // over.
                if (!oAnnot.Hidden && pClipRect.IntersectsWith(oAnnot.Rect))
                {
                    pGraphics.PushGS(GSCloneEnum.Colors);
                    oAnnot.Draw(pGraphics, pClipRect, pDocRotation, pScale, pBaseScale, false, new DrawParams{ Dim = oAnnot.Dim });
                    pGraphics.PopGS();
                }
            }

            // The selection is drawn only when the page text is already loaded; this path never
            // loads it.
            if (pPage.IsTextLoaded && pPage.TextData.IsTextSelected)
            {
                var selectionMetrics = pPage.TextData.GetSelectedTextMetrics();

                IPDFGraphicsPath path = pGraphics.CreateGraphicsPath();
                foreach (var selectionMetric in selectionMetrics)
                    selectionMetric.UpdateSelection(path);

                var brush = pGraphics.CreateBrush(GraphicUtil.SELECT_COLOR);
                // With even-odd filling, an area covered by two selection shapes is left unfilled.
                path.FillMode = Mirilix.PDF.PDFGraphics.Rendering.PDFFillMode.EvenOddFillMode;
                pGraphics.FillPath(brush, path);

                path.Dispose();
            }
        }

        private void DrawDownAnnotations(Mirilix.PDF.Page pPage, Mirilix.PDF.PDFGraphics.Rendering.APDFGraphics g)
        {
        }

        /// <summary>
        /// Passes each active annotation with its position in the sequence. Count and ElementAt
        /// re-enumerate the sequence on every pass.
        /// </summary>
        private void DrawControlPoints(APDFGraphics pGraphics)
        {
            IEnumerable<Annotation> activeAnnotations = m_oDocumentContext.GetTarget().ActiveAnnotations;

            if (activeAnnotations != null)
            {
                for (int i = 0; i < activeAnnotations.Count(); i++)
                {
                    var annotation = activeAnnotations.ElementAt(i);
                    m_oControlPointRenderer.DrawControlPoints(pGraphics, annotation, i, false);
                }
            }
        }

        /// <summary>
        /// Fills each visible page's scaled rectangle with white at its offset, and outlines the
        /// active page.
        /// </summary>
        private void DrawWhitePages(APDFGraphics pGraphics, List<PageView> pPageViews)
        {
            foreach (var oPageView in pPageViews)
            {
                pGraphics.PushGS(GSCloneEnum.Colors);
                pGraphics.TranslateTransform(oPageView.Offset.X, oPageView.Offset.Y);

                BBRectangleF rPDFPage = 
                    new BBRectangleF(0, 0, 
                                     m_oDocumentContext.GetTarget().GetScaledWidth(oPageView.Page),
                                     m_oDocumentContext.GetTarget().GetScaledHeight(oPageView.Page));
                
                pGraphics.FillColor = BBColor.White;
                pGraphics.FillRectangle(rPDFPage);

                if (m_oDocumentContext.GetTarget().ActivePageIndex == oPageView.Page.Index)
                    DrawActivePageOutLine(new BBRectangleF(0, 0, m_oDocumentContext.GetTarget().GetScaledWidth(oPageView.Page),
                                                           m_oDocumentContext.GetTarget().GetScaledHeight(oPageView.Page)), pGraphics);
                pGraphics.PopGS();
            }
        }

        /// <summary>
        /// Renders the pages into an offscreen bitmap the size of the stored frame, and on success
        /// stores it as the new screen image. It then clears the build-up image and the thread
        /// drawing context.
        /// </summary>
        private void DrawInThread(List<PageView> pPageViews)
        {
            //Create initial image
            PDFGraphicsCG oPDFGraphics = new PDFGraphicsCG((CGContext)null);
            var oScreenOffset = m_oDocumentContext.GetTarget().ScreenOffset;
            var nScale = m_oDocumentContext.GetTarget().Scale;
            var nIndex = m_oDocumentContext.GetTarget().ActivePageIndex;

            var nWidth = (int)m_rFrame.Width;
            var nHeight = (int)m_rFrame.Height;
            // Uses 8 bits per component and 4 bytes per pixel. An 800 x 600 frame gives 3200 bytes
            // per row.
            oPDFGraphics.CreateScaledBackgroundGraphics(nWidth, nHeight, 
                                                        8, nWidth * 4, CGColorSpace.CreateDeviceRGB());
            oPDFGraphics.ScaleTransform(Redline.Core.BaseDeviceScale, Redline.Core.BaseDeviceScale); //Retina

            // Published before drawing, so that progress events can snapshot the partly drawn
            // bitmap and ScreenImageNeedsRedraw can compare against the parameters of the render
            // in progress.
            m_oThreadDrawingContext = new ThreadDrawingContext(oScreenOffset, nScale, oPDFGraphics.RawGraphics as CGBitmapContext, nIndex);

            Stopwatch oStopwatch = new Stopwatch();
            oStopwatch.Start();

            bool bResult = DrawRealTime(oPDFGraphics, pPageViews);

            oStopwatch.Stop();

            // Draw real time some times fails and touches an invalid page.
            // In those cases we do not update the buffer image.
            if (bResult)
            {

                var oImage = (oPDFGraphics.RawGraphics as CGBitmapContext)!.ToImage();

                lock (m_oBuildupSyncRoot)
                {
                    if (m_oScreenImage != null)
                        m_oScreenImage.Dispose();

                    // The image is tagged with the offset, scale and page captured before drawing,
                    // not the ones current when it completes.
                    m_oScreenImage = new ScreenImage(oScreenOffset, oImage, nScale, nIndex);
                }
                
                DisposeBuildUpImage();
                // This overrides the looser value set inside DrawRealTime. For example, a 40 ms
                // render first sets live drawing on (40 < 183), then turns it off here (40 is not
                // below 33).
                SetRealTimeDraw(oStopwatch.ElapsedMilliseconds);
            }

            lock (m_oBuildupSyncRoot)
            {
                m_oBuildUpImage = null;
            }
            
            if (m_oThreadDrawingContext != null)
            {
                lock (m_oThreadDrawingContext)
                {
                    m_oThreadDrawingContext = null;
                }
            }
            
            oPDFGraphics.Dispose();
        }

        /// <summary>
        /// Takes the DRAW_ID priority lock, aborting any other holder first, and draws each page at
        /// its offset without annotations. It stops at the first page that fails and returns that
        /// page's result. An empty page list returns false. The lock is released in the finally
        /// block even if drawing throws.
        /// </summary>
        private bool DrawRealTime(APDFGraphics pGraphics, List<PageView> pPageViews)
        {
            m_oDocumentContext.GetTarget().Document.Pages.PriorityLockAbort(DRAW_ID, false);
            m_oDocumentContext.GetTarget().Document.Pages.PriorityLockEnter(DRAW_ID, false);
            bool bResult = false;
            try
            {

            Stopwatch oStopwatch = new Stopwatch();
            oStopwatch.Start();

            foreach (var oPageView in pPageViews)
            {
                pGraphics.PushGS(GSCloneEnum.Colors);
                pGraphics.TranslateTransform(oPageView.Offset.X, oPageView.Offset.Y);

                var oDimmer = m_oDocumentContext.GetTarget().DimmerViewModel;

                if (_cancellationTokens.ContainsKey(oPageView))
                    _cancellationTokens[oPageView].Cancel();

                var oDrawParams = new DrawParams { DocRotation = m_oDocumentContext.GetTarget().Rotation, DrawAnnotations = false, Dim = oDimmer.Enabled, DimValue = (byte)oDimmer.DimPercent };
                bResult = oPageView.Page.Draw(pGraphics, BBRectangleF.Empty, ProgressID, m_oDocumentContext.GetTarget().Scale, Redline.BaseScaleX, oDrawParams);
                _cancellationTokens[oPageView] = new CancellationTokenSource();

                pGraphics.PopGS();

                // Stops at the first page that fails, leaving later pages undrawn.
                if (!bResult)
                    break;
            }

            oStopwatch.Stop();

            // The timing counts only on success. A successful draw under 183 ms keeps live drawing
            // on.
            if (bResult)
                SetRealTimeDrawWithBuffer(oStopwatch.ElapsedMilliseconds);

            }
            finally
            {
                m_oDocumentContext.GetTarget().Document.Pages.PriorityLockExit(DRAW_ID);
            }

            return bResult;
        }

        private void SetRealTimeDraw(long pMilliseconds)
        {
            m_bDrawRealTime = pMilliseconds < BUFFER_THRESHOLD;
        }

        private void SetRealTimeDrawWithBuffer(long pMilliseconds)
        {
            m_bDrawRealTime = pMilliseconds < BUFFER_THRESHOLD + BUFFER_THRESHOLD_TOLERANCE;
        }

        private void DrawActivePageOutLine(BBRectangleF pPageRect, APDFGraphics pGraphics)
        {
            // Grows the rectangle by half a unit on each side. A 300 x 400 page gives (-0.5, -0.5,
            // 301, 401).
            BBRectangleF rPageRect = new BBRectangleF(pPageRect.X - 0.5f, pPageRect.Y - 0.5f, 
                                                      pPageRect.Width + 1f, pPageRect.Height + 1f);

            pGraphics.StrokeColor = BBColor.BB_BLUE10;
            pGraphics.DrawRectangle(rPageRect);
        }

        /// <summary>
        /// Disposes the current build-up image but leaves the field set; the callers then replace
        /// it or set it to null.
        /// </summary>
        private void DisposeBuildUpImage()
        {
            lock (m_oBuildupSyncRoot)
            {
                if (m_oBuildUpImage != null)
                    m_oBuildUpImage.Dispose();
            }
        }

        /// <summary>
        /// Raised while a page draws. For this view's progress ID, and only while a background
        /// render is in progress, it snapshots the partial bitmap as the build-up image. It then
        /// invalidates, on the main thread, just the areas that snapshot adds.
        /// </summary>
        private void Documents_OnProgressDraw(Mirilix.PDF.Page pPage, float pProgress, int pProgressID)
        {
            try
            {
                if (m_oThreadDrawingContext != null && pProgressID == this.ProgressID)
                {
                    lock (m_oThreadDrawingContext)
                    {
                        DisposeBuildUpImage();
                        lock (m_oBuildupSyncRoot)
                        {
                            m_oBuildUpImage = new ScreenImage(m_oThreadDrawingContext);
                        }

                         BeginInvokeOnMainThread(() =>
                            {
                                foreach (BBRectangleF rectToUpdate in GetRectsToUpdate())
                                    SetNeedsDisplayInRect(rectToUpdate.ToRect());
                            });
                    }
                }
            }
            catch (Exception e)
            {
                // On failure the build-up image is disposed before the error is reported.
                DisposeBuildUpImage();
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Returns the whole build-up rectangle when there is no screen image or it is for another
        /// page. Otherwise it returns only the parts of the build-up rectangle outside the old
        /// image, and an empty list when there is nothing to show.
        /// </summary>
        private List<BBRectangleF> GetRectsToUpdate()
        {
            lock (m_oBuildupSyncRoot)
            {
                var oRects = new List<BBRectangleF>();
                DocumentContext oTarget = m_oDocumentContext.GetTarget();
                if (m_oBuildUpImage == null || oTarget == null)
                    return oRects;

                var oScreenOffset = oTarget.ScreenOffset;
                var nScale = oTarget.Scale;
                BBRectangleF rBuildUp = m_oBuildUpImage.GetRectToDrawTo(oScreenOffset, nScale);

                if (m_oScreenImage == null || m_oScreenImage.ActivePageIndex != m_oBuildUpImage.ActivePageIndex)
                {
                    oRects.Add(rBuildUp);
                    return oRects;
                }

                BBRectangleF rPrevious = m_oScreenImage.GetRectToDrawTo(oScreenOffset, nScale);
                return RectsNotIntersecting(rPrevious, rBuildUp);
            }
        }

        /// <summary>
        /// Splits the outer rectangle into up to four strips around the overlap. With outer
        /// (0,0,100,100) and inner (20,10,50,60) it gives left (0,0,20,100), top (20,0,50,10),
        /// bottom (20,70,50,30) and right (70,0,30,100).
        /// </summary>
        private List<BBRectangleF> RectsNotIntersecting(BBRectangleF pInner, BBRectangleF pOuter)
        {
            var oIntersection = BBRectangleF.Intersect(pInner, pOuter);

            var oRectOne = new BBRectangleF(pOuter.X, pOuter.Y, oIntersection.X - pOuter.X, pOuter.Height);
            var oRectTwo = new BBRectangleF(oIntersection.X, pOuter.Y, oIntersection.Width, oIntersection.Y - pOuter.Y);
            var oRectThree = new BBRectangleF(
                oIntersection.X, oIntersection.Bottom,
                oIntersection.Width, pOuter.Bottom - oIntersection.Bottom);
            var rRectFour = new BBRectangleF(oIntersection.Right, pOuter.Y,
                                            pOuter.Right - oIntersection.Right, pOuter.Height);

            var oRects = new List<BBRectangleF>();
            AddRect(oRectOne, oRects);
            AddRect(oRectTwo, oRects);
            AddRect(oRectThree, oRects);
            AddRect(rRectFour, oRects);

            return oRects;
        }

        private void AddRect(BBRectangleF pRect, List<BBRectangleF> pRects)
        {
            // Drops strips with zero or negative size, which occur when the overlap touches an
            // outer edge.
            if (pRect.Width > 0 && pRect.Height > 0)
                pRects.Add(pRect);
        }

        /// <summary>
        /// A save can change what pages render, so the cached image is discarded and rebuilt.
        /// </summary>
        private void Documents_OnDocSaved(Mirilix.PDF.Document pDocument)
        {
            ForceRedraw();
        }

        /// <summary>
        /// Aborts any render and discards the cached image, so ScreenImageNeedsRedraw reports
        /// stale. It then schedules a background render.
        /// </summary>
        public override void ForceRedraw()
        {
            CancelRender();
            if (m_oScreenImage != null)
            {
                m_oScreenImage.Dispose();
                m_oScreenImage = null;
            }
            StartRenderTimer();
        }

        /// <summary>
        /// Draws grey dots over a page at the grid spacing scaled to screen size, skipping dots
        /// outside the clip. Nothing is drawn when the grid preference is off.
        /// </summary>
        private void DrawGrid(APDFGraphics pGraphics, PageView pPageView, BBRectangleF pClipRect)
        {
            if (APreferences.Keg.ShowGrid)
            {
                float width = m_oDocumentContext.GetTarget().GetScaledWidth(pPageView.Page);
                float height = m_oDocumentContext.GetTarget().GetScaledHeight(pPageView.Page);
                float screenX = pPageView.Offset.X;
                float screenY = pPageView.Offset.Y;
                float endX = screenX + width;
                float endY = screenY + height;


                float w;
                float h;
                // At 90 or 270 degrees the page's width and height are swapped. Any other value
                // keeps them as they are.
                int rotation = ((int)m_oDocumentContext.GetTarget().Rotation) % 360;
                switch(rotation)
                {
                    case 0:
                    case 180:
                    default:
                        w = pPageView.Page.Width;
                        h = pPageView.Page.Height;
                        break;
                    case 90:
                    case 270:
                        //swap for rotated pages
                        w = pPageView.Page.Height;
                        h = pPageView.Page.Width;
                        break;
                }
                //UnitsManager.GridSpacingInPoints gives the points spacing of the grid, dimensions should be in points
                var lines = AApplicationMac.Core.UnitsManager.GridSpacingInPoints;
                // Gives the grid cell count across the page in points; it can be fractional. A
                // 612-point page at 72-point spacing gives 8.5 columns.
                var numColumns = w / lines;
                var numRows = h / lines;
                // Gives the screen distance between dots. At a scaled width of 306 and 8.5
                // columns, the spacing is 36.
                var spacing = width / numColumns;

                //Used for centering the rows and columns when fractional 
                float remainingX = width - (int)numColumns * spacing;
                float remainingY = height - (int)numRows * spacing;

                rotation = ((int)m_oDocumentContext.GetTarget().Rotation) % 360;
                switch (rotation)
                {
                    case 90:
                        screenX += remainingX;
                        break;
                    case 180:
                        screenX += remainingX;
                        screenY += remainingY;
                        break;
                    case 270:
                        screenY += remainingY;
                        break;
                    //0 and range of doing nothing covered in the previous switch case
                }

                //Iteratively scales the spacing up until the smallest spacing appears in screen
                //The screen outlines of a document can appear tiny when zoomed out due
                //to the screen device pixel dimensions
                if (spacing < 16)
                {
                    // Doubles the spacing until it reaches at least 16, so dots never crowd
                    // together when zoomed out. For example, 9 becomes 18.
                    for(;spacing < 16;spacing *= 2)
                    { }
                }

                var documentCanvasSize = m_oDocumentContext.GetTarget().DocumentCanvas.Size;
                var viewBounds = m_oDocumentContext.GetTarget().DocumentCanvas.Size;

                // The clip is widened by half a dot on each side, so dots straddling its edge are
                // still drawn.
                var left = pClipRect.X - GRID_DOT_SIZE / 2;
                var top = pClipRect.Y - GRID_DOT_SIZE / 2;
                var right = pClipRect.Right + GRID_DOT_SIZE / 2; ;
                var bottom = pClipRect.Bottom + GRID_DOT_SIZE / 2; ;


                BBRectangleF gridpoint = new BBRectangleF(0, 0, GRID_DOT_SIZE, GRID_DOT_SIZE);

                var p = pGraphics.CreateGraphicsPath();
                // Collects every dot into one path, which is filled once with grey.
                for (float x = screenX; x < endX; x += spacing)
                {
                    for (float y = screenY; y < endY; y += spacing)
                    {
                        if (x > left && y > top && x < right && y < bottom)
                        {
                            gridpoint.X = x - GRID_DOT_SIZE / 2;
                            gridpoint.Y = y - GRID_DOT_SIZE / 2;
                            p.AddRectangle(gridpoint);
                        }
                    }
                }

                var b = pGraphics.CreateBrush(BBColor.Gray);


                    pGraphics.FillPath(b, p);

            }
        }

        /// <summary>
        /// Activates this view's view manager for the drag. It then enumerates the dragged items
        /// with no classes and an empty handler, using the option that clears images of items not
        /// enumerated.
        /// </summary>
        public override NSDragOperation DraggingEntered(NSDraggingInfo sender)
        {
            if (m_oDocumentContext.GetTarget() != null)
                AApplicationMac.Core.DocumentViewManager.DoActivate((m_oDocumentContext.GetTarget().DocumentCanvas as DocumentCanvas)!.ViewManager);

            sender.EnumerateDraggingItems(
                NSDraggingItemEnumerationOptions.ClearNonenumeratedImages,
                this,
                new NSPasteboardReading[0],
                new NSDictionary(),
                (NSDraggingItem item, nint index, ref bool stop) => { });

            var activeItem = AApplicationMac.Core.ToolChest.ActiveItem;
            // While the active tool chest item shows as a vertical list, drops onto the view are
            // refused.
            if (activeItem!=null && activeItem.DisplayMode==ToolChestItem.ToolChestItemDisplayMode.VerticalList)
               {
                    return NSDragOperation.None;
               }
            
            return NSDragOperation.Move;
        }

        public override NSDragOperation DraggingUpdated(NSDraggingInfo sender)
        {
            var activeItem = AApplicationMac.Core.ToolChest.ActiveItem;
            if (activeItem!=null && activeItem.DisplayMode==ToolChestItem.ToolChestItemDisplayMode.VerticalList)
            {
                return NSDragOperation.None;
            }
            
            var activeDocumentContext = AApplicationMac.Core.ActiveDocumentContext;
            // The drag location is converted from window coordinates into the canvas view, then
            // passed to the input manager as a drag.
            var location = (activeDocumentContext.DocumentCanvas as DocumentCanvas)!.DocumentCanvasView.ConvertPointFromView(sender.DraggingLocation, null);
            AApplicationMac.Core.InputManager.Drag (location.ToBBPointF () , 1);
            return NSDragOperation.Move;
        }


        public override bool PerformDragOperation(NSDraggingInfo sender)
        {
            var activeDocumentContext = AApplicationMac.Core.ActiveDocumentContext;
            var location = (activeDocumentContext.DocumentCanvas as DocumentCanvas)!.DocumentCanvasView.ConvertPointFromView (sender.DraggingLocation, null);
            // The drop is handled as a mouse-up at the drop point. Returning false tells AppKit
            // that no drop operation was performed.
            AApplicationMac.Core.InputManager.MouseUp (location.ToBBPointF () , 1);

            return false;
        }

        private void RegisterDragTypes()
        {
            // This is the only pasteboard type the view accepts in drags.
            RegisterForDraggedTypes(new [] {"Mirilix.Framework.View.Input.BBCopyItem"});
        }

        public override bool AcceptsFirstMouse(NSEvent theEvent)
        {
            // A click that activates the window is also delivered to the view.
            return true;
        }

        // Only override this if you don't use the NSMenu that comes from
        // the XIB to which you attach your NSView.
        public override NSMenu MenuForEvent(NSEvent theEvent)
        {
           // The view manager is activated before the input manager builds the menu for the event.
           AApplicationMac.Core.DocumentViewManager.DoActivate((m_oDocumentContext.GetTarget().DocumentCanvas as DocumentCanvas)!.ViewManager);
            return AApplicationMac.Core.InputManager.MenuForEvent(theEvent);
        }
    }
}
