/*
 * Keeps one bitmap layer per page that fits on screen, inserted into a hosting view's layer tree.
 * On each refresh, CachedPageLayerManager asks the document context for the page views that fit
 * the frame height. It drops layers whose page index is no longer among them, then creates or
 * repositions one CachedPageLayer for each remaining page. Each CachedPageLayer renders its page
 * on creation, again when that page reports loaded, and again after a failed render. It takes one
 * of two render paths chosen by a feature flag, and sets its contents under a lock shared with
 * Dispose.
 */
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mirilix.Core.Framework.DocumentView;
using ElriLio.UIControls;
using Mac.Common.Application;
using Mac.Common.Windows.View;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using PlatformCommon;
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using Mirilix.Core.Application.Rendering;
using Mirilix.FeatureFlags.Core;
using static Mirilix.Framework.Redline;
using Mirilix.PDF.Util;
using SelleTro.Framework;

namespace Mac.Common
{
    /// <summary>
    /// Holds one rendered image with the screen offset, scale and active page index it goes with;
    /// the struct owns the CGImage.
    /// </summary>
    public struct CachedDisplayImage : IDisposable
    {
        private CGImage _cachedDisplayImage;

        public BBPointF ScreenOffset { get; set; }
        public float Scale { get; set; }
        public int ActivePageIndex { get; set; }

        /// <summary>
        /// Sizes are in points: pixel size divided by the main screen's current backing scale,
        /// truncated, or 0 with no image; a 3840-pixel-wide image on a 2x screen gives 1920.
        /// </summary>
        public int Width => (int)((_cachedDisplayImage?.Width / NSScreen.MainScreen.BackingScaleFactor) ?? 0);
        public int Height => (int)((_cachedDisplayImage?.Height / NSScreen.MainScreen.BackingScaleFactor) ?? 0);
        public CGRect Frame => new CGRect(0, 0, Width, Height);
        public CGImage Image
        {
            set
            {
                // The previous image is disposed before the new one is stored, so ownership of an
                // assigned image passes to this struct.
                _cachedDisplayImage?.Dispose();
                _cachedDisplayImage = value;
            }
            get => _cachedDisplayImage;
        }

        public void Dispose()
        {
            _cachedDisplayImage?.Dispose();
            _cachedDisplayImage = null;
        }
    }

    /// <summary>
    /// Keeps at most one cached layer per page index for a hosting view, in step with the pages
    /// that currently fit.
    /// </summary>
    public class CachedPageLayerManager
    {
        /// <summary>
        /// Weak references keep the manager from holding the view and document context alive; each
        /// use reads the target again.
        /// </summary>
        readonly WeakReference<NSView> _hostingViewRef;
        WeakReference<DocumentContext> _documentContextRef;
        
        List<CachedPageLayer> _cachedPageLayers;

        DocumentContext _documentContext => _documentContextRef.GetTarget();
        NSView _hostingView => _hostingViewRef.GetTarget();

        public CachedPageLayerManager(NSView hostingView, DocumentContext documentContext)
        {
            _hostingViewRef = new WeakReference<NSView>(hostingView);
            _documentContextRef = new WeakReference<DocumentContext>(documentContext);

            _cachedPageLayers = new List<CachedPageLayer>();
        }

