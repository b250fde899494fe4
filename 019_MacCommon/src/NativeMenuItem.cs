/*
 * Wraps an AppKit NSMenuItem behind the IMenuItem interface. The item targets itself with the
 * MenuAction selector, so a click runs the stored EventHandler. AppKit validation calls
 * ValidateUserInterfaceItem, which pulls the checked and enabled state from the attached Feature.
 * When a feature key is given, the key equivalent comes from the application's shortcut manager
 * and is refreshed on every ShortcutsUpdated. A submenu is created on the first call to
 * SetAutoEnablesItems or AddSubItem.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

using Mirilix.Framework.Menu;
using Mirilix.Apple.PDF;
using Mirilix.Apple.PDF.PDFGraphicsApple.DrawImage;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Framework.User;
using Mac.Common.Application;
using ValviDor.Model.Core.KeyboardShortcuts;
using IKeyboardShortCut = Mirilix.PDF.IKeyboardShortCut;
using Mac.Common.User.Shortcuts;

namespace Mac.Common
{
	public class NativeMenuItem : NSObject, IMenuItem
	{
		/// <summary>
		/// This one constant names the selector given to NSMenuItem, the exported action method and
		/// the check in ValidateUserInterfaceItem, so all three stay matched.
		/// </summary>
		private const string SELECTOR_NAME = "MenuAction";
		public const int MenuIndentationLevel = 2;

		private NSMenuItem m_oItem;
		private NSMenu m_oSubMenu;
		private EventHandler m_oAction;
		private readonly string m_sFeatureKey;

		/// <summary>
		/// A null or empty image name gives no image, so the item is indented instead of showing an
		/// icon.
		/// </summary>
		public NativeMenuItem(string pTitle, string pImage, EventHandler pAction, string pKey=null)
			: this(pTitle, pAction, string.IsNullOrEmpty(pImage) ? null : ImageUtilities.GetImage(pImage), pKey)
		{
		}

		public NativeMenuItem(string pTitle, EventHandler pAction, NSImage pImage = null, string pKey=null)
		{
			m_oAction = pAction;

			// Starts with no key equivalent; UpdateShortcutTooltip fills one in when a shortcut is
			// known.
			m_oItem = new NSMenuItem(pTitle, new Selector(SELECTOR_NAME), string.Empty);
			// Targeting this object makes AppKit send the MenuAction selector here and ask this
			// object for validation.
			m_oItem.Target = this;

			// Set keyboard shortcut
			m_sFeatureKey = pKey;

		    if (!string.IsNullOrEmpty(m_sFeatureKey))
		    {
                UpdateShortcutTooltip(AApplicationMac.Core.ShortcutManager.GetShortCut(m_sFeatureKey));
                // Reads the shortcut again each time the manager reports a change, so the key
                // equivalent follows the current shortcut settings.
                AApplicationMac.Core.ShortcutManager.ShortcutsUpdated += () => { UpdateShortcutTooltip(AApplicationMac.Core.ShortcutManager.GetShortCut(m_sFeatureKey)); };
		    }

			if (pImage != null)
			{
                // Resizes the passed image object itself to 20 by 20 points before using it as the
                // icon.
                pImage.Size = new CoreGraphics.CGSize(20, 20);
				m_oItem.Image = pImage;
			}
			else
			{
                // Setting this to 0 makes the top level menu behave incorrectly (puts it to the right, 
                // which makes it difficult to get Image button there)
				m_oItem.IndentationLevel = MenuIndentationLevel;
			}
		}

	    /// <summary>
	    /// Passes no feature key, so there is no subscription to the shortcut manager; the given
	    /// shortcut is applied only once.
	    /// </summary>
	    public NativeMenuItem(string pTitle, string pImage, EventHandler pAction, IKeyboardShortCut pShortcut)
	        : this(pTitle, pImage, pAction)
	    {
	        UpdateShortcutTooltip(pShortcut);
	    }
        
		[Export("validateUserInterfaceItem:")]
		public bool ValidateUserInterfaceItem(NSObject pItem)
		{
			var oMenuItem = pItem as NSMenuItem;
			// Only this item's own action with an attached Feature is driven by the feature; any
			// other item stays enabled.
			if (oMenuItem != null && oMenuItem.Action.Name == SELECTOR_NAME && Feature != null)
			{
				// The checkmark follows Feature.Selected, and the return value decides whether the
				// item is enabled.
				oMenuItem.State = Feature.Selected ? NSCellStateValue.On : NSCellStateValue.Off;
				return Feature.Enabled;
			}

			return true;
		}
        
		[Export(SELECTOR_NAME)]
		public void MenuAction()
		{
			// With no action, a click does nothing.
			if (m_oAction != null)
				m_oAction(this, EventArgs.Empty);
		}

        public NSMenuItem Item
        {
            get { return m_oItem; }
            set { m_oItem = value; }
        }

        public event EventHandler OnClick;

        public void Draw(CGContext pContext, BBRectangleF pRect)
        {
        }

        public void SetAutoEnablesItems(bool pValue)
        {
            // The submenu is created on first use and attached to the item, and AddSubItem reuses
            // the same one.
            if (m_oSubMenu == null)
            {
                m_oSubMenu = new NSMenu("Submenu");
                m_oItem.Submenu = m_oSubMenu;
            }
            m_oSubMenu.AutoEnablesItems = pValue;
        }

        public void AddSubItem(IMenuItem pSubItem)
        {
            if (m_oSubMenu == null)
            {
                m_oSubMenu = new NSMenu("Submenu");
                m_oItem.Submenu = m_oSubMenu;
            }
            // Only NativeMenuItem instances can be added, because their NSMenuItem is needed; any
            // other IMenuItem is silently ignored.
            var mi = pSubItem as NativeMenuItem;
            if (mi != null)
                m_oSubMenu.AddItem(mi.Item);
        }

        public IBBImage Icon { get; set; }
        public string Title
        {
            get { return m_oItem.Title; }
            set { m_oItem.Title = value; }
        }
        public int KeyboardShortcut { get; set; }
        public IFeature Feature { get; set; }
        public bool Toggled
        {
            get
            {
                return m_oItem.State == NSCellStateValue.On;
            }
            set
            {
                if (value)
                {
                    m_oItem.State = NSCellStateValue.On;
                }
                else
                {
                    m_oItem.State = NSCellStateValue.Off;
                }
            }
        }

        public MenuItemStateEnu State
        {
            get
            {
                return GetState(m_oItem.State);
            }
            set
            {
                m_oItem.State = GetState(value);
            }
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

        /// <summary>
        /// Any value other than ON or MIXED maps to Off.
        /// </summary>
        private NSCellStateValue GetState(MenuItemStateEnu pState)
        {
            switch (pState)
            {
                case MenuItemStateEnu.ON:
                    return NSCellStateValue.On;
                case MenuItemStateEnu.OFF:
                default:
                    return NSCellStateValue.Off;
                case MenuItemStateEnu.MIXED:
                    return NSCellStateValue.Mixed;
            }
        }

        /// <summary>
        /// Any native state other than Mixed or On is reported as OFF.
        /// </summary>
        private MenuItemStateEnu GetState(NSCellStateValue pState)
        {
            switch (pState)
            {
                case NSCellStateValue.Mixed:
                    return MenuItemStateEnu.MIXED;
                case NSCellStateValue.On:
                    return MenuItemStateEnu.ON;
                default:
                    return MenuItemStateEnu.OFF;
            }
        }

        public void SetEnabledFromFeature()
        {
            if (Feature != null)
            {
                Enabled = Feature.Enabled;
            }
        }

        public object Tag { get; set; }

        private void UpdateShortcutTooltip(IKeyboardShortCut pShortcut)
        {
            // Null or a shortcut that is not a Mac shortcut clears the key equivalent, removing
            // any earlier one.
            var keyboardShortcutMac = pShortcut as IKeyboardShortcutMac;
            if (keyboardShortcutMac == null)
            {
                m_oItem.KeyEquivalent = string.Empty;
                return;
            }
            
            // Null characters become an empty key equivalent, so no key is bound.
            m_oItem.KeyEquivalent = keyboardShortcutMac.Characters ?? string.Empty;
            // NSMenuItem.KeyEquivalentModifierMask == NSEventModifierMask
            // Need to cast to both NSEventModifierMask and long
            m_oItem.KeyEquivalentModifierMask = (NSEventModifierMask) (long) keyboardShortcutMac.ModifierKeys;
        }
    }
}
