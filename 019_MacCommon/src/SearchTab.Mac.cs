/*
 * Dock tab that searches every page of the active document for the search field's text and lists
 * the hits. Each edit or Return calls Search, which cancels any running search and clears the
 * results. If the manager is still busy, the new search is deferred until its cancel callback.
 * Result and cancel notifications from SearchManager are moved to the main thread, where hits are
 * appended to SearchResults and the table gets a fresh ResultsDataSource. Closing the searched
 * document clears the list. The layout is the search field on top, the options outline below it,
 * and the results filling the rest.
 */
using System;
using System.Collections.Generic;
using Mirilix.Apple.Resources;
using Resources = Mirilix.Apple.Resources.Resources;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Views;
using ElriLio.UIControls;
using Mirilix.PDF;
using Mirilix.PDF.Fonts.TextData.SearchResult;
using Mac.Common.Application;
using Mac.Common.Dock;
using MacUIControls;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using PlatformCommon;
using PlatformCommon.Support.Search;

namespace Mac.Common
{
	public class SearchTab : DockTab
	{
		public const string DOCK_TAB_KEY = "Search";
		const int HORIZONTAL_SEARCH_FIELD_PADDING = 8;

		NSTableView m_oResultsTableView;
		NSSearchField m_oSearchField;
		NSScrollView m_oOptionsScroll;
		NSScrollView m_oResultsScroll;
		/// <summary>
		/// Set when a search is requested while the previous one is still stopping;
		/// HandleOnSearchCancel then runs the deferred search and clears it.
		/// </summary>
		bool m_bStartNewSearch;

		public NSTableView ResultsTableView {
			get {
				return m_oResultsTableView;
			}
		}

		SearchOutlineView m_oOutlineView;
		SearchOutlineViewModel OutlineViewModel { get; set; }
		public IDocumentContext TargetDocumentContext { get; set; }

		public SearchTab ()
		{
			SearchManager = AApplicationMac.Core.PlatformFactory.GetSearchManager ();
			SearchManager.OnSearchResults += m_oSearchManager_OnSearchResults;
			SearchManager.OnSearchCancel += HandleOnSearchCancel;

			SearchResults = new List<SearchResultModel> ();

			SetupGUI ();

			// Watches document closes so results tied to a closed document can be dropped.
			Mirilix.Framework.Redline.Core.Documents.OnDocClosed += HandleOnDocClosed;
		}

		public SearchManager SearchManager { get; set; }
		public ResultsDataSource ResultsDataSource { get; set; }
		public List<SearchResultModel> SearchResults { get; set; }

		public string SearchStringValue {
			get {
				if (m_oSearchField == null) {
					return string.Empty;
				}

				return m_oSearchField.StringValue;
			}
		}

		public NSTextField SearchField { 
			get{ 
				return m_oSearchField;
			}
		}

		void SetupGUI ()
		{
			SetViewProperties ();

			// Search Field
			m_oSearchField = CreateSearchField ();
			View.AddSubview (m_oSearchField);

			// Main Scroll View
			m_oOutlineView = CreateOutlineView ();
			m_oOptionsScroll = CreateMainScrollView ();
			m_oOptionsScroll.DocumentView = m_oOutlineView;
			View.AddSubview (m_oOptionsScroll);

			// Results Table
			m_oResultsTableView = CreateResultsTableView ();
			m_oResultsScroll = new NSScrollView ();
			m_oResultsScroll.TranslatesAutoresizingMaskIntoConstraints = false;
			m_oResultsScroll.HasVerticalScroller = true;
			m_oResultsScroll.HasHorizontalScroller = true;
			m_oResultsScroll.DocumentView = m_oResultsTableView;
			View.AddSubview (m_oResultsScroll);

			// Constraints are built after all three subviews have been added, because the visual
			// format names each of them.
			UpdateConstraints ();

			// Expand the outline
			m_oOutlineView.ExpandItem (null, expandChildren: true);
		}

