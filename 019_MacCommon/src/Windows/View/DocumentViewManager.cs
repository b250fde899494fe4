/*
 * Coordinates the view managers that show PDF documents, both in a split container in the main
 * view and in detached windows, and feeds them the document collection's open, close, reactivate
 * and progress events on the main thread. Splitting adds a view manager on the active document.
 * Closing, unsplitting and tab drags remove view managers that become empty, and a detached window
 * is closed once it is empty. DoActivate is the single place where the active view manager changes
 * and document-context switch notifications are raised. A navigation history shared by all panes
 * is kept here: backward and forward stacks of page positions plus the current position of each
 * view manager. AddHistoryItem fills them, and Backward and Forward replay them through SetView.
 * SynchronizeViews keeps other panes in step with the controlling canvas.
 */
using System;
using System.Collections.Generic;
using Mirilix.Framework;
using Mirilix.Framework.Util;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.PDF;
using AppKit;
using CoreGraphics;
using Foundation;
using Mac.Common.Controls;
using Mac.Common.Application;
using System.Linq;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using EventsCore = Mirilix.Core.Application.EventsCore;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Foundation.Core;
using Mirilix.Framework.Views;
using Mirilix.MacCommon.Properties;
using Mirilix.Studio.Client.SDK;
using MacUIControls;
using PlatformCommon;
using static PlatformCommon.DocumentContext;
using PagePosition = PlatformCommon.DocumentContext.PagePosition;

namespace Mac.Common.Windows.View
{
	/// <summary>
	/// Hosts the split container and nav bar as a view controller and enumerates every view manager
	/// it tracks, including those that DetachTab places in detached windows.
	/// </summary>
	public class DocumentViewManager : BBViewController, IEnumerable<ViewManager>, IViewContainer
	{
		/// <summary>
		/// Marker written both as the data and as the type on the drag pasteboard when a tab header
		/// is dragged.
		/// </summary>
		public const string PASTEBOARD_NAME = "DocumentViewManagerPasteboard";

		
		/// <summary>
		/// Assigned only when the application core exists; Close and CloseOther call through it.
		/// </summary>
		private Documents m_oDocuments;

		/// <summary>
		/// Every view manager, from the main window and from detached windows; index 0 is the
		/// fallback activation target after a close.
		/// </summary>
		private List<ViewManager> m_oViewManagers;
		/// <summary>
		/// Updated through DoActivate, which also mirrors it into the application core; the public
		/// setter assigns the field alone without raising any switch notification.
		/// </summary>
		private ViewManager m_oActiveViewManager;
		
		private SplitContainer _splitContainer;

		private PDFNavBar m_oNavBar;

		/// <summary>
		/// Positions to replay with Forward; the most recent entry is last and is popped first.
		/// </summary>
		private List<PagePosition> m_oForwardHistory;
		/// <summary>
		/// Positions to replay with Backward; AddHistoryItem appends here and Backward pops from
		/// the end.
		/// </summary>
		private List<PagePosition> m_oBackwardHistory;
		/// <summary>
		/// Current position of each view manager, which moves to one of the stacks when that pane
		/// navigates elsewhere.
		/// </summary>
		private Dictionary<ViewManager, PagePosition> m_oCurrentTable;

		private List<DetachedViewManager> _detachedViewManagers;

		/// <summary>
		/// True only while SetView runs with pFollowing set; the finally block in SetView resets
		/// it.
		/// </summary>
		private bool m_bSettingFollowingView;

		/// <summary>
		/// The view-manager list must exist before CreateInitialViewManager, which appends to it;
		/// the history collections are created afterwards.
		/// </summary>
		public DocumentViewManager()
		{
			// The root container starts with Single orientation, holding one view manager until
			// SplitView divides it.
			_splitContainer = new SplitContainer(SplitOrientation.Single);
			
			m_oViewManagers = new List<ViewManager>();
			CreateInitialViewManager();

			m_oForwardHistory = new List<PagePosition>();
			m_oBackwardHistory = new List<PagePosition>();
			m_oCurrentTable = new Dictionary<ViewManager, PagePosition>();

			_detachedViewManagers = new List<DetachedViewManager>();
			        
            // Without an application core no document events are hooked and m_oDocuments stays
            // null.
            if (AApplicationMac.Core != null)
            {
                m_oDocuments = Redline.Core.Documents;
                m_oDocuments.OnDocOpen += m_oDocuments_OnDocOpen;
                m_oDocuments.OnDocOpened += m_oDocuments_OnDocOpened;

                m_oDocuments.OnDocClose += m_oDocuments_OnDocClose;
                m_oDocuments.OnDocReactivate += m_oDocuments_OnDocReactivate;
                
                
                m_oDocuments.OnProgressDraw += m_oDocuments_OnProgressDraw;
                m_oDocuments.OnProgressReset += m_oDocuments_OnProgressReset;

                m_oDocuments.OnProgressLoad += m_oDocuments_OnProgressLoad;
                
                // Each settled document context drives SynchronizeViews for its canvas.
                EventsCore.Dispatcher.OnDocumentContextSettled += DocumentContextSettled;
            }
		}



		public PDFNavBar NavBar { get { return m_oNavBar; } }

		public List<DetachedViewManager> DetachedViewManagers
		{
			get { return _detachedViewManagers; }
		}

