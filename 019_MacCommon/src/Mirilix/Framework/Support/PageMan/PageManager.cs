/*
 * Limits how many PDF pages stay loaded by tracking each loaded page in a PageManagerItem and
 * unloading the oldest ones that no view protects. Document events feed it: page loading adds or
 * reloads an item, draw and unload update it, and document close drops that document's items and
 * protected entries. Views, thumbnails, search results and the text page register their pages
 * through the Do methods and ProtectTextPage. A timer runs a collection every minute on a
 * thread-pool thread. The handlers stop and restart it around their work, which restarts the
 * countdown, and m_oSyncRoot guards the item dictionary during collection, loading and closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Mirilix.Core.PDF;

using Timer = System.Timers.Timer;
using ElapsedEventArgs = System.Timers.ElapsedEventArgs;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF;
using Mirilix.PDF.Util;
using System.Diagnostics;

namespace Mirilix.Framework.Support.PageMan
{
    public class PageManager
    {
        /// <summary>
        /// Lock shared by the timer thread and the event handlers around the item dictionary.
        /// </summary>
        private object m_oSyncRoot = new Object();

        /// <summary>
        /// Normal collection interval in milliseconds (one minute). The 2-second fast interval is
        /// set after a document closes, and the next collection resets it to this.
        /// </summary>
        private const int PAGE_COLLECTOR_TIME = 60000;
        private const int PAGE_COLLECTOR_TIME_FAST = 2000;

        /// <summary>
        /// Target number of loaded pages; a collection unloads only when more are loaded, unless
        /// forced.
        /// </summary>
        private const int MAX_PAGE_CACHE = 12;
        private const int MIN_PAGE_CACHE = 3;
        /// <summary>
        /// Loading a page forces a collection when PageManagerItem.LOADED_PAGES exceeds this.
        /// </summary>
        private const int MAX_PAGE_CACHED_BEFORE_FORCED = 40;
        private const long MAX_PAGE_DRAW_TIME = 1800000; // 30min
        /// <summary>
        /// Working set in bytes above which loading a page forces a collection that unloads beyond
        /// the normal target.
        /// </summary>
        private const long MAX_PAGED_MEMORY = 500000000; // 500 Megs regardless of MaxKb

        private const int MIN_THUMBNAIL_MEMORY = 16000000; //16MB
        private const int MAX_THUMBNAIL_MEMORY = 24000000; //24MB

        /// <summary>
        /// Starts disabled; the first Start from an event handler arms it.
        /// </summary>
        private Timer m_oPageCollector;

        /// <summary>
        /// Pages currently shown by each document canvas, replaced on every view refresh.
        /// </summary>
        private Dictionary<IDocumentCanvasCore, List<Page>> m_oProtectedPagesDictionary;
        private List<Page> m_oProtectedThumbnails;
        private List<Page> m_oProtectedSearchResults;
        private Page m_oProtectedTextPage;

        /// <summary>
        /// One tracking item per page seen loading; entries are removed only when their document
        /// closes.
        /// </summary>
        private Dictionary<Page, PageManagerItem> m_oPageManDict;

        private Boolean m_bQuitting;

        private DateTime m_oLastGCTime;

        private int m_iCachedRenderingEngine;

        private int m_iHitCount;

        internal PageManager()
        {
            m_bQuitting = false;

            m_oProtectedPagesDictionary = new Dictionary<IDocumentCanvasCore, List<Page>>();
            m_oProtectedThumbnails = new List<Page>();
            m_oProtectedSearchResults = new List<Page>();
            m_oProtectedTextPage = null;
            m_oPageManDict = new Dictionary<Page, PageManagerItem>();

            m_oPageCollector = new Timer(PAGE_COLLECTOR_TIME);
            m_oPageCollector.Enabled = false;
            m_oPageCollector.Elapsed += new System.Timers.ElapsedEventHandler(m_oPageCollector_Elapsed);

            m_oLastGCTime = DateTime.MinValue;

            APreferences.Keg.OnPreferencesUpdated += new PDF.Handler(PreferenceKeg_OnPreferencesUpdated);
            m_iCachedRenderingEngine = -1;

            Redline.Core.Documents.OnDocClose += new HandlerDocument(Documents_OnDocClose);
            Redline.Core.Documents.OnPageLoading += new HandlerPage(Documents_OnPageLoaded);

            Redline.Core.Documents.OnPageUnloaded += new HandlerPageBool(Documents_OnPageUnloaded);
            Redline.Core.Documents.OnPageDraw += new HandlerPage(Documents_OnPageDraw);
        }

        private void PreferenceKeg_OnPreferencesUpdated()
        {
        }

        private void Core_OnRedlineClosing()
        {
            m_bQuitting = true;
        }

        //PageMan collects pages to reduce memory load
        //frequency, pageviews, age
        public void PageCollection(bool pForceCollection, bool pMemoryUsageTooHigh)
        {
            // Counts the loaded, tracked pages left after the age check.
            int iCount = 0;
            List<Page> listLoaded = new List<Page>();

            lock (m_oSyncRoot)
            {
                //build list of protected pages
                List<Page> listProtected = new List<Page>();
                // Canvas pages, search results and the text page are protected; the thumbnails
                // list is not added here.
                foreach (List<Page> listPages in m_oProtectedPagesDictionary.Values)
                    listProtected.AddRange(listPages);

                listProtected.AddRange(m_oProtectedSearchResults);

                if (m_oProtectedTextPage != null)
                    listProtected.Add(m_oProtectedTextPage);

                SortedList<DateTime, Page> listSorted = new SortedList<DateTime, Page>();

                foreach (PageManagerItem item in m_oPageManDict.Values)
                {
                    if (item.Loaded)
                    {
                        //don't keep pages loaded longer than 30 min 
                        if ((DateTime.Now - item.TimeStamp).TotalMilliseconds > MAX_PAGE_DRAW_TIME && !m_oProtectedSearchResults.Contains(item.Page) && item.Page != m_oProtectedTextPage)
                        {
                            if (item.Page.UnloadPage(false, false))
                                listProtected.Remove(item.Page);

                            continue;
                        }

                        iCount++;
                        listLoaded.Add(item.Page);

                        //add time to sorted list, the oldest will be first in the enumeration
                        if (listProtected.Contains(item.Page) == false)
                            listSorted[item.TimeStamp] = item.Page;
                    }
                }

                int iNumUnloaded = 0;
                // Protected pages are never in listSorted, so they are never unloaded here, and
                // the count can stay above 12. Example: 15 loaded, unprotected pages with no flags
                // unload the three oldest, leaving 12. Forced with 5 loaded, it unloads one page
                // and stops, since 4 is already within the limit.
                if (iCount > MAX_PAGE_CACHE || pForceCollection)
                {
                    //unload in order of oldest until we are within the protection range
                    foreach (Page page in listSorted.Values)
                    {
                        PageManagerItem item = m_oPageManDict[page];

                        if (item.Page.UnloadPage(false, false))
                        {
                            listLoaded.Remove(item.Page);
                            iCount--;
                            ++iNumUnloaded;

                            // With pMemoryUsageTooHigh set, the first check fails, so one page
                            // goes, the flag is cleared, and the loop returns to the normal limit.
                            // With 5 loaded that unloads two pages. A pass always stops after 26
                            // unloads.
                            if (iCount <= MAX_PAGE_CACHE && pMemoryUsageTooHigh == false)
                                break;
                            else if (iNumUnloaded > 25) //might need to adjust to avoid timeouts
                                break;
                            else if (pMemoryUsageTooHigh && iNumUnloaded >= 1) //trying to reset memory after doc save
                                pMemoryUsageTooHigh = false;
                        }
                    }
                }
            }

            //thumbs are delayed
            ThumbnailCollection();

            DateTime now = DateTime.Now;
            if ((now - m_oLastGCTime).TotalMilliseconds >= 500)
            {
                GC.Collect(); 
                m_oLastGCTime = now;
            }
        }

        //thumbnails are protected in this case
        private void ThumbnailCollection()
        {
        }

        /// <summary>
        /// Formats 1-based page numbers; for example, pages with Index 0, 2 and 6 give " [1, 3,
        /// 7]".
        /// </summary>
        private string PageListToString(List<Page> pPages)
        {
            StringBuilder buf = new StringBuilder();

            buf.Append(" [");
            for (int i = 0; i < pPages.Count; i++)
            {
                if (i > 0)
                    buf.Append(", ");
                buf.Append(pPages[i].Index + 1);
            }
            buf.Append(']');

            return buf.ToString();
        }

        /// <summary>
        /// Stops the timer during the run and restarts it afterwards. The interval is reset to one
        /// minute, ending any fast interval set by document close.
        /// </summary>
        private void CollectPagesNow(bool pForceCollection, bool pMemoryUsageTooHigh)
        {
            m_oPageCollector.Stop();
            m_oPageCollector.Interval = PAGE_COLLECTOR_TIME;

            try
            {
                // Once m_bQuitting is set, the method returns before Start, leaving the timer
                // stopped.
                if (m_bQuitting)
                    return;

                PageCollection(pForceCollection, pMemoryUsageTooHigh);
            }
            catch (Exception e)
            {
                // Errors from a collection are reported, and the timer still restarts.
                PDFUtil.Report.Err(e);
            }
            m_oPageCollector.Start();
        }

        #region Events

        private void m_oPageCollector_Elapsed(Object sender, ElapsedEventArgs e)
        {
            CollectPagesNow(false, false);
        }


        private void Documents_OnPageLoaded(Page pPage)
        {
            // Subscribed to OnPageLoading, so the item is recorded as the page loads.
            ProcessOnPageLoaded(pPage, new TimeSpan());
        }

        private void Documents_OnPageTextDataLoaded(Page pPage)
        {
            ProcessOnPageLoaded(pPage, new TimeSpan());
        }

        private void Documents_OnPageTextDataUnloaded(Page pPage)
        {
            m_oPageCollector.Stop();

            PageManagerItem item;
            if (m_oPageManDict.TryGetValue(pPage, out item))
            {
                //need to check loaded page in case this page load before unload called and page item informed
                if (pPage.Loaded == false)
                    item.Unload();
            }

            m_oPageCollector.Start();
        }

        private void Documents_OnPageTextProtect(Page pPage)
        {
            ProtectTextPage(pPage);
        }

        private void ProcessOnPageLoaded(Page pPage, TimeSpan pTimeSpan)
        {
            m_oPageCollector.Stop();

            lock (m_oSyncRoot)
            {
                //Setup page manager item to track document pages
                PageManagerItem item;
                // A page seen before keeps its item, which is reloaded. A new page gets an item
                // with the given time span, which is zero for both callers.
                if (m_oPageManDict.TryGetValue(pPage, out item))
                {
                    //if page is in dictionary already, reload
                    item.Reload();
                }
                else
                {
                    //create a new page manager item and put it in the dictionary
                    item = new PageManagerItem(pPage, pTimeSpan);
                    m_oPageManDict[pPage] = item;
                }
            }

            m_oPageCollector.Start();

            Process curProc = Process.GetCurrentProcess();
            // Working set of this process in bytes, read after every page load.
            long lMemOrg = curProc.WorkingSet64;

            //force page collection if memory use is too high
            if (PageManagerItem.LOADED_PAGES > MAX_PAGE_CACHED_BEFORE_FORCED || lMemOrg > MAX_PAGED_MEMORY)
                CollectPagesNow(true, lMemOrg > MAX_PAGED_MEMORY);
        }

        private void Documents_OnPageUnloaded(Page pPage, bool pUnloadThumbnail)
        {
            m_oPageCollector.Stop();

            //update item manager to display
            PageManagerItem item;
            if (m_oPageManDict.TryGetValue(pPage, out item))
                item.Unload();
            else
                System.Diagnostics.Debug.Assert(pPage.Disposed == true);

            m_oPageCollector.Start();
        }

        private void Documents_OnPageDraw(Page pPage)
        {
            m_oPageCollector.Stop();

            //update item manager to display
            PageManagerItem item;
            // Draws of untracked pages are ignored; a tracked item is told about the draw.
            if (m_oPageManDict.TryGetValue(pPage, out item) && item != null)
                item.Update();

            m_oPageCollector.Start();
        }

        private void ClosePages(Document pDocument, List<Page> pList)
        {
            lock (m_oSyncRoot)
            {
                // Pages are gathered first because pList cannot change while it is being
                // enumerated; duplicates are listed once.
                List<Page> listClose = new List<Page>();

                foreach (Page page in pList)
                    if (page != null && page.Document == pDocument)
                        if (listClose.Contains(page) == false)
                            listClose.Add(page);

                foreach (Page pageClose in listClose)
                {
                    m_oPageManDict.Remove(pageClose);
                    // Removes the page from the tracking dictionary and from the caller's list
                    // itself. That list may be one passed in through DoThumbnailsUpdated or
                    // DoSearchResultsUpdated.
                    pList.Remove(pageClose);
                }
            }
        }

        private void Documents_OnDocUnactivatedClose(Document pDocument)
        {
            Documents_OnDocClose(pDocument);
        }

        //document needs to be closed or things crash, pages in thumbnail object make close not fail
        private void Documents_OnDocClose(Document pDocument)
        {
            m_oPageCollector.Stop();

            lock (m_oSyncRoot)
            {
                List<Page> pages = new List<Page>();

                // Items are closed during the scan but removed afterwards, since the dictionary
                // cannot change while its keys are enumerated.
                foreach (Page page in m_oPageManDict.Keys)
                {
                    if (page != null && page.Document == pDocument)
                    {
                        PageManagerItem item = m_oPageManDict[page];
                        pages.Add(page);
                        item.Close();
                    }
                }

                foreach (Page p in pages)
                    m_oPageManDict.Remove(p);

                //loop through lists protecting pages and removing pages
                foreach (List<Page> listProtected in m_oProtectedPagesDictionary.Values)
                    ClosePages(pDocument, listProtected);
                ClosePages(pDocument, m_oProtectedThumbnails);
                ClosePages(pDocument, m_oProtectedSearchResults);

                // The text page is cleared if it belongs to the closed document.
                if (m_oProtectedTextPage != null && pDocument == m_oProtectedTextPage.Document)
                    m_oProtectedTextPage = null;
            }

            //collect soon so closed document memory is released quickly
            m_oPageCollector.Interval = PAGE_COLLECTOR_TIME_FAST;
            m_oPageCollector.Start();
        }

        /// <summary>
        /// Unloads every tracked page that still has a document; the tracking items stay in the
        /// dictionary.
        /// </summary>
        private void UnloadAll()
        {
            foreach (Page page in m_oPageManDict.Keys)
            {
                if (page != null && page.Document != null)
                    page.UnloadPage(true);
            }
        }
        #endregion Events

        #region Core Events

        internal void DoDocumentViewRefreshed(IDocumentContextCore pDocumentView, List<PageView> pPageViews)
        {
            m_oPageCollector.Stop();

            List<Page> list;
            // Each canvas keeps one list, created on first refresh and then cleared and refilled
            // in place. A null pPageViews leaves that canvas with no protected pages.
            if ((m_oProtectedPagesDictionary.TryGetValue(pDocumentView.DocumentCanvas, out list) == false))
            {
                list = new List<Page>();
                m_oProtectedPagesDictionary[pDocumentView.DocumentCanvas] = list;
            }

            list.Clear();

            if (pPageViews != null)
                foreach (PageView view in pPageViews)
                    list.Add(view.Page);

            m_oPageCollector.Start();
        }

        internal void DoThumbnailsUpdated(List<Page> pPageList)
        {
            m_oPageCollector.Stop();

            // A non-null list is stored by reference, not copied, so later changes by the caller
            // show here. Null empties the currently held list.
            if (pPageList != null)
                m_oProtectedThumbnails = pPageList;
            else
                m_oProtectedThumbnails.Clear();

            m_oPageCollector.Start();
        }

        public void DoSearchResultsUpdated(List<Page> pPageList)
        {
            m_oPageCollector.Stop();

            // Same rule as thumbnails: the caller's list is kept by reference, and null clears the
            // held list.
            if (pPageList != null)
                m_oProtectedSearchResults = pPageList;
            else
                m_oProtectedSearchResults.Clear();

            m_oPageCollector.Start();
        }


        public void ProtectTextPage(Page pPage)
        {
            m_oPageCollector.Stop();

            // Only one text page is protected at a time. A new call replaces the previous one, and
            // null removes the protection.
            m_oProtectedTextPage = pPage;

            m_oPageCollector.Start();
        }

        #endregion

    }
}
