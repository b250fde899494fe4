/*
 * Manages the tabs of one dock panel: an ordered list of IDockTab kept in step with a header strip
 * (DockPanelTabHeaders) and a content container (DockPanelTabContainer), plus the active tab. Tabs
 * arrive through AddTab, whether called directly, restored from XML in LoadUserSettings, or
 * dropped on the header strip, which raises TabDragged. They leave through RemoveTab, which can
 * also collapse the panel and close its window once it is empty. Dragging a header puts a marker
 * on the drag pasteboard and runs DragImage. If items remain on the pasteboard afterwards, the tab
 * is detached into a new window. LoadUserSettings runs SetupContainers before adding any tabs.
 */
using System;
using CoreGraphics;
using Foundation;
using AppKit;
using Mirilix.Foundation.Core.DockTabs;
using System.Collections.Generic;
using System.Linq;
using Mac.Common.Util;
using Mirilix.Foundation.Core;
using Mirilix.Framework;
using System.Xml.Linq;
using System.Xml;
using System.Drawing;
using Mac.Common.Application;
using ElriLio.PDF.Adapter;

namespace Mac.Common.Dock
{
	public class DockPanelController : DockPanelBase, IUserSettings, IDockParent
	{
		/*****************************************************************/
		#region Members
		/*****************************************************************/

		public const string PASTEBOARD_NAME = "DockTabPasteboard";
		/// <summary>
		/// The list order is the tab order, and the indexes passed to AddTab and TabDragged count
		/// positions in it.
		/// </summary>
		List<IDockTab> m_oDockTabs = new List<IDockTab>();

		DockPanelTabContainer m_oTabContainer;
		DockPanelTabHeaders m_oTabHeaders;

		IDockTab m_oActiveTab;

		List<NSWindowController> m_oWindowControllers;
		public enum DockPanelState { Full, Partial }
		#endregion Members

		/*****************************************************************/
		#region Properties
		/*****************************************************************/

		public DockPanelState DockState { get; set; }

		#endregion // Properties

		/*****************************************************************/
		#region Construction
		/*****************************************************************/

		public DockPanelController (CGRect pFrame) : base(pFrame)
		{
			DockView.BackgroundColor = Constants.DARK_GREY;

			m_oTabContainer = new DockPanelTabContainer ();
			m_oTabHeaders = new DockPanelTabHeaders (this);
			// Drops reported by the header strip come back through TabDragged, which puts the tab
			// back in with AddTab.
			m_oTabHeaders.TabDragged += TabDragged;

			m_oWindowControllers = new List<NSWindowController>();
		}

		public DockPanelController() : this(CGRect.Empty)
		{

		}

		#endregion // Construction

		/*****************************************************************/
		#region Public Methods
		/*****************************************************************/

		public void AddTab(IDockTab pDockTab, int pIndex = -1)
		{
			// A null tab, or one already in the panel, is ignored. Adding a tab twice therefore
			// only refreshes the header constraints at the end.
			if (pDockTab != null && !m_oDockTabs.Contains (pDockTab)) {

				pDockTab.Dock = DockTabStyle.Undocked;
				pDockTab.DockParent = this;

				DockTab lDockTab = pDockTab as DockTab;

				m_oTabContainer.AddTab (lDockTab);

				// An index from 0 to Count inserts at that position, where Count means the end; -1
				// or any out-of-range value appends. With 3 tabs, index 1 places the new tab
				// second and index 7 appends it as the fourth.
				if (pIndex >= 0 && pIndex <= m_oDockTabs.Count) {
					m_oDockTabs.Insert (pIndex, pDockTab);
				} else {
					m_oDockTabs.Add(pDockTab);
				}
					
				DockTabHeader lHeader = pDockTab.Header as DockTabHeader;
				if (lHeader != null) {
					// The header strip receives the raw pIndex, so -1 and out-of-range values are
					// left for it to place.
					m_oTabHeaders.AddHeader (lHeader, pIndex);
					lHeader.Clicked += Header_Clicked;
					lHeader.Dragged += HeaderDragged;
				}
					

				// Only a tab added to an empty panel becomes active here; later tabs leave the
				// active tab unchanged.
				if (m_oDockTabs.Count == 1) {
					pDockTab.IsActive = true;
					ActiveTab = pDockTab;
				}

				//Show the window if it's not already
				if (View.Window != null && !View.Window.IsVisible) {
					View.Window.MakeKeyAndOrderFront (this);
				}
			}

			m_oTabHeaders.NeedsUpdateConstraints = true;
		}