	    public ViewManager ActiveViewManager
		{
			get { return m_oActiveViewManager; }
		    set { m_oActiveViewManager = value; }
		}
 
		
		
		
		/// <summary>
		/// Builds the first pane and the hidden nav bar. SetupConstraints comes last because its
		/// visual format refers to the split container and nav bar, which must already be subviews
		/// of View.
		/// </summary>
		private void CreateInitialViewManager()
		{
			m_oActiveViewManager = new ViewManager();

			m_oActiveViewManager.SetViewParent(_splitContainer);
			
			m_oViewManagers.Add(m_oActiveViewManager);

			m_oActiveViewManager.Dock = Mirilix.Foundation.Core.DockTabs.DockTabStyle.Fill;

			View.AddSubview(_splitContainer);

			_splitContainer.SetViewManager(m_oActiveViewManager);
			_splitContainer.LayoutChildren();

			// The pane is laid out by constraints, so its autoresizing mask must not produce
			// competing ones.
			m_oActiveViewManager.View.TranslatesAutoresizingMaskIntoConstraints = false;

			AApplicationMac.Core.ActiveViewManager = m_oActiveViewManager;

			m_oNavBar = new PDFNavBar();
			View.AddSubview(m_oNavBar); 
			// Stays hidden until ShowPanelMain runs when a document opens.
			m_oNavBar.Hidden = true;

			SetupConstraints();
		}

	    /// <summary>
	    /// Measures the size along the split direction: width for Horizontal, height for Vertical.
	    /// Single leaves the size at 0, so it is always rejected. Example: a 200-wide pane split
	    /// horizontally triggers the error and nothing changes. Otherwise a new view manager opens
	    /// the active document and copies the active context's position before the split.
	    /// </summary>
	    public void SplitView(SplitOrientation pOrientation, bool pNoDuplicateDoc = false)
	    {
            var activeVVM = m_oActiveViewManager;
            var parentContainer = m_oActiveViewManager.Parent as SplitContainer;
	        float size = 0;

            switch (pOrientation)
	        {
	            case SplitOrientation.Horizontal:
                    size = (float)parentContainer.Frame.Width;
                    break;
	            case SplitOrientation.Vertical:
                    size = (float)parentContainer.Frame.Height;
	                break;
	        }
            // Don't split if it'll be too small to use
            if (size < 250)
            {
                AApplicationMac.Core.ShowErrorAlert(Resources.StrError, Resources.ErrMsgTooSmallToSplitFurther);
                return;
            }

            // The new pane opens the same document object that the active pane is showing.
            var doc = m_oActiveViewManager.DocumentCanvas.DocumentContext.Document;
	        var newViewManager = new ViewManager();
	        var newTab = newViewManager.AddDocumentTab(doc) as PDFDocumentTab;
	        m_oViewManagers.Add(newViewManager);

	        // Passes true, the same flag that SynchronizeViews passes when the mode is
	        // location-only.
	        newTab.DocumentContext.SynchronizeWith(m_oActiveViewManager.DocumentCanvas.DocumentContext as DocumentContext, true);
            
	        // Activating before the split makes the new pane the active one, with the usual
	        // context-switch notifications.
	        DoActivate(newViewManager);

	        parentContainer.Split(pOrientation, newViewManager);

	        // After the split, the previously active view manager is re-parented to the first
	        // child of the container that was divided.
	        activeVVM.SetViewParent(parentContainer.Children[0]);
	        // If the active view manager is in a detached window, add the new view manager to it as well
	        foreach (var ws in _detachedViewManagers)
	        {
                if (ws.ViewManagers.Contains(activeVVM))
                {
                    ws.ViewManagers.Add(newViewManager);
                }
            }
	        

            // The document is removed from the original pane only if that pane keeps another tab,
            // so it never becomes empty.
            if (pNoDuplicateDoc && activeVVM.DocumentTabs.Count() > 1)
	        {
	            activeVVM.RemoveDocumentTab(doc);
	        }
	    }

		/// <summary>
		/// Stacks the views vertically at full width: the split container on top, then a 4-point
		/// grey strip, a 1-point black line, the 32-point nav bar, another 1-point black line and a
		/// final 4-point grey strip. The fixed parts total 42 points, so the split container gets
		/// the view height minus 42.
		/// </summary>
		private void SetupConstraints()
		{
			var topBlackView = new BBViewLayerBacked
			{
				BackgroundColor = Constants.LIGHTEST_GREY,
                TranslatesAutoresizingMaskIntoConstraints = false
			};
			View.AddSubview(topBlackView);

			var bottomGrayView = new BBViewLayerBacked
			{
                TranslatesAutoresizingMaskIntoConstraints = false,
				BackgroundColor = Constants.LIGHTEST_GREY
			};
			View.AddSubview(bottomGrayView);

			// This view is to create a 1px black line between the nav bar and the viewer
			var topBlackView2 = new BBViewLayerBacked()
			{
				TranslatesAutoresizingMaskIntoConstraints = false,
				BackgroundColor = NSColor.Black
			};
			View.AddSubview(topBlackView2);
			ConstraintUtilities.ApplyEqualWidthConstraint(View, topBlackView2, View);

			var bottomGrayView2 = new BBViewLayerBacked()
			{
				TranslatesAutoresizingMaskIntoConstraints = false,
				BackgroundColor = NSColor.Black
			};
			View.AddSubview(bottomGrayView2);
			ConstraintUtilities.ApplyEqualWidthConstraint(View, bottomGrayView2, View);

			ConstraintUtilities.ApplyEqualWidthConstraint(View, _splitContainer, View);
			ConstraintUtilities.ApplyEqualWidthConstraint(View, m_oNavBar, View);
			ConstraintUtilities.ApplyEqualWidthConstraint(View, topBlackView, View);
			ConstraintUtilities.ApplyEqualWidthConstraint(View, bottomGrayView, View);

            // The keys are the names the visual format string uses for each view.
            var viewsDict = NSMutableDictionary.FromObjectsAndKeys(new NSView[]
			{
				m_oNavBar,
				_splitContainer,
				topBlackView,
				bottomGrayView,
				topBlackView2,
				bottomGrayView2
			},
			new NSString[]
			{
				new NSString("NavBar"),
				new NSString("ViewManager"),
				new NSString("Top"),
				new NSString("Bottom"),
				new NSString("TopBlack"),
				new NSString("BottomBlack")
			});

			var verticalConstraints = NSLayoutConstraint.FromVisualFormat(
				"V:|[ViewManager][Top(==4)][TopBlack(==1)][NavBar(==32)][BottomBlack(==1)][Bottom(==4)]|",
				0,
				null,
				viewsDict);

			View.AddConstraints(verticalConstraints);
		}
	
