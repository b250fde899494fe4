/*
 * Renders the document's fitted pages into an AppKit view, and either paints them live on the main
 * thread or shows a bitmap that is rendered on a timer thread. DrawRect fills white page
 * rectangles, then draws the cached screen image (or a partial build-up image), then annotations,
 * selection, control points, buttons and the grid. When the cached image is stale, a 20 ms
 * one-shot timer renders all pages into a new bitmap and then asks for a repaint. Progress events
 * from that render capture partial build-up images. A 250 ms settle timer, restarted on every
 * paint, reports when drawing has gone quiet.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using AppKit;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Fonts.TextData;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.PDFGraphicsTypes;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Spaces;
using Mirilix.PDF.Util;
using ValviDor.ViewModel.Core;
using CoreGraphics;
using Foundation;
using Mirilix.PDF.Dependencies;
using SelleTro.Framework;
using Mirilix.Core.Image;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework;
using Mac.Common.Application;
using Mac.Common.Extensions;
using PlatformCommon.ToolChest;

namespace Mac.Common
{
    /// <summary>
    /// A cocoaDrawing view implemented using CGBitmapContext and renders the active page
    /// ONLY.
    /// </summary>
    public partial class CGDrawingView :
        NSView,
        IMacRenderingView
    {
        #region Constants

        /// <summary>
        /// Delay in milliseconds before the one-shot render timer fires and rebuilds the cached
        /// screen image.
        /// </summary>
        private const int RENDER_WAIT = 20;
        /// <summary>
        /// Millisecond limit for a full background render; below it, later paints draw pages live
        /// instead of from the cache.
        /// </summary>
        private const int BUFFER_THRESHOLD = 33;
        /// <summary>
        /// Extra milliseconds allowed when the timing comes from DrawRealTime itself, giving a
        /// combined limit of 183 ms.
        /// </summary>
        private const int BUFFER_THRESHOLD_TOLERANCE = 150;
        /// <summary>
        /// Identifier passed to the page collection's priority lock. DrawRealTime enters with it,
        /// and CancelRender and DrawNormal abort with it.
        /// </summary>
        private const float DRAW_ID = 2f;
        private const float DRAW_ID_SWEETEN = 2.1f;
        /// <summary>
        /// Milliseconds of paint inactivity after which DoDocumentContextSettled is raised.
        /// </summary>
        private const int SETTLER_WAIT = 250;

        #endregion

        #region Fields

        /// <summary>
        /// Held weakly so the view does not keep its document context alive.
        /// </summary>
        private WeakReference<PlatformCommon.DocumentContext> m_oDocumentContext;

        /// <summary>
        /// When true, DrawNormal paints pages directly instead of using m_oScreenImage. It is set
        /// from render timings and cleared when a live draw does not fit.
        /// </summary>
        private bool m_bDrawRealTime;

        private System.Timers.Timer m_oRenderTimer;
        /// <summary>
        /// Last complete background render, used by DrawNormal and DrawBuildUp until it is replaced
        /// or disposed.
        /// </summary>
        private ScreenImage m_oScreenImage;
        /// <summary>
        /// Frame size cached by FrameChanged; the timer thread reads this instead of the view's
        /// Frame to size its bitmap.
        /// </summary>
        private CGRect m_rFrame;
        private System.Timers.Timer m_oSettleTimer;
        /// <summary>
        /// Snapshot of a render still in progress. While it is non-null, DrawRect takes the
        /// build-up path.
        /// </summary>
        private ScreenImage m_oBuildUpImage;
        /// <summary>
        /// Non-null only while DrawInThread is rendering; it also serves as the lock that guards
        /// its own replacement.
        /// </summary>
        private ThreadDrawingContext m_oThreadDrawingContext;

        /// <summary>
        /// Serializes background renders so only one DrawInThread runs at a time.
        /// </summary>
        private Object m_oSyncRoot;
        /// <summary>
        /// Guards m_oBuildUpImage, which is written from progress callbacks and the timer thread
        /// and read during paints.
        /// </summary>
        private Object m_oBuildupSyncRoot;
        private PlatformCommon.ControlPointRenderer m_oControlPointRenderer;
        private NSObject _frameChangedObserver;
        private bool _disposed;
        private readonly IPDFGraphicsFactory m_oPDFGraphicsFactory = ApplePDFGraphicsFactory.Instance;

        #endregion

        #region Ctor

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="pContext"></param>
        public CGDrawingView(PlatformCommon.DocumentContext pContext)
        {
            // Snapshot of a render still in progress. While it is non-null, DrawRect takes the
            // build-up path.
            m_oDocumentContext = new WeakReference<PlatformCommon.DocumentContext>(pContext);

            m_bDrawRealTime = false;

            // AutoReset is false, so each StartRenderTimer yields at most one render.
            m_oRenderTimer = new System.Timers.Timer(RENDER_WAIT);
            m_oRenderTimer.AutoReset = false;
            m_oRenderTimer.Elapsed += RenderTimer_Elapsed;

            // AutoReset keeps its default here; the Elapsed handler disables the timer itself, so
            // it fires once per start.
            m_oSettleTimer = new System.Timers.Timer(SETTLER_WAIT);
            m_oSettleTimer.Enabled = false;
            m_oSettleTimer.Elapsed += m_oSettleTimer_Elapsed;

            // Passing this as the sender limits the observer to this view's own frame changes.
            _frameChangedObserver = NSNotificationCenter.DefaultCenter.AddObserver(NSView.FrameChangedNotification,
                FrameChanged, this);

            // Static events; UnHookEvents must remove these handlers or the view stays reachable
            // from them.
            Mirilix.Framework.Redline.Core.Documents.OnProgressDraw += Documents_OnProgressDraw;
            Mirilix.Framework.Redline.Core.Documents.OnDocSaved += Documents_OnDocSaved;

            m_oSyncRoot = new object();
            m_oBuildupSyncRoot = new object();
            m_oControlPointRenderer = new PlatformCommon.ControlPointRenderer();

            RegisterDragTypes();
        }

        #endregion

        #region IMacRenderingView interface

        /// <summary>
        /// Returns this object as an NSView object
        /// </summary>
        public NSView AsNSView()
        {
            return this;
        }

        /// <summary>
        /// Unhooks all the events for this object.
        /// </summary>
        public void UnHookEvents()
        {
            // The timer is stopped before aborting, so no new render begins right after the
            // running one is cancelled.
            StopRenderTimer();
            CancelRender();

            Mirilix.Framework.Redline.Core.Documents.OnProgressDraw -= Documents_OnProgressDraw;
            Mirilix.Framework.Redline.Core.Documents.OnDocSaved -= Documents_OnDocSaved;

            // Removes the frame observer added in the constructor.
            NSNotificationCenter.DefaultCenter.RemoveObserver(_frameChangedObserver);
        }

        #endregion

        #region Events

        /// <summary>
        /// Called when the frame rectangle changes.
        /// </summary>
        /// <param name="pNotification"></param>
        public void FrameChanged(NSNotification pNotification)
        {
            // A render sized for the old frame is aborted before the new size is stored for the
            // next render.
            CancelRender();
            m_rFrame = (pNotification.Object as NSView).Frame;
        }

        #endregion

        #region NSView overrides

        /// <summary>
        /// A flipped view puts the origin at top-left with y growing downward, matching the page
        /// offsets used throughout.
        /// </summary>
        public override bool IsFlipped
        {
            get
            {
                return true;
            }
        }

        public int ProgressID
        {
            get { return (m_oDocumentContext.GetTarget().DocumentCanvas as Windows.View.DocumentCanvas).ProgressID; }
        }

        #endregion

        #region Privates

        /// <summary>
        /// Runs on a timer thread once SETTLER_WAIT passes with no further StartSettler call.
        /// </summary>
        private void m_oSettleTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            m_oSettleTimer.Enabled = false;
            PlatformCommon.PlatformRedlineBase.Platform.DoDocumentContextSettled(m_oDocumentContext.GetTarget());
        }

        /// <summary>
        /// Stopping before starting restarts the countdown, so each paint pushes the settle event
        /// another 250 ms out.
        /// </summary>
        internal void StartSettler()
        {
            m_oSettleTimer.Stop();
            m_oSettleTimer.Start();
        }

        /// <summary>
        /// Starts the private render timer.
        /// </summary>
        private void StartRenderTimer()
        {
            m_oRenderTimer.Enabled = true;
        }

        /// <summary>
        /// Stops the private render timer.
        /// </summary>
        private void StopRenderTimer()
        {
            m_oRenderTimer.Enabled = false;
        }

        /// <summary>
        /// Callback for private timer
        /// </summary>
        private void RenderTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            StopRenderTimer();
            // Pages are fitted to the cached frame height because the view's Frame is not read
            // from this thread.
            List<PageView> pageViews = m_oDocumentContext.GetTarget().GetFitPages((int)m_rFrame.Height);
            lock (m_oSyncRoot)
            {
                DrawInThread(pageViews);
                // The build-up image is dropped once the full render is done, so the next DrawRect
                // takes the normal path.
                lock (m_oBuildupSyncRoot)
                {
                    m_oBuildUpImage = null;
                }
            }
            BeginInvokeOnMainThread(() =>
            {
                // The view may be disposed between the render and this main-thread callback.
                if (_disposed) { return; }
                NeedsDisplay = true;
            });
        }

        public void CancelRender()
        {
            // Aborts whatever holds the page lock under DRAW_ID, such as a DrawRealTime render in
            // progress.
            m_oDocumentContext.GetTarget().Document.Pages.PriorityLockAbort(DRAW_ID);
        }

        protected override void Dispose(bool disposing)
        {
            _disposed = true;
            base.Dispose(disposing);
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Overrides the NSView's DrawRect functionality.
        /// </summary>
        /// <param name="dirtyRect"></param>
        public override void DrawRect(CGRect dirtyRect)
        {
            try
            {
                // Wraps the current AppKit Quartz context so the shared PDF graphics code can
                // paint into it.
                PDFGraphicsCG graphics = new PDFGraphicsCG(NSGraphicsContext.CurrentContext.GraphicsPort);

                List<PageView> pageViews = m_oDocumentContext.GetTarget().GetFitPages((int)Frame.Height);

                // White pages go down first so the cached bitmap or live drawing lands on top of
                // them.
                DrawWhitePages(graphics, pageViews);

                // A build-up snapshot exists only while a background render is reporting progress,
                // and it takes priority over normal drawing.
                if (m_oBuildUpImage != null)
                {
                    DrawBuildUp(graphics, pageViews, dirtyRect.ToBBRectF());
                }
                else
                {
                    DrawNormal(graphics, pageViews, dirtyRect.ToBBRectF());
                }
                // Input-manager overlays are painted last, above pages and annotations.
                SupplementalPaint(graphics);
                StartSettler();
                Mac.Common.Application.AApplicationMac.Core.PageManager.DoDocumentViewRefreshed(m_oDocumentContext.GetTarget(), pageViews);
            }
            catch (Exception ex)
            {
                // Errors are reported and swallowed so a failed paint does not propagate into
                // AppKit.
                PDFUtil.Report.Err(ex);
            }
        }

        private void SupplementalPaint(APDFGraphics g)
        {
            AApplicationMac.Core.InputManagerInterface.Paint(m_oDocumentContext.GetTarget().DocumentCanvas as Mirilix.Framework.Views.IDocumentCanvas, g);
        }

        /// <summary>
        /// Normal rendering method for a document view.
        /// </summary>
        private void DrawNormal(APDFGraphics pGraphics, List<PageView> pPageViews, BBRectangleF pDirtyRect)
        {
            // Any pending render is cancelled; it is restarted below only if the cache still turns
            // out to be stale.
            StopRenderTimer();
            pGraphics.PushGS(GSCloneEnum.All);
            m_oDocumentContext.GetTarget().Document.Pages.PriorityLockAbort(DRAW_ID);
            // Live drawing is tried first. If a page draw reports it did not fit, the flag is
            // cleared and this paint falls back to the cached image.
            if (m_bDrawRealTime && !DrawRealTime(pGraphics, pPageViews))
            {
                m_bDrawRealTime = false;
            }
            // The cached image is drawn even when stale. A stale cache schedules a background
            // render whose completion triggers another paint.
            if (!m_bDrawRealTime && !DrawImageFromThread(pGraphics, pDirtyRect))
            {
                StartRenderTimer();
            }
            pGraphics.PopGS();
            // Annotations are drawn after PopGS so they do not inherit any state left by page
            // drawing.
            TryDrawAnnotations(pGraphics, pPageViews, pDirtyRect);
        }

        /// <summary>
        /// Draws the annotations and text selection.
        /// </summary>
        private bool TryDrawAnnotations(APDFGraphics pGraphics, List<PageView> pPageViews, BBRectangleF pDirtyRect)
        {
            DrawAnnotationsAndTextSelection(pGraphics, pPageViews, pDirtyRect);
            return true;
        }
        /// <summary>
        /// Draws the build up and screenImage.
        /// </summary>
        private void DrawBuildUp(APDFGraphics pGraphics, List<PageView> pPageViews, BBRectangleF pDirtyRect)
        {
            // Only the build-up image needs this lock because progress callbacks replace it
            // concurrently.
            lock (m_oBuildupSyncRoot)
            {
                // The partial build-up is drawn first and the last complete screen image is drawn
                // over it.
                DrawScreenImage(pGraphics, m_oBuildUpImage);
            }
            DrawScreenImage(pGraphics, m_oScreenImage);
            TryDrawAnnotations(pGraphics, pPageViews, pDirtyRect);
        }

        private void DrawScreenImage(APDFGraphics pGraphics, ScreenImage pScreenImage)
        {
            if (pScreenImage != null)
            {
                pScreenImage.Draw(pGraphics,
                    m_oDocumentContext.GetTarget().ScreenOffset,
                    m_oDocumentContext.GetTarget().Scale,
                    m_oDocumentContext.GetTarget().ActivePageIndex);
            }
        }
        /// <summary>
        /// Draws the image from the draw thread
        /// </summary>
        private bool DrawImageFromThread(APDFGraphics pGraphics, BBRectangleF pRect)
        {
            DrawScreenImage(pGraphics, m_oScreenImage);
            // The image is drawn regardless; a false return only tells DrawNormal to schedule a
            // fresh render.
            return !ScreenImageNeedsRedraw(pRect);
        }

        /// <summary>
        /// Checks if the screenImage is dirty.
        /// </summary>
        private bool ScreenImageNeedsRedraw(BBRectangleF pRect)
        {
            // With no cached image and no render in progress, the default true forces a render.
            bool redraw = true;
            if (m_oScreenImage != null)
            {
                redraw = IsOffsetAndScaleChanged(m_oScreenImage.DocumentContextOffset,
                                                 m_oDocumentContext.GetTarget().Scale,
                                                 m_oScreenImage.ActivePageIndex);
                // A frame larger than the bitmap in either dimension also needs a new render. A
                // smaller frame can reuse the bitmap.
                if ((int)m_rFrame.Width > m_oScreenImage.Width ||
                    (int)m_rFrame.Height > m_oScreenImage.Height)
                {
                    redraw = true;
                }
            }
            // While a render is running, the check is made against that render's parameters. Its
            // result replaces the one from the cached image, so a matching in-flight render
            // suppresses a new one.
            if (m_oThreadDrawingContext != null)
            {
                lock (m_oThreadDrawingContext)
                {
                    // Checked again inside the lock because DrawInThread sets this field to null
                    // under the same lock.
                    if (m_oThreadDrawingContext != null)
                    {
                        redraw = IsOffsetAndScaleChanged(m_oThreadDrawingContext.Offset,
                                                         m_oThreadDrawingContext.Scale,
                                                         m_oThreadDrawingContext.ActivePageIndex);
                    }
                }
            }
            return redraw;
        }

        /// <summary>
        /// Checks if the Scale or offset of the object that was passed in changed.
        /// </summary>
        private bool IsOffsetAndScaleChanged(BBPointF pOffset, float pScale, int pPageIndex)
        {
            // The three helpers each return true on a match. The result is false only when offset,
            // scale and page all equal the current context, and true if any one differs.
            if (IsOffsetChanged(pOffset) && IsScaleChanged(pScale) && IsPageChanged(pPageIndex))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if the scale value passed in changed.
        /// </summary>
        private bool IsScaleChanged(float pScale)
        {
            // Returns true when the given scale equals the current one under BBMath.Equals.
            return BBMath.Equals(pScale, m_oDocumentContext.GetTarget().Scale);
        }

        /// <summary>
        /// Checks if the offset passed-in changed.
        /// </summary>
        private bool IsOffsetChanged(BBPointF pOffset)
        {
            // Returns true when ComparePoint finds the given offset equal to the current screen
            // offset.
            return PDFUtil.ComparePoint(pOffset, m_oDocumentContext.GetTarget().ScreenOffset);
        }

        /// <summary>
        /// Checks if the pageIndex passed-in changed.
        /// </summary>
        private bool IsPageChanged(int pPageIndex)
        {
            // Returns true when the given index equals the active page index.
            return m_oDocumentContext.GetTarget().ActivePageIndex == pPageIndex;
        }

        /// <summary>
        /// Draws the annotations and text selection
        /// </summary>
        private void DrawAnnotationsAndTextSelection(APDFGraphics pGraphics, List<PageView> pPageViews, BBRectangleF pClipRect)
        {
            foreach (PageView pageView in pPageViews)
            {
                PlatformCommon.DocumentContext docContext = m_oDocumentContext.GetTarget();
                // Spaces are painted only on the active page; the other steps run for every fitted
                // page.
                if (pageView.Page == docContext.ActivePage)
                {
                    foreach (Space space in pageView.Page.Spaces)
                    {
                        PaintSpace(pGraphics, space);
                    }
                }

                AApplicationMac.Core.DrawViewports(pageView.Page, pGraphics, docContext);

                // The outer state holds only the page offset, so control points drawn below use
                // page-offset coordinates.
                pGraphics.PushGS(GSCloneEnum.All);

                pGraphics.TranslateTransform(pageView.Offset.X, pageView.Offset.Y);
                // The inner state takes the PDF scale, rotation and flip applied by the annotation
                // routine, and drops them before control points are drawn.
                pGraphics.PushGS(GSCloneEnum.All);
                // The screen clip rectangle is converted into PDF page space so it can be tested
                // against annotation rectangles.
                DrawAnnotationsAnsTextSelectionNoLock(pageView.Page,
                                   pGraphics,
                                   pageView.ScreenToPDF(docContext.Rotation, docContext.Scale, pClipRect, Mirilix.Core.Framework.AFramework.BaseScaleX, Mirilix.Core.Framework.AFramework.BaseScaleY),
                                   ProgressID,
                                   docContext.Rotation,
                                   docContext.Scale,
                                   Mirilix.Framework.Redline.BaseScaleX);
                pGraphics.PopGS();

                if (docContext.ActivePageIndex == pageView.Page.Index)
                {
                    DrawControlPoints(pGraphics);
                }
                pGraphics.PopGS();
                // These run after the outer PopGS, so they draw in view coordinates rather than
                // page-offset coordinates.
                DrawDownAnnotations(pageView.Page, pGraphics);
                AApplicationMac.Core.PlatformFactory.GetMarkupButtonManager().DrawButtons(docContext, pageView.Page, pGraphics);
                // The grid is clipped against the whole view bounds, not the dirty rectangle.
                DrawGrid(pGraphics, pageView, Bounds.ToBBRectF());
            }
        }

        /// <summary>
        /// draws annotations and text selection, must own page lock
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pGraphics"></param>
        /// <param name="clipRect"></param>
        /// <param name="progressId"></param>
        /// <param name="DocRotation"></param>
        /// <param name="scale"></param>
        /// <param name="baseScale"></param>
        private void DrawAnnotationsAnsTextSelectionNoLock(Page page,
                                       APDFGraphics pGraphics,
                                       BBRectangleF clipRect,
                                       int progressId,
                                       int DocRotation,
                                       float scale,
                                       float baseScale)
        {
            float w = page.Width;
            float h = page.Height;
            // For 90 or 270 degrees the on-screen width and height swap. A 612 by 792 page at 90
            // degrees gives w 792 and h 612, so the centre becomes (396, 306) before scaling.
            if ((DocRotation % 180) == 90)
            {
                float t = w;
                w = h;
                h = t;
            }
            pGraphics.ScaleTransform(scale, scale);
            pGraphics.TranslateTransform(w / 2, h / 2);
            // Rotation is applied around the page centre and combines the page's own Rotate value
            // with the document rotation.
            pGraphics.RotateTransform((page.Rotate + DocRotation) % 360);
            // Always flip based on bottom left origin.
            pGraphics.ScaleTransform(1, -1);
            // translate to bottom corner and then to the middle
            pGraphics.TranslateTransform(-page.CropBox.X, -page.CropBox.Y);
            // After the flip, moving by the negative crop-box origin and half its size puts the
            // crop box's centre at the rotation centre.
            pGraphics.TranslateTransform(page.CropBox.Width / -2, page.CropBox.Height / -2);
            page.Annotations.Load(false, true);
            foreach (Annotation annot in page.Annotations.AnnotationsWithRemote)
            {
                // Hidden annotations and those outside the PDF-space clip are skipped. Each drawn
                // annotation gets its own state push so its transforms do not leak into the next.
                if (!annot.Hidden && clipRect.IntersectsWith(annot.Rect))
                {
                    pGraphics.PushGS(GSCloneEnum.All);
                    DrawParams oParamsAnnot = new DrawParams();
                    oParamsAnnot.Dim = annot.Dim;
                    annot.Draw(pGraphics, clipRect, DocRotation, scale, baseScale, false, oParamsAnnot);
                    pGraphics.PopGS();
                }
            }
            if (page.IsTextLoaded)
            {
                if (page.TextData.IsTextSelected)
                {
                    // All selected text metrics are added to one path and filled in a single call.
                    List<PDFTextSelectionMetric> metrics = page.TextData.GetSelectedTextMetrics();
                    IPDFGraphicsPath path = pGraphics.CreateGraphicsPath();
                    foreach (PDFTextSelectionMetric metric in metrics)
                    {
                        metric.UpdateSelection(path);
                    }
                    IPDFBrush selectBrush = pGraphics.CreateBrush(GraphicUtil.SELECT_COLOR);
                    // Alternating (even-odd) fill means overlapping selection areas toggle
                    // coverage instead of adding up.
                    path.FillMode = PDFFillMode.Alternating;
                    pGraphics.FillPath(selectBrush, path);
                    path.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws annotations that need to be drawn after markup buttons and viewports
        /// </summary>
        /// <param name="pPage"></param>
        private void DrawDownAnnotations(Page pPage, APDFGraphics g)
        {
        }

        /// <summary>
        /// Draws the control points on the active page
        /// </summary>
        /// <param name="pGraphics"></param>
        private void DrawControlPoints(APDFGraphics pGraphics)
        {
            List<Annotation> annots = m_oDocumentContext.GetTarget().ActiveAnnotations;
            if (annots != null)
            {
                // The index is passed with each annotation to the control-point renderer.
                for (int i = 0; i < annots.Count; i++)
                {
                    Annotation annot = annots[i];
                    m_oControlPointRenderer.DrawControlPoints(pGraphics, annot, i, false);
                }
            }
        }

        /// <summary>
        /// Draws all the white pages.
        /// </summary>
        private void DrawWhitePages(APDFGraphics pGraphics, List<PageView> pPageViews)
        {
            foreach (PageView pageView in pPageViews)
            {
                pGraphics.PushGS(GSCloneEnum.All);
                pGraphics.TranslateTransform(pageView.Offset.X, pageView.Offset.Y);
                // The rectangle uses the page size at the current scale, drawn at the page's
                // screen offset.
                var pageRect = new BBRectangleF(0f, 0f,
                                       m_oDocumentContext.GetTarget().GetScaledWidth(pageView.Page),
                                       m_oDocumentContext.GetTarget().GetScaledHeight(pageView.Page)
                                       );
                pGraphics.FillColor = BBColor.White;
                pGraphics.FillRectangle(pageRect);
                // The active page also gets an outline just outside its white rectangle.
                if (m_oDocumentContext.GetTarget().ActivePageIndex == pageView.Page.Index)
                {
                    DrawActivePageOutLine(new BBRectangleF(0f, 0f,
                        m_oDocumentContext.GetTarget().GetScaledWidth(pageView.Page),
                        m_oDocumentContext.GetTarget().GetScaledHeight(pageView.Page)),
                        pGraphics);
                }
                pGraphics.PopGS();
            }
        }

        #endregion

        #region Drawing Thread

        /// <summary>
        /// (re)Caches screenImage in the draw thread.
        /// </summary>
        private void DrawInThread(List<PageView> pPageViews)
        {
            // Offset, scale and active page are captured once, so the new image records exactly
            // the parameters it was rendered with.
            BBPointF offset = m_oDocumentContext.GetTarget().ScreenOffset;

            float scale = m_oDocumentContext.GetTarget().Scale;
            int activePageIndex = m_oDocumentContext.GetTarget().ActivePageIndex;
            int width = (int)m_rFrame.Width;
            int height = (int)m_rFrame.Height;

            PDFGraphicsCG g = new PDFGraphicsCG((CGContext)null);
            // An offscreen RGB bitmap at 8 bits per component and 4 bytes per pixel; an 800 by 600
            // frame gives 3200 bytes per row.
            g.CreateScaledBackgroundGraphics(width, height, 8, width * 4, CGColorSpace.CreateDeviceRGB());
            g.ScaleTransform(Mirilix.Framework.Redline.Core.BaseDeviceScale, Mirilix.Framework.Redline.Core.BaseDeviceScale);
            // Publishing this lets progress callbacks snapshot the partly drawn bitmap and lets
            // ScreenImageNeedsRedraw compare against this render.
            m_oThreadDrawingContext = new ThreadDrawingContext(offset, scale, g.RawGraphics as CGBitmapContext, activePageIndex);

            Stopwatch oStopwatch = new Stopwatch();

            oStopwatch.Start();
            // Timed separately from DrawRealTime's own timing. The outer time, tested against the
            // stricter limit, decides the flag when the render completes.
            bool bFitsInBuffer = DrawRealTime(g, pPageViews);
            oStopwatch.Stop();

            // If a page reported that it did not fit, the previous screen image is kept and the
            // new bitmap is thrown away.
            if (bFitsInBuffer)
            {
                var img = (g.RawGraphics as CGBitmapContext).ToImage();
                if (m_oScreenImage != null)
                {
                    m_oScreenImage.Dispose();
                }
                m_oScreenImage = new ScreenImage(offset, img, scale, activePageIndex);

                DisposeBuildUpImage();
                // For example, a 20 ms render turns live drawing on and a 40 ms render turns it
                // off.
                SetRealTimeDraw(oStopwatch.ElapsedMilliseconds);
            }
            lock (m_oBuildupSyncRoot)
            {
                m_oBuildUpImage = null;
            }
            // The context is cleared under its own lock so code holding that lock in
            // ScreenImageNeedsRedraw or progress callbacks sees a consistent value.
            if (m_oThreadDrawingContext != null)
            {
                lock (m_oThreadDrawingContext)
                {
                    m_oThreadDrawingContext = null;
                }
            }

            g.Dispose();
        }

        /// <summary>
        /// Draws on the thread.
        /// </summary>
        private bool DrawRealTime(APDFGraphics pGraphics, List<PageView> pPageViews)
        {
            // Entered with DRAW_ID so CancelRender can abort this draw; the finally block always
            // releases it.
            m_oDocumentContext.GetTarget().Document.Pages.PriorityLockEnter(DRAW_ID);
            bool bFitsInBuffer = false;
            try
            {
            Stopwatch oStopwatch = new Stopwatch();
            oStopwatch.Start();
            foreach (PageView pageView in pPageViews)
            {
                pGraphics.PushGS(GSCloneEnum.All);
                pGraphics.TranslateTransform(pageView.Offset.X, pageView.Offset.Y);
                DimmerViewModel dvm = m_oDocumentContext.GetTarget().DimmerViewModel;
                // Pages are drawn without annotations, which are painted separately and are not
                // baked into the cached bitmap.
                bFitsInBuffer = pageView.Page.Draw(pGraphics,
                                               BBRectangleF.Empty,
                                               ProgressID,
                                               m_oDocumentContext.GetTarget().Scale,
                                               Mirilix.Framework.Redline.BaseScaleX,
                                               new DrawParams
                                               {
                                                   DrawAnnotations = false,
                                                   Dim = dvm.Enabled
                                               }
                                               );
                pGraphics.PopGS();

                // Drawing stops at the first page that reports it did not fit, and that false
                // result is returned.
                if (!bFitsInBuffer)
                {
                    break;
                }
            }
            oStopwatch.Stop();
            if (bFitsInBuffer)
            {
                // Only complete draws update the flag. For example, 100 ms stays under 183 ms and
                // keeps live drawing on.
                SetRealTimeDrawWithBuffer(oStopwatch.ElapsedMilliseconds);
            }
            }
            finally
            {
                m_oDocumentContext.GetTarget().Document.Pages.PriorityLockExit(DRAW_ID);
            }
            return bFitsInBuffer;
        }

        /// <summary>
        /// Sets the private bool for real time drawing based on the time (in milli seconds)
        /// that was passed-in.
        /// </summary>
        /// <param name="pMilliseconds"></param>
        private void SetRealTimeDraw(long pMilliseconds)
        {
            // Strict limit: 32 ms or less keeps real-time drawing, 33 ms turns it off.
            m_bDrawRealTime = pMilliseconds < BUFFER_THRESHOLD;
        }

        /// <summary>
        /// Sets the private bool for real time drawing based on the time (in milli seconds)
        /// that was passed-in, including the RealTimeDrawTolerance.
        /// </summary>
        /// <param name="pMilliseconds"></param>
        private void SetRealTimeDrawWithBuffer(long pMilliseconds)
        {
            m_bDrawRealTime = pMilliseconds < (BUFFER_THRESHOLD + BUFFER_THRESHOLD_TOLERANCE);
        }
        #endregion

        #region Active Page

        /// <summary>
        /// Draws the active page outline.
        /// </summary>
        /// <param name="pPageRect"></param>
        /// <param name="pGraphics"></param>
        private void DrawActivePageOutLine(BBRectangleF pPageRect, APDFGraphics pGraphics)
        {
            // Grows the rectangle by half a unit on every side. A 100 by 200 page becomes (-0.5,
            // -0.5, 101, 201), so the outline sits on the page edge.
            BBRectangleF rect = new BBRectangleF(pPageRect.X - 0.5f, pPageRect.Y - 0.5f, pPageRect.Width + 1, pPageRect.Height + 1);

            pGraphics.StrokeColor = BBColor.BB_BLUE10;
            pGraphics.DrawRectangle(rect);
        }

        #endregion

        #region build up draw stuff

        private void DisposeBuildUpImage()
        {
            lock (m_oBuildupSyncRoot)
            {
                // The image is disposed but the field is left set; callers assign a new image or
                // null afterwards.
                if (m_oBuildUpImage != null)
                {
                    m_oBuildUpImage.Dispose();
                }
            }
        }

        private void Documents_OnProgressDraw(Page pPage, float pProgress, int pProgressID)
        {
            try
            {
                // Progress is handled only while a background render is running and only for this
                // view's progress id.
                if (m_oThreadDrawingContext != null)
                {
                    if (pProgressID == this.ProgressID)
                    {
                        lock (m_oThreadDrawingContext)
                        {
                            DisposeBuildUpImage();
                            lock (m_oBuildupSyncRoot)
                            {
                                // The snapshot is taken from the partly drawn bitmap of the
                                // current background render.
                                m_oBuildUpImage = new ScreenImage(m_oThreadDrawingContext);
                            }
                            BeginInvokeOnMainThread(() =>
                            {
                                // Runs on the main thread and invalidates only the parts of the
                                // snapshot not already covered by the cached screen image.
                                var rects = GetRectsToUpdate();
                                foreach (BBRectangleF rect in rects)
                                {
                                    SetNeedsDisplayInRect(rect.ToRect());
                                }
                            });
                        }
                    }
                }
            }
            catch (Exception oEx)
            {
                DisposeBuildUpImage();
                PDFUtil.Report.Err(oEx);
            }
        }

        private List<BBRectangleF> GetRectsToUpdate()
        {
            lock (m_oBuildupSyncRoot)
            {
                var rects = new List<BBRectangleF>();
                PlatformCommon.DocumentContext oDocCtx = m_oDocumentContext.GetTarget();
                // An empty list means nothing is invalidated.
                if (m_oBuildUpImage == null || oDocCtx == null)
                {
                    return rects;
                }
                BBPointF offSet = oDocCtx.ScreenOffset;
                float scale = oDocCtx.Scale;
                BBRectangleF rectToDrawTo = m_oBuildUpImage.GetRectToDrawTo(offSet, scale);
                // With no cached image, or one for a different page, the whole build-up area is
                // redrawn.
                if (m_oScreenImage == null || m_oScreenImage.ActivePageIndex != m_oBuildUpImage.ActivePageIndex)
                {
                    rects.Add(rectToDrawTo);
                    return rects;
                }
                return RectsNotIntersecting(m_oScreenImage.GetRectToDrawTo(offSet, scale), rectToDrawTo);
            }
        }

        /// <summary>
        /// Returns up to four strips of the outer rectangle outside its intersection with the inner
        /// one. For outer (0,0,100,100) and inner (20,0,100,100), the intersection is
        /// (20,0,80,100), so only the left strip (0,0,20,100) remains.
        /// </summary>
        private List<BBRectangleF> RectsNotIntersecting(BBRectangleF pInner, BBRectangleF pOuter)
        {
            BBRectangleF interRect = BBRectangleF.Intersect(pInner, pOuter);
            BBRectangleF leftRect = new BBRectangleF(pOuter.X, pOuter.Y, interRect.X - pOuter.X, pOuter.Height);
            BBRectangleF topRect = new BBRectangleF(interRect.X, pOuter.Y, interRect.Width, interRect.Y - pOuter.Y);
            BBRectangleF bottomRect = new BBRectangleF(interRect.X, interRect.Bottom, interRect.Width, pOuter.Bottom - interRect.Bottom);
            BBRectangleF rightRect = new BBRectangleF(interRect.Right, pOuter.Y, pOuter.Right - interRect.Right, pOuter.Height);
            List<BBRectangleF> rectsToUpdate = new List<BBRectangleF>();
            AddRect(leftRect, rectsToUpdate);
            AddRect(topRect, rectsToUpdate);
            AddRect(bottomRect, rectsToUpdate);
            AddRect(rightRect, rectsToUpdate);
            return rectsToUpdate;
        }

        private void AddRect(BBRectangleF pRect, List<BBRectangleF> pRects)
        {
            // Zero or negative sizes come from sides where the intersection touches the outer
            // edge, and they are dropped.
            if (pRect.Width > 0 && pRect.Height > 0)
            {
                pRects.Add(pRect);
            }
        }

        #endregion

        #region Doc Saved

        private void Documents_OnDocSaved(Document pDocument)
        {
            ForceRedraw();
        }

        /// <summary>
        /// Brute forces a refresh on the view.
        /// </summary>
        public void ForceRedraw()
        {
            // Dropping the cached image makes ScreenImageNeedsRedraw return true unless a render
            // is in progress, so the timer render rebuilds it.
            CancelRender();
            if (m_oScreenImage != null)
            {
                m_oScreenImage.Dispose();
                m_oScreenImage = null;
            }
            StartRenderTimer();
        }

        #endregion

        #region Grid Drawing

        private void DrawGrid(APDFGraphics pGraphics, PageView pPageView, BBRectangleF pClipRect)
        {
            if (APreferences.Keg.ShowGrid)
            {
                var viewController = m_oDocumentContext.GetTarget();
                float scaledPageWidth = viewController.GetScaledWidth(pPageView.Page);
                float scaledPageHeight = viewController.GetScaledHeight(pPageView.Page);

                float pageXOrigin = pPageView.Offset.X;
                float pageYOrigin = pPageView.Offset.Y;

                float pageXEnd = pageXOrigin + scaledPageWidth;
                float pageYEnd = pageYOrigin + scaledPageHeight;
                int rotation = viewController.Rotation % 360;
                // At 90 or 270 degrees the page's width and height swap to match the rotated
                // display.
                float Width = (rotation == 90 || rotation == 270) ? pPageView.Page.Height : pPageView.Page.Width;
                float Height = (rotation == 90 || rotation == 270) ? pPageView.Page.Width : pPageView.Page.Height;
                float space = (float)AApplicationMac.Core.UnitsManager.GridSpacingInPoints;
                float numHorizontal = Width / space;
                float numVertical = Height / space;
                // One spacing value is derived from the width and used for both axes. For a
                // 612-point-wide page, 72-point spacing and a scaled width of 612, this gives 8.5
                // cells of 72 units.
                float scaledSpace = scaledPageWidth / numHorizontal;
                // Leftover after the last whole cell; in the example, 612 - 8 * 72 = 36.
                float xAdj = scaledPageWidth - (int)numHorizontal * scaledSpace;
                float yAdj = scaledPageHeight - (int)numVertical * scaledSpace;
                rotation = viewController.Rotation % 360;
                // For rotated pages the origin shifts by the leftover so the grid stays aligned to
                // the page's unrotated origin corner.
                switch (rotation)
                {
                    case 90:
                        pageXOrigin += xAdj;
                        break;
                    case 180:
                        pageXOrigin += xAdj;
                        pageYOrigin += yAdj;
                        break;
                    case 270:
                        pageYOrigin += yAdj;
                        break;
                    default: break;
                }

                const float MIN_GRIDSPACING = 16;
                // Spacing is doubled until it reaches 16 screen units, so a spacing of 5 becomes
                // 10, then 20.
                if (scaledSpace < MIN_GRIDSPACING)
                {
                    while (scaledSpace < MIN_GRIDSPACING)
                        scaledSpace *= 2;
                }

                // The clip is widened by one unit so 2-unit dots centred on points near the edge
                // are still kept.
                float left = pClipRect.X - 1;
                float top = pClipRect.Y - 1;
                float right = pClipRect.Right + 1;
                float bottom = pClipRect.Bottom + 1;

                var dot = new BBRectangleF(0, 0, 2, 2);
                IPDFGraphicsPath path = pGraphics.CreateGraphicsPath();
                for (float y = pageYOrigin; y < pageYEnd; y += scaledSpace)
                {
                    for (float x = pageXOrigin; x < pageXEnd; x += scaledSpace)
                    {
                        if ((x > left && y > top) && (x < right && y < bottom))
                        {
                            // Each dot is a 2 by 2 square centred on the grid point, and all dots
                            // are filled in one call.
                            dot.X = x - 1;
                            dot.Y = y - 1;
                            path.AddRectangle(dot);
                        }
                    }
                }
                IPDFBrush gridBrush = pGraphics.CreateBrush(BBColor.Gray);
                pGraphics.FillPath(gridBrush, path);
            }
        }
        #endregion

        #region Dragging

        public override NSDragOperation DraggingEntered(NSDraggingInfo sender)
        {
            // Entering a drag activates this view's view manager first.
            if (m_oDocumentContext.GetTarget() != null)
            {
                AApplicationMac.Core.DocumentViewManager.DoActivate(
                    (m_oDocumentContext.GetTarget().DocumentCanvas as Windows.View.DocumentCanvas).ViewManager);
            }
            // No classes are requested, so no item is enumerated and the ClearNonenumeratedImages
            // option clears the items' drag images.
            sender.EnumerateDraggingItems(NSDraggingItemEnumerationOptions.ClearNonenumeratedImages,
                this,
                new NSPasteboardReading[0],
                new NSDictionary(),
                (NSDraggingItem pDraggingItem, nint pIdx, ref bool pStop) => { });
            ToolChestItem item = AApplicationMac.Core.ToolChest.ActiveItem;
            // Tool-chest items in drag-only mode are refused as drop targets here.
            if (item != null && item.DisplayMode == ToolChestItem.ToolChestItemDisplayMode.DragOnly)
            {
                return NSDragOperation.None;
            }
            else
            {
                return NSDragOperation.Move;
            }
        }

        public override NSDragOperation DraggingUpdated(NSDraggingInfo sender)
        {
            ToolChestItem item = Mac.Common.Application.AApplicationMac.Core.ToolChest.ActiveItem;
            if (item != null && item.DisplayMode == ToolChestItem.ToolChestItemDisplayMode.DragOnly)
            {
                return NSDragOperation.None;
            }
            else
            {
                // A null view means DraggingLocation is converted from window coordinates into the
                // document canvas view's coordinates.
                CGPoint draggingLoc = (AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas as Windows.View.DocumentCanvas).DocumentCanvasView
                    .ConvertPointFromView(sender.DraggingLocation, null);
                // Each drag update is forwarded to the input manager as a drag at that point.
                AApplicationMac.Core.InputManager.Drag(draggingLoc.ToBBPointF(), 1);
                return NSDragOperation.Move;
            }
        }

        public override bool PerformDragOperation(NSDraggingInfo sender)
        {
            CGPoint draggingLoc = (AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas as Windows.View.DocumentCanvas).DocumentCanvasView
                .ConvertPointFromView(sender.DraggingLocation, null);
            // The drop is forwarded as a mouse-up at the converted point, so the input manager
            // finishes the drag.
            AApplicationMac.Core.InputManager.MouseUp(draggingLoc.ToBBPointF(), 1);

            return false;
        }

        void RegisterDragTypes()
        {
            // Only pasteboard items of this type start drag events on this view.
            RegisterForDraggedTypes(new string[] {
                "Mirilix.Framework.View.Input.BBCopyItem"
            });
        }

        #endregion

        #region Input Events

        /// <summary>
        /// Returning true lets the click that activates the window also reach this view.
        /// </summary>
        public override bool AcceptsFirstMouse(NSEvent theEvent)
        {
            return true;
        }
        public override NSMenu MenuForEvent(NSEvent theEvent)
        {
            //activate the view and the mouse down that activated will not passed here.
            AApplicationMac.Core.DocumentViewManager.DoActivate(
                (m_oDocumentContext.GetTarget().DocumentCanvas as Windows.View.DocumentCanvas).ViewManager);
            // The menu itself comes from the input manager.
            return AApplicationMac.Core.InputManager.MenuForEvent(theEvent);
        }

        #endregion
    }
}
