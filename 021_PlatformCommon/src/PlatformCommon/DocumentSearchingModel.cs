/*
 * Runs a delayed, cancelable name search over a tree of cloud storage documents and reports the
 * matches through events. Each call to SearchInDocuments cancels the previous search and clears
 * the results. For a non-empty phrase it then arms a new 500 ms timer, whose handler picks the
 * starting list and launches a background task. That task walks the folders through
 * RecurseWholeFolder, and RecursiveSearchTask stores the matches only if the task's token is still
 * uncanceled. The token source, result list and last task are shared by the caller's thread, the
 * timer thread and the task thread, and _searchLock pairs cancelling with publishing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Mirilix.Apple.PDF;
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF.Workers;
using Mirilix.Framework.Doc;
using Mirilix.Framework;

namespace PlatformCommon
{
    /// <summary>
    /// classname: DocumentSearchingModel
    /// purpose: to factor out all business logic having to do with searching for
    /// documents in DocumentManagerPresenter, as well as isolating a majority of that
    /// logic from DocumentManagerView
    /// </summary>
    public class DocumentSearchingModel
    {
        /// <summary>
        /// Replaced with a new list on each search rather than emptied in place, so a list already
        /// handed out by SearchResults is left as it was.
        /// </summary>
        List<ACloudStorageDocument> _searchResults;
        /// <summary>
        /// The task of the most recent search; the SearchResults setter checks it to decide whether
        /// an assignment counts.
        /// </summary>
        protected Task _searchTask;
        /// <summary>
        /// Replaced for every non-empty search, so cancelling it only stops the search that owns
        /// its token.
        /// </summary>
        protected CancellationTokenSource _tokenSource;
        /// <summary>
        /// Used to wait 500 ms after the last call before searching, so fast typing starts one
        /// search instead of one per keystroke.
        /// </summary>
        protected System.Timers.Timer _searchTimer;
        readonly object _searchLock = new object();

        /// <summary>
        /// Raised on the caller's thread, and only for a non-empty phrase.
        /// </summary>
        public event EventHandler SearchingStarted;
        /// <summary>
        /// Raised after every search task that runs, whether or not its results were kept.
        /// </summary>
        public event EventHandler SearchingEnded;
        /// <summary>
        /// Raised from the task thread when a search publishes results, or from the SearchResults
        /// setter when an assignment is accepted.
        /// </summary>
        public event EventHandler SearchingCompleted;

        protected virtual void OnSearchingStarted(EventArgs e)
        {
            if (SearchingStarted != null)
            {
                SearchingStarted(this, e);
            }

        }

        protected virtual void OnSearchingEnded(EventArgs e)
        {
            if (SearchingEnded != null)
            {
                SearchingEnded(this, e);
            }
        }

        protected virtual void OnSearchingCompleted(EventArgs e)
        {
            if (SearchingCompleted != null)
            {
                SearchingCompleted(this, e);
            }
        }



        public DocumentSearchingModel() : base()
        {
            // Created here so that the first SearchInDocuments call has a token source to cancel.
            _tokenSource = new CancellationTokenSource();
            _searchResults = new List<ACloudStorageDocument>();
        }

        public void SearchInDocuments(string pSearchPhrase, List<ACloudStorageDocument> pCurrentFolder, ACloudStorageDocument pRootFolder, CloudStorageMode pMode, ACloudStorageAccount pAccount, bool pIsSearchingRoot)
        {
            //reset search timer
            if (_searchTimer != null)
                _searchTimer.Stop();
            // A new timer is made on each call, so Elapsed handlers bound to older phrases never
            // run on this timer.
            _searchTimer = new System.Timers.Timer();
            _searchTimer.Interval = 500;

            //cancel any previous search, whether it is still waiting on the timer or already running
            //meaning user is canceling past searches while continuing to type out a new one
            lock (_searchLock)
            {
                // Cancelling under the same lock that RecursiveSearchTask uses means that a search
                // finishing now either publishes before this point or sees the cancel and drops
                // its results.
                _tokenSource.Cancel();
            }

            // Results are cleared before the phrase is checked, so readers never see matches for
            // an older phrase.
            _searchResults = new List<ACloudStorageDocument>();

            if (!String.IsNullOrEmpty(pSearchPhrase))
            {
                OnSearchingStarted(EventArgs.Empty);

                _tokenSource = new CancellationTokenSource();
                // The token is captured by the handler below, which ties that handler and its task
                // to this search alone.
                var ct = _tokenSource.Token;

                //run search for every keystroke
                _searchTimer.Elapsed += (sender, e) =>
                {
                    // Stopped at once because System.Timers.Timer repeats by default, and each
                    // search must run only once per call.
                    _searchTimer.Stop();
                    List<ACloudStorageDocument> docs;
                    // A root search reloads the root folder's contents, while a local search uses
                    // the list passed in. A null folder gives null docs, which RecurseWholeFolder
                    // turns into an empty result.
                    if (pIsSearchingRoot)
                    {
                        // To account for the recursive nature of DMs, you have to start on the root folder and namevigate through all the folders
                        var docFolder = DocumentManagerNavigationModel.GetFolder(pRootFolder, pMode, pAccount, CancellationToken.None);
                        docs = docFolder?.Contents;
                    }
                    else
                    {
                        docs = pCurrentFolder;
                    }
                    
                    //create a task for the recursive search
                    _searchTask = Task.Factory.StartNew(() =>
                    {
                        RecursiveSearchTask(docs, ct, pSearchPhrase, pMode, pAccount);
                    }, ct);
                };
                _searchTimer.Start();
            }
            else
            {
                SearchResults = new List<ACloudStorageDocument>();
            }
        }
        /// <summary>
        /// Recursives the search task.
        /// </summary>
        /// <param name="pDocs">P docs.</param>
        /// <param name="ct">Ct.</param>
        void RecursiveSearchTask(List<ACloudStorageDocument> pDocs, CancellationToken ct, string pSearchPhrase, CloudStorageMode pMode, ACloudStorageAccount pAccount)
        {
            // Cancellation is checked only after the walk ends; RecurseWholeFolder returns an
            // empty list as soon as it sees the token canceled.
            var results = RecurseWholeFolder(pDocs, ct, pSearchPhrase, pMode, pAccount);
            bool isCurrent;
            // Checking the token and storing the results under one lock keeps a superseded search
            // from overwriting newer results.
            lock (_searchLock)
            {
                isCurrent = !ct.IsCancellationRequested;
                if (isCurrent)
                    _searchResults = results;
            }
            if (isCurrent)
                OnSearchingCompleted(EventArgs.Empty);
            // Raised even for canceled searches, so listeners can always end their busy state.
            OnSearchingEnded(EventArgs.Empty);
        }

        /// <summary>
        /// recursiveSearch- recursively search through all files and folders within a directory
        /// </summary>
        /// <param name="pDoc">P document.</param>
        List<ACloudStorageDocument> RecurseWholeFolder(List<ACloudStorageDocument> pDocs, CancellationToken pToken, string pSearchPhrase, CloudStorageMode pMode, ACloudStorageAccount pAccount)
        {
            //this cancellation token request check is to be executed at every non-negligable step in the search
            //in order to abort a search in the middle of it's process
            if (pToken.IsCancellationRequested)
                return new List<ACloudStorageDocument>();

            // Direct matches at this level come first, then the matches from each subfolder in
            // list order. For example, [Plan.pdf, Specs/] with Specs holding plan2.pdf and the
            // phrase "plan" gives [Plan.pdf, plan2.pdf]. Folders whose names match are included as
            // well.
            if (pDocs != null)
            {
                //search through this folder's current directory
                var tempResults = pDocs.FindAll(d => d.Name.IndexOf(pSearchPhrase, StringComparison.InvariantCultureIgnoreCase) >= 0);

                //list to contain the lists returned from all the nested folder searches
                List<ACloudStorageDocument> acc = new List<ACloudStorageDocument>();

                foreach (var d in pDocs)
                {
                    // Any cancel, here or at the level below, returns an empty list, so partial
                    // matches never reach the caller.
                    if (pToken.IsCancellationRequested)
                        return new List<ACloudStorageDocument>();
                    else if (d.IsDirectory)
                    {
                        // Each subfolder's contents are loaded before they are searched. The load
                        // is passed CancellationToken.None, so a cancel takes effect only between
                        // loads.
                        var newFolder = DocumentManagerNavigationModel.GetFolder(d, pMode, pAccount ,CancellationToken.None);
                        acc.AddRange(RecurseWholeFolder(newFolder?.Contents, pToken, pSearchPhrase, pMode, pAccount));
                    }
                }

                //merge all search results this folder level and all the sublevels below it
                tempResults.AddRange(acc);

                if (pToken.IsCancellationRequested)
                    return new List<ACloudStorageDocument>();

                return tempResults;
            }
            else
                return new List<ACloudStorageDocument>();
        }


        /// <summary>
        /// cancelSearch- cancel the ongoing search
        /// </summary>
        public void CancelSearch()
        {
            // No lock is taken here. The null assignment goes through the setter, so it only takes
            // effect while the last task has not been canceled.
            _tokenSource.Cancel();
            SearchResults = null;
        }


        public List<ACloudStorageDocument> SearchResults
        {
            get { return _searchResults; }
            // The assignment is dropped if no search has ever started, so an empty phrase before
            // the first search leaves the results as cleared in SearchInDocuments. Task.IsCanceled
            // is true only for a task canceled before it ran, so results stay assignable after a
            // search that finished.
            set
            {
                //a finished search sets its own results in RecursiveSearchTask; here results are
                // set and the event fires only if the last search task was not canceled before it ran
                if (_searchTask != null && !_searchTask.IsCanceled)
                {
                    _searchResults = value;
                    OnSearchingCompleted(EventArgs.Empty);
                }
            }
        }
    }
}