		/// <summary>
		/// Reports 0 rather than throwing when the list has not been created.
		/// </summary>
		public int ViewManagerCount
		{
			get
			{
				if (m_oViewManagers == null) return 0;
				else return m_oViewManagers.Count;
			}
		}

		public List<ViewManager> ViewManagers { get { return m_oViewManagers; } }
       
        
#region Document Event Handlers

		/// <summary>
		/// Runs on the main thread. ProcessZoomOpen is registered as the before-activation
		/// processor before the tab is added, so it is in place when the new tab becomes active.
		/// </summary>
		private void m_oDocuments_OnDocOpen(Mirilix.PDF.Document pDocument, bool pBool)
		{
			MainThreadInvoker.ExecuteOnMainThread (
                () => 
                { 
                    ShowPanelMain();
                    ActiveViewManager.SetOnBeforeActiveEventProcessor(ActiveViewManager.DocumentCanvas.ProcessZoomOpen);
                    ActiveViewManager.AddDocumentTab (pDocument); 
                });
		}
		
		/// <summary>
		/// The panel is unhidden on the main thread, but the viewport check below runs on the
		/// calling thread.
		/// </summary>
		private void m_oDocuments_OnDocOpened(Mirilix.PDF.Document pDocument)
		{
			MainThreadInvoker
                .ExecuteOnMainThread(() =>
                {
                    if (m_oActiveViewManager.View.Hidden)
                    {
                        ShowPanelMain();
                    }
                });

            // The scan runs only for editable documents while the "ViewportWarning" prompt is not
            // suppressed, and it stops at the first page with untitled viewports.
            if (pDocument.DocSecurityFlags.CanEdit && AApplicationMac.Core.ShowAgainManager.ShowAgain("ViewportWarning"))
            {
                bool viewportsExist = false;
                foreach (var page in pDocument.DocCatalog.Pages)
                {
                    if (page.HasUntitledViewports)
                    {
                        viewportsExist = true;
                        break;
                    }
                }
                if (viewportsExist)
                {
                    // Viewports are cleared only if the Yes callback has set this flag by the time
                    // the present call returns.
                    var yesClicked = false;
                    AApplicationMac.Core
                        .Alerter
                        .PresentAlertViewYesNoWithSuppression(Resources.StrViewportWarning, Resources.StrUntitledViewportQuestion, () => { yesClicked = true; });
                    if (yesClicked)
                    {
                        AApplicationMac.Core.MeasurementManager.ClearViewports(true);
                    }
                }
            }
        }

	    private void m_oDocuments_OnDocReactivate(Mirilix.PDF.Document pDocument)
	    {
            MainThreadInvoker.ExecuteOnMainThread(() => AApplicationMac.Core.ActivateDocument(pDocument));
	    }

        private void ShowPanelMain()
        {
        	m_oActiveViewManager.View.Hidden = false;
        	m_oNavBar.Hidden = false;
        }

		/// <summary>
		/// Iterates over a copy because RemoveViewManager edits m_oViewManagers. A pane left
		/// without documents is removed only while more than one pane exists, so the last pane
		/// survives. If the active pane empties, the first remaining pane is activated. After the
		/// closed document's entries are purged, the whole history is cleared anyway. The main
		/// panel is hidden when only one pane remains and it has no tabs.
		/// </summary>
		private void m_oDocuments_OnDocClose(Mirilix.PDF.Document pDocument)
		{
            List<ViewManager> viewManagers = new List<ViewManager>(m_oViewManagers);
			bool bMakeActiveTabOwnerActive = false;
			foreach (ViewManager oViewManager in viewManagers)
			{
				oViewManager.RemoveDocumentTab(pDocument);
				oViewManager.DocumentCanvas.ProcessDocClose(pDocument);
				if (oViewManager.DocumentCount == 0)
				{
					if (oViewManager == m_oActiveViewManager)
					{
						bMakeActiveTabOwnerActive = true;
					}
					if (m_oViewManagers.Count > 1)
					{
						RemoveViewManager(oViewManager);
                        RemoveDetachedViewManager(oViewManager);
					}
				}
			}
			if (bMakeActiveTabOwnerActive)
			{
				DoActivate(m_oViewManagers[0]);
			}

            ProcessHistoryClose(pDocument);
			ClearHistory();

            if (this.m_oViewManagers.Count == 1 && this.m_oViewManagers[0].DocumentTabs.Tabs.Count == 0)
                this.HideMainPanel();
		}