		public IDockTab ActiveTab {
			get {
				return m_oActiveTab;
			}
			set {
				m_oActiveTab = value;
			}
		}

		/// <summary>
		/// Reports the slider's dock side when a slider exists, and otherwise the root container's.
		/// </summary>
		public DockTabStyle ParentDock {
			get {
				if (Root.Slider != null) {
					return Root.Slider.Dock;
				}
				return Root.Dock;
			}
		}

		/// <summary>
		/// Without a slider the dock counts as not visible, and setting this property has no
		/// effect.
		/// </summary>
		public bool DockVisible {
			get {
				if (Root.Slider != null) {
					return !Root.Slider.Hidden;
				}
				return false;
			}
			set {
				if (Root.Slider != null) {
					Root.Slider.Hidden = !value;
				}
			}
		}

		public override void RemoveAll()
		{
			// Walks backwards because RemoveTab shrinks the list. pCheckFormClose is false, so
			// clearing the panel this way never collapses it or closes its window.
			for (int i = m_oDockTabs.Count - 1; i >= 0; i--) {
				RemoveTab (m_oDockTabs [i], false);
			}
		}

		#endregion // Public Methods

		/*****************************************************************/
		#region Protected/Internal
		/*****************************************************************/

		internal int RemoveTab(IDockTab pDockTab, bool pCheckFormClose = true)
		{
			// Returns -1 if the tab is not in this panel; otherwise returns whatever the header
			// strip's RemoveHeader gives back.
			if (m_oDockTabs.Contains(pDockTab))
			{
				DockTabHeader lHeader = pDockTab.Header as DockTabHeader;
				lHeader.Clicked -= Header_Clicked;
				lHeader.Dragged -= HeaderDragged;

				// The window is read before the header is removed, so it is still known if the
				// panel ends up empty and the window must close.
				NSWindow lWindow = lHeader.Window;
				m_oDockTabs.Remove (pDockTab);

				int lRet = m_oTabHeaders.RemoveHeader (pDockTab.Header);
				DockTab lTab = pDockTab as DockTab;
				lTab.View.RemoveFromSuperview ();
				// A replacement is chosen only when the removed tab was active, and it is the
				// first remaining tab in list order. If no tabs remain and pCheckFormClose is set,
				// the panel collapses and its window closes.
				if (pDockTab.IsActive)
				{

					IDockTab lNewActive = m_oDockTabs.FirstOrDefault ();
					if (lNewActive != null) {
						lNewActive.IsActive = true;
						ActiveTab = lNewActive;
						DockTabHeader lNewActiveHeader = lNewActive.Header as DockTabHeader;
						lNewActiveHeader.NeedsDisplay = true;
					} else if (pCheckFormClose) {
						HideTabAndRemoveWindow (lWindow);
					}
				}
				return lRet;
			}
			return -1;
		}

		void HideTabAndRemoveWindow(NSWindow pWindow)
		{
			HideTab();
			// The main window is never closed; only a separate window holding this panel is.
			if (pWindow != AApplicationMac.Core.MainViewController.Window) {
				pWindow.Close();
			}
		}

		void HideTab()
		{
			if (Root.Slider != null) {
				Root.Slider.Collapsed = true;
			}
		}

		#endregion

		/*****************************************************************/
		#region IUserSettings
		/*****************************************************************/