		public void UpdateConstraints ()
		{
			// Removes every constraint held by View, not only those added here, so repeated calls
			// do not stack conflicting constraints.
			View.RemoveConstraints (View.Constraints);

			ConstraintUtilities.ApplyHorizontalPaddingConstraint (View, m_oSearchField, HORIZONTAL_SEARCH_FIELD_PADDING);
			ConstraintUtilities.ApplyEqualWidthConstraint (View, m_oOptionsScroll, View);
			ConstraintUtilities.ApplyEqualWidthConstraint (View, m_oResultsScroll, View);

			var oArgs = NSMutableDictionary.FromObjectsAndKeys (
				            new NSView[] { m_oSearchField, m_oOptionsScroll, m_oResultsScroll },
				            new NSString[] { new NSString ("SearchField"), new NSString ("OptionsScroll"), new NSString ("ResultsScroll") }
			            );
			// By default the options pane prefers 120 points at priority 100, a weak preference
			// that other constraints can override. When the first outline row exists and is
			// collapsed, the pane is fixed at 40 points instead.
			var oHeightConstant = "==120@100";
			if (m_oOutlineView.ItemAtRow (0) != null && !m_oOutlineView.IsItemExpanded (m_oOutlineView.ItemAtRow (0))) {
				oHeightConstant = "==40";
			}

			// Example with the row expanded:
			// "V:|-8-[SearchField]-8-[OptionsScroll(==120@100)][ResultsScroll]|", so the results
			// scroll view takes all remaining height down to the bottom.
			var sString = "V:|-8-[SearchField]-8-[OptionsScroll(" + oHeightConstant + ")][ResultsScroll]|";
			var oFormat = new NSString (sString);
			var oConstraints = NSLayoutConstraint.FromVisualFormat (oFormat, 0, null, oArgs);
			View.AddConstraints (oConstraints);
		}

		void SetViewProperties ()
		{
			BBViewLayerBacked.BackgroundColor = Constants.DARK_GREY;
		}

		NSSearchField CreateSearchField ()
		{
			var oSearchField = new NSSearchField ();
			oSearchField.TranslatesAutoresizingMaskIntoConstraints = false;
			oSearchField.Cell.PlaceholderString = Resources.StrFeatureSearch;
			// Every text change restarts the search, not just pressing Return.
			oSearchField.Changed += HandleSearchChanged;
			// Ending editing without pressing Return does not send the action.
			oSearchField.Cell.SetSendsActionOnEndEditing (false);
			oSearchField.Target = this;
			oSearchField.Cell.Scrollable = true;
			// The selector name comes from DOCK_TAB_KEY, whose value "Search" matches the
			// [Export("Search")] method; changing either breaks the field's action.
			oSearchField.Action = new Selector (DOCK_TAB_KEY);
			return oSearchField;
		}

		SearchOutlineView CreateOutlineView ()
		{
			OutlineViewModel = new SearchOutlineViewModel ();
			var oSearchOptionsView = new SearchOptionsView (this);
			var oSearchViewSection = new SearchViewSection (Resources.StrOptions, oSearchOptionsView);
			OutlineViewModel.Add (oSearchViewSection);

			NSOutlineView oOutlineView = new SearchOutlineView ();
			oOutlineView.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;
			oOutlineView.DataSource = new SearchOutlineViewDataSource (OutlineViewModel);
			oOutlineView.Delegate = new SearchOutlineViewDelegate (OutlineViewModel, this);
			NSTableColumn column = new NSTableColumn ("Column");
			oOutlineView.AddColumn (column);
			oOutlineView.OutlineTableColumn = column;
			oOutlineView.HeaderView = null; // This removes the columns heading.
			oOutlineView.IndentationPerLevel = 1.0f; // Offset for the children
			oOutlineView.AllowsColumnResizing = false;
			oOutlineView.AllowsColumnReordering = false;
			oOutlineView.AllowsMultipleSelection = false;
			oOutlineView.BackgroundColor = Constants.DARK_GREY;
			return oOutlineView as SearchOutlineView;
		}

		NSTableView CreateResultsTableView ()
		{
			NSTableView oResultsTableView = new ResultTableView (this);
			oResultsTableView.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;
			// The results table gets its own data source that holds this tab; Reset and each
			// result batch replace it.
			this.ResultsDataSource = new ResultsDataSource (this);
			oResultsTableView.Source = this.ResultsDataSource;
			NSTableColumn column = new NSTableColumn ("Column");
			oResultsTableView.AddColumn (column);
			oResultsTableView.HeaderView = null; // This removes the columns heading.
			oResultsTableView.AllowsColumnResizing = false;
			oResultsTableView.AllowsColumnReordering = false;
			oResultsTableView.AllowsMultipleSelection = true;
			oResultsTableView.BackgroundColor = Constants.DARK_GREY;
			return oResultsTableView;
		}