        /// <summary>
        /// Takes the first detached window that lists the pane. The window is closed and forgotten
        /// only when it reports IsEmpty; otherwise it stays open.
        /// </summary>
        private void RemoveDetachedViewManager(ViewManager pViewManager)
        {
            // Remove from detached view manager list
            DetachedViewManager toRemove = null;
            foreach (var detachedViewManager in _detachedViewManagers)
            {
                if (detachedViewManager.ViewManagers.Contains(pViewManager))
                {
                    toRemove = detachedViewManager;
                    break;
                }
            }
            if (toRemove != null && toRemove.IsEmpty)
            {
                toRemove.Window.Close();
                _detachedViewManagers.Remove(toRemove);
            }
        }

        /// <summary>
        /// Expects the pane's parent to be a SplitContainer; it collapses that container and then
        /// unhooks the pane.
        /// </summary>
        private void UnsplitContainer(ViewManager pViewManager)
        {
            var parentControl = pViewManager.Parent as SplitContainer;
            parentControl.Unsplit();
            pViewManager.Unhook();
        }

        public void Unsplit(ViewManager pViewManager)
        {
            MoveDocumentTabsFromUnsplittingView(pViewManager);
        }

        public bool IsSplit
        {
            get
            {
                return m_oActiveViewManager.Parent.IsSplit;
            }
        }

        /// <summary>
        /// Finds a neighbour of the active pane. It starts at the active pane's container, or at
        /// its parent when that container is Single, and follows first children until it meets a
        /// non-null view manager other than the active one. If it runs out, it restarts from the
        /// same root and follows last children. The active pane's tabs are then moved into the
        /// neighbour, skipping documents the neighbour already shows. Example: the active pane has
        /// A and B with B active, and the neighbour has A and C. Only B moves, and it becomes the
        /// neighbour's active tab.
        /// </summary>
        private void MoveDocumentTabsFromUnsplittingView(ViewManager pViewManager)
        {
            ViewManager activeView = m_oActiveViewManager; 
            SplitContainer activeParentSplitter = m_oActiveViewManager.Parent as SplitContainer;
            SplitContainer root = activeParentSplitter.Orientation == SplitOrientation.Single ? activeParentSplitter.Parent : activeParentSplitter;

            while (activeView == m_oActiveViewManager || activeView == null)
            {
                if (root == null)
                {
                    root = activeParentSplitter.Orientation == SplitOrientation.Single ? activeParentSplitter.Parent : activeParentSplitter;

                    while (activeView == m_oActiveViewManager || activeView == null)
                    {
                        activeView = root.ViewManager;
                        root = root.Children.LastOrDefault();
                    }

                    break;
                }

                activeView = root.ViewManager;
                root = root.Children.FirstOrDefault();
            }
            

            var tabsInSide = new List<ADocumentTab>(activeView.DocumentTabs);
            var tabsInUnsplitting = new List<ADocumentTab>(m_oActiveViewManager.DocumentTabs);

            var existingTabToActiveOnUnsplit = m_oActiveViewManager.ActiveTab;
            var tabToActivateOnUnsplit = activeView.ActiveTab;
            foreach (ADocumentTab pdfDocumentTab in tabsInUnsplitting)
            {
                var tab = pdfDocumentTab as PDFDocumentTab;
                bool duplicate = false;
                if (tab != null)
                {
                    foreach (var tabInMasterView in tabsInSide)
                    {
                        var masterTab = tabInMasterView as PDFDocumentTab;
                        if (masterTab != null && tab.Document == masterTab.Document)
                        {
                            duplicate = true;
                            break;
                        }
                    }
                }
                if (!duplicate)
                {
                    activeView.AddDocumentTabLight(pdfDocumentTab, false);
                    if (pdfDocumentTab == existingTabToActiveOnUnsplit)
                        tabToActivateOnUnsplit = pdfDocumentTab;
                }
            }

            // The neighbour is activated before the pane is removed, so the active view manager
            // never points at a removed pane.
            DoActivate(activeView);

            RemoveViewManager(pViewManager);
            RemoveDetachedViewManager(pViewManager);
            
            // Keeps the neighbour's own active tab unless the active pane's active tab was moved
            // across.
            activeView.ActiveTab = tabToActivateOnUnsplit;
        }

        private void HideMainPanel()
        {
            m_oActiveViewManager.View.Hidden = true;
			m_oNavBar.Hidden = true;
        }
		
        /// <summary>
        /// Progress is a fraction scaled to a truncated percentage, so 0.375 becomes 37; events
        /// whose ID matches no pane's canvas are ignored.
        /// </summary>
        private void m_oDocuments_OnProgressDraw(Page pPage, float pProgress, int pProgressID)
        {
			var viewManager = GetViewManagerByID(pProgressID);
			if (viewManager == null) return;
			foreach (var tab in viewManager.DocumentTabs)
			{
				var pdfTab = tab as PDFDocumentTab;
				if (pdfTab != null && pdfTab.Document == pPage.Document)
				{
					tab.SetProgress(ProgressModeEnu.Draw, (int)(pProgress * 100));	
				}
			}
        }
		private void m_oDocuments_OnProgressLoad(Page pPage, float pProgress, int pProgressID)
        {
			var viewManager = GetViewManagerByID(pProgressID);
			if (viewManager == null) return;
			foreach (var tab in viewManager.DocumentTabs)
			{
				var pdfTab = tab as PDFDocumentTab;
				if (pdfTab != null && pdfTab.Document == pPage.Document)
				{
					tab.SetProgress(ProgressModeEnu.Load, (int)(pProgress * 100));	
				}
			}
        }
		/// <summary>
		/// Resets the progress indicator on every tab of the matching pane that shows this
		/// document.
		/// </summary>
		private void m_oDocuments_OnProgressReset(Mirilix.PDF.Document pDocument, float pProgress, int pProgressID)
        {
			var viewManager = GetViewManagerByID(pProgressID);
			if (viewManager == null) return;
			foreach (var tab in viewManager.DocumentTabs)
			{
				var pdfTab = tab as PDFDocumentTab;
				if (pdfTab != null && pdfTab.Document == pDocument)
				{
					tab.ResetProgress();
				}
			}
        }

#endregion
		/// <summary>
		/// Tabs that are not PDF tabs are ignored.
		/// </summary>
		public void Close(ADocumentTab pDocumentTab)
		{
            if (pDocumentTab is PDFDocumentTab)
            {
                var pdfTab = pDocumentTab as PDFDocumentTab;
                Close(pdfTab.Document);
            }
            
        }