		/// <summary>
		/// Loads any user settings for a class from the provided xml node
		/// </summary>
		public override void LoadUserSettings(XElement pXmlNode)
		{
			SetupContainers ();

			// Reads the layout that SaveUserSettings writes: an optional Active element holding a
			// tab key, plus one DockTab element with a Name attribute for each tab.
			var lDockTabs = pXmlNode.Elements("DockTab");

			XElement lActiveElement = pXmlNode.Element("Active");
			string lActive = lActiveElement != null ? lActiveElement.Value : null;

			IDockTab lActiveTab = null;
			foreach (XElement lDockTab in lDockTabs)
			{
				XAttribute lNameAttr = lDockTab.Attribute("Name");
				string lName = lNameAttr.Value;

				// Names are looked up in the framework-wide DockTabs registry, and a null result
				// skips that entry.
				IDockTab lTab = Mirilix.Framework.Redline.Core.DockTabs[lName];
				if (lTab != null)
				{
					AddTab (lTab, -1);
					// Each restored tab is made inactive, which undoes the first-tab activation in
					// AddTab. Only the tab named by Active is reactivated below.
					lTab.IsActive = false;

					if (lName == lActive)
					{
						lActiveTab = lTab;
					}
				}
			}
			if (lActiveTab != null)
			{
				ActiveTab = lActiveTab;
				lActiveTab.IsActive = true;
			}

		}

		public void SetupContainers()
		{
			View.AddSubview(m_oTabContainer);
			View.AddSubview(m_oTabHeaders);

			m_oTabHeaders.BackgroundColor = NSColor.Black;

			m_oTabContainer.TranslatesAutoresizingMaskIntoConstraints = false;
			m_oTabHeaders.TranslatesAutoresizingMaskIntoConstraints = false;

			// A bottom panel places the headers in a 28-point-wide column on the left, with the
			// container to its right, both filling the height. Any other position places a
			// 28-point-tall header row on top, with the container below, both filling the width.
			bool lBottom = Root.Position == DockPanelContainer.DockPanelPositionType.Bottom;
			m_oTabHeaders.Orientation = lBottom ? TabOrientation.Horizontal : TabOrientation.Vertical;

			// The keys TabHeader and TabContainer are the names that the visual format strings
			// refer to.
			var lViewDictionary = NSMutableDictionary.FromObjectAndKey (m_oTabHeaders, new NSString ("TabHeader"));
			lViewDictionary.Add (new NSString ("TabContainer"), m_oTabContainer);

			if (lBottom)
			{
				NSLayoutConstraint[] lConstraints1 = NSLayoutConstraint.FromVisualFormat("V:|[TabHeader]|",
					0, new NSDictionary(), lViewDictionary);

				NSLayoutConstraint[] lConstraints2 = NSLayoutConstraint.FromVisualFormat("|[TabHeader(==28)][TabContainer]|",
					0, new NSDictionary(), lViewDictionary);

				NSLayoutConstraint[] lConstraints3 = NSLayoutConstraint.FromVisualFormat("V:|[TabContainer]|",
					0, new NSDictionary(), lViewDictionary);

				View.AddConstraints(lConstraints1);
				View.AddConstraints(lConstraints2);
				View.AddConstraints(lConstraints3);
			}
			else 
			{
				NSLayoutConstraint[] lConstraints1 = NSLayoutConstraint.FromVisualFormat("|[TabHeader]|",
					0, new NSDictionary(), lViewDictionary);

				NSLayoutConstraint[] lConstraints2 = NSLayoutConstraint.FromVisualFormat(String.Format("V:|[TabHeader(=={0})][TabContainer]|", 28),
					0, new NSDictionary(), lViewDictionary);

				NSLayoutConstraint[] lConstraints3 = NSLayoutConstraint.FromVisualFormat("|[TabContainer]|",
					0, new NSDictionary(), lViewDictionary);

				View.AddConstraints(lConstraints1);
				View.AddConstraints(lConstraints2);
				View.AddConstraints(lConstraints3);
			}
		}

