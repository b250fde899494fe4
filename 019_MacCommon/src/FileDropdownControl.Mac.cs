/*
 * A clickable view that draws a small dropdown glyph and, on mouse down, raises OnBeforeDropDown
 * and then shows a menu anchored to its own bounds. Items are added to or cleared from the wrapped
 * menu window's menu, so OnBeforeDropDown subscribers can rebuild the items just before the menu
 * appears.
 */
using System;
using AppKit;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Menu;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;

namespace Mac.Common
{
	public class FileDropdownControl : NSView, IMenuDelegate
	{
		static readonly BBSizeF IMAGE_SIZE = new BBSizeF(16, 16); 

		IMenuWindow m_oDropDown;

		public event EventHandler OnBeforeDropDown;

		public FileDropdownControl() : base()
		{
			m_oDropDown = Redline.Factory.GetMenuWindow (string.Empty);
			// Registers this view as the menu's delegate so dismissal callbacks reach
			// DidDismissMenu.
			m_oDropDown.BBMenu.Delegate = this;
			TranslatesAutoresizingMaskIntoConstraints = false;
		}

		#region IMenuDelegate
		public void DidDismissMenu ()
		{
			//nop
		}
		#endregion

		#region NSMouseEvents
		public override void MouseDown (NSEvent theEvent)
		{
			ProcessDropDown ();
		}
		#endregion
		
		protected void ProcessDropDown()
		{
			// The event fires before Show, so handlers that refill the menu are reflected in what
			// is displayed.
			DoOnBeforeDropDown ();
			// The anchor rectangle is the view's own size at origin 0,0, so the menu is placed
			// relative to this view.
			m_oDropDown.BBMenu.Show (new BBRectangleF (0f, 0f, (float)Frame.Width, (float)Frame.Height), this);
		}

		public void DoOnBeforeDropDown()
		{
			if (OnBeforeDropDown != null) {
				OnBeforeDropDown (this, EventArgs.Empty);
			}
		}

		public void AddMenuItem(string pTitle, string pImage, EventHandler pClick = null)
		{
			IMenuItem oItem = Redline.Factory.GetMenuItem(pTitle, pImage, null, pClick);
			AddMenuItem(oItem);
		}

		public void AddMenuItem(IMenuItem pItem)
		{
			m_oDropDown.BBMenu.AddMenuItem(pItem);
		}

		public void RemoveAllItems()
		{
			m_oDropDown.BBMenu.RemoveAllItems();
		}
			
		public override void DrawRect (CoreGraphics.CGRect dirtyRect)
		{
			// If the resource lookup returns null, nothing is drawn and the view stays blank.
			var img = ImageUtilities.GetBBImage(Mirilix.MacCommon.Properties.ResourcesMac.TabDropdown);
			if (img != null)
			{
				// Draws the 16×16 glyph at x 0 and 5 points up from the view's origin.
				var rect = new BBRectangleF(0f, 5f, IMAGE_SIZE.Width, IMAGE_SIZE.Height);
				img.Draw(rect);
			}
		}
	}
}
