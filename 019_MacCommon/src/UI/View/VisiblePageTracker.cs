/*
 * Keeps one background load per visible page. Each TrackPageChanges call compares the given page
 * views with the pages already tracked. It drops pages that are no longer listed and starts a load
 * for each newly listed page. A load fetches the page's PDF content and annotations and wraps them
 * in an UpdatingPageDrawInfo whose callback forces the rendering view to redraw. _visiblePages and
 * _loadingTasks gain and lose the same pages together. GetLoadingTask lets drawing code pick up a
 * page's load, and Dispose hands every pending result to disposal.
 */
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Utilities.Graphics;
using System.Threading.Tasks;
using System.Collections.Generic;
using ValviDor.Model.PDF.Core.Models;
using System.Linq;

namespace Mac.Common.UI.View
{
    public class VisiblePageTracker
    {
        private IMacRenderingView _renderingView;
        private IPDFGraphicsFactory _graphicsFactory;
        private Dictionary<Page, Task<UpdatingPageDrawInfo>> _loadingTasks = new Dictionary<Page, Task<UpdatingPageDrawInfo>>();
        private HashSet<Page> _visiblePages = new HashSet<Page>();

        public VisiblePageTracker(IPDFGraphicsFactory graphicsFactory, IMacRenderingView renderingView)
        {
            _graphicsFactory = graphicsFactory;
            _renderingView = renderingView;
        }

        public void TrackPageChanges(List<PageView> pageViews, int progressID)
        {
            // Pages to drop are collected first because the Where query is still enumerating
            // _visiblePages. Removing from it inside that loop would make the enumeration throw.
            List<Page> pagesToRemove = new List<Page>();

            foreach (var page in _visiblePages.Where(page => pageViews.All(pv => pv.Page != page)))
            {
                pagesToRemove.Add(page);

                // The page info is disposed once its load completes, so a page that leaves view
                // mid-load still gets released. The dictionary entry itself is removed at once.
                _loadingTasks[page].ContinueWith(loadTask =>
                {
                    loadTask.Result?.Dispose();
                });
                _loadingTasks.Remove(page);
            }

            foreach (var page in pagesToRemove)
            {
                _visiblePages.Remove(page);
            }

            foreach (var pageView in pageViews.Where(pageView => !_visiblePages.Contains(pageView.Page)))
            {
                _visiblePages.Add(pageView.Page);
                // Task.Run moves the load off the calling thread. The callback given to
                // UpdatingPageDrawInfo ignores its flags and only forces a redraw.
                _loadingTasks.Add(pageView.Page, Task.Run(async () =>
                {
                    var pageInfo = await pageView.Page.LoadPDFContentAndAnnotationsForDraw(_graphicsFactory, progressID);
                    return new UpdatingPageDrawInfo(pageInfo, _graphicsFactory, progressID, flags =>
                    {
                        _renderingView.ForceRedraw();
                    });
                }));
            }
        }

        public Task<UpdatingPageDrawInfo> GetLoadingTask(Page page)
        {
            // An untracked page yields null rather than a task, so callers need to check the
            // result before awaiting it.
            if (!_loadingTasks.TryGetValue(page, out var loadTask))
            {
                return null;
            }

            return loadTask;
        }

        public void Dispose()
        {
            // Applies the same deferred disposal used for pages leaving view to every tracked
            // page, then empties both collections.
            foreach (var page in _visiblePages)
            {
                _loadingTasks[page].ContinueWith(loadTask =>
                {
                    loadTask.Result?.Dispose();
                });
                _loadingTasks.Remove(page);
            }
            _visiblePages.Clear();
        }
    }
}