		/// <summary>
		/// Saves any user settings for a class from the provided XmlTextWriter
		/// </summary>
		/// <param name="pXmlTextWriter"></param>
		public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			pXmlTextWriter.WriteStartElement("DockPanel");
			if (m_oActiveTab != null)
			{
				// The tab keys written here are the same names LoadUserSettings looks up in the
				// registry, so a saved layout restores through them.
				pXmlTextWriter.WriteElementString("Active", m_oActiveTab.Key);
			}
			foreach (IDockTab lDockTab in m_oDockTabs)
			{
				pXmlTextWriter.WriteStartElement("DockTab");
				pXmlTextWriter.WriteAttributeString("Name", lDockTab.Key);
				pXmlTextWriter.WriteEndElement();
			}
			pXmlTextWriter.WriteEndElement();
		}

		#endregion // IUserSettings

		/*****************************************************************/
		#region Private
		/*****************************************************************/
		#region Tab Movement

		void TabDragged(IDockTab pTab, int pIndex, DockPanelController pPanel, int pOldIndex)
		{
			if (pPanel == this) {
				// The drop index counts the dragged tab at its old place. Moving right therefore
				// needs one less: with A,B,C,D, dragging A (old 0) to 3 inserts it at 2, just
				// before D.
				if (pOldIndex < pIndex) {
					pIndex--;
				}
				// A dragged tab that was active stays the single active tab in its new position.
				if (pTab.IsActive) {
					foreach (IDockTab t in m_oDockTabs) {
						t.IsActive = false;
					}
					pTab.IsActive = true;
					ActiveTab = pTab;
				}
			} else {
				// Tabs arriving from another panel come in inactive.
				pTab.IsActive = false;
			}
			AddTab (pTab, pIndex);
		}

		void HeaderDragged(object pSender, NSEvent pTheEvent)
		{
			DockTabHeader lHeader = pSender as DockTabHeader;
			IDockTab lTab = null;
			foreach (IDockTab t in m_oDockTabs) {
				if (t.Header == lHeader) {
					lTab = t;
				}
			}

			// Converts the event's window location into header coordinates, which places the drag
			// image relative to the header.
			var lPoint = lHeader.ConvertPointFromView (pTheEvent.LocationInWindow, null);

			NSPasteboard pasteboard = NSPasteboard.FromName (NSPasteboard.NSDragPasteboardName);
			pasteboard.ClearContents ();
			// The pasteboard holds only a marker string stored under its own type name; the tab
			// itself travels in the DockTabDragSource.
			pasteboard.SetDataForType (NSData.FromString (PASTEBOARD_NAME), PASTEBOARD_NAME);

			// Expands every dock so any of them can take the drop. Empty docks are collapsed again
			// after the drag.
			UnCollapseAll ();

			lHeader.DragImage ((lHeader.Image as BBImageMac).ToNSImage(), lPoint, CGSize.Empty, pTheEvent, pasteboard, 
				new DockTabDragSource (lTab, this), false);

			/*
			 * If pasteboard items is greater than our pasteboard name then an external location
			 * handled the drop. It returns if true even if there was no external control to 
			 * drop the tab onto. So we manually check here to see if the drop operation was
			 * truly completed
			 */
			if (pasteboard.PasteboardItems.Length > 0)
			{
				AddTabToNewWindow(lTab);
			}

			UnCollapseAll ();
			CollapseAllIfEmpty ();
		}

		void AddTabToNewWindow(IDockTab pTab)
		{
			// Passes true, so if this was the last tab the panel collapses and a window other than
			// the main one closes.
			RemoveTab (pTab, true);

			var lPoint = NSEvent.CurrentMouseLocation;
			// Screen coordinates grow upward, so lowering Y by the panel height puts the new
			// window's top edge at the cursor. With the mouse at (500,800) and a 300-point panel,
			// the origin is (500,500) and the top is at 800.
			lPoint.Y -= View.Frame.Height;
			AApplicationMac.Core.DockContainer.DetachTab (pTab, new CGRect (lPoint, View.Frame.Size));
		}
		#endregion //Tab Movement

