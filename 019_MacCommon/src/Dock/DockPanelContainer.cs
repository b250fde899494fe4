/*
 * Lays out a Mac document window with a central document area, three dock panels (left, right and
 * bottom) and a markup toolbar strip, and manages dock tabs that have been detached into their own
 * windows. Each panel is a DockRoot paired with a DockSlider, which holds the panel's remembered
 * size and its collapsed flag. All sizing goes through Auto Layout constraints that the nested
 * ViewConstraints class creates once and caches in static fields. Slider drags, collapse and
 * uncollapse events, and nubbie clicks only adjust those cached width and height constants.
 * AssignConstraints must run before any of these handlers, and before loading settings, because
 * those paths fetch the cached constraints by passing null views. Settings are saved and restored
 * as XML: one element per dock root and one per detached window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

using AppKit;
using Foundation;
using CoreGraphics;

using Mac.Common.Application;
using Mac.Common.Controls;
using Mac.Common.Windows;
using Mac.Common.Windows.View;
using Mac.Common.User;
using Mac.Common.Dock.Nubbie;
using Mac.Common.Dock.Slider;
using Mac.Common.Markup.Toolbar;
using Mac.Common.Views;

using Mirilix.Core.Utilities;
using Mirilix.Framework;
using Mirilix.Framework.Menu;
using Mirilix.Foundation.Core.DockTabs;

namespace Mac.Common.Dock
{
    /// <summary>
    /// Acts as the view controller for the whole docking area and implements IUserSettings through
    /// LoadUserSettings and SaveUserSettings.
    /// </summary>
    public class DockPanelContainer : BBViewController, IUserSettings
    {
        /// <summary>
        /// The width or height a panel's size constraint is set to on collapse. None of them is
        /// below the minimums in the dock constraints (left &gt;=5, right &gt;=4, bottom &gt;=1),
        /// so a collapse never asks for a size those constraints reject.
        /// </summary>
        private const float LEFT_COLLAPSED_POSITION = 5f;
        private const float RIGHT_COLLAPSED_POSITION = 5f;
        private const float BOTTOM_COLLAPSED_POSITION = 1f;

        #region settings constants
        /// <summary>
        /// Element and attribute names used when panel layout is written to and read from the user
        /// settings XML.
        /// </summary>
        internal const string PREFERENCE_DOCKTAB = "DockTab";
        internal const string PREFERENCE_NAME = "Name";
        internal const string PREFERENCE_DOCKTAB_DOCK_LOCATION = "DockLocation";
        internal const string PREFERENCE_DOCKTAB_DOCK_INDEX = "Index";
        internal const string PREFERENCE_DOCKTAB_DOCK_ACTIVE = "Active";
        internal const string PREFERENCE_DOCKTAB_DOCK_FLOAT = "DockFloat";
        internal const string PREFERENCE_DOCKTAB_DOCK_ROOT = "DockRoot";
        internal const string PREFERENCE_DOCKTAB_BOTTOM_STATE = "BottomState";
        internal const string PREFERENCE_FLAGS_COLLAPSED = "FlagsCollapsed";
        internal const string PREFERENCE_FLAGS_WIDTH = "FlagsWidth";
        internal const string PREFERENCE_DOCKPANEL = "DockPanel";
        internal const string PREFERENCE_DOCKPANELSPLITTER = "DockPanelSplitter";
        internal const string PREFERENCE_HIDE_PANELS = "HidePanels";
        internal const string PREFERENCE_UNDOCKED_VIEW_RECT = "UndockedPosition";
        internal const string PREFERENCE_X = "X";
        internal const string PREFERENCE_Y = "Y";
        internal const string PREFERENCE_WIDTH = "Width";
        internal const string PREFERENCE_HEIGHT = "Height";
        internal const string PREFERENCE_MAXIMIZED = "Maximized";
        
        /// <summary>
        /// Dock location names. The Left, Right and Bottom values are given to the roots as
        /// identities, and LoadUserSettings matches them against each DockRoot element's Name
        /// attribute.
        /// </summary>
        internal const string DOCK_NONE = "None";
        internal const string DOCK_LEFT = "Left";
        internal const string DOCK_RIGHT = "Right";
        internal const string DOCK_BOTTOM = "Bottom";
        #endregion

        /// <summary>
        /// Each slider keeps Position, the last expanded size in points, and Collapsed. These
        /// values survive while the panel's constraint is held at its collapsed size, and
        /// uncollapsing restores from them.
        /// </summary>
        private DockSlider m_oLeftSlider = null;
        private DockSlider m_oBottomSlider = null;
        private DockSlider m_oRightSlider = null;

        /// <summary>
        /// Each root is built around its slider in the constructor, so m_oLeftRoot.Slider and
        /// m_oLeftSlider are the same object, and likewise for the right and bottom pairs.
        /// </summary>
        private DockRoot m_oLeftRoot = null;
        private DockRoot m_oBottomRoot = null;
        private DockRoot m_oRightRoot = null;

        private MarkupToolbar m_oMarkupToolbar = null;

        private DocumentViewManager m_oDocumentViewManager = null;

        private ToolStripContainer m_oToolStrip = null;

        /// <summary>
        /// Flipped only by ToggleHidePanels. Collapsing a single panel through its nubbie does not
        /// change it.
        /// </summary>
        private bool m_bPanelsHidden = false;

        /// <summary>
        /// Controllers for tabs torn off into their own windows. Entries are added in DetachTab and
        /// LoadUserSettings and removed when their window closes, so only open windows are saved.
        /// </summary>
        private List<DetachedDockWindowController> m_oDetachedDocks = null;

        /// <summary>
        /// Builds the panels and wires their events, but adds no layout constraints.
        /// AssignConstraints must be called afterwards to position anything.
        /// </summary>
        public DockPanelContainer ()
		{
            m_oDetachedDocks = new List<DetachedDockWindowController>();

            m_oLeftSlider = new DockSlider();
            m_oLeftRoot = new DockLeftRoot(m_oLeftSlider);

            m_oBottomSlider = new DockSlider();
            m_oBottomRoot = new DockBottomRoot(m_oBottomSlider);

            m_oRightSlider = new DockSlider();
            m_oRightRoot = new DockRightRoot(m_oRightSlider);

            m_oMarkupToolbar = new MarkupToolbar();

            m_oDocumentViewManager = new DocumentViewManager();
            // The document view fills the space the docks leave, and it is also published on
            // AApplicationMac.Core so other code reaches this same manager.
            m_oDocumentViewManager.BBViewLayerBacked.BackgroundColor = Constants.LIGHT_GREY;
            m_oDocumentViewManager.Dock = Mirilix.Foundation.Core.DockTabs.DockTabStyle.Fill;

			AApplicationMac.Core.DocumentViewManager = m_oDocumentViewManager;

            // All three sliders share the same handlers. Each handler tells them apart by
            // comparing the sender with the slider fields.
            m_oLeftSlider.OnCollapse += Slider_OnCollapse;
            m_oLeftSlider.OnUncollapse += Slider_OnUncollapse;
            m_oLeftSlider.OnDockSliderMoved += Slider_OnDockSliderMoved;
            m_oLeftSlider.Nubbie.OnNubbieClicked += Nubbie_OnNubbieClicked;

            m_oRightSlider.OnCollapse += Slider_OnCollapse;
            m_oRightSlider.OnUncollapse += Slider_OnUncollapse;
            m_oRightSlider.OnDockSliderMoved += Slider_OnDockSliderMoved;
            m_oRightSlider.Nubbie.OnNubbieClicked += Nubbie_OnNubbieClicked;

            m_oBottomSlider.OnCollapse += Slider_OnCollapse;
            m_oBottomSlider.OnUncollapse += Slider_OnUncollapse;
            m_oBottomSlider.OnDockSliderMoved += Slider_OnDockSliderMoved;
            m_oBottomSlider.Nubbie.OnNubbieClicked += Nubbie_OnNubbieClicked;

            // AppKit draws later subviews above earlier ones. Adding the document view first keeps
            // the panels and toolbar over it.
            View.AddSubview(m_oDocumentViewManager.View);
            View.AddSubview(m_oLeftRoot.View);
            View.AddSubview(m_oRightRoot.View);
            View.AddSubview(m_oBottomRoot.View);
            View.AddSubview(m_oMarkupToolbar);

            // The nubbies are added last so they draw over the panel edges they overlap by a few
            // points.
            View.AddSubview(m_oLeftRoot.Slider.Nubbie);
            View.AddSubview(m_oRightRoot.Slider.Nubbie);
            View.AddSubview(m_oBottomRoot.Slider.Nubbie);

            // The identities are the same strings LoadUserSettings compares against, so each root
            // can find its own saved element.
            m_oLeftRoot.SetIdentity(DOCK_LEFT);
            m_oRightRoot.SetIdentity(DOCK_RIGHT);
            m_oBottomRoot.SetIdentity(DOCK_BOTTOM);

            // Registration is skipped when no Redline core exists. In that case preferences are
            // not routed here through the preference manager.
            if(Mirilix.Framework.Redline.Core != null)
            {
                Mirilix.Framework.Redline.Core.PreferenceManager.Register("DockContainer", this, false);
            }
		}

		#region public methods
		/// <summary>
		/// Creates every layout constraint through the cached ViewConstraints getters and installs
		/// them on this view. Because those getters create each constraint only once, calling this
		/// a second time re-adds the same constraint objects rather than new ones. The last step
		/// seeds the slider positions from the fixed default sizes.
		/// </summary>
		public void AssignConstraints()
		{
            // These keys are the names the visual format strings in ViewConstraints refer to, so
            // renaming one here breaks the matching format string.
            var views = NSMutableDictionary.FromObjectAndKey(m_oLeftRoot.View, new NSString("LeftDock"));
            views.SetValueForKey(m_oBottomRoot.View, new NSString("BottomDock"));
            views.SetValueForKey(m_oRightRoot.View, new NSString("RightDock"));

            views.SetValueForKey(m_oLeftRoot.Slider.Nubbie, new NSString("LeftNubbie"));
            views.SetValueForKey(m_oRightRoot.Slider.Nubbie, new NSString("RightNubbie"));
            views.SetValueForKey(m_oBottomRoot.Slider.Nubbie, new NSString("BottomNubbie"));

            views.SetValueForKey(m_oDocumentViewManager.View, new NSString("DVM"));
            views.SetValueForKey(m_oMarkupToolbar, new NSString("MarkupToolbar"));

            // Each managed view must opt out of autoresizing masks, or AppKit adds its own
            // constraints that conflict with these.
            m_oLeftRoot.View.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddConstraints(ViewConstraints.GetLeftPanelDockConstraints(views));
            View.AddConstraint(ViewConstraints.GetLeftPanelWidthConstraint(views));

            // The left panel spans from the container's top edge down to the bottom panel's top
            // edge. The right panel below gets the same pair of constraints.
            View.AddConstraint(ViewConstraints.GetLeftPanelTopConstraint(m_oLeftRoot.View, View));
            View.AddConstraint(ViewConstraints.GetLeftPanelBottomConstraint(m_oLeftRoot.View, m_oBottomRoot.View));

            m_oRightRoot.View.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddConstraints(ViewConstraints.GetRightPanelDockConstraints(views));
            View.AddConstraint(ViewConstraints.GetRightPanelWidthConstraint(views));

            View.AddConstraint(ViewConstraints.GetRightPanelBottomConstraint(m_oRightRoot.View, m_oBottomRoot.View));
            View.AddConstraint(ViewConstraints.GetRightPanelTopConstraint(m_oRightRoot.View, View));

            // The toolbar strip also runs from the top of the container down to the top of the
            // bottom panel. Its width of 32 comes from the horizontal format further down.
            View.AddConstraint(NSLayoutConstraint.Create(m_oMarkupToolbar, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, m_oBottomRoot.View, NSLayoutAttribute.Top, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(m_oMarkupToolbar, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1, 0));

            m_oBottomRoot.View.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddConstraints(ViewConstraints.GetBottomPanelDockConstraints(views));
            View.AddConstraint(ViewConstraints.GetBottomPanelHeightConstraint(views));

            // The bottom panel spans the full container width from its left edge, so it sits under
            // both side panels as well as the document area.
            View.AddConstraint(ViewConstraints.GetBottomPanelWidthConstraint(m_oBottomRoot.View, View));
            View.AddConstraint(ViewConstraints.GetBottomPanelLeftConstraint(m_oBottomRoot.View, View));


            // The left nubbie is 15 wide and 30 tall, centred vertically on the left panel. The -5
            // spacing in its dock constraint makes it overlap the panel's trailing edge by 5
            // points.
            m_oLeftRoot.Slider.Nubbie.TranslatesAutoresizingMaskIntoConstraints = false;
			View.AddConstraints(ViewConstraints.GetLeftNubbieDockConstraints(views));
			View.AddConstraint(ViewConstraints.GetLeftNubbieHeightConstraint(views));
			View.AddConstraint(ViewConstraints.GetLeftNubbieWidthConstraint(views));
			View.AddConstraint(ViewConstraints.GetLeftNubbieCenterConstraint(m_oLeftRoot.View, m_oLeftRoot.Slider.Nubbie));

            // The right nubbie mirrors the left one: it overlaps the right panel's leading edge by
            // 5 points and is centred vertically on it.
            m_oRightRoot.Slider.Nubbie.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddConstraints(ViewConstraints.GetRightNubbieDockConstraints(views));
            View.AddConstraint(ViewConstraints.GetRightNubbieHeightConstraint(views));
            View.AddConstraint(ViewConstraints.GetRightNubbieWidthConstraint(views));
            View.AddConstraint(ViewConstraints.GetRightNubbieCenterConstraint(m_oRightRoot.View, m_oRightRoot.Slider.Nubbie));

            // The bottom nubbie is 30 wide and 15 tall, sits 1 point into the bottom panel's top
            // edge, and is centred horizontally on it.
            m_oBottomRoot.Slider.Nubbie.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddConstraints(ViewConstraints.GetBottomNubbieDockConstraints(views));
            View.AddConstraint (ViewConstraints.GetBottomNubbieHeightConstraint (views));
            View.AddConstraint (ViewConstraints.GetBottomNubbieWidthConstraint (views));
            View.AddConstraint(ViewConstraints.GetBottomNubbieCenterConstraint(m_oBottomRoot.View, m_oBottomRoot.Slider.Nubbie));



            m_oDocumentViewManager.View.TranslatesAutoresizingMaskIntoConstraints = false;
            // Chains left dock, document area, right dock and the 32-point toolbar across the
            // width, ending at the container's trailing edge. Vertically, the document area fills
            // from the top down to the bottom dock. The document area therefore takes whatever
            // width and height the panels leave.
            var horizontal = NSLayoutConstraint.FromVisualFormat("[LeftDock][DVM][RightDock][MarkupToolbar(==32)]|", 0, new NSDictionary(), views);
            var vertical = NSLayoutConstraint.FromVisualFormat("V:|[DVM][BottomDock]|", 0, new NSDictionary(), views);
            View.AddConstraints(horizontal);
            View.AddConstraints(vertical);

            // Copies the initial constants (260, 254, 200) into the sliders, so a collapse or
            // uncollapse before any drag has a real size to restore.
            UpdateSliderValuesFromViews(views);
		}

        #region properties
        /// <summary>
        /// Resolves to null when the view's superview is not a ToolStripContainer. The collapse,
        /// uncollapse and settings paths set NeedsLayout on it, so they expect that parent to be in
        /// place.
        /// </summary>
        public ToolStripContainer ToolStripContainer
        {
            get { return View.Superview != null ? View.Superview as ToolStripContainer : null; }
        }

        public DocumentViewManager DocumentViewManager
        {
            get
            {
                return m_oDocumentViewManager;
            }
        }
        #endregion

        /// <summary>
        /// Builds one menu item per dock tab. Tabs are sorted by text, with those whose text starts
        /// with a digit placed after all others. For example, "Layers", "3D View" and "Bookmarks"
        /// come out as Bookmarks, Layers, 3D View.
        /// </summary>
        public IMenuItem[] BuildDockTabMenuItemList(DockTabItemHandler pHandler)
        {
            IDockTabs items = Mirilix.Framework.Redline.Core.DockTabs;
            int count = items.Count;

            IMenuItem[] pItems = new IMenuItem[count];

            // Text that is empty falls into tempNames, because the digit test needs at least one
            // character.
            List<IDockTabItem> tempNames = new List<IDockTabItem>();
            List<IDockTabItem> numericNames = new List<IDockTabItem>();
            foreach(var i in items)
            {
                var name = i.Text;
                if(name.Length > 0 && Char.IsDigit(name[0]))
                {
                    numericNames.Add(i);
                } else
                {
                    tempNames.Add(i);
                }
            }

            // string.CompareTo uses a culture-sensitive comparison, so the order follows the
            // current culture rather than raw character codes.
            Comparison<IDockTabItem> comparer = delegate (IDockTabItem p1, IDockTabItem p2)
                                  {
                                      return p1.Text.CompareTo(p2.Text);
                                  };
            tempNames.Sort(comparer);
            if(numericNames.Count > 0)
            {
                numericNames.Sort(comparer);
                tempNames.AddRange(numericNames);
            }

            // The array was sized from items.Count, and every item goes into exactly one of the
            // two lists, so t fills it from 0 to Count - 1.
            int t = 0;

            foreach (IDockTabItem item in tempNames)
            {
                // Each menu item is built by the feature registered under the tab's FeatureKey,
                // using the handler passed in.
                Feature lFeature = AApplicationMac.Core.FeatureManager[item.FeatureKey] as Feature;
                IMenuItem pItem = lFeature.BuildMenuItem(pHandler);
                pItems[t++] = pItem;
            }
            return pItems;
        }

        /// <summary>
        /// Clears the three docked roots and then rebuilds them from the saved XML. Each DockRoot
        /// element goes to the root whose identity equals its Name attribute, and each DockFloat
        /// element becomes a new detached window. Any exception stops the reading quietly, but the
        /// panel sizes are still reapplied at the end.
        /// </summary>
        public void LoadUserSettings(XElement pXmlNode)
        {
            IEnumerable<XElement> dockTabList = pXmlNode.Elements(PREFERENCE_DOCKTAB);

            // Clearing happens before the try block, so the roots are empty even when reading
            // fails part way through.
            m_oLeftRoot.RemoveAll();
            m_oRightRoot.RemoveAll();
            m_oBottomRoot.RemoveAll();

            try

            {
				IEnumerable<XElement> dockRootList = pXmlNode.Elements(PREFERENCE_DOCKTAB_DOCK_ROOT);
				foreach (XElement xItem in dockRootList)
				{
					XAttribute xName = xItem.Attribute(PREFERENCE_NAME);
					// A name other than Left, Right or Bottom matches no case and is ignored. An
					// element with no Name attribute throws here, which ends the loading through
					// the catch.
					switch (xName.Value)
					{
						case DOCK_LEFT:
							m_oLeftRoot.LoadUserSettings(xItem);
							break;
						case DOCK_RIGHT:
							m_oRightRoot.LoadUserSettings(xItem);
							break;
						case DOCK_BOTTOM:
							m_oBottomRoot.LoadUserSettings(xItem);
							break;
					}
				}
				dockRootList = pXmlNode.Elements(PREFERENCE_DOCKTAB_DOCK_FLOAT);
				foreach (XElement xItem in dockRootList)
				{
					// The close handler is attached, and the controller is listed, before its
					// settings load. This way a window that closes at any point is still taken off
					// the list.
					DetachedDockWindowController lController = new DetachedDockWindowController();
					lController.Window.WillClose += HandleWindowWillClose;
					m_oDetachedDocks.Add(lController);
					lController.LoadUserSettings(xItem);
				}
			}
			catch (Exception)
			{
            }
            // Pushes each slider's Position, or its collapsed size, into the cached constraints.
            // This needs AssignConstraints to have run first, since these getters are called with
            // null views.
            UpdateViewsFromSliderValues();
		}

        /// <summary>
        /// Runs when a detached window is about to close. It takes the controller off the list, so
        /// later saves skip it, and then disposes it.
        /// </summary>
        void HandleWindowWillClose(object sender, EventArgs e)
        {
            // The sender is treated as the notification, and the notification's Object is the
            // closing window.
            var window = (sender as NSNotification).Object as NSWindow;
            var windowController = window.WindowController as DetachedDockWindowController;
            m_oDetachedDocks.Remove(windowController);
            windowController.Dispose();
        }

        /// <summary>
        /// Writes the left, right and bottom roots in that order, then one entry per open detached
        /// window. LoadUserSettings reads these back by element name, not by position.
        /// </summary>
        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            m_oLeftRoot.SaveUserSettings(pXmlTextWriter);
            m_oRightRoot.SaveUserSettings(pXmlTextWriter);
            m_oBottomRoot.SaveUserSettings(pXmlTextWriter);
            foreach (var item in m_oDetachedDocks)
            {
                item.SaveUserSettings(pXmlTextWriter);
            }
        }

        /// <summary>
        /// OrderOut only takes the windows off screen without closing them, so WillClose does not
        /// fire and they stay in the list to be saved and shown again.
        /// </summary>
        public void HideAllDetached()
        {
            foreach (var item in m_oDetachedDocks)
            {
                item.Window.OrderOut(this);
            }
        }

        public void ShowAllDetached()
        {
            foreach(var item in m_oDetachedDocks)
            {
                item.Window.OrderFront(this);
            }
        }

        #endregion

        /// <summary>
        /// For each panel, sets the size constraint to the collapsed constant when its slider is
        /// collapsed, and otherwise to the slider's Position. Then it asks the parent container to
        /// lay out again.
        /// </summary>
        private void UpdateViewsFromSliderValues()
        {
            // Passing null returns the cached constraint only. Before AssignConstraints has run,
            // this is null and setting Constant throws.
            var W = ViewConstraints.GetLeftPanelWidthConstraint(null);
            if (m_oLeftRoot.Slider.Collapsed)
            {
                W.Constant = LEFT_COLLAPSED_POSITION;
            }
            else
                W.Constant = m_oLeftSlider.Position;

            W = ViewConstraints.GetRightPanelWidthConstraint(null);
            if (m_oRightRoot.Slider.Collapsed)
            {
                W.Constant = RIGHT_COLLAPSED_POSITION;
            }
            else
                W.Constant = m_oRightSlider.Position;

            W = ViewConstraints.GetBottomPanelHeightConstraint(null);
            if (m_oBottomRoot.Slider.Collapsed)
            {
                W.Constant = BOTTOM_COLLAPSED_POSITION;
            }
            else
                W.Constant = m_oBottomSlider.Position;

            ToolStripContainer.NeedsLayout = true;
        }


        /// <summary>
        /// Reads the current constants back into the sliders. This is the reverse of
        /// UpdateViewsFromSliderValues, used once after the constraints are created.
        /// </summary>
        void UpdateSliderValuesFromViews(NSDictionary views)
        {
            m_oLeftSlider.Position = ViewConstraints.GetLeftPanelWidthConstraint(views).Constant;
            m_oRightSlider.Position = ViewConstraints.GetRightPanelWidthConstraint(views).Constant;
            m_oBottomSlider.Position = ViewConstraints.GetBottomPanelHeightConstraint(views).Constant;
        }

        #region private methods
        /// <summary>
        /// Toggles Collapsed on whichever slider owns the clicked nubbie. Only the slider's flag
        /// changes here; no constraint is touched by this method.
        /// </summary>
        void Nubbie_OnNubbieClicked(NubbieEventArgs pArgs)
        {
            if(m_oLeftSlider.Nubbie == pArgs.Sender)
            {
                m_oLeftSlider.Collapsed = !m_oLeftSlider.Collapsed;
            }
            if (m_oRightSlider.Nubbie == pArgs.Sender)
            {
                m_oRightSlider.Collapsed = !m_oRightSlider.Collapsed;
            }
            if (m_oBottomSlider.Nubbie == pArgs.Sender)
            {
                m_oBottomSlider.Collapsed = !m_oBottomSlider.Collapsed;
            }
        }

        /// <summary>
        /// Resizes the dragged panel by the drag offset, but only if enough room remains. The side
        /// panels must keep at least 20 points between the left panel's right edge and the right
        /// panel's left edge. The bottom panel may only grow while the left panel keeps a height of
        /// at least 230.
        /// </summary>
        void Slider_OnDockSliderMoved(DockSliderMovedEventArgs pArgs)
        {
            if (pArgs.Slider == m_oLeftSlider)
            {
                // This gap between the two side panels is what the drag may not shrink below 20
                // points.
                var leftRight = m_oLeftRoot.View.Frame.Right;
                var rightLeft = m_oRightRoot.View.Frame.Left;

                // A rightward drag (positive X) widens the left panel and narrows the gap. For
                // example, with leftRight 260, rightLeft 1000 and X = 30, delta is 710, so the
                // drag is accepted and the width goes from 260 to 290.
                var delta = rightLeft - pArgs.Translated.X - leftRight;
                if (delta < 20) return;

                var W = ViewConstraints.GetLeftPanelWidthConstraint(null);
                var newW = W.Constant + pArgs.Translated.X;
                // The width changes only while the result stays above 7 (5 + 2). Position and
                // Collapsed are updated only then, so a refused drag leaves the panel state as is.
                if (newW > LEFT_COLLAPSED_POSITION + 2)
                {
                    W.Constant += pArgs.Translated.X;

                    m_oLeftSlider.Position = W.Constant;
                    m_oLeftSlider.Collapsed = false;
                }
            }

            // For the right panel the sign flips: a leftward drag (negative X) widens it. With W =
            // 254 and X = -20, newW is 274, and the gap shrinks by 20.
            if (pArgs.Slider == m_oRightSlider)
            {
                var leftRight = m_oLeftRoot.View.Frame.Right;
                var rightLeft = m_oRightRoot.View.Frame.Left;

                var delta = rightLeft + pArgs.Translated.X - leftRight;
                if (delta < 20) return;

                var W = ViewConstraints.GetRightPanelWidthConstraint(null);
                var newW = W.Constant - pArgs.Translated.X;
                if (newW > RIGHT_COLLAPSED_POSITION + 2)
                {
                    W.Constant -= pArgs.Translated.X;
                    m_oRightSlider.Position = W.Constant;
                    m_oRightSlider.Collapsed = false;
                }
            }
            else if (pArgs.Slider == m_oBottomSlider)
            {
                // The left panel's frame is used to measure how much height the side column would
                // keep after the drag.
                var rootBottom = m_oLeftRoot.View.Frame.Bottom;
                var rootTop = m_oLeftRoot.View.Frame.Top;

				// CGRect.Bottom minus Top is the height, so delta is the left panel's height plus
				// the vertical drag. With a height of 400 and Y = -200, delta is 200, which is
				// below 230, so the drag is refused.
				var delta = rootBottom + pArgs.Translated.Y - rootTop;
                if (delta < 230) return;

                var H = ViewConstraints.GetBottomPanelHeightConstraint(null);
                var newH = H.Constant - pArgs.Translated.Y;
                // A negative Y grows the bottom panel. With H = 200 and Y = -50, the height
                // becomes 250 and is stored as the slider's new Position.
                if (newH > 7)
                {
                    H.Constant -= pArgs.Translated.Y;

                    m_oBottomSlider.Position = H.Constant;
                    m_oBottomSlider.Collapsed = false;
                }
            }
        }

        /// <summary>
        /// Opens the given tab in a new detached window at the given frame. The window is tracked
        /// and hooked for closing the same way as one restored from settings, then brought to front
        /// as the key window.
        /// </summary>
        public void DetachTab(IDockTab pTab, CGRect pFrame)
        {
            var lController = new DetachedDockWindowController(pTab, pFrame);
            lController.Window.WillClose += HandleWindowWillClose;
            m_oDetachedDocks.Add(lController);
			lController.Window.MakeKeyAndOrderFront(this);
        }

        /// <summary>
        /// Restores the panel's constraint to the Position its slider remembered, so an uncollapsed
        /// panel returns to its last expanded size.
        /// </summary>
        void Slider_OnUncollapse(DockSlider pSlider)
        {
            if (m_oLeftRoot.Slider == pSlider)
            {
                var W = ViewConstraints.GetLeftPanelWidthConstraint(null);

                W.Constant = m_oLeftRoot.Slider.Position;
            }
            else if (m_oRightSlider == pSlider)
            {
                var W = ViewConstraints.GetRightPanelWidthConstraint(null);

                W.Constant = m_oRightSlider.Position;
            }
            else if (m_oBottomSlider == pSlider)
            {
                var H = ViewConstraints.GetBottomPanelHeightConstraint(null);

                H.Constant = m_oBottomSlider.Position;
            }
            ToolStripContainer.NeedsLayout = true;
        }


        /// <summary>
        /// Shrinks the panel's constraint to its collapsed constant. If the slider has no
        /// remembered size yet (Position is 0), the current constant is saved first so that
        /// uncollapsing has something to restore.
        /// </summary>
        void Slider_OnCollapse(DockSlider pSlider)
        {
            if (m_oLeftRoot.Slider == pSlider)
            {
                var W = ViewConstraints.GetLeftPanelWidthConstraint(null);
				// A Position already set by a drag or by AssignConstraints is left alone, so the
				// constant about to be overwritten is not recorded over a saved size.
				if (m_oLeftSlider.Position == 0)
					m_oLeftSlider.Position = W.Constant;

                W.Constant = LEFT_COLLAPSED_POSITION;
            }
            else if (m_oRightSlider == pSlider)
            {
                var W = ViewConstraints.GetRightPanelWidthConstraint(null);
				if (m_oRightSlider.Position == 0)
					m_oRightSlider.Position = W.Constant;

                W.Constant = RIGHT_COLLAPSED_POSITION;
            }
            else if (m_oBottomSlider == pSlider)
            {
                var H = ViewConstraints.GetBottomPanelHeightConstraint(null);
				if (m_oBottomSlider.Position == 0)
					m_oBottomSlider.Position = H.Constant;

                H.Constant = BOTTOM_COLLAPSED_POSITION;
            }
            ToolStripContainer.NeedsLayout = true;
        }
        #endregion

        #region properties
        public DockRoot LeftDock
        {
            get { return m_oLeftRoot; }
        }

        public DockRoot BottomDock
        {
            get { return m_oBottomRoot; }
        }

        public DockRoot RightDock
        {
            get { return m_oRightRoot; }
        }

        #endregion

        public void LayoutPanels()
        {

        }

        #region PanelsHidden
        public bool PanelsHidden
        {
            get { return m_bPanelsHidden; }
        }

        /// <summary>
        /// Sets all three sliders to the same collapsed state. A panel that was collapsed on its
        /// own before hiding therefore comes back expanded after two toggles: hidden sets every
        /// panel to collapsed, and unhiding sets every panel to expanded.
        /// </summary>
        public void ToggleHidePanels()
        {
            m_bPanelsHidden = !m_bPanelsHidden;
            m_oLeftSlider.Collapsed = m_bPanelsHidden;
            m_oRightSlider.Collapsed = m_bPanelsHidden;
            m_oBottomSlider.Collapsed = m_bPanelsHidden;

        }
        #endregion

        #region constants

        /// <summary>
        /// Holds each layout constraint in a static field and creates it the first time its getter
        /// runs. Every later call returns that same object, whatever views are passed. The fields
        /// are static, so the views given on that first call are the ones every later caller's
        /// constraint refers to.
        /// </summary>
        internal static class ViewConstraints
		{
            private static NSLayoutConstraint[] s_oLeftPanelDockConstraints = null;
            private static NSLayoutConstraint s_oLeftPanelWidthConstraint = null;
            private static NSLayoutConstraint s_oLeftPanelHeightConstraint = null;
            private static NSLayoutConstraint s_oLeftPanelBottomConstraint;
            private static NSLayoutConstraint s_oLeftPanelTopConstraint;

            private static NSLayoutConstraint[] s_oRightPanelDockConstraints = null;
            private static NSLayoutConstraint s_oRightPanelWidthConstraint = null;
            private static NSLayoutConstraint s_oRightPanelHeightConstraint = null;
            private static NSLayoutConstraint s_oRightPanelBottomConstraint;
            private static NSLayoutConstraint s_oRightPanelTopConstraint;

            private static NSLayoutConstraint[] s_oBottomPanelDockConstraints = null;
            private static NSLayoutConstraint s_oBottomPanelWidthConstraint = null;
            private static NSLayoutConstraint s_oBottomPanelHeightConstraint = null;
            private static NSLayoutConstraint s_oBottomPanelBottomConstraint;
            private static NSLayoutConstraint s_oBottomPanelLeftConstraint;

            private static NSLayoutConstraint[] s_oLeftNubbieDockConstraints = null;
            private static NSLayoutConstraint s_oLeftNubbieHeightConstraint = null;
            private static NSLayoutConstraint s_oLeftNubbieWidthConstraint = null;
            private static NSLayoutConstraint s_oLeftNubbieBottomConstraint;
            private static NSLayoutConstraint s_oLeftNubbieTopConstraint;
            private static NSLayoutConstraint s_oLeftNubbieCenterConstraint;

            private static NSLayoutConstraint[] s_oRightNubbieDockConstraints = null;
			private static NSLayoutConstraint s_oRightNubbieHeightConstraint = null;
			private static NSLayoutConstraint s_oRightNubbieWidthConstraint = null;
			private static NSLayoutConstraint s_oRightNubbieBottomConstraint;
			private static NSLayoutConstraint s_oRightNubbieTopConstraint;
			private static NSLayoutConstraint s_oRightNubbieCenterConstraint;

			private static NSLayoutConstraint[] s_oBottomNubbieDockConstraints = null;
			private static NSLayoutConstraint s_oBottomNubbieHeightConstraint = null;
			private static NSLayoutConstraint s_oBottomNubbieWidthConstraint = null;
			private static NSLayoutConstraint s_oBottomNubbieCenterConstraint;

            public static NSLayoutConstraint[] GetLeftPanelDockConstraints(NSDictionary pViews)
            {
                if (s_oLeftPanelDockConstraints == null)
                {
                    // Pins the left panel to the leading edge with a minimum width of 5.
                    s_oLeftPanelDockConstraints = NSLayoutConstraint.FromVisualFormat("|[LeftDock(>=5)]", 0, new NSDictionary(), pViews);
                }
                return s_oLeftPanelDockConstraints;
            }

            /// <summary>
            /// The null check on pViews lets other code fetch the already-created constraint by
            /// passing null. If it has not been created yet, the result is null instead of a new
            /// constraint.
            /// </summary>
            public static NSLayoutConstraint GetLeftPanelWidthConstraint(NSDictionary pViews)
            {
                if (s_oLeftPanelWidthConstraint == null && pViews != null)
                {
                    var constraints = NSLayoutConstraint.FromVisualFormat("[LeftDock(==260)]", 0, new NSDictionary(), pViews);
                    s_oLeftPanelWidthConstraint = constraints[0];
                }
                return s_oLeftPanelWidthConstraint;
            }

            public static NSLayoutConstraint GetLeftPanelHeightConstraint(NSView pLeft, NSView pRight)
            {
                if (s_oLeftPanelHeightConstraint == null)
                {
                    s_oLeftPanelHeightConstraint = NSLayoutConstraint.Create(pLeft, NSLayoutAttribute.Height, NSLayoutRelation.Equal, pRight, NSLayoutAttribute.Height, 1, 0);
                }
                return s_oLeftPanelHeightConstraint;
            }

            public static NSLayoutConstraint GetLeftPanelBottomConstraint(NSView pLeft, NSView pRight)
            {
                if (s_oLeftPanelBottomConstraint == null)
                {
                    s_oLeftPanelBottomConstraint = NSLayoutConstraint.Create(pLeft, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, pRight, NSLayoutAttribute.Top, 1, 0);
                }
                return s_oLeftPanelBottomConstraint;
            }

            public static NSLayoutConstraint GetLeftPanelTopConstraint(NSView pLeft, NSView pRight)
            {
                if (s_oLeftPanelTopConstraint == null)
                {
                    s_oLeftPanelTopConstraint = NSLayoutConstraint.Create(pLeft, NSLayoutAttribute.Top, NSLayoutRelation.Equal, pRight, NSLayoutAttribute.Top, 1, 0);
                }
                return s_oLeftPanelTopConstraint;
            }
            
            /// <summary>
            /// The negative spacing of -5 places the nubbie 5 points into the left panel rather
            /// than beside it.
            /// </summary>
            public static NSLayoutConstraint[] GetLeftNubbieDockConstraints(NSDictionary pViews)
            {
                if (s_oLeftNubbieDockConstraints == null && pViews != null)
                {
                    s_oLeftNubbieDockConstraints = NSLayoutConstraint.FromVisualFormat("[LeftDock]-(-5)-[LeftNubbie]", 0, new NSDictionary(), pViews);
                }
                return s_oLeftNubbieDockConstraints;
            }

			public static NSLayoutConstraint GetLeftNubbieHeightConstraint(NSDictionary pViews)
			{
				if (s_oLeftNubbieHeightConstraint == null && pViews != null)
				{
					var constraints = NSLayoutConstraint.FromVisualFormat("V:[LeftNubbie(==30)]", 0, new NSDictionary(), pViews);
					s_oLeftNubbieHeightConstraint = constraints[0];
				}
				return s_oLeftNubbieHeightConstraint;
			}

			public static NSLayoutConstraint GetLeftNubbieWidthConstraint(NSDictionary pViews)
			{
				if (s_oLeftNubbieWidthConstraint == null && pViews != null)
				{
					var constraints = NSLayoutConstraint.FromVisualFormat("[LeftNubbie(==15)]", 0, new NSDictionary(), pViews);
					s_oLeftNubbieWidthConstraint = constraints[0];
				}
				return s_oLeftNubbieWidthConstraint;
			}

			public static NSLayoutConstraint GetLeftNubbieBottomConstraint(NSView pLeft, NSView pRight)
			{
				if (s_oLeftNubbieBottomConstraint == null && pLeft != null && pRight != null)
				{
					s_oLeftNubbieBottomConstraint = NSLayoutConstraint.Create(pLeft, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, pRight, NSLayoutAttribute.Bottom, 1, 0);
				}
				return s_oLeftNubbieBottomConstraint;
			}
			public static NSLayoutConstraint GetLeftNubbieCenterConstraint(NSView pLeft, NSView pRight)
			{
				if (s_oLeftNubbieCenterConstraint == null && pLeft != null && pRight != null)
				{
					s_oLeftNubbieCenterConstraint = NSLayoutConstraint.Create(pLeft, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, pRight, NSLayoutAttribute.CenterY, 1, 0);
				}
				return s_oLeftNubbieCenterConstraint;
			}

			/// <summary>
			/// Sets only a minimum width of 4 for the right panel. Its position comes from the
			/// horizontal chain built in AssignConstraints.
			/// </summary>
			public static NSLayoutConstraint[] GetRightPanelDockConstraints(NSDictionary pViews)
			{
				if (s_oRightPanelDockConstraints == null)
				{
					s_oRightPanelDockConstraints = NSLayoutConstraint.FromVisualFormat("[RightDock(>=4)]", 0, new NSDictionary(), pViews);
				}
				return s_oRightPanelDockConstraints;
			}

			/// <summary>
			/// 254 is the right panel's starting width. Its constant is later changed in place by
			/// drags, collapse and uncollapse, rather than by replacing the constraint.
			/// </summary>
			public static NSLayoutConstraint GetRightPanelWidthConstraint(NSDictionary pViews)
			{
				if (s_oRightPanelWidthConstraint == null && pViews != null)
				{
					var constraints = NSLayoutConstraint.FromVisualFormat("[RightDock(==254)]", 0, new NSDictionary(), pViews);
					s_oRightPanelWidthConstraint = constraints[0];
				}
				return s_oRightPanelWidthConstraint;
			}

			public static NSLayoutConstraint GetRightPanelHeightConstraint(NSView pLeft, NSView pRight)
			{
				if (s_oRightPanelHeightConstraint == null)
				{
					s_oRightPanelHeightConstraint = NSLayoutConstraint.Create(pLeft, NSLayoutAttribute.Height, NSLayoutRelation.Equal, pRight, NSLayoutAttribute.Height, 1, 0);
				}
				return s_oRightPanelHeightConstraint;
			}
            public static NSLayoutConstraint GetRightPanelBottomConstraint(NSView pLeft, NSView pRight)
            {
                if (s_oRightPanelBottomConstraint == null)
                {
                    s_oRightPanelBottomConstraint = NSLayoutConstraint.Create(pLeft, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, pRight, NSLayoutAttribute.Top, 1, 0);
                }
                return s_oRightPanelBottomConstraint;
            }
            public static NSLayoutConstraint GetRightPanelTopConstraint(NSView pLeft, NSView pRight)
            {
                if (s_oRightPanelTopConstraint == null)
                {
                    s_oRightPanelTopConstraint = NSLayoutConstraint.Create(pLeft, NSLayoutAttribute.Top, NSLayoutRelation.Equal, pRight, NSLayoutAttribute.Top, 1, 0);
                }
                return s_oRightPanelTopConstraint;
            }

            /// <summary>
            /// The nubbie comes first in this format, so the -5 spacing pulls its trailing edge 5
            /// points into the right panel.
            /// </summary>
            public static NSLayoutConstraint[] GetRightNubbieDockConstraints(NSDictionary pViews)
            {
                if (s_oRightNubbieDockConstraints == null && pViews != null)
                {
                    s_oRightNubbieDockConstraints = NSLayoutConstraint.FromVisualFormat("[RightNubbie]-(-5)-[RightDock]", 0, new NSDictionary(), pViews);
                }
                return s_oRightNubbieDockConstraints;
            }

            public static NSLayoutConstraint GetRightNubbieHeightConstraint(NSDictionary pViews)
            {
                if (s_oRightNubbieHeightConstraint == null && pViews != null)
                {
                    var constraints = NSLayoutConstraint.FromVisualFormat("V:[RightNubbie(==30)]", 0, new NSDictionary(), pViews);
                    s_oRightNubbieHeightConstraint = constraints[0];
                }
                return s_oRightNubbieHeightConstraint;
            }

            public static NSLayoutConstraint GetRightNubbieWidthConstraint(NSDictionary pViews)
            {
                if (s_oRightNubbieWidthConstraint == null && pViews != null)
                {
                    var constraints = NSLayoutConstraint.FromVisualFormat("[RightNubbie(==15)]", 0, new NSDictionary(), pViews);
                    s_oRightNubbieWidthConstraint = constraints[0];
                }
                return s_oRightNubbieWidthConstraint;
            }

            public static NSLayoutConstraint GetRightNubbieCenterConstraint(NSView pLeft, NSView pRight)
            {
                if (s_oRightNubbieCenterConstraint == null && pLeft != null && pRight != null)
                {
                    s_oRightNubbieCenterConstraint = NSLayoutConstraint.Create(pLeft, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, pRight, NSLayoutAttribute.CenterY, 1, 0);
                }
                return s_oRightNubbieCenterConstraint;
            }

            public static NSLayoutConstraint[] GetBottomPanelDockConstraints(NSDictionary pViews)
			{
                if (s_oBottomPanelDockConstraints == null)
				{
					// Pins the bottom panel to the bottom edge with a minimum height of 1.
					s_oBottomPanelDockConstraints = NSLayoutConstraint.FromVisualFormat("V:[BottomDock(>=1)]|", 0, new NSDictionary(), pViews);
				}
				return s_oBottomPanelDockConstraints;
			}

			public static NSLayoutConstraint GetBottomPanelLeftConstraint(NSView pLeft, NSView pRight)
			{
				if (s_oBottomPanelLeftConstraint == null)
				{
					s_oBottomPanelLeftConstraint = NSLayoutConstraint.Create(pLeft, NSLayoutAttribute.Left, NSLayoutRelation.Equal, pRight, NSLayoutAttribute.Left, 1, 0);
				}
				return s_oBottomPanelLeftConstraint;
			}
			public static NSLayoutConstraint GetBottomPanelWidthConstraint(NSView pLeft, NSView pRight)
			{
				if (s_oBottomPanelWidthConstraint == null)
				{
					s_oBottomPanelWidthConstraint = NSLayoutConstraint.Create(pLeft, NSLayoutAttribute.Width, NSLayoutRelation.Equal, pRight, NSLayoutAttribute.Width, 1, 0);
				}
				return s_oBottomPanelWidthConstraint;
			}

			/// <summary>
			/// 200 is the starting height of the bottom panel. Later code adjusts the constant on
			/// this same constraint object.
			/// </summary>
			public static NSLayoutConstraint GetBottomPanelHeightConstraint(NSDictionary pViews)
			{
				if (s_oBottomPanelHeightConstraint == null && pViews != null)
				{
					var constraints = NSLayoutConstraint.FromVisualFormat("V:[BottomDock(==200)]", 0, new NSDictionary(), pViews);
					s_oBottomPanelHeightConstraint = constraints[0];
				}
				return s_oBottomPanelHeightConstraint;
			}
            public static NSLayoutConstraint GetBottomPanelBottomConstraint(NSView pLeft, NSView pRight)
            {
                if (s_oBottomPanelBottomConstraint == null)
                {
                    s_oBottomPanelBottomConstraint = NSLayoutConstraint.Create(pLeft, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, pRight, NSLayoutAttribute.Bottom, 1, 200);
                }
                return s_oBottomPanelBottomConstraint;
            }

            /// <summary>
            /// The -1 vertical spacing overlaps the bottom nubbie 1 point onto the bottom panel's
            /// top edge.
            /// </summary>
            public static NSLayoutConstraint[] GetBottomNubbieDockConstraints(NSDictionary pViews)
			{
				if (s_oBottomNubbieDockConstraints == null && pViews != null)
				{
                    s_oBottomNubbieDockConstraints = NSLayoutConstraint.FromVisualFormat("V:[BottomNubbie]-(-1)-[BottomDock]", 0, new NSDictionary(), pViews);
				}
				return s_oBottomNubbieDockConstraints;
			}

			public static NSLayoutConstraint GetBottomNubbieHeightConstraint(NSDictionary pViews)
			{
				if (s_oBottomNubbieHeightConstraint == null && pViews != null)
				{
					var constraints = NSLayoutConstraint.FromVisualFormat("V:[BottomNubbie(==15)]", 0, new NSDictionary(), pViews);
					s_oBottomNubbieHeightConstraint = constraints[0];
				}
				return s_oBottomNubbieHeightConstraint;
			}

			public static NSLayoutConstraint GetBottomNubbieWidthConstraint(NSDictionary pViews)
			{
				if (s_oBottomNubbieWidthConstraint == null && pViews != null)
				{
					var constraints = NSLayoutConstraint.FromVisualFormat("[BottomNubbie(==30)]", 0, new NSDictionary(), pViews);
					s_oBottomNubbieWidthConstraint = constraints[0];
				}
				return s_oBottomNubbieWidthConstraint;
			}

			/// <summary>
			/// This centres on X, unlike the side nubbies, which centre on Y, because the bottom
			/// nubbie runs along a horizontal edge.
			/// </summary>
			public static NSLayoutConstraint GetBottomNubbieCenterConstraint(NSView pLeft, NSView pRight)
			{
				if (s_oBottomNubbieCenterConstraint == null && pLeft != null && pRight != null)
				{
					s_oBottomNubbieCenterConstraint = NSLayoutConstraint.Create(pLeft, NSLayoutAttribute.CenterX, NSLayoutRelation.Equal, pRight, NSLayoutAttribute.CenterX, 1, 0);
				}
				return s_oBottomNubbieCenterConstraint;
			}
		}

		public enum DockPanelPositionType
		{
			Left = 0,
			Right = 1,
			Bottom = 2,
		}

        #endregion
    }
}
