using System;
using System.Collections.Generic;
using AppKit;
using Mirilix.Framework.Menu;
using Mirilix.Core.Graphics;
using Foundation;
using MacUIControls;

namespace Mac.Common
{
	public class NativeMenu: IMenu, IMenuWindow
	{
		private NSMenu m_oMenu;
		private string m_sTitle;
		private List<IMenuItem> m_oMenuItems;
		private bool m_bPlaceholder;

		public NativeMenu ()
		{
			m_oMenu = new NSMenu ("");
			m_oMenu.AutoEnablesItems = false;//this allows us to gray our missing menu items
			m_sTitle = string.Empty;
			m_oMenuItems = new List<IMenuItem> ();
		}

		public NativeMenu (string pTitle)
		{
			m_oMenu = new NSMenu (pTitle);
			// The titled constructor adds one placeholder item first; RemoveAllItems keeps index
			// 0, so that item is never removed.
			m_oMenu.AddItem("Placeholder", null, string.Empty);
			m_bPlaceholder = true;
			m_oMenu.AutoEnablesItems = false;//this allows us to gray our missing menu items
			m_sTitle = pTitle;
			m_oMenuItems = new List<IMenuItem> ();
		}
			
		public NSMenu Menu
		{
			get { return m_oMenu; }
			set { m_oMenu = value; }
		}

		#region IMenu implementation

		public IMenuItem AddMenuItem (IMenuItem pItem)
		{
			if (pItem is MenuSeparator)
			{
				m_oMenu.AddItem(NSMenuItem.SeparatorItem);
			}
			else
			{
				Menu.NativeMenuItem nativeItem = pItem as Menu.NativeMenuItem;
				if (nativeItem != null) m_oMenu.AddItem(nativeItem.Item);
				// The factory's items and separators are Mac.Common.NativeMenuItem.
				else if (pItem is NativeMenuItem factoryItem) m_oMenu.AddItem(factoryItem.Item);
			}
			m_oMenuItems.Add(pItem);
			return pItem;
		}

        /// <summary>
        /// The item runs the feature registered under pFeatureKey; pKey is kept on the item.
        /// </summary>
        public IMenuItem AddNormalMenuItem(string pTitle, string pImagePath, int pKey, string pFeatureKey)
        {
            return AddNormalMenuItem(pTitle, pImagePath, pKey, (sender, e) => Mac.Common.Application.AApplicationMac.Core.FeatureManager[pFeatureKey].Execute(sender, e));
        }

        public IMenuItem AddNormalMenuItem(string pTitle, string pImagePath, int pKey, EventHandler pAction)
        {
            var item = new Menu.NativeMenuItem(pTitle, pImagePath, null, pAction);
            item.KeyboardShortcut = pKey;
            return AddMenuItem(item);
        }

        public void Show(BBPointF pLocation)
        {
        }

        /// <summary>
        /// Enables each item from its feature, then sets indentation: when any item has an image,
        /// items without one are indented so their titles line up; otherwise all sit at level 0.
        /// </summary>
        public void Show(BBRectangleF pFrame, object pView) 
		{
			bool bIconnedPresent = false;
			foreach(IMenuItem item in m_oMenuItems)
			{
				bIconnedPresent |= NativeItemOf(item)?.Image != null;

				item.SetEnabledFromFeature();
			}

			foreach(IMenuItem item in m_oMenuItems)
			{
				NSMenuItem nativeMenuItem = NativeItemOf(item);
				if (nativeMenuItem == null)
					continue;
				if (bIconnedPresent)
					nativeMenuItem.IndentationLevel = nativeMenuItem.Image != null ? 0 : Mac.Common.Menu.NativeMenuItem.MenuIndentationLevel;
				else
				{
					nativeMenuItem.IndentationLevel = 0;
				}
			}


 			// The menu pops up through a transient pull-down cell clicked in the parent view;
 			// without an NSView nothing is shown.
 			NSPopUpButtonCell buttonCell = new NSPopUpButtonCell(this.Menu.Title, true);
			buttonCell.Menu = m_oMenu;
			NSView parentView = pView as NSView;
			if (parentView != null)
				buttonCell.PerformClick (new CoreGraphics.CGRect (pFrame.X, -10.0f, pFrame.Width, pFrame.Height), parentView);
		}

		/// <summary>
		/// Both item classes carry an NSMenuItem; a MenuSeparator has none.
		/// </summary>
		static NSMenuItem NativeItemOf(IMenuItem pItem)
		{
			return (pItem as Mac.Common.Menu.NativeMenuItem)?.Item ?? (pItem as NativeMenuItem)?.Item;
		}

		public void Dismiss ()
		{
			if (Delegate != null)
				Delegate.DidDismissMenu ();
		}

		/// <summary>
		/// Starts at index 1 in a titled menu so its placeholder stays; an untitled menu, which has
		/// none, is emptied. The tracked item list is cleared in full.
		/// </summary>
		public virtual void RemoveAllItems ()
		{
			NSMenuItem[] menuItems = m_oMenu.ItemArray();
			for(int i = m_bPlaceholder ? 1 : 0, ni = menuItems.Length; i < ni; i++) m_oMenu.RemoveItem(menuItems[i]);
			m_oMenuItems.Clear();
		}

		#region IMenuWindow implementation

		public List<IMenuItem> SubItems
		{
			get { return m_oMenuItems; }
		}

		public string Title
		{
			get { return m_sTitle; }
		}

		public IMenuDelegate Delegate { get; set; }

		#endregion

		public IMenu BBMenu
		{
			get { return this; }
		}
		#endregion
	}
}