		public void CollapseIfEmpty()
		{
			if (m_oDockTabs.Count == 0) {
				HideTab ();
			}
		}

		public void UnCollapseForDragging()
		{
			Root.Slider.Collapsed = false;
		}

		public static void UnCollapseAll()
		{
			// Static, so it acts on the right, left and bottom dock panels of the application's
			// DockContainer, whichever panel started the drag.
			AApplicationMac.Core.DockContainer.RightDock.Panel.UnCollapseForDragging ();

			AApplicationMac.Core.DockContainer.LeftDock.Panel.UnCollapseForDragging ();

			AApplicationMac.Core.DockContainer.BottomDock.Panel.UnCollapseForDragging ();
		}

		public static void CollapseAllIfEmpty()
		{
			AApplicationMac.Core.DockContainer.RightDock.Panel.CollapseIfEmpty ();
			AApplicationMac.Core.DockContainer.LeftDock.Panel.CollapseIfEmpty ();
			AApplicationMac.Core.DockContainer.BottomDock.Panel.CollapseIfEmpty ();
		}

		#region Headers

		void Header_Clicked(object pSender, NSEvent pTheEvent)
		{
			// The left button (0) and right button (1) both select the tab; other buttons are
			// ignored.
			switch (pTheEvent.ButtonNumber) {
			case 0:
				SelectTab (pSender as IDockTabHeader);
				break;
			case 1:
				SelectTab (pSender as IDockTabHeader);
				break;
			}
		}

		#endregion // Headers

		#endregion

		/*****************************************************************/
		#region IDockParent
		/*****************************************************************/
		public void SelectTab(IDockTabHeader pTab)
		{
			// Does nothing if the header already belongs to the active tab. Otherwise it rewrites
			// IsActive on every tab so only the one owning this header is active, then redraws all
			// headers. If no tab matches, all tabs become inactive and ActiveTab keeps its old
			// value.
			if (m_oActiveTab == null || m_oActiveTab.Header != pTab) {
				foreach (IDockTab tab in m_oDockTabs) {
					if (tab.Header == pTab) {
						tab.IsActive = true;
						ActiveTab = tab;
					} else {
						tab.IsActive = false;
					}
					DockTabHeader lHeader = tab.Header as DockTabHeader;
					lHeader.NeedsDisplay = true;
				}
			}	
		}

		public void ShowTab(IDockTab pTab)
		{
			// Works like SelectTab but matches by tab rather than header. It also expands a
			// collapsed slider and brings the window forward even when the tab is already active.
			if (m_oActiveTab != pTab) {
				foreach (IDockTab tab in m_oDockTabs) {
					if (tab == pTab) {
						tab.IsActive = true;
						ActiveTab = tab;
					} else {
						tab.IsActive = false;
					}
					DockTabHeader lHeader = tab.Header as DockTabHeader;
					lHeader.NeedsDisplay = true;
				}
			}	

			if (Root.Slider != null && Root.Slider.Collapsed) {
				Root.Slider.Collapsed = false;
			}

			if (View.Window != null) {
				View.Window.MakeKeyAndOrderFront (this);
			}
		}
		#endregion // IDockParent
	}

	/// <summary>
	/// Carries the dragged tab and its source panel for the drop side, and allows only move
	/// operations for local drags.
	/// </summary>
	public class DockTabDragSource : NSDraggingSource
	{
		public DockTabDragSource(IDockTab pTab, DockPanelController pPanel)
		{
			Tab = pTab;
			Panel = pPanel;
		}

		public IDockTab Tab { get; private set; }

		public DockPanelController Panel { get; private set; }

		public override NSDragOperation DraggingSourceOperationMaskForLocal (bool flag)
		{
			return NSDragOperation.Move;
		}
	}


}
