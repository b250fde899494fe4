/*
 * The types here are the dock tab machinery. ADockTabs maps keys to DockTabItem entries and
 * registers a "Tab."-prefixed feature for each one; running that feature calls ShowHandler. A
 * DockTabItem creates its DockTab lazily through its loader on the first GetDockTab call. At that
 * point it also asks the application core for a DockTabHeader and attaches it. DockTab.ShowTab
 * docks the tab through the application core when it is not yet inside a DockPanelController, then
 * shows it. DockTabHeader draws the active highlight and icon and raises Clicked and Dragged. The
 * header reads its tab's IsActive each time it draws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mirilix.Foundation.Core.DockTabs;
using Mirilix.PDF.Framework.User;
using Mirilix.PDF.ToolStrip;
using AppKit;
using Mac.Common.Application;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using CoreGraphics;
using Mac.Common.Util;

namespace Mac.Common.Dock
{
	/// <summary>
	/// The clickable header of one tab. It stores the item rather than the tab and resolves the tab
	/// each time it draws.
	/// </summary>
	public class DockTabHeader : BBViewLayerBacked, IDockTabHeader
	{

		public DockTabHeader(IDockTabItem pDockTab)
		{
			m_oDockTabItem = pDockTab;
		}

		private IDockTabItem m_oDockTabItem;

		private IBBImage m_oImage;

		private TabOrientation m_eOrientation;

		private string m_sText;

		public IDockTabItem DockTabItem
		{
			get { return m_oDockTabItem; }
		}

		public IBBImage Image
		{
			get
			{
				return m_oImage;
			}

			set
			{
				m_oImage = value;
			}
		}

		public TabOrientation Orientation
		{
			get
			{
				return m_eOrientation;
			}

			set
			{
				m_eOrientation = value;
			}
		}

		public string Text
		{
			get
			{
				return m_sText;
			}

			set
			{
				m_sText = value;
				// Setting Text also sets the tooltip, so hovering shows the tab's name.
				ToolTip = m_sText;
			}
		}

		/// <summary>
		/// Returning true lets the first click in an inactive window reach the header instead of
		/// only activating the window.
		/// </summary>
		public override bool AcceptsFirstMouse(NSEvent theEvent)
		{
			return true;
		}

		public override void DrawRect(CGRect dirtyRect)
		{
			// GetDockTab returns the item's cached tab and creates it first if none exists yet.
			var oTab = m_oDockTabItem.GetDockTab();

			base.DrawRect(dirtyRect);
			CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;

			// An active tab gets a dark grey fill and a 2-point blue stroke. Inactive tabs draw
			// only the base and the icon.
			if (oTab.IsActive)
			{
				context.SetFillColor(CommonUtilities.GetCGColor(Constants.DARK_GREY));
				context.FillRect(dirtyRect);

				switch (Orientation)
				{
				case TabOrientation.Horizontal:
					// The path runs up the left edge, across the far-Y edge and down the right
					// edge. The edge at dirtyRect.Y is left unstroked.
					context.MoveTo(dirtyRect.X, dirtyRect.Y);
					context.AddLineToPoint(dirtyRect.X, dirtyRect.Y + dirtyRect.Height);
					context.AddLineToPoint(dirtyRect.X + dirtyRect.Width, dirtyRect.Y + dirtyRect.Height);
					context.AddLineToPoint(dirtyRect.X + dirtyRect.Width, dirtyRect.Y);
					break;
				case TabOrientation.Vertical:
					// Two separate segments, one along y = 0 and one along y = Height, each
					// spanning the width. They are built with two MoveTo calls so no side edges
					// are drawn.
					context.MoveTo(dirtyRect.Width, 0);
					context.AddLineToPoint(0, 0);
					context.MoveTo(dirtyRect.Width, dirtyRect.Height);
					context.AddLineToPoint(0, dirtyRect.Height);
					break;
				}
				context.SetStrokeColor(CommonUtilities.GetCGColor(Constants.JUICY_BLUE));
				context.SetLineWidth(2);
				context.StrokePath();
			}

			if (m_oImage != null) 
			{
				// The icon is centred in the dirty rect. For example, a 40-wide rect and a 16-wide
				// image give xOffset (40 − 16) / 2 = 12.
				nfloat xOffset = (dirtyRect.Width - (nfloat)m_oImage.Size.Width) / 2;
				nfloat yOffset = (dirtyRect.Height - (nfloat)m_oImage.Size.Height) / 2;

				m_oImage.Draw(new BBRectangleF(new BBPointF(
					(float)(dirtyRect.X + xOffset),
					(float)(dirtyRect.Y + yOffset)), m_oImage.Size));
			}
		}


		#region Events --------------------------------------


		public event MouseEventHandler Clicked;

		/// <summary>
		/// Left, right and other-button releases all raise the same Clicked event. Handlers must
		/// read the NSEvent to tell the buttons apart.
		/// </summary>
		public override void MouseUp(NSEvent theEvent)
		{
			base.MouseUp(theEvent);

			CallClicked(theEvent);
		}

		public override void OtherMouseUp(NSEvent theEvent)
		{
			base.OtherMouseUp(theEvent);

			CallClicked(theEvent);

		}

		public override void RightMouseUp(NSEvent theEvent)
		{
			base.RightMouseUp(theEvent);

			CallClicked(theEvent);
		}

		private void CallClicked (NSEvent theEvent)
		{
			if (Clicked != null)
				Clicked(this, theEvent);
		}

		public event MouseEventHandler Dragged;


		public override void MouseDragged(NSEvent theEvent)
		{
			base.MouseDragged(theEvent);

			if (Dragged != null)
				Dragged(this, theEvent);
		}

		#endregion
		


	}

	/// <summary>
	/// A dock tab's view controller. Every button added through the Add* helpers is also kept in
	/// ToolStripItems, so DisableAllButtons and RefreshButtons reach it.
	/// </summary>
	public class DockTab : Mac.Common.Controls.BBViewController, IDockTab
	{
		protected List<Mac.Common.ToolStrip.IToolStripItem> ToolStripItems { get; private set; }

		private string m_sText;

		private string m_sKey;

		private IDockTabExtender m_oExtender;

		private IDockTabHeader m_oHeader;

		private IDockParent m_oParent;

		private bool m_bActive;

		private IToolStrip m_oToolStrip;

		private Mac.Common.GUI.Menus.Menu m_oContextMenu;

		private IToolStrip m_oSecondaryToolStrip;

		private NSView m_oContentView;

		/// <summary>
		/// This constructor creates a 32-point tool strip but does not place it in the view.
		/// SecondaryToolStrip and ContentView stay null unless the text constructor runs.
		/// </summary>
		public DockTab()
		{
			m_oToolStrip = new Mac.Common.ToolStrip.ToolStripView(32);
			ToolStripItems = new List<Mac.Common.ToolStrip.IToolStripItem>();
		}

		/// <summary>
		/// A tab laid out by itself: ToolStrip at the left and SecondaryToolStrip at the right of a
		/// 32-point top row, and ContentView filling the rest. When IsToolStripDropdown is set, the
		/// row starts with a drop-down titled with the tab's text whose items GetTabMenuItems gives
		/// each time it opens.
		/// </summary>
		public DockTab(string pText) : this()
		{
			m_sText = pText;

			// This cast cannot fail: the chained constructor has just set m_oToolStrip to a
			// ToolStripView.
			var oToolStrip = (Mac.Common.ToolStrip.ToolStripView)m_oToolStrip;
			var oSecondaryToolStrip = new Mac.Common.ToolStrip.ToolStripView(32);
			m_oSecondaryToolStrip = oSecondaryToolStrip;
			m_oContentView = new NSView { TranslatesAutoresizingMaskIntoConstraints = false };
			oToolStrip.TranslatesAutoresizingMaskIntoConstraints = false;
			oSecondaryToolStrip.TranslatesAutoresizingMaskIntoConstraints = false;

			View.AddSubview(oToolStrip);
			View.AddSubview(oSecondaryToolStrip);
			View.AddSubview(m_oContentView);

			// These names are the identifiers the visual-format strings below refer to.
			var oViews = Foundation.NSMutableDictionary.FromObjectsAndKeys(
				new object[] { oToolStrip, oSecondaryToolStrip, m_oContentView },
				new object[] { new Foundation.NSString("ToolStrip"), new Foundation.NSString("SecondaryToolStrip"), new Foundation.NSString("Content") });
			// The left strip is fixed at 32 points high at the top, and Content takes everything
			// below it down to the bottom edge.
			View.AddConstraints(NSLayoutConstraint.FromVisualFormat("V:|[ToolStrip(==32)][Content]|", 0, null, oViews));
			View.AddConstraints(NSLayoutConstraint.FromVisualFormat("V:|[SecondaryToolStrip(==32)]", 0, null, oViews));
			// the strip's buttons are added after the tab is built: it takes the row up to the right strip, one button wide
			View.AddConstraints(NSLayoutConstraint.FromVisualFormat("|[ToolStrip][SecondaryToolStrip(==32)]|", 0, null, oViews));
			View.AddConstraints(NSLayoutConstraint.FromVisualFormat("|[Content]|", 0, null, oViews));

			// This virtual property is read during construction. A subclass override runs before
			// the subclass constructor body, so it must not depend on state that body sets.
			if (IsToolStripDropdown)
			{
				// The drop-down has no image and no tooltip; its title is the tab's text.
				var oMenuButton = new Mac.Common.ToolStrip.ToolStripButtonDropDown(string.Empty, string.Empty, CGRect.Empty, null, null, pText);
				// The items are asked for on every opening, so they follow the tab's state.
				oMenuButton.OnBeforeDropDown += (sender, e) =>
				{
					oMenuButton.RemoveAllItems();
					foreach (var oItem in GetTabMenuItems())
					{
						oMenuButton.AddMenuItem(oItem);
					}
				};
				oToolStrip.Add(oMenuButton);
			}
		}

		/// <summary>
		/// The area below the tool strips that a tab built with a text fills with its own views.
		/// </summary>
		public NSView ContentView
		{
			get { return m_oContentView; }
		}

		/// <summary>
		/// The tool strip at the right of the top row; null for a tab that lays itself out.
		/// </summary>
		public IToolStrip SecondaryToolStrip
		{
			get { return m_oSecondaryToolStrip; }
		}

		/// <summary>
		/// True when the tab's menu is offered by a drop-down at the start of its tool strip.
		/// </summary>
		protected virtual bool IsToolStripDropdown
		{
			get { return false; }
		}

		/// <summary>
		/// The items of the tab's menu; none by default.
		/// </summary>
		public virtual List<Mirilix.Framework.Menu.IMenuItem> GetTabMenuItems()
		{
			return new List<Mirilix.Framework.Menu.IMenuItem>();
		}

		/// <summary>
		/// Null until Initialize is called.
		/// </summary>
		public string Key
		{
			get
			{
				return m_sKey;
			}
		}

		public string Text
		{
			get { return m_sText; }
			set { m_sText = value; }
		}

		/// <summary>
		/// The side ShowTab docks to when the tab is not yet inside a DockPanelController.
		/// </summary>
		public virtual DockSideEnu DefaultDockSide
		{
			get
			{
				return DockSideEnu.Left;
			}
		}

		public IDockTabHeader Header
		{
			get { return m_oHeader; }
		}

		public IDockParent DockParent
		{
			get { return m_oParent; }
			set {
				m_oParent = value;
				if (m_oHeader != null)
				{
					// Orientation is only updated when a header is already attached. A Left parent
					// dock gives vertical drawing; any other value gives horizontal. The value
					// must not be null while a header exists, because ParentDock is read from it.
					m_oHeader.Orientation = m_oParent.ParentDock == DockTabStyle.Left ? TabOrientation.Vertical : TabOrientation.Horizontal;
				}
			}
		}

		public bool IsActive
		{
			get
			{
				return m_bActive;
			}
			set
			{
				// Inactive tabs are hidden rather than removed. The header is marked for redraw
				// because its fill and stroke depend on IsActive.
				View.Hidden = !value;
				m_bActive = value;
				var oHeader = m_oHeader as DockTabHeader;
				if (oHeader != null)
					oHeader.NeedsDisplay = true;
			}
		}

		public IToolStrip ToolStrip {get { return m_oToolStrip; } set { m_oToolStrip = value; } }

		/// <summary>
		/// Called by DockTabItem.GetDockTab once, right after the loader creates the tab.
		/// </summary>
		public void AttachHeader(IDockTabHeader pHeader)
		{
			m_oHeader = pHeader;
		}

		public void Initialize(string pKey, IDockTabExtender pExtender)
		{
			m_sKey = pKey;
			m_oExtender = pExtender;
		}

		protected Mac.Common.ToolStrip.ToolStripButton AddButton(string pFeature, Mac.Common.ToolStrip.ToolStripView pToolStrip)
		{
			// Image and behaviour come from the feature registered under pFeature. The button gets
			// no tooltip and no click handler of its own.
			var feature = (AApplicationMac.Core.FeatureManager[pFeature] as Mac.Common.User.Feature);
			var oButton = new Mac.Common.ToolStrip.ToolStripButton(feature.ImagePath, string.Empty, null, feature, null);
			pToolStrip.Add(oButton);
			ToolStripItems.Add(oButton);
			return oButton;
		}

		protected Mac.Common.ToolStrip.ToolStripButton AddButton(string pImagePath, string pTooltip, Action<object,EventArgs> pClickHandler, Mac.Common.ToolStrip.ToolStripView pToolStrip, string pTitle = null)
		{
			var oButton = new Mac.Common.ToolStrip.ToolStripButton(pImagePath, pTooltip, pClickHandler, null, pTitle);
			pToolStrip.Add (oButton);
			ToolStripItems.Add(oButton);
			return oButton;
		}

		protected Mac.Common.ToolStrip.ToolStripButtonDropDown AddDropDownButton(string pImagePath, string pToolTip, Action<object,EventArgs> pClickHandler, Mac.Common.ToolStrip.ToolStripView pToolStrip, string pTitle = null)
		{
			var oButton = new Mac.Common.ToolStrip.ToolStripButtonDropDown (pImagePath, pToolTip, pClickHandler, null, pTitle);
			pToolStrip.Add (oButton);
			ToolStripItems.Add (oButton);
			return oButton;
		}

		protected ToolStripSplitButton AddSplitButton(string pImagePath, string pToolTip, Action<object, EventArgs> pClickHandler, Mac.Common.ToolStrip.ToolStripView pToolStrip, string pTitle = null)
		{
			var oButton = new ToolStripSplitButton(pImagePath, pToolTip, pClickHandler, null, pTitle);
			pToolStrip.Add(oButton);
			ToolStripItems.Add(oButton);
			return oButton;
		}


		protected void DisableAllButtons()
		{
			foreach (var item in ToolStripItems)
			{
				item.Enabled = false;
			}
		}
		protected void RefreshButtons()
		{
			foreach (var item in ToolStripItems)
			{
				item.RefreshState();
			}
		}

		public void ShowTab()
		{
			// If the tab is not inside a DockPanelController, the application core adds it at
			// DefaultDockSide. DockParent is then cast again; if it is still not a controller,
			// nothing is shown.
			var oDockPanelController = DockParent as DockPanelController;

			if (oDockPanelController == null)
			{
				AApplicationMac.Core.AddDockTab(this, DefaultDockSide);
			}

			oDockPanelController = DockParent as DockPanelController;
			if (oDockPanelController != null)
				oDockPanelController.ShowTab(this);
		}		
	}

	/// <summary>
	/// A key-to-item registry of dock tabs. Tabs are created only when first requested through the
	/// indexer, ShowHandler or a header.
	/// </summary>
	public class ADockTabs : IDockTabs
	{
		public class DockTabItem : IDockTabItem
		{
			private string m_sKey;

			private string m_sText;

			private IBBImage m_oImage;

			private NSKey m_oKeyboardShortcut;

			private string m_sPreferencesKey;

			private bool m_bPreferencesLocal;

			private DockTabLoader m_oLoader;

			private IDockTab m_oDockTab;

			public DockTabItem (string pKey, string pText, string pImage, NSKey pKeyboardShortcut, string pPreferencesKey, bool pPreferencesLocal, DockTabLoader pLoader)
			{
				m_sKey = pKey;
				m_sText = pText;
				// The icon is loaded now, but the tab itself stays unloaded until GetDockTab is
				// called.
				m_oImage = ImageUtilities.GetBBImage(pImage);
				m_oKeyboardShortcut = pKeyboardShortcut;
				m_oLoader = pLoader;
				m_sPreferencesKey = pPreferencesKey;
				m_bPreferencesLocal = pPreferencesLocal;
				ImagePath = pImage;
				m_oDockTab = null;
			}

			public string FeatureKey
			{
				get
				{
					// The prefix is prepended to the key; a key "Layers" gives "Tab.Layers". This
					// is the name Initialize registers the feature under.
					return KEY_FEATURE_PREFIX + m_sKey;
				}
			}

			public string Key
			{
				get
				{
					return m_sKey;
				}
			}

			public string Text
			{
				get
				{
					return m_sText;
				}
			}

			public IBBImage Image
			{
				get
				{
					return m_oImage;
				}
			}

			public string ImagePath { get; private set; }

			public NSKey KeyboardShortcut
			{
				get
				{
					return m_oKeyboardShortcut;
				}
			}

			public DockTabLoader Loader
			{
				get
				{
					return m_oLoader;
				}
			}

			/// <summary>
			/// Loads the tab only once: the loader is called with the key, the item's text is
			/// copied onto the tab, and a header built by the application core gets the icon and
			/// text. If the core returns no header, the tab has none. Later calls return the same
			/// tab.
			/// </summary>
			public IDockTab GetDockTab()
			{
				if (m_oDockTab == null)
				{
					m_oDockTab = m_oLoader(m_sKey);
					m_oDockTab.Text = m_sText;
					var oHeader = AApplicationMac.Core.BuildDockTabHeader(this);

					if (oHeader != null)
					{
						oHeader.Image = m_oImage;
						oHeader.Text = Text;
						m_oDockTab.AttachHeader(oHeader);
					}
				}

				return m_oDockTab;
			}

			/// <summary>
			/// A menu item tagged with a DockTabItemHandler takes over and is passed this item. Any
			/// other sender shows the tab directly.
			/// </summary>
			public void ShowHandler(object sender, EventArgs e)
			{
				var oMenuItem = sender as Mirilix.Framework.Menu.IMenuItem;
				var oTag = oMenuItem != null ? oMenuItem.Tag as DockTabItemHandler : null;
				if (oTag != null)
				{
					oTag(this);
				}
				else
				{
					GetDockTab().ShowTab();
				}
			}
		}

		#region Constants ------------------------------

		private const string KEY_FEATURE_PREFIX = "Tab.";

		#endregion

		#region Members --------------------------------

		private Dictionary<string, IDockTabItem> m_oDockTabs;

		#endregion

		#region Constructors ---------------------------

		public ADockTabs()
		{
			m_oDockTabs = new Dictionary<string, IDockTabItem>();
		}

		#endregion

		#region Public Methods -------------------------

		public void Initialize(string pKey, IDockTabItem pDockItem)
		{
			// Dictionary.Add throws on a duplicate key. That happens before the feature is
			// registered, so a duplicate registers nothing.
			m_oDockTabs.Add(pKey, pDockItem);

			var oFeatureManager = AApplicationMac.Core.FeatureManager;
			oFeatureManager.Register(pDockItem.FeatureKey, new Mac.Common.User.Feature(pDockItem.FeatureKey, pDockItem.ImagePath, pDockItem.Text, new EventHandler(pDockItem.ShowHandler)));
		}


		#endregion

		#region Indexers -------------------------------
		/// <summary>
		/// Returns null for an unknown key. For a known key, it returns the item's tab, creating it
		/// on first access.
		/// </summary>
		public IDockTab this[string pKey]
		{
			get
			{
				IDockTabItem oItem;
				if (m_oDockTabs.TryGetValue(pKey, out oItem))
				{
					var oDockItem = oItem as DockTabItem;
					return oDockItem.GetDockTab();
				}
				return null;
			}
		}
		#endregion

		#region Properties -----------------------------

		public int Count
		{
			get
			{
				return m_oDockTabs.Count;
			}
		}

		/// <summary>
		/// Yields the items in dictionary order without creating any tabs.
		/// </summary>
		public IEnumerator<IDockTabItem> GetEnumerator()
		{
			foreach(IDockTabItem dockTab in m_oDockTabs.Values)
			{
				yield return dockTab;
			}
		}

		IEnumerator IEnumerable.GetEnumerator() {

			return m_oDockTabs.Values.GetEnumerator ();
		}

		#endregion
	}

	public class DockTabs : ADockTabs
	{
		public DockTabs()
		{
		}
	}
}
