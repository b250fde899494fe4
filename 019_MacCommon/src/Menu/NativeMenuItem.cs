/*
 * Wraps an AppKit NSMenuItem behind the IMenuItem interface. The item targets itself with the
 * MenuAction selector, so choosing it runs the EventHandler given at construction, while AppKit's
 * validateUserInterfaceItem: call syncs the check mark and enabled state from the attached
 * Feature. Title, Enabled, Visible, Toggled and State read and write the wrapped NSMenuItem
 * directly, with the two GetState overloads mapping between the platform cell state and
 * MenuItemStateEnu. Sub-items go into a submenu created on first use.
 */
using System;
using AppKit;
using Foundation;
using Mirilix.Framework.Menu;
using System.Drawing;
using ObjCRuntime;
using CoreGraphics;
using Mirilix.Core.Graphics;
using Mirilix.Core.Framework;
using Mirilix.PDF;
using Mirilix.PDF.Framework.User;
using Mirilix.Apple.PDF;

namespace Mac.Common.Menu
{
	public class NativeMenuItem: NSObject, IMenuItem
	{
		private const string SELECTOR_NAME = "MenuAction";        
        public const int MenuIndentationLevel = 2;

		private NSMenuItem m_oItem;
		private NSMenu m_oSubMenu;
		private EventHandler m_oAction;
        
        public NativeMenuItem (string pTitle, string pImage, IKeyboardShortCut pShortcut, EventHandler pAction)
		{
            m_oAction = pAction;
            // With no shortcut the key equivalent is an empty string and the modifier mask is left
            // at its default.
            m_oItem = new NSMenuItem(pTitle, new Selector(SELECTOR_NAME), pShortcut != null ? pShortcut.Characters : string.Empty);
            m_oItem.Target = this;
            if (pShortcut != null) m_oItem.KeyEquivalentModifierMask = (NSEventModifierMask) pShortcut.ModifierFlags;
            if (!string.IsNullOrEmpty(pImage))
            {
                var image = ImageUtilities.GetImage(pImage);
                image.Size = new CGSize(20.0f, 20.0f);
                m_oItem.Image = image;
            }
            else
            {
                // Items without an image get indentation level 2 so their text sits beside imaged
                // items; NativeMenu.Show recomputes this for the whole menu.
                m_oItem.IndentationLevel = MenuIndentationLevel;
            }
		}

        #region Events

		[Export("validateUserInterfaceItem:")]
		public bool ValidateUserInterfaceItem(NSObject pItem)
		{
            if (pItem != null && pItem is NSMenuItem)
            {
                var item = pItem as NSMenuItem;
                if (item != null)
                {
                    // Only items bound to this class's selector and with a Feature are synced: the
                    // check state mirrors Feature.Selected and the returned Feature.Enabled
                    // enables or disables the item.
                    if (item.Action.Name == SELECTOR_NAME && Feature != null)
		            {
			            item.State = Feature.Selected ? NSCellStateValue.On : NSCellStateValue.Off;
			            return Feature.Enabled;
		            }
                }
			}
			// Any other item, or one without a Feature, stays enabled.
			return true;
		}

        [Export(SELECTOR_NAME)]
        public void MenuAction()
        {
            // A null action, as the separator has, makes choosing the item do nothing.
            if (m_oAction != null)
                m_oAction.Invoke(this, EventArgs.Empty);
        }

		#endregion

		#region IMenuItem implementation

        public NSMenuItem Item
        {
            get { return m_oItem; }
            // Replacing the wrapped item redirects every property below to the new one; the
            // separator subclass relies on this.
            set { m_oItem = value; }

        }

		public event EventHandler OnClick;

        public void Draw(CGContext pContext, BBRectangleF pRect) {}

		public void AddSubItem (IMenuItem pSubItem)
		{
			// The submenu is created once and attached to the wrapped item; later calls reuse it,
			// and sub-items that are not NativeMenuItem are not added.
			if (m_oSubMenu == null)
			{
				m_oSubMenu = new NSMenu("Submenu");
				m_oItem.Submenu = m_oSubMenu;
			}
			NativeMenuItem nativeMenuItem = pSubItem as NativeMenuItem;
			if (nativeMenuItem != null) m_oSubMenu.AddItem(nativeMenuItem.Item);
		}

		public IBBImage Icon { get; set; }

		public string Title
		{
			get { return m_oItem.Title; }
            set { m_oItem.Title = value; }
		}

		public int KeyboardShortcut { get; set; }

        public Mirilix.PDF.Framework.User.IFeature Feature { get; set; }

		public bool Toggled 
		{
			get { return m_oItem.State == NSCellStateValue.On; }
			set { m_oItem.State = value ? NSCellStateValue.On : NSCellStateValue.Off; }
		}

		public MenuItemStateEnu State
		{
			get { return GetState(m_oItem.State); }
			set { m_oItem.State = GetState(value);	}
		}

		public bool Enabled
		{
			get { return m_oItem.Enabled; }
			set { m_oItem.Enabled = value; }
		}

		public bool Visible
		{
			get { return !m_oItem.Hidden; }
			set { m_oItem.Hidden = !value; }
		}
		#endregion

		#region Helper Functions

        private NSCellStateValue GetState(MenuItemStateEnu pState)
		{
			switch(pState)
			{
				case MenuItemStateEnu.On: 				return NSCellStateValue.On;
				default:  								return NSCellStateValue.Off;
				// Off and any other value map to Off; the default label's position before
				// Indeterminate does not change which case matches.
				case MenuItemStateEnu.Indeterminate:	return NSCellStateValue.Mixed;
			}
		}

		private MenuItemStateEnu GetState(NSCellStateValue pState)
		{
            switch (pState)
            {
                case NSCellStateValue.Mixed:	return MenuItemStateEnu.Indeterminate;
                case NSCellStateValue.On:		return MenuItemStateEnu.On;
                // Any other cell state, Off included, becomes Off.
                default: 					return MenuItemStateEnu.Off;
            }
		}
        public void SetEnabledFromFeature()
        {
            if (Feature != null)
                Enabled = Feature.Enabled;
        }
		public object Tag { get; set;}

		#endregion
	}

    public class NativeMenuSeparator : NativeMenuItem
    {
        public NativeMenuSeparator()
            : base(string.Empty, string.Empty, null, null)
        {
            // Swaps the item built by the base constructor for the system separator, so its empty
            // title is never shown.
            Item = NSMenuItem.SeparatorItem;
        }
    }
}
