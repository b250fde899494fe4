using System;
using System.Collections.Generic;

using Foundation;
using AppKit;

using CoreGraphics;

using Mirilix.Core.Graphics;
using Mirilix.Framework.Menu;
using Mirilix.Apple.PDF;
using Mirilix.Types.Core;
using SelleTro.Framework;

using Mac.Common.Util;

namespace Mac.Common.GUI.Menus
{
    /// <summary>
    /// Popup menu view that lays out its items as fixed-height rows, index 0 at the top, and tracks
    /// the row under the mouse as the hot index.
    /// </summary>
    public class Menu : BBViewLayerBacked, IMenu
    {
        /// <summary>
        /// Every menu is this wide and every row this tall, whatever the item content; Show and hit
        /// testing both rely on these values.
        /// </summary>
        public const float STANDARD_MENU_WIDTH = 150f;
        public const float STANDARD_MENU_ITEM_HEIGHT = 22f; 

        public Menu(string pTitle)
        {
			m_sTitle = pTitle;
			// -1 means no hot row; DrawRect skips highlighting on this value.
			m_iHotIndex = -1;
			m_oSubItems = new List<IMenuItem>();

			// InVisibleRect makes the tracking area follow the visible rect, so Bounds being empty
			// at construction does not matter.
			NSTrackingAreaOptions options = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.InVisibleRect | NSTrackingAreaOptions.ActiveAlways;
			NSTrackingArea trackingArea = new NSTrackingArea(Bounds, options, this, new NSDictionary());

			this.AddTrackingArea(trackingArea);
        }

		#region Properties

		/// <remarks>
		/// Read-only.
		/// </remarks>
		public String Title 
		{
			get { return m_sTitle; }
		}

		public IMenuDelegate Delegate 
		{
			// Throws if no delegate was ever assigned, because m_oDelegate is still null until the
			// setter runs.
			get { return m_oDelegate.GetTarget(); }
			// Held weakly so the menu does not keep its owner (such as a drop-down button) alive.
			set { m_oDelegate = new WeakReference<IMenuDelegate>(value); }
		}

		public List<IMenuItem> SubItems
		{
			get { return m_oSubItems; }
		}

		#endregion

        public IMenuItem AddNormalMenuItem(String pTitle, String pImagePath, int pKey, String pFeatureKey)
		{
			NSImage image = ImageUtilities.GetImage(pImagePath);

            NormalMenuItem item = new NormalMenuItem(pTitle, image, (NSKey)pKey, pFeatureKey);

			m_oSubItems.Add(item);

			return item;
		}

        /// <summary>
        /// The pAction handler is attached to the item's OnClick, so clicking the item runs it.
        /// </summary>
        public IMenuItem AddNormalMenuItem(String pTitle, String pImagePath, int pKey, EventHandler pAction)
		{
			NSImage image = ImageUtilities.GetImage(pImagePath);

            NormalMenuItem item = new NormalMenuItem(pTitle, image, (NSKey)pKey, string.Empty);

			m_oSubItems.Add(item);
			item.OnClick += pAction;

			return item;
		}

        public IMenuItem AddMenuItem(IMenuItem pItem)
		{
            // Null items are ignored, and the null is returned to the caller unchanged.
            if (pItem != null)
            {
                m_oSubItems.Add(pItem);
            }

			return pItem;
		}

        public void Show(BBPointF pLocation)
		{
			Show(BBRectangleF.Empty, pLocation);
		}

