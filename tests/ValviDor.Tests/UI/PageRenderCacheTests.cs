using System.Collections.Generic;
using System.Threading;
using AppKit;
using Mac.Common;
using Mac.Common.UI.View;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using ValviDor.Tests.PDF;
using Xunit;

namespace ValviDor.Tests.UI
{
    /// <summary>
    /// Page drawing's caches: the tile grid a view needs and the pages whose content is kept loaded.
    /// </summary>
    public class PageRenderCacheTests
    {
        class GridTiles : TileCacherBase
        {
            public List<BBPoint> Needed(BBRectangleF pRect, float pScale) => GetNeededTileCoords(pRect, pScale);
        }

        class RenderingView : IMacRenderingView
        {
            public void ForceRedraw() { }
            public void CancelRender() { }
            public void UnHookEvents() { }
            public NSView AsNSView() => null;
            public void Dispose() { }
        }

        [Fact]
        public void AViewNeedsEveryTileItsRectangleTouchesOnce()
        {
            PDFFactory.Create(new RenderFactory());
            var tiles = new GridTiles();

            // x 1000..5000 spans columns 0 to 2 of 2048-point tiles; y stays in row 0.
            var needed = tiles.Needed(new BBRectangleF(1000, 10, 4000, 100), 1f);
            Assert.Equal(new[] { new BBPoint(0, 0), new BBPoint(2, 0), new BBPoint(1, 0) }, needed);

            // At scale 2 the tiles are twice as large: the same rectangle needs two columns.
            Assert.Equal(2, tiles.Needed(new BBRectangleF(1000, 10, 4000, 100), 2f).Count);
        }

        [Fact]
        public void PagesLeavingTheViewAreDroppedAndTheirLoadedContentReleased()
        {
            var document = new Documents(null).CreateNewDocument("plan.pdf", false);
            document.Pages.Add(new Page(document, 100, 200));
            document.Pages.Add(new Page(document, 100, 200));
            Page first = document.Pages[0], second = document.Pages[1];
            var tracker = new VisiblePageTracker(ApplePDFGraphicsFactory.Instance, new RenderingView());

            tracker.TrackPageChanges(new List<PageView> { new PageView(first, 0, 0, 100, 200), new PageView(second, 0, 200, 100, 200) }, 1);
            var firstLoad = tracker.GetLoadingTask(first);
            var secondLoad = tracker.GetLoadingTask(second);
            Assert.Same(first, firstLoad.Result.DrawInfo.Page);

            // Scrolled on: only the second page is in view; its load is kept, the first's is released.
            tracker.TrackPageChanges(new List<PageView> { new PageView(second, 0, 0, 100, 200) }, 1);
            Assert.Null(tracker.GetLoadingTask(first));
            Assert.Same(secondLoad, tracker.GetLoadingTask(second));
            Assert.True(SpinWait.SpinUntil(() => firstLoad.Result.DrawInfo == null, 5000));
            Assert.NotNull(secondLoad.Result.DrawInfo);
        }
    }
}
