/*
 * An OpenGL-backed Skia view that draws the document's visible pages through a chain of render
 * layers. On each paint it gets the pages that fit the view height and lets the page tracker
 * provide each page's loading task. It then wraps every page, adding the active annotations only
 * for the active page, and passes a viewport to the foreground layer. That layer wraps the
 * settling background layer, which wraps the page content layer. A document save forces a redraw,
 * and UnHookEvents detaches the static document events and the frame observer.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF.Adapter.PageRenderCaching;
using Mirilix.Core.PDF.Adapter.PageRenderCaching.Interfaces;
using Mirilix.Core.PDF.Adapter.Models;
using Mirilix.Core.PDFGraphicsSkia;
using Mirilix.Core.PDFGraphicsSkia.Dependencies;
using Mirilix.Core.PDFGraphicsSkia.Types;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Framework;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.PDF.Util;
using ValviDor.Model.PDF.Core;
using ValviDor.Model.PDF.Core.Models;
using ValviDor.Model.PDF.Core.PageRenderCaching.Background;
using CoreGraphics;
using Foundation;
using Mac.Common.Application;
using Mac.Common.UI.View;
using Mac.Common.Windows.View;
using PlatformCommon;
using SkiaSharp;
using SkiaSharp.Views.Mac;
using ValviDor.Model.Core.Interfaces;
using ValviDor.Model.PDF.Core.PageRenderCaching;
using SelleTro.Framework;

namespace Mac.Common
{
    public class SKGLDrawingView : SKGLView, IMacRenderingView
    {
        /// <summary>
        /// Held weakly, so the view does not keep the document context alive.
        /// </summary>
        private readonly WeakReference<DocumentContext> _documentContext;
        private readonly ForegroundRenderLayer _activeRenderLayer;
        private readonly SKCacheUtilities _cacheUtilities;

        private NSObject _frameChangedObserver;
        private VisiblePageTracker _pageTracker;

        public SKGLDrawingView(DocumentContext pContext)
        {
            _documentContext = new WeakReference<DocumentContext>(pContext);

            _cacheUtilities = new SKCacheUtilities(pContext, this);
            // Layer order matters: the foreground layer draws over the settling background layer,
            // which wraps the page content layer.
            _activeRenderLayer = new ForegroundRenderLayer(_cacheUtilities,
                new SettlingBackgroundRenderLayer(_cacheUtilities,
                    new PageContentRenderLayer(_cacheUtilities)));

            this.PaintSurface += HandleDrawEvent;

            // Watches frame-change notifications sent by this view; the returned token is kept so
            // UnHookEvents can remove it.
            _frameChangedObserver =
                NSNotificationCenter.DefaultCenter.AddObserver(NSView.FrameChangedNotification, FrameChanged, this);

            // Hook move Redline Core events
            Mirilix.Framework.Redline.Core.Documents.OnProgressDraw += Documents_OnProgressDraw;
            Mirilix.Framework.Redline.Core.Documents.OnDocSaved += Documents_OnDocSaved;

            _pageTracker = new VisiblePageTracker(PDFGraphicsFactorySkia.Instance, this);
        }

        public int ProgressID
        {
            // Read from the document canvas on every access, so each paint uses the current
            // progress ID.
            get { return (_documentContext.GetTarget().DocumentCanvas as DocumentCanvas).ProgressID; }
        }

        public NSView AsNSView()
        {
            return this;
        }

        public void ForceRedraw()
        {
            // Marks the whole frame dirty so the next paint redraws everything.
            SetNeedsDisplayInRect(Frame);
        }

        public void CancelRender()
        {
        }

        public void FrameChanged(NSNotification pNotification)
        {
            CancelRender();
        }

        /// <summary>
        /// Detaches the static Documents handlers, which otherwise keep a reference to this view,
        /// and removes the frame observer.
        /// </summary>
        public void UnHookEvents()
        {
            CancelRender();

            Mirilix.Framework.Redline.Core.Documents.OnProgressDraw -= Documents_OnProgressDraw;
            Mirilix.Framework.Redline.Core.Documents.OnDocSaved -= Documents_OnDocSaved;

            NSNotificationCenter.DefaultCenter.RemoveObserver(_frameChangedObserver);
        }

        private void HandleDrawEvent(object sender, SKPaintGLSurfaceEventArgs e)
        {
            // Add try/catch because of the nature of drawing it can cause
            // problems to the application.
            try
            {
                // A fresh graphics context wraps the GL surface passed to this paint call.
                var graphics = new GraphicsContext(new PDFGraphicsSkia(new RenderSurfaceSk(e.Surface), APDFGraphicsType.NotSet),
                    null);
                
                DocumentContext documentContext = _documentContext.GetTarget();
                Page activePage = documentContext.ActivePage;
                List<Annotation> originalActiveAnnotations = documentContext.ActiveAnnotations;
                // The document context decides which pages fit the current view height.
                List<PageView> visiblePages = documentContext.GetFitPages((int) Frame.Height);

                // The tracker is updated with the current pages before loading tasks are requested
                // for them.
                _pageTracker.TrackPageChanges(visiblePages, ProgressID);

                List<CachePageView> pagesForActiveRenderLayer = new List<CachePageView>(visiblePages.Count);
                foreach (PageView visiblePage in visiblePages)
                {
                    bool isPageActive = visiblePage.Page == activePage;
                    // Only the active page gets the active annotations; the other pages get null.
                    List<Annotation> activeAnnotations = isPageActive ? originalActiveAnnotations : null;

                    var loadingTask = _pageTracker.GetLoadingTask(visiblePage.Page);


                    pagesForActiveRenderLayer.Add(new CachePageView(
                        new PageRenderAdapter(visiblePage.Page, loadingTask, activeAnnotations),
                        isPageActive, visiblePage.DisplayRectangle));
                }

                // Screen bounds start at the origin, with the view size truncated to whole pixels.
                var boundsInScreen = new BBRectangle(0, 0, (int) Frame.Width, (int) Frame.Height);
                // Packs bounds, pages, scale, base scale, rotation, rounded screen offset and
                // progress ID into the viewport that the layers render from.
                Viewport viewport = new Viewport(boundsInScreen,
                    pagesForActiveRenderLayer, documentContext.Scale,
                    Mirilix.Framework.Redline.BaseScaleX,
                    documentContext.Rotation, BBPoint.Round(documentContext.ScreenOffset),
                    false, ProgressID);

                _activeRenderLayer.Draw(graphics, viewport, boundsInScreen, RefreshFlags.None);

                // Tells the page manager, after drawing, which pages were shown.
                AApplicationMac.Core.PageManager.DoDocumentViewRefreshed(documentContext, visiblePages);
            }
            catch (Exception ex)
            {
                // Exceptions are reported here and do not escape the paint callback.
                PDFUtil.Report.Err(ex);
            }
        }

        private void Documents_OnProgressDraw(Page pPage, float pProgress, int pProgressID)
        {
        }

        private void Documents_OnDocSaved(Mirilix.PDF.Document pDocument)
        {
            ForceRedraw();
        }
    }
}
