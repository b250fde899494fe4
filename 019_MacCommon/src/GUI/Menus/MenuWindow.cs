/*
 * Hosts a menu view in its own borderless window, shown as a child of the application's main
 * window. The controller builds the window with an empty Menu as its content view. Show sizes the
 * window from the menu's item count and attaches it above the parent. Dismiss detaches and hides
 * the window, then tells the menu's delegate.
 */
using System;
using AppKit;
using CoreGraphics;
using Mac.Common.Application;
using Mirilix.Framework.Menu;

namespace Mac.Common.GUI.Menus
{
	public class MenuWindow : NSWindow
	{
        public MenuWindow(CGRect pFrame, IMenu pContent) : base(pFrame, NSWindowStyle.Borderless, NSBackingStore.Buffered, true)
		{
            ContentView = pContent as NSView;
		}

        /// <summary>
        /// The as-cast yields null if the content view is not a Menu.
        /// </summary>
        public IMenu BBMenu { get { return ContentView as Menu; } }
	}

    public class MenuWindowController : NSWindowController, IMenuWindow 
	{
		private MenuWindow m_oWindow;

		#region Construction

		public MenuWindowController() : base(new MenuWindow(new CGRect(0,0,Mac.Common.GUI.Menus.Menu.STANDARD_MENU_WIDTH,22), new Menu(string.Empty)))
		{
            m_oWindow = Window as MenuWindow;
		}

		#endregion

        public IMenu BBMenu
        {
            get
            {
                return m_oWindow.BBMenu;
            }
        }

        private NSWindow GetParent()
        {
            NSWindow parent = AApplicationMac.Core.MainViewController.Window;

            return parent;
        }

        public void Show(CGRect pParentRect, CGPoint pLocation)
        {
            NSWindow parent = GetParent();
            if (parent != null)
            {
                // Dimensions of BBMenu.
                int itemsCount = BBMenu.SubItems.Count;

                // One standard row per item, so four items give 4 * 22 = 88 points of height.
                float height = itemsCount * Mac.Common.GUI.Menus.Menu.STANDARD_MENU_ITEM_HEIGHT;

                // Convert the screen point to a point in this menu's coordinate space.               
                CGRect frame = new CGRect(pLocation.X, pLocation.Y - height, Mac.Common.GUI.Menus.Menu.STANDARD_MENU_WIDTH, height);
                // Converts the window-based location to screen coordinates for positioning the
                // child window.
                CGPoint windowPoint = parent.ConvertBaseToScreen(pLocation);

                Window.SetFrame(frame, false);
                // SetFrame applies the size first, then this moves the window so its top-left
                // corner sits at the converted point, replacing the origin set just above.
                Window.SetFrameTopLeftPoint(windowPoint);

                parent.AddChildWindow(Window, NSWindowOrderingMode.Above);
            }
		}
 
        public void Dismiss()
        {
            NSWindow parent = GetParent();
            if (parent != null)
            {
                parent.RemoveChildWindow(Window);
                Window.OrderOut(null);
            }

			// The delegate is told even when there is no parent window.
			if (BBMenu.Delegate != null)
            {
                BBMenu.Delegate.DidDismissMenu();
            }
        }
	}
}