        /// <summary>
        /// Places the menu so its top edge is at pLocation.Y; for 3 items the height is 66 and the
        /// frame starts at Y - 66.
        /// </summary>
        public void Show(BBRectangleF pParentRect, BBPointF pLocation) 
        {
            // Kept so that clicks on the parent rect, such as the button that opened the menu, do
            // not dismiss it through HitTest.
            m_rParentRect = pParentRect;

			// Dimensions of BBMenu.
			int itemsCount = m_oSubItems.Count;
			float height = itemsCount * STANDARD_MENU_ITEM_HEIGHT;

			// Convert the screen point to a point in this menu's coordinate space.
			Frame = new CGRect(pLocation.X, pLocation.Y - height, STANDARD_MENU_WIDTH, height);

			// Add this menu to the main application window.
			Application.AApplicationMac.Core.MainViewController.Window.ContentView.AddSubview(this);
			// HitTest only dismisses while this is true.
			m_bShowing = true;

			// Make sure we are redrawn.
			NeedsDisplay = true;
        }

        public void Show(BBRectangleF pFrame, object pView)
        {

        }
 
        /// <summary>
        /// Only acts while the menu is in a superview, so a second call does not notify the
        /// delegate again.
        /// </summary>
        public void Dismiss()
        {
			if (Superview != null)
            {
				RemoveFromSuperview();
				m_bShowing = false;
                m_rParentRect = BBRectangleF.Empty;

				if (Delegate != null)
                {
                    Delegate.DidDismissMenu();
                }
            }
        }

		/// <summary>
		/// Get the item index at the give point.
		/// This does not perform bounds/null checking.
		/// </summary>
		private int GetItemIndex(CGPoint pPoint)
		{
			// Y counts up from the bottom. With 4 items and Y = 10, the row is 0 and the index is
			// 4 - 0 - 1 = 3, the last item. Points outside the menu give indexes out of range,
			// including negative ones.
			int itemCount = (int)(pPoint.Y / STANDARD_MENU_ITEM_HEIGHT);

			// Items are drawn from the top down, with index 0 at the top
			// and the last item at the bottom, so the row counted from the
			// bottom has to be reversed to get the item index.

			return m_oSubItems.Count - itemCount - 1;
		}

		/// <summary>
		/// Get the menu item at the given point.
		/// </summary>
		private IMenuItem GetMenuItemFromPoint(CGPoint pPoint)
		{
			int indexOfItem = GetItemIndex(pPoint);

			// The point may lie beyond the bounds of the control, so check the index.
			if (indexOfItem >= 0 && indexOfItem < m_oSubItems.Count)
			{
				return m_oSubItems[indexOfItem];
			}

			return null;
		}

		/// <summary>
		/// Called when the user's mouse pointer enter the view's backing layer.
		/// </summary>
		public override void MouseEntered(NSEvent theEvent) 
		{
			m_bMouseEntered = true;
		}

		/// <summary>
		/// Called when the user's mouse pointer exits the view's backing layer.
		/// </summary>
		public override void MouseExited(NSEvent theEvent)
		{
			m_bMouseEntered = false;
			m_iHotIndex = -1;

			// Make sure we are redrawn.
			NeedsDisplay = true;
		}

		/// <summary>
		/// Called when the user's mouse pointer moves over the view's backing layer.
		/// </summary>
		public override void MouseMoved(NSEvent theEvent)
		{
			if (m_bMouseEntered)
			{
				// Determine the index of the menu item which was clicked.
				CGPoint point = GetPointInView(theEvent);
				// Can store an out-of-range index; DrawRect then matches no row, so nothing is
				// highlighted.
				m_iHotIndex = GetItemIndex(point);

				// Make sure we are redrawn.
				NeedsDisplay = true;
			}
		}
  