		/// <summary>
		/// When the document is shown in more than one pane, only the active pane's tab is dropped,
		/// along with that pane's history for it. If that pane is then empty, it is removed and the
		/// first pane is activated. If the active pane has no tab for the document, the method
		/// falls through to a full close. A full close goes ahead only when the dirty-file dialog
		/// returns true.
		/// </summary>
		public void Close(Mirilix.PDF.Document pDocument)
		{
			// Check to see if document is open in other viewports
			if (m_oViewManagers.Count() > 1 && GetOpenViewCount(pDocument) > 1)
			{
				// We are closing a tab that is open in multiple tabs (and we are not closing it because we are closing a tab)

				var documentTab = m_oActiveViewManager.GetTab(pDocument) as PDFDocumentTab;
				if (documentTab != null)
				{
					// Closing the doc creates problems with resending the tab switching events. It turns out we don't need to process the refeed.
					ProcessHistoryClose(m_oActiveViewManager, documentTab.DocumentContext);
					m_oActiveViewManager.RemoveDocumentTab(pDocument);

					m_oActiveViewManager.DocumentCanvas.ProcessDocClose(pDocument);
					if (m_oActiveViewManager.DocumentCount == 0)
                    {
                        RemoveViewManager(m_oActiveViewManager);
                        RemoveDetachedViewManager(m_oActiveViewManager);
						DoActivate(m_oViewManagers[0]);
                    }
						
                    return;
				}

            }

            // In this case, we are either closing the doc in the only tab, or closing the document from the menu bar
            var manager = AApplicationMac.Core;
            if (manager.ShowDirtyFileCloseDialog(false,new List<Mirilix.PDF.Document> { pDocument }))
				m_oDocuments.Close(pDocument, false);
		}

		/// <summary>
		/// Removes a pane only if it sits in a detached window or the main window would still keep
		/// a pane. Main-window panes are the total minus detached ones, so Count &gt; detached + 1
		/// means at least two. Example: with 3 panes and 1 detached, removal is allowed; with 2
		/// panes and 1 detached, the main pane is kept.
		/// </summary>
		private void RemoveViewManager(ViewManager pViewManager)
		{
		    var vvmsInDetachedWindows = new List<ViewManager>();
		    foreach (var ws in _detachedViewManagers)
		    {
		        vvmsInDetachedWindows.AddRange(ws.ViewManagers);
		    }

			if (vvmsInDetachedWindows.Contains(pViewManager) || m_oViewManagers.Count > vvmsInDetachedWindows.Count + 1)
			{
				m_oViewManagers.Remove(pViewManager);
				UnsplitContainer(pViewManager);
			}
		}

		/// <summary>
		/// Counts panes that hold a tab for the document, not tabs in total.
		/// </summary>
		public int GetOpenViewCount(Mirilix.PDF.Document pDocument)
		{
			var result = 0;
			foreach (var vm in m_oViewManagers)
			{
				if (vm.GetTab(pDocument) != null)
					result++;
			}
			return result;
		}