		NSScrollView CreateMainScrollView ()
		{
			var oScrollView = new NSScrollView ();
			oScrollView.TranslatesAutoresizingMaskIntoConstraints = false;

			oScrollView.HasVerticalScroller = true;
			oScrollView.HasHorizontalScroller = true;

			return oScrollView;
		}

		public void ActivateSearchField (string pSelectedText)
		{
			// Null or empty text keeps whatever is already in the field; either way the field
			// takes keyboard focus.
			if (!string.IsNullOrEmpty (pSelectedText)) {
				m_oSearchField.StringValue = pSelectedText;
			}

			AApplicationMac.Core.MainViewController.Window.MakeFirstResponder (m_oSearchField);
		}

		/// <summary>
		/// Clears the hits, ties the results to whichever document context is active now, and gives
		/// the table a fresh data source so it shows the empty list.
		/// </summary>
		void Reset ()
		{
			SearchResults.Clear ();
			TargetDocumentContext = AApplicationBase.Core.ActiveDocumentContext;
			this.ResultsDataSource = new ResultsDataSource (this);
			m_oResultsTableView.Source = this.ResultsDataSource;
		}

		/// <summary>
		/// Runs on the main thread because cancellation is reported from the search manager; a
		/// pending search starts only after the old one has been reset. A cancel told once a newer
		/// search runs (one started while the old one was ending) leaves the pending search, and the
		/// newer one's results, to that search's own end.
		/// </summary>
		void HandleOnSearchCancel ()
		{
			BeginInvokeOnMainThread (() => {
				if (!m_bStartNewSearch || SearchManager.Searching)
					return;
				Reset();
				StartSearch();
				m_bStartNewSearch = false;
			});
		}

		/// <summary>
		/// Searches all pages of the active document: for a 3-page document the list is [0, 1, 2].
		/// Nothing happens if there is no document context or document. An empty search field
		/// starts no search, leaving the list as Reset left it.
		/// </summary>
		void StartSearch ()
		{
			if (AApplicationMac.Core.ActiveDocumentContext != null) {
				var oPageArray = new List<int> ();
				var oDoc = AApplicationMac.Core.ActiveDocumentContext.Document;
				if (oDoc == null) {
					return;
				}

				for (int i = 0; i < oDoc.DocCatalog.Pages.Count; i++) {
					oPageArray.Add (i);
				}

				var oItem = new SearchManager.SearchModeItem (SearchManager.SearchModeItem.SearchModeEnum.CurrentFile, oPageArray);
				if (m_oSearchField.StringValue.Length > 0) {
					SearchManager.Search (oItem, m_oSearchField.StringValue);
				}
			}
		}

		[Export ("Search")]
		public void Search ()
		{
			// Cancelling and resetting first means results from the old search never mix with the
			// new one.
			SearchManager.CancelSearch ();
			Reset ();
			// If cancellation has not finished yet, the search is deferred to HandleOnSearchCancel
			// instead of starting alongside the old one.
			if (SearchManager.Searching) {
				m_bStartNewSearch = true;
			} else {
				StartSearch ();
			}
		}

		void HandleSearchChanged (object sender, EventArgs e)
		{
			Search ();
		}

		void m_oSearchManager_OnSearchResults (Document pDoc, List<APDFSearchResult> pSearchResults, int pStartPos, int pCount, bool pIsFirst)
		{
			BeginInvokeOnMainThread (() => {
				OnSearchResultsStub (pDoc, pSearchResults, pStartPos, pCount, pIsFirst);
			});
		}

		public void OnSearchResultsStub (Document pDoc, List<APDFSearchResult> pSearchResults, int pStartPos, int pCount, bool pIsFirst)
		{
			// Appends pCount hits starting at pStartPos; for start 10 and count 5 it adds entries
			// 10 to 14. pSearchResults must therefore hold at least pStartPos + pCount items.
			for (int i = pStartPos; i < (pStartPos + pCount); i++) {
				APDFSearchResult result = pSearchResults [i];
				SearchResults.Add (new SearchResultModel (result));
			}

			// Create a new data source and let the table know
			this.ResultsDataSource = new ResultsDataSource (this);
			m_oResultsTableView.Source = this.ResultsDataSource;
		}

		void HandleOnDocClosed (Document pDocument, bool pBool)
		{
			// Resets only when the closed document is the one the current results belong to.
			if (TargetDocumentContext != null && TargetDocumentContext.Document == pDocument) {
				Reset ();
			}
		}
	}
}