		/// <summary>
		/// Checks if aPoint is contained in aRect. Includes the boundary case.
		/// </summary>
        private bool RectContainsPoint(CGRect pRect, CGPoint pPoint)
        {
            if (pPoint.X >= pRect.X && pPoint.X <= pRect.Right
                && pPoint.Y >= pRect.Y && pPoint.Y <= pRect.Y + pRect.Height)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true if any part of this control overlaps the sent in frame point. This will trigger calls to mouse entered and moved, as well as exited.
		/// </summary>
		public override NSView HitTest(CGPoint aPoint)
        {
            // Any hit test outside both the menu frame and the parent rect closes the menu, so a
            // click elsewhere dismisses it before it is handled.
            if (m_bShowing && !RectContainsPoint(Frame, aPoint) && !RectContainsPoint(m_rParentRect.ToRect(), aPoint))
            {
                Dismiss();
            }

            return base.HitTest(aPoint);
        }

		/// <summary>
		/// Convert an event's LocationInWindow to a point in this view's coordinate space.
		/// </summary>
		private CGPoint GetPointInView(NSEvent pEvent)
		{
			return ConvertPointFromView(pEvent.LocationInWindow, pEvent.Window.ContentView);
		}

		public override void MouseUp(NSEvent theEvent)
		{
			CGPoint point = GetPointInView(theEvent);
			AMenuItem item = GetMenuItemFromPoint(point) as AMenuItem;

			if (item != null)
			{
				// The click handler runs before Dismiss, so it sees the menu still attached.
				item.DoClick(this, EventArgs.Empty);

				Dismiss();
			}
		}

		/// <summary>
		/// Default drawing implementation.
		/// We need to draw this popup menu on the screen, so iterate through every IMenuItem in SubItems,
		/// calling IMenuItem.Draw() to allow the IMenuItem to do its drawing. Then if we are to draw a
		/// hot item, draw it now.
		///
		/// We also want to draw a border around our popup menu.
		/// </summary>
		public override void DrawRect(CGRect dirtyRect)
		{
			// Get a graphics context into the app window.
			CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;

			// Draw the background and the border.
			Constants.LIGHT_GREY.SetFill();
			// Fills only the dirty rect, so the border outlines the dirty area rather than always
			// the full menu.
			context.FillRect(dirtyRect);
			Constants.JUICY_BLUE.SetStroke();
			context.StrokeRect(dirtyRect);

			// Determine how many items the popup menu has.
			int itemsCount = m_oSubItems.Count;

            // Start at the last item.
            int index = m_oSubItems.Count - 1;

            // Loop through until we get to the first item in [m_oSubItems].
			for (int i = 0; i < m_oSubItems.Count; ++i)
            {
                // Row i is counted from the bottom and holds item Count - 1 - i, which keeps index
                // 0 at the top, matching GetItemIndex.
                BBRectangleF cellRect = new BBRectangleF(0, i * STANDARD_MENU_ITEM_HEIGHT,
                                                   STANDARD_MENU_WIDTH, 
                                                   STANDARD_MENU_ITEM_HEIGHT);

                IMenuItem item = m_oSubItems[index];
	
                if (item != null)
                {
                    // If there is a hot BBMenuItem and this is the one, then hilite it.
					if ((m_iHotIndex != -1) && (index == m_iHotIndex))
                    {
                        Constants.JUICY_BLUE.SetFill();
                        context.FillRect(cellRect.ToRect());
                    }
                    
					item.Draw(context, cellRect);
                }

                index--;
			}
		}

        public void RemoveAllItems()
        {
            if (m_oSubItems != null)
            {
                m_oSubItems.Clear();
            }
        }

		#region Member Variables

		/// <summary>
		/// True if the mouse is within the BBMenu.
		/// </summary>
		private bool m_bMouseEntered = false;

		/// <summary>
		/// The title of this menu. This is NOT drawn.
		/// </summary>
		private String m_sTitle;

		/// <summary>
		/// Sub items of this menu; either more menu items or other menus.
		/// </summary>
		private List<IMenuItem> m_oSubItems;

		/// <summary>
		/// Set to true when the menu is being shown to the user.
		/// </summary>
		private bool m_bShowing;

		/// <summary>
		/// The item under the cursor's index.
		/// </summary>
		private int m_iHotIndex;

        /// <summary>
        /// Empty unless set by Show; cleared again on Dismiss.
        /// </summary>
        private BBRectangleF m_rParentRect;

        private WeakReference<IMenuDelegate> m_oDelegate;
		#endregion
	}



}