		/// <summary>
		/// Returns false without any notification when the pane is already active. A context change
		/// is assumed whenever either side's active tab is a PDF tab. The before-switch call is
		/// made only if the previous pane had an active tab. DoDocumentContextSwitch runs after the
		/// active pane has been updated both here and in the application core.
		/// </summary>
		public bool DoActivate(ViewManager pViewManager)
		{
			var previousActive = m_oActiveViewManager;

			if (pViewManager != m_oActiveViewManager)
			{
				var oldDocContext = (previousActive != null && previousActive.ActiveTab is PDFDocumentTab) ? (previousActive.ActiveTab as PDFDocumentTab).DocumentContext : null; 
				var newDocContext = (pViewManager.ActiveTab is PDFDocumentTab) ? (pViewManager.ActiveTab as PDFDocumentTab).DocumentContext : null;
				var contextChanged = oldDocContext != null || newDocContext != null;
				if (contextChanged && previousActive != null && (previousActive.ActiveTab != null))
					PlatformRedlineBase.Platform.DoBeforeDocumentContextSwitch(oldDocContext, newDocContext);
				m_oActiveViewManager = pViewManager;
                AApplicationMac.Core.ActiveViewManager = m_oActiveViewManager; 
				if (contextChanged)
					AApplicationBase.Core.DoDocumentContextSwitch(newDocContext);

				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the first pane whose canvas carries the progress ID, or null.
		/// </summary>
		private ViewManager GetViewManagerByID(int pID)
		{
			foreach (var viewManager in m_oViewManagers)
			{
				if (viewManager.DocumentCanvas.ProgressID == pID)
				{
					return viewManager;
				}
			}
			return null;
		}

		/// <summary>
		/// Yields straight from the live list, so adding or removing panes during enumeration makes
		/// List&lt;T&gt; throw.
		/// </summary>
		public IEnumerator<ViewManager> GetEnumerator()
		{
			foreach (var viewManager in m_oViewManagers)
			{
				yield return viewManager;
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			foreach (ViewManager viewManager in m_oViewManagers)
			{
				yield return viewManager;
			}
		}

		/// <summary>
		/// Ignores contexts whose Tag is not a PDF tab, or whose document is unloaded. The first
		/// position seen for a pane is only recorded as current. After that, a new position clears
		/// the forward stack, pushes the old current position onto the backward stack and becomes
		/// current. Nothing is recorded when the stored position's Equals reports a match with the
		/// context.
		/// </summary>
		internal void AddHistoryItem(DocumentContext pDocumentContext)
		{
			var tab = pDocumentContext.Tag as PDFDocumentTab;
            if (tab == null || pDocumentContext.Document.Unloaded)
				return;

			var viewManager = tab.ViewManager;
			if (viewManager != null)
			{
				if (!m_oCurrentTable.TryGetValue(viewManager, out var currentPosition))
					m_oCurrentTable[viewManager] = pDocumentContext.GetPagePosition();
				else
				{
					if (currentPosition.Equals(pDocumentContext))
						return;

					m_oForwardHistory.Clear();
					m_oBackwardHistory.Add(currentPosition);
					m_oCurrentTable[viewManager] = pDocumentContext.GetPagePosition();
					AApplicationMac.Core.RefreshDisplay();
				}
			}
		}

		/// <summary>
		/// Walks the lists from the end so RemoveAt does not shift entries still to be checked. The
		/// dictionary keys are copied because removing while enumerating a Dictionary throws.
		/// </summary>
		private void ProcessHistoryClose(Mirilix.PDF.Document pDocument)
		{
			// Remove any backward history references
			for (var i = m_oBackwardHistory.Count - 1; i >= 0; i--)
			{
				if (m_oBackwardHistory[i].DocumentContext.Document == pDocument)
				{
					m_oBackwardHistory.RemoveAt(i);
				}
			}
			// Remove any forward history references
			for (var i = m_oForwardHistory.Count - 1; i >= 0; i--)
			{
				if (m_oForwardHistory[i].DocumentContext.Document == pDocument)
				{
					m_oForwardHistory.RemoveAt(i);
				}
			}

			// Remove any current table references for any viewports that just used this document
			var keys = new List<ViewManager>(m_oCurrentTable.Keys);
			foreach (var oVM in keys)
			{
				var pp = m_oCurrentTable[oVM];
				if (pp != null && pp.DocumentContext.Document == pDocument)
				{
					m_oCurrentTable.Remove(oVM);
				}
			}
		}

        /// <summary>
        /// Like the document-wide overload, but only entries whose tab belongs to this pane are
        /// removed. Every entry's context Tag must be a PDF tab, since the cast result is
        /// dereferenced directly.
        /// </summary>
        internal void ProcessHistoryClose(ViewManager pViewManager, DocumentContext pDocumentContext)
        {
            // Remove any backward history references
            for (var i = m_oBackwardHistory.Count - 1; i >= 0; i--)
            {
                var entry = m_oBackwardHistory[i];
                var tab = entry.DocumentContext.Tag as PDFDocumentTab;
                if (tab.Document == pDocumentContext.Document && tab.ViewManager == pViewManager)
                {
                    m_oBackwardHistory.RemoveAt(i);
                }
            }
            // Remove any forward history references
            for (var i = m_oForwardHistory.Count - 1; i >= 0; i--)
            {
                var entry = m_oForwardHistory[i];
                var tab = entry.DocumentContext.Tag as PDFDocumentTab;
                if (tab.Document == pDocumentContext.Document && tab.ViewManager == pViewManager)
                {
                    m_oForwardHistory.RemoveAt(i);
                }
            }

            // Remove any current table references for any viewports that just used this document
            PagePosition pagePosition = null;
            // A pane with no recorded position leaves pagePosition null and nothing is removed.
            m_oCurrentTable.TryGetValue(pViewManager, out pagePosition);
            if (pagePosition != null)
            {
                DocumentContext docContext = pagePosition.DocumentContext;
                PDFDocumentTab tab = docContext.Tag as PDFDocumentTab;
                if (docContext.Document == pDocumentContext.Document && tab.ViewManager == pViewManager)
                {
                    m_oCurrentTable.Remove(pViewManager);
                }
            }
        }

		public void ClearHistory()
		{
			m_oBackwardHistory.Clear();
			m_oForwardHistory.Clear();
			m_oCurrentTable.Clear();
		}

		/// <summary>
		/// Pops the newest forward entry and acts on the pane that owns it, which need not be the
		/// active pane. That pane's current position moves to the backward stack, and the popped
		/// position is applied with activation and focus. Example: forward [P4], current P3 gives
		/// backward gaining P3 and current P4.
		/// </summary>
		public void Forward()
		{
			if (m_oForwardHistory != null && m_oForwardHistory.Count > 0)
			{
				int iLastIndex = m_oForwardHistory.Count - 1;
				PagePosition oPP = m_oForwardHistory[iLastIndex];
				m_oForwardHistory.RemoveAt(iLastIndex);

				var oTab = oPP.DocumentContext.Tag as PDFDocumentTab;
				var oVM = oTab.ViewManager;
				if (m_oCurrentTable.TryGetValue(oVM, out var oCurPP))
					m_oBackwardHistory.Add(oCurPP);
				m_oCurrentTable[oVM] = oPP;

				SetView(oPP, false, true, true);
				AApplicationMac.Core.RefreshDisplay();
			}
		}

		/// <summary>
		/// Mirrors Forward. Example: backward [P1,P2] with current P3 pops P2, pushes P3 onto
		/// forward and makes P2 current.
		/// </summary>
		public void Backward()
		{
			if (m_oBackwardHistory.Count > 0)
			{
				int iLastIndex = m_oBackwardHistory.Count - 1;
				PagePosition oPP = m_oBackwardHistory[iLastIndex];
				m_oBackwardHistory.RemoveAt(iLastIndex);

				var oTab = oPP.DocumentContext.Tag as PDFDocumentTab;
				var oVM = oTab.ViewManager;
                if (m_oCurrentTable.TryGetValue(oVM, out var oCurPP))
					m_oForwardHistory.Add(oCurPP);
				m_oCurrentTable[oVM] = oPP;

				SetView(oPP, false, true, true);
				AApplicationMac.Core.RefreshDisplay();
			}
		}

		public bool ContainsBackwardHistory
		{
			get { return m_oBackwardHistory.Count > 0; }
		}
		public bool ContainsForwardHistory
		{
			get { return m_oForwardHistory.Count > 0; }
		}

		/// <summary>
		/// Marks the active page as changed when the target page differs and the document is
		/// loaded. If the tab is not yet active in its pane, applying the position is deferred to
		/// the before-activation processor; otherwise it is applied at once. The tab is activated
		/// when activation or following is requested. Without either, a deferred position waits
		/// until the tab is next activated.
		/// </summary>
		internal void SetView(PagePosition pPagePosition, bool pFollowing, bool pActivate, bool pFocus)
		{
			try
			{ 
				if (pFollowing)
				{
					m_bSettingFollowingView = true;
				}
				var pDocumentContext = pPagePosition.DocumentContext;
				var pTab = pDocumentContext.Tag as PDFDocumentTab;
				var pViewManager = pTab.ViewManager;

				if (!pDocumentContext.Document.Unloaded && pPagePosition.PageIndex != pDocumentContext.ActivePageIndex)
					pDocumentContext.ActivePageChanged = true;

				if (pViewManager.ActiveTab != pTab)
				{
					pViewManager.SetOnBeforeActiveEventProcessor((pDocCont) =>
					{
						pPagePosition.ApplyPosition(pFollowing);
					});
				}
				else
					pPagePosition.ApplyPosition(pFollowing);

				if (pActivate || pFollowing)
				{
					if (pViewManager.ActiveTab != pTab)
						pViewManager.ActiveTab = pTab;	
				}
				
				(AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas as IDocumentCanvas).Refresh();
			}
			finally
			{
				// Runs even when an exception escapes, so the following flag cannot stay set.
				m_bSettingFollowingView = false;
			}
		}

		/// <summary>
		/// Every tab except the active one is affected. Documents of PDF tabs go through the
		/// dirty-file dialog together, and cancelling it keeps every tab open, including tabs that
		/// are not PDF tabs. Those other tabs are removed from the pane directly only when the
		/// dialog was not cancelled.
		/// </summary>
		public void CloseOther()
		{
			var vmActive = ActiveViewManager;
			var activeTab = vmActive.ActiveTab;
			var tabsToClose = new List<Mirilix.PDF.Document>();
			var tabs = new List<ADocumentTab>();
			// Collects documents of all tabs except the active one, and the other tabs that are
			// not PDF tabs.
			foreach (var tab in vmActive.DocumentTabs)
			{
				if (tab != activeTab)
				{
					if (tab is PDFDocumentTab)
						tabsToClose.Add((tab as PDFDocumentTab).Document);
					else
						tabs.Add(tab);
				}
			}
			bool bClose = true;
			if (tabsToClose.Count> 0)
			{
				if (AApplicationMac.Core.ShowDirtyFileCloseDialog(false, tabsToClose))
				{
					foreach (var doc in tabsToClose)
					{
						m_oDocuments.Close(doc, false);
					}
				}
				else
					bClose = false;
			}
			if (bClose)
			{
				foreach (var tab in tabs)
				{
					var pdfTab = tab as PDFDocumentTab;
					if (pdfTab != null)
					{
						ProcessHistoryClose(vmActive, pdfTab.DocumentContext);
						vmActive.RemoveDocumentTab(pdfTab.Document);
					}
					else
					{
						vmActive.RemoveDocumentTab(tab);
					}
				}
			}
		}

		/// <summary>
		/// Does nothing with a single pane or when the preference is off. Only the canvas of the
		/// application's active document context drives the others, so calls from any other canvas
		/// return. Each other pane whose active tab is a PDF tab copies the position, location only
		/// in LocationOnly mode, and is redrawn.
		/// </summary>
		internal void SynchronizeViews(IDocumentCanvasCore pDocumentCanvas)
		{
			if (m_oViewManagers.Count <= 1 || !APreferences.Keg.SynchronizeViews)
				return;
			var pDocumentContext = pDocumentCanvas.DocumentContext;
			if (pDocumentContext == null)
				return;
			var pControllingCanvas = AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas;
			if (pDocumentCanvas != pControllingCanvas)
				return;

			var bLocationOnly = APreferences.Keg.SynchronizeViewsMode == APreferences.SynchronizeViewsModeEnum.LocationOnly;
			foreach (var pViewManager in m_oViewManagers)
			{
                if (pViewManager.DocumentCanvas != pDocumentCanvas)
				{
					var pPDFDocumentTab = pViewManager.ActiveTab as PDFDocumentTab;
					if (pPDFDocumentTab != null)
					{
						pPDFDocumentTab.DocumentContext.SynchronizeWith(pDocumentContext as DocumentContext, bLocationOnly);
						pViewManager.DocumentCanvas.Refresh();
					}
				}
			}
		}

		/// <summary>
		/// A null context is ignored.
		/// </summary>
		void DocumentContextSettled(IDocumentContextCore pDocumentContext)
		{
			if (pDocumentContext != null)
				SynchronizeViews(pDocumentContext.DocumentCanvas);
		}

        /// <summary>
        /// Marks the drag pasteboard and picks the images. The tab image is shown when a drop is
        /// allowed, and a deny icon when the pane has only one tab, since a pane's last tab cannot
        /// be torn off. Once DragImage returns, the tab is detached if the pasteboard still holds
        /// items and a drop was allowed.
        /// </summary>
        public void HeaderDragged(ADocumentTab pTab, NSEvent pTheEvent)
        {
            var mouseLocation = pTab.ConvertPointFromView(pTheEvent.LocationInWindow, null);
            
			var prototypicalPasteboard = NSPasteboard.FromName((string)NSPasteboard.NSDragPasteboardName);
			prototypicalPasteboard.ClearContents();
            prototypicalPasteboard.SetDataForType(NSData.FromString(PASTEBOARD_NAME), PASTEBOARD_NAME);
			var dragSource = new DocumentTabDragSource(pTab);
			
            dragSource.AcceptImage = pTab.GetImage();
            dragSource.DenyImage = ImageUtilities.GetImage(ResourcesMac.MarkupListHideMarkups);
            
			if (pTab.ViewManager.DocumentTabs.TabCount > 1)
			{
                dragSource.DefaultImage = dragSource.AcceptImage;
                dragSource.CanDrop = true;
			}
			else
			{
                dragSource.DefaultImage = dragSource.DenyImage;
                dragSource.CanDrop = false;
			}
            
            pTab.DragImage(dragSource.DefaultImage, mouseLocation, CGSize.Empty, pTheEvent, prototypicalPasteboard, dragSource, false);

            if (prototypicalPasteboard.PasteboardItems.Length > 0 && dragSource.CanDrop)
	        {
	            DetachTab(pTab);
	        }
        }

	    /// <summary>
	    /// The new window's pane is registered before TabDragged moves the tab into it at index 0,
	    /// so the source pane can be removed if it empties. The window keeps the mouse x and is
	    /// lowered by the pane height, then raised by the tab height plus 20. Example: mouse y 700,
	    /// pane height 600 and tab height 24 give an origin of 144 and a top edge at 744, 44 above
	    /// the pointer.
	    /// </summary>
	    public void DetachTab(ADocumentTab pTab)
	    {
	        var originalVM = m_oActiveViewManager;
            
	        var detachedVVM = new DetachedViewManager();
            m_oViewManagers.Add(detachedVVM.ViewManager);
            
	        TabDragged(pTab, detachedVVM.ViewManager, 0, 0);

            // Make sure the window is shown in the proper place. We keep the same
            // y coordinate, but make sure that it is slightly visible at the top of the window.
            var p = NSEvent.CurrentMouseLocation;
            p.Y = p.Y - originalVM.View.Frame.Height + pTab.Frame.Height + 20;
            detachedVVM.Window.SetFrame(new CGRect(p, originalVM.View.Frame.Size), true);
            
	        detachedVVM.Window.MakeKeyAndOrderFront(this);
	        // The window joins the detached list only after the move, so TabDragged's cleanup of
	        // an emptied source cannot match it.
	        _detachedViewManagers.Add(detachedVVM);
	    }

        public void HideAllDetached()
        {
            foreach (var detachedViewManager in _detachedViewManagers)
            {
                detachedViewManager.Window.OrderOut(this);
            }
        }

        public void ShowAllDetached()
        {
            foreach (var detachedViewManager in _detachedViewManagers)
            {
                detachedViewManager.Window.OrderFront(this);
            }
        }

		/// <summary>
		/// Within one pane a tab moving right has its target index reduced by one to account for
		/// its own old slot; for example, old 1 and new 4 give 3. Across panes, the tab is removed
		/// without activation, cleanup or unsplit and inserted at the new index. An emptied source
		/// pane is removed, and the destination is activated.
		/// </summary>
		public void TabDragged(ADocumentTab pTab, ViewManager pDestinationViewManager, int pNewIndex, int pOldIndex)
		{
			var pSourceViewManager = pTab.ViewManager;
            if (pSourceViewManager == pDestinationViewManager)
            {
                if (pOldIndex < pNewIndex) 
                    --pNewIndex;

                pTab.ViewManager.MoveTab(pNewIndex, pTab);
            }
			else
			{
                pTab.ViewManager.RemoveDocumentTab(pTab, pAllowActivation: false, pCleanup: false, pUnsplit: false);
                pDestinationViewManager.InsertDocumentTab(pNewIndex, pTab);

                if (pSourceViewManager.DocumentCount == 0)
                {
                    RemoveViewManager(pSourceViewManager);
                    RemoveDetachedViewManager(pSourceViewManager);
                }

				DoActivate(pDestinationViewManager);
			}
		}

        /// <summary>
        /// Applies the cursor to the canvas of every pane, including panes in detached windows.
        /// </summary>
        public void SetDocumentCursor(ICursor pCursor)
        {
            foreach (var viewManager in m_oViewManagers)
            {
                viewManager.DocumentCanvas.SetDocumentCursor(pCursor);
            }
        }
    }
}
