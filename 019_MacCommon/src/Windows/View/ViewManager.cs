/*
 * Manages one document pane: a header strip of tabs, a thin separator, and a DocumentView whose
 * canvas draws the active document. The ActiveTab setter is the central path. It deselects the old
 * tab, notifies the platform before the document context changes, gives the new context to the
 * canvas, runs a one-shot callback, switches the application's document context, and shows only
 * the active tab's dashboard view. The add, insert and remove methods keep the tab strip, the
 * activation-order list and the dashboard map in step, and pick the next tab to activate when the
 * active one is removed.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using MacUIControls;
using PlatformCommon;
using Xamarin.Forms;
using Mirilix.PDF;
using Mac.Common.Application;
using Mac.Common.Controls;
using VeldaTix;
using Mirilix.Core.Application;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.DocumentView;
using static Mirilix.Framework.Redline;
using ValviDor.Model.PDF.Core;
using ValviDor.ViewModel.Core;
using Mirilix.Studio.Client;
using Mirilix.Core.Application.Annotations;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.Apple.PDF;

using RectangleF = CoreGraphics.CGRect;
using PointF = CoreGraphics.CGPoint;
using SizeF = CoreGraphics.CGSize;

namespace Mac.Common.Windows.View
{
	public class ViewManager : BBViewController
	{
		private IViewContainer m_oViewParent;
		private DocumentView m_oDocumentView;
		private ViewManagerHeader m_oHeader;
		private ADocumentTab m_oActiveTab;
		private DocumentTabsView m_oDocumentTabs;

		/// <summary>
		/// When the active tab is removed, GetLastActiveTab prefers the last entry in this list.
		/// </summary>
		List<ADocumentTab> m_oActivationOrder = new List<ADocumentTab>();

		/// <summary>
		/// Maps each dashboard tab to its controller. The controller's view fills the document view
		/// and is shown only while its tab is active.
		/// </summary>
		Dictionary<ADocumentTab, NSViewController> m_oDashboards = new Dictionary<ADocumentTab, NSViewController>();

		/// <summary>
		/// A one-shot callback. It runs on the next activation of a non-null tab and is then
		/// cleared.
		/// </summary>
		private HandlerDocumentContext m_oOnBeforeActiveEventProcessor;
		
		public ViewManager() {
			m_oDocumentTabs = new DocumentTabsView() {TranslatesAutoresizingMaskIntoConstraints = false };
			m_oDocumentTabs.TabDragged += TabDragged;

			m_oHeader = new ViewManagerHeader();
			View.AddSubview(m_oHeader);

			var oSeparator = new BBViewLayerBacked() { BackgroundColor = Constants.LIGHTEST_GREY, TranslatesAutoresizingMaskIntoConstraints = false };
			View.AddSubview(oSeparator);

			View.ApplyEqualWidthConstraint(oSeparator, View);

			m_oHeader.AddSubview(m_oDocumentTabs);
			m_oHeader.TranslatesAutoresizingMaskIntoConstraints = false;
			m_oHeader.BackgroundColor = Constants.MUTED_BLACK;

			m_oDocumentView = new DocumentView(this);
			View.AddSubview(m_oDocumentView.View);

			m_oDocumentView.View.TranslatesAutoresizingMaskIntoConstraints = false;

			var oDictionary = new NSMutableDictionary();
			oDictionary.SetValueForKey(m_oHeader, new NSString("Header"));
			oDictionary.SetValueForKey(m_oDocumentView.View, new NSString("DocView"));
			oDictionary.SetValueForKey(oSeparator, new NSString("Separator"));

			// The header is 27 points high and the separator 4 points; the document view takes the
			// remaining height. Widths are tied to the pane by the constraints that follow.
			var oConstraint = NSLayoutConstraint.FromVisualFormat("V:|[Header(==27)][Separator(==4)][DocView]|", 0, new NSDictionary(), oDictionary);

			var oWidth1 = NSLayoutConstraint.Create(View, NSLayoutAttribute.Width, NSLayoutRelation.Equal, m_oHeader, NSLayoutAttribute.Width, 1.0f, 0.0f);
			var oWidth2 = NSLayoutConstraint.Create(View, NSLayoutAttribute.Width, NSLayoutRelation.Equal, m_oDocumentView.View, NSLayoutAttribute.Width, 1.0f, 0.0f);

			View.AddConstraints(oConstraint);
			View.AddConstraint(oWidth1);
			View.AddConstraint(oWidth2);

			m_oHeader.ApplyFillConstraint(m_oDocumentTabs, m_oHeader);
		}

		public DocumentView DocumentView { get { return m_oDocumentView; } }

		public DocumentCanvas DocumentCanvas { get { return m_oDocumentView.DocumentCanvas; } }

		public DocumentTabsView DocumentTabs { get { return m_oDocumentTabs; } }

		public ADocumentTab ActiveTab {
			get {
				return m_oActiveTab;
			}
			set {
				// Assignments of a tab that is not in the strip, or of the tab that is already
				// active, are ignored. Null is accepted.
				if ((value != null && !m_oDocumentTabs.Contains(value)) || (m_oActiveTab == value)) {
					return;
				}

				var oPrevDocumentContext = m_oActiveTab is PDFDocumentTab ? (m_oActiveTab as PDFDocumentTab).DocumentContext : null;
				var oNewDocumentContext = value is PDFDocumentTab ? (value as PDFDocumentTab).DocumentContext : null;
				// The before-switch notification is sent only when the old or the new tab is a PDF
				// tab, so switching between two dashboards does not send it.
				var bSwitched = oPrevDocumentContext != null || oNewDocumentContext != null;

				if (m_oActiveTab != null) {
					m_oActiveTab.IsSelected = false;
				}
				m_oActiveTab = value;
				
				if (m_oActiveTab != null) {
					m_oActiveTab.IsSelected = true;
					if (bSwitched) {
						// The platform is notified before the canvas receives the new context.
						PlatformRedlineBase.Platform.DoBeforeDocumentContextSwitch(oPrevDocumentContext, oNewDocumentContext);
					}
					var oCanvas = m_oDocumentView.DocumentCanvas;
					oCanvas.UpdateDocumentContext(oNewDocumentContext);
					
					if(m_oOnBeforeActiveEventProcessor != null) {
						m_oOnBeforeActiveEventProcessor(oNewDocumentContext);
						m_oOnBeforeActiveEventProcessor = null;
					}
					
					// A tab that is not a document (a Studio dashboard) switches to no document.
					AApplicationMac.Core.DoDocumentContextSwitch(oNewDocumentContext);
					// The canvas fits the zoom to its current size before it is redrawn.
					oCanvas.RefreshSize();
					oCanvas.Refresh();
				}
				else {
					// Here value is null, so the canvas and the application both switch to no
					// document, and no before-switch call is made.
					var oCanvas = m_oDocumentView.DocumentCanvas;
					oCanvas.UpdateDocumentContext(oNewDocumentContext);
					
					AApplicationMac.Core.DoDocumentContextSwitch(oNewDocumentContext);
				}
				// A dashboard's view covers the canvas while its tab is the active one.
				foreach (var oDashboard in m_oDashboards) {
					// When no tab is active, every dashboard view is hidden.
					oDashboard.Value.View.Hidden = oDashboard.Key != m_oActiveTab;
				}
				m_oDocumentTabs.SetActive(m_oActiveTab);
				m_oDocumentTabs.Refresh();
			}
		}

		public int DocumentCount { get { return m_oDocumentTabs.TabCount; } }

		private void TabDragged(ADocumentTab pTab, int pNewIndex, int pOldIndex) {
			AApplicationMac.Core.DocumentViewManager.TabDragged(pTab, this, pNewIndex, pOldIndex);
		}


		public ADocumentTab AddDocumentTab(Document pDocument) {
			ADocumentTab pTab = new PDFDocumentTab() { TranslatesAutoresizingMaskIntoConstraints = false };
			(pTab as PDFDocumentTab).SetViewManager(this);
			(pTab as PDFDocumentTab).SetDocument(pDocument);

			m_oDocumentTabs.AddTab(pTab);
			// A new PDF tab is always activated.
			ActiveTab = pTab;

			return pTab;
		}

		/// <summary>
		/// Adds a tab whose view (a Studio dashboard) takes the document view's place while the
		/// tab is active, and activates it.
		/// </summary>
		internal void AddDocumentTab(ADocumentTab pTab, NSViewController pViewController) {
			// The pane, hidden when its last document closed (DocumentViewManager.HideMainPanel), is
			// shown again, as an opened document shows it.
			View.Hidden = false;
			// Registering the same tab again replaces its earlier controller in the map.
			m_oDashboards[pTab] = pViewController;
			m_oDocumentView.View.AddSubview(pViewController.View);
			pViewController.View.TranslatesAutoresizingMaskIntoConstraints = false;
			m_oDocumentView.View.ApplyFillConstraint(pViewController.View, m_oDocumentView.View);
			// If the tab is already in the strip, AddDocumentTabLight neither adds nor activates
			// it.
			AddDocumentTabLight(pTab, true);
		}

		public void InsertDocumentTab(int pIndex, ADocumentTab pDocumentTab) {
			AddDocumentTabLight(pDocumentTab, true);
			// The tab is appended and then moved to pIndex. A tab that is already present is only
			// moved.
			m_oDocumentTabs.MoveTab(pDocumentTab, pIndex);
		}

		public void MoveTab(int pIndex, ADocumentTab pDocumentTab) {
			m_oDocumentTabs.MoveTab(pDocumentTab, pIndex);
		}

		internal void AddDocumentTabLight(ADocumentTab pDocumentTab, bool pAllowActivation) {
			//If it's not already added then add it
			if (!m_oDocumentTabs.Contains(pDocumentTab)) {
				pDocumentTab.SetViewManager(this);
				
				var doc = pDocumentTab as PDFDocumentTab;

				if(doc != null) {
					// Ties the PDF tab's context to this pane's canvas, so refreshes draw here.
					doc.DocumentContext.SetDocumentCanvas(DocumentCanvas);
				}
				
				m_oDocumentTabs.AddTab(pDocumentTab);
				if (pAllowActivation) {
					ActiveTab = pDocumentTab;
				}
			}
		}

		public ADocumentTab GetTab (Document pDocument)
		{
			// Returns the first PDF tab that shows pDocument, or null if there is none.
			foreach (var oTab in m_oDocumentTabs) {
				if (oTab is PDFDocumentTab && (oTab as PDFDocumentTab).Document == pDocument) {
					return oTab;
				}
			}

			return null;
		}

		public void RemoveDocumentTab(Document pDocument) {
			foreach (var oTab in m_oDocumentTabs) {
				if (oTab is PDFDocumentTab) {
					PDFDocumentTab oPDFTab = oTab as PDFDocumentTab;
					if (oPDFTab.Document == pDocument) {
						// Only the first matching tab is removed.
						RemoveDocumentTab(oPDFTab);
						return;
					}
				}
			}
		}

		public void RemoveDocumentTab(ADocumentTab pDocumentTab) {
			// Removes the tab with activation and cleanup enabled.
			RemoveDocumentTab(pDocumentTab, true, true, false);
		}

		public void RemoveDocumentTab(ADocumentTab pDocumentTab, bool pAllowActivation, bool pCleanup, bool pUnsplit) {
			//If we find the tab then remove it
			if (m_oDocumentTabs.Contains(pDocumentTab)) {
				PDFDocumentTab oPDFTab = pDocumentTab as PDFDocumentTab;

				if (m_oActivationOrder.Contains(pDocumentTab)) {
					m_oActivationOrder.Remove(pDocumentTab);
				}
				
				m_oDocumentTabs.RemoveTab(pDocumentTab, pCleanup);
				// A dashboard's view is taken out of the document view together with its tab.
				if (m_oDashboards.TryGetValue(pDocumentTab, out var oDashboard)) {
					oDashboard.View.RemoveFromSuperview();
					m_oDashboards.Remove(pDocumentTab);
				}

				if (pAllowActivation) {
					// This count is taken after the removal. For example, if active tab B is
					// removed from A, B and C and the activation order is empty, C becomes active.
					// If no tabs remain, the pane switches to no tab.
					int oCount = m_oDocumentTabs.Tabs.Count;
					//if this was the active one see if we have other docs
					if (pDocumentTab == m_oActiveTab && oCount > 0) {
						ActiveTab = GetLastActiveTab();
						if (ActiveTab != null) {
							ActiveTab.IsSelected = true;
						}
					} else if(oCount == 0) {
						//If we don't have any docs left then make sure there is no active tab
						ActiveTab = null;
					}
				}
				else if (pDocumentTab == m_oActiveTab) {
					// Without activation, only the field is cleared. No context switch happens and
					// the canvas keeps its current context.
					m_oActiveTab = null;
				}

				// The removed tab is detached from this pane.
				pDocumentTab.SetViewManager(null);
			}
		}

		internal ADocumentTab GetLastActiveTab() {
			if (m_oActivationOrder.Count > 0) {
				// The most recently recorded tab is used first; otherwise the last tab in the
				// strip; otherwise null.
				return m_oActivationOrder[m_oActivationOrder.Count - 1];
			}
			else {
				if (m_oDocumentTabs.Tabs.Count > 0) {
					return m_oDocumentTabs.Tabs[m_oDocumentTabs.Tabs.Count - 1];
				}
			}
			return null;
		}
		
		public void SetViewParent(IViewContainer pParent) {
			m_oViewParent = pParent;
		}

		public IViewContainer Parent {
			get {
				return m_oViewParent;
			}
		}

		#region Internal

		internal void SetOnBeforeActiveEventProcessor(HandlerDocumentContext pMethod) {
			m_oOnBeforeActiveEventProcessor = pMethod;
		}
		
		internal void PostProcessMouseDown(ADocumentTab pDocTab) {
			//If we are not the active doc then make the one that was clicked on active
			if (m_oActiveTab == null || (m_oActiveTab != pDocTab || AApplicationMac.Core.ActiveViewManager != this)) {
				foreach (var oTab in m_oDocumentTabs) {
					if (oTab == pDocTab) {
						ActiveTab = oTab;
						break;
					}
				}
			}
		}

		public void Unhook()
		{
			// Releases the canvas's event subscriptions and observers, then those of the tab
			// strip.
			DocumentCanvas.Unhook();
			m_oDocumentTabs.Unhook();
		}

		#endregion
	}

	/// <summary>
	/// Hosts the DocumentCanvas, filling the whole view. Dashboard views are added on top of it as
	/// subviews.
	/// </summary>
	public class DocumentView : BBViewController
	{
		private DocumentCanvas m_oDocumentCanvas;
		
		public DocumentView(ViewManager pViewManager) {
			m_oDocumentCanvas = new DocumentCanvas(pViewManager);
			this.View.AddSubview(m_oDocumentCanvas.View);

			m_oDocumentCanvas.View.TranslatesAutoresizingMaskIntoConstraints = false;

			View.ApplyFillConstraint(m_oDocumentCanvas.View, View);
		}

		public DocumentCanvas DocumentCanvas { get { return m_oDocumentCanvas; } }

		/// <summary>
		/// Changes the page layout and keeps the zoom fit the document has.
		/// </summary>
		public void SetPageLayoutAndScaleType(PageLayoutEnum pPageLayout) {
			// Changes the layout while keeping the context's current scale type. Without a
			// framework document context, nothing happens.
			var context = m_oDocumentCanvas.DocumentContext as Mirilix.Framework.Views.IDocumentContext;
			if(context != null) {
				SetPageLayoutAndScaleType(pPageLayout, context.ScaleType);
			}
		}

		public void SetPageLayoutAndScaleType(PageLayoutEnum pPageLayout, ZoomFitEnu pZoomFit) {
			var context = m_oDocumentCanvas.DocumentContext as Mirilix.Framework.Views.IDocumentContext;
			if(context == null) {
				return;
			}

			// Nothing happens when both the layout and the scale type already match.
			if (context.PageLayout != pPageLayout || context.ScaleType != pZoomFit) {
				if (context.PageLayout == pPageLayout) {
					// Only the zoom changes, so the fit is applied directly.
					context.ZoomFit(pZoomFit);
					(context.DocumentCanvas as Mirilix.Framework.Views.IDocumentCanvas).Refresh();
				} else if (context.ScaleType == pZoomFit) {
					//Only Page layout change
					context.PageLayout = pPageLayout;
					(context.DocumentCanvas as Mirilix.Framework.Views.IDocumentCanvas).Refresh();
				} else {
					// Both change: the layout is set and the scale type is stored. A fit is
					// applied only for Height, Width, FirstPage and Window; other scale types,
					// such as FitVisible, are only stored before the refresh.
					context.PageLayout = pPageLayout;
					context.SetScaleTypeInternal(pZoomFit);
					switch (pZoomFit) {
						case ZoomFitEnu.Height:
						case ZoomFitEnu.Width:
						case ZoomFitEnu.FirstPage:
						case ZoomFitEnu.Window:
							context.ZoomFit(pZoomFit);
							break;
					}

					(context.DocumentCanvas as Mirilix.Framework.Views.IDocumentCanvas).Refresh();
				}
			}
		}
	}
}