        /// <summary>
        /// Stale layers are removed before new ones are added or moved. Any exception is reported
        /// instead of reaching the caller, for example when the host layer has no sublayers to
        /// insert below.
        /// </summary>
        public void RefreshPageCacheLayers(int frameHeight)
        {
            try
            {
                var fitPagesList = _documentContext.GetFitPages(frameHeight);

                RemoveOffscreenPageCacheLayers(fitPagesList);
                UpdateOnscreenPageCacheLayers(fitPagesList);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        public void ClearLayers()
        {
            // Iterates over a copy because each step removes from _cachedPageLayers, which would
            // break enumeration of the live list.
            var cachedPageLayersCopy = _cachedPageLayers.ToList();
            cachedPageLayersCopy.ForEach(pl =>
            {
                _cachedPageLayers.Remove(pl);

                pl?.RemoveFromSuperLayer();
                pl?.Dispose();
            });
        }

        void RemoveOffscreenPageCacheLayers(List<PageView> pPageViews)
        {
            var removeLayers = new List<CachedPageLayer>();
            foreach (var pageLayer in _cachedPageLayers)
            {
                // A layer goes when no fitting page view has its index; on an empty list All
                // returns true, so every cached layer is removed.
                if (pPageViews.All(pv => pv.Page.Index != pageLayer.PageIndex))
                {
                    removeLayers.Add(pageLayer);
                }
            }

            removeLayers.ForEach(pl =>
            {
                _cachedPageLayers.Remove(pl);

                pl?.RemoveFromSuperLayer();
                pl?.Dispose();
            });
        }

        void UpdateOnscreenPageCacheLayers(List<PageView> pPageViews)
        {
            foreach (var pv in pPageViews)
            {
                // SingleOrDefault relies on this method adding a layer only when none exists for
                // the index; two layers with one index would make it throw.
                var pageLayer = _cachedPageLayers.SingleOrDefault(p => p.PageIndex == pv.Page.Index);
                
                if (pageLayer == null)
                {
                    // The constructor places the layer at the page's absolute height offset and
                    // starts rendering; UpdateFrame right after re-places it relative to the
                    // active page.
                    pageLayer = new CachedPageLayer(_documentContext, pv);
                    _cachedPageLayers.Add(pageLayer);
                    _hostingView.Layer.InsertSublayerBelow(pageLayer, _hostingView.Layer.Sublayers[0]); // cached pages layers go under everything but the documentLayer
                    pageLayer.UpdateFrame();
                }
                else
                {
                    pageLayer.UpdateFrame();
                }
            }
        }
    }

    /// <summary>
    /// An opaque, white layer whose contents are a bitmap of one page, rendered at a capped size.
    /// </summary>
    public class CachedPageLayer : CALayer
    {
        /// <summary>
        /// The bitmap box in points: the render scale keeps the page inside 1920 by 1080 before the
        /// backing factor is applied.
        /// </summary>
        const float CACHE_IMAGE_MAX_W = 1920;
        const float CACHE_IMAGE_MAX_H = 1080;

        /// <summary>
        /// Written under _syncRoot in Dispose and read under the same lock by both render
        /// callbacks, so no result is applied once disposal has run.
        /// </summary>
        bool _isDisposed = false;
        readonly object _syncRoot = new object();
        readonly WeakReference<DocumentContext> _documentContextRef;
        readonly PageView _pageView;
        /// <summary>
        /// Its token goes into every request this layer issues, so disposing the layer cancels all
        /// of them.
        /// </summary>
        readonly CancellationTokenSource _cancellationTokenSource;
        readonly RenderToBitmapService _renderService = null;
        
        DocumentContext _documentContext => _documentContextRef.GetTarget();

        public CachedPageLayer(DocumentContext pDocContext, PageView pPageView)
        {
            _documentContextRef = new WeakReference<DocumentContext>(pDocContext);
            _pageView = pPageView;
            _cancellationTokenSource = new CancellationTokenSource();
            if (FeatureFlagsCollection.Current[RenderServiceFeatureFlag.FeatureFlagDefinition])
            {
                _renderService = new RenderToBitmapService(AApplicationMac.Core.RenderService);
            }

            // The white background shows until the first bitmap arrives; ContentsScale matches the
            // backing factor that the render scale also multiplies in.
            Opaque = true;
            DrawsAsynchronously = true;
            ContentsScale = NSScreen.MainScreen.BackingScaleFactor;

            var scaledWidth = (int)_documentContext.GetScaledWidth(pPageView.Page);
            var scaledHeight = (int)_documentContext.GetScaledHeight(pPageView.Page);
            var screenYOffset = (int)_documentContext.GetPageHeightOffset(_pageView.Page);

            // Re-renders when the documents collection reports this page loaded; Dispose
            // unsubscribes so the shared event stops referencing the layer.
            _pageView.Page.Document.Documents.OnPageLoaded += HandlePageLoaded;

            BackgroundColor = NSColor.White.CGColor;
            Frame = new CGRect(_documentContext.ScreenOffset.X, screenYOffset + _documentContext.ScreenOffset.Y, scaledWidth, scaledHeight);
            RequestPageContents();
        }

        public override bool ContentsAreFlipped
        {
            get { return true; }
        }

        protected override void Dispose(bool disposing)
        {
            _pageView.Page.Document.Documents.OnPageLoaded -= HandlePageLoaded;

            //Note: This lock needs to be here to coordinate 
            // Canceling the task and disposing the layer should happen once.
            // The reason we can't dispose the cancellation token and use the same instance 
            // again when the layer returns to being shown is because the cancellation process
            // isn't guaranteed at this point.
            lock (_syncRoot)
            {
                _isDisposed = true;

                _cancellationTokenSource?.Cancel();
                _cancellationTokenSource?.Dispose();

                base.Dispose(disposing);
            }
        }

        void HandlePageLoaded(Page pPage)
        {
            // The event is raised for any page of the documents, so only this layer's own page
            // triggers a new render.
            if (pPage == _pageView.Page)
            {
                RequestPageContents();
            }
        }

        void RequestPageContents()
        {
            // Skips rendering after disposal, when the document context has been collected, or
            // when its canvas is not a DocumentCanvas, whose ProgressID each request needs.
            if (_isDisposed || !(_documentContext?.DocumentCanvas is DocumentCanvas))
            {
                return;
            }
            
            // set the scale to be the the greatest granularity and not exceed the canvas' max W and H
            // we set the cached layer's scale to have a max width of default view width
            // so no need to render with a scale that exceeds that max w/h
            if (FeatureFlagsCollection.Current[RenderServiceFeatureFlag.FeatureFlagDefinition])
            {
                // Example: a 612 by 792 page gives 1920/612 ≈ 3.14 and 1080/792 ≈ 1.36; the
                // smaller 1.36 is kept, and on a 2x screen the page renders at about 2.73.
                float maxScaleWidth = CACHE_IMAGE_MAX_W / _pageView.Page.Width;
                float maxScaleHeight = CACHE_IMAGE_MAX_H / _pageView.Page.Height;
                float scale = Math.Min(maxScaleWidth, maxScaleHeight) * (float)NSScreen.MainScreen.BackingScaleFactor;
                var request = new RenderToBitmapRequest() {
                    Page = _pageView.Page,
                    Scale = scale,
                    BaseScale = BaseScaleX,
                    PageRotation = 0, //Rotation
                    ProgressID = ((DocumentCanvas)_documentContext.DocumentCanvas).ProgressID,
                    DrawParams = new DrawParams()
                    {
                        DocRotation = _documentContext.Rotation,
                        DrawAnnotations = false,
                        Dim = _documentContext.DimmerViewModel.Enabled,
                        DimValue = (byte)_documentContext.DimmerViewModel.DimPercent,
                    },
                    RequestType = RenderRequestType.MemoryBackedBitmap,
                    GraphicsFactory = ApplePDFGraphicsFactory.Instance,
                };
                request.MergeCancellationToken(_cancellationTokenSource.Token);
                
                _renderService.QueueRenderRequest(request, (RenderToBitmapResponse response) =>
                {
                    RenderToBitmapRequest localRequest = response.Request;
                    if (response.Result != 0) // Non-Zero response requires the Task to restart.
                    {
                        // The retry runs RequestPageContents on the main thread, so a disposed
                        // layer stops retrying at its first check.
                        this.BeginInvokeOnMainThread(RequestPageContents);
                    }
                    else
                    {
                        lock (_syncRoot)
                        {
                            // Checked under the lock Dispose takes: a cancelled request or a
                            // disposed layer drops the result instead of setting contents.
                            if (localRequest.CancellationToken.IsCancellationRequested || _isDisposed)
                            {
                                return;
                            }

                            // Actions are disabled so the new contents and transform apply at
                            // once, without Core Animation's implicit animation.
                            CATransaction.Begin();
                            CATransaction.DisableActions = true;
                        
                            var renderSurface = response.RenderSurface as Mirilix.Apple.PDF.PDFGraphicsApple.DrawImage.BitmapSurfaceCG;
                            Contents = renderSurface?.BitmapContext.ToImage();
                            
                            // The response is disposed only after the image has been taken from
                            // its bitmap context; any other surface type leaves Contents null.
                            response.Dispose();
                            
                            this.AffineTransform = CGAffineTransform.MakeTranslation(0, this.Frame.Height);
                            this.AffineTransform = CGAffineTransform.MakeScale(1.0f, -1.0f);
                            CATransaction.Commit();
                        }
                    }
                });
            }
            else
            {
                float maxScaleWidth = CACHE_IMAGE_MAX_W / _pageView.Page.Width;
                float maxScaleHeight = CACHE_IMAGE_MAX_H / _pageView.Page.Height;
                float scale = Math.Min(maxScaleWidth, maxScaleHeight) * (float)NSScreen.MainScreen.BackingScaleFactor;

                // The same capped scale and draw settings as the flag-on path; the layer's token
                // is passed directly, so Dispose cancels this request too.
                var request = new RenderRequest(
                    _pageView.Page,
                    BBRectangleF.Empty,
                    scale,
                    BaseScaleX,
                    0, //Rotation
                    false,
                    ((DocumentCanvas)_documentContext.DocumentCanvas).ProgressID,
                    new DrawParams()
                    {
                        DocRotation = _documentContext.Rotation,
                        DrawAnnotations = false,
                        Dim = _documentContext.DimmerViewModel.Enabled,
                        DimValue = (byte)_documentContext.DimmerViewModel.DimPercent,
                    },
                    RenderRequestType.MemoryBackedBitmap,
                    _cancellationTokenSource.Token);
                
                AApplicationMac.Core.RenderServiceOLD.RenderToBitmap(request, success =>
                {
                    lock (_syncRoot)
                    {
                        // The same cancellation and disposal check as the flag-on path, under the
                        // shared lock.
                        if (request.Token.IsCancellationRequested || _isDisposed)
                        {
                            return;
                        }
                        
                        CATransaction.Begin();
                        CATransaction.DisableActions = true;
                        // The bitmap's image becomes the contents before the bitmap object is
                        // disposed; a bitmap of another type leaves Contents null.
                        Contents = (success.Bitmap as DrawImageNormal)?.Image;
                        (success.Bitmap as DrawImageNormal)?.Dispose();
                        this.AffineTransform = CGAffineTransform.MakeTranslation(0, this.Frame.Height);
                        this.AffineTransform = CGAffineTransform.MakeScale(1.0f, -1.0f);
                        CATransaction.Commit();
                    }
                }, (RenderRequest renderRequest, DrawResult response) =>
                {
                    // Non success Requires the Task to restart.
                    this.BeginInvokeOnMainThread(() => { RequestPageContents(); });
                });
            }
        }

        public int PageIndex => _pageView.Page.Index;

        /// <summary>
        /// Places the layer relative to the active page: with the active page at height offset 1000
        /// and this page at 2000, compensatingYOffset is -1000, so y is ScreenOffset.Y + 1000.
        /// </summary>
        public void UpdateFrame()
        {
            SetNeedsLayout();
            var scaledWidth = (int)_documentContext.GetScaledWidth(_pageView.Page);
            var scaledHeight = (int)_documentContext.GetScaledHeight(_pageView.Page);
            var compensatingYOffset = _documentContext.GetPageHeightOffset(_documentContext.ActivePage) - _documentContext.GetPageHeightOffset(_pageView.Page);
            Frame = new CGRect(_documentContext.ScreenOffset.X, _documentContext.ScreenOffset.Y - compensatingYOffset, scaledWidth, scaledHeight);
        }
    }
}
