/*
 * A toolbar button that opens a drop-down menu instead of running a click action. Each constructor
 * widens the button frame by 10 points beyond the image frame to leave room for a small arrow, and
 * it keeps the unwidened size in ImageFrame. It creates the menu window and sets itself as that
 * menu's delegate. On mouse down the OnBeforeDropDown event is raised first, so its handlers can
 * fill or change the items before the menu is shown under the button. DrawRect paints a small
 * white triangle near the right edge whenever DrawArrow is set.
 */
using System;
using CoreGraphics;
using Foundation;
using AppKit;
using System.Collections.Generic;
using Mirilix.Framework.Menu;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.PDF;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mac.Common.User;

namespace Mac.Common.ToolStrip
{
	public class ToolStripButtonDropDown : ToolStripButton, IMenuDelegate
	{
		public event EventHandler OnBeforeDropDown;

		/// <summary>
		/// Menu window created in the constructors; items added through this class go into its
		/// menu.
		/// </summary>
		IMenuWindow m_oDropDown;
		/// <summary>
		/// The button frame is 10 points wider than pImageFrame, for example a 32x32 image gives a
		/// 42x32 button.
		/// </summary>
		public ToolStripButtonDropDown (string pImagePath, string pToolTip, CGRect pImageFrame, Action<object, EventArgs> pClickHandler = null, Feature pFeature = null, string pTitle = null)
        : base(pImagePath, pToolTip, new CGRect(0, 0, pImageFrame.Width + 10, pImageFrame.Height), pClickHandler, pFeature, pTitle)
		{
            ImageFrame = pImageFrame;
            m_oDropDown = Redline.Factory.GetMenuWindow(string.Empty);
			// Setting this button as the delegate means the menu calls back into DidDismissMenu
			// when it closes.
			m_oDropDown.BBMenu.Delegate = this;
            DrawArrow = true;
		}

		/// <summary>
		/// A drop-down whose title is drawn in the given font.
		/// </summary>
		public ToolStripButtonDropDown (string pImagePath, string pToolTip, CGRect pImageFrame, Action<object, EventArgs> pClickHandler, Feature pFeature, string pTitle, NSFont pFont)
			: this(pImagePath, pToolTip, pImageFrame, pClickHandler, pFeature, pTitle)
		{
			Font = pFont;
		}

		/// <summary>
		/// With no frame given, this uses a 32x32 image frame, the same size as DefaultFrame.
		/// </summary>
		public ToolStripButtonDropDown(string pImagePath, string pToolTip, Action<object, EventArgs> pClickHandler = null, Feature pFeature = null, string pTitle = null)
            : this(pImagePath, pToolTip, new CGRect(0, 0, 32, 32), pClickHandler, pFeature, pTitle){}

		/// <summary>
		/// The 32x32 image frame the buttons take unless they are given another.
		/// </summary>
		public static CGRect DefaultFrame
		{
			// A new rectangle is built on every access.
			get { return new CGRect(0, 0, 32, 32); }
		}

		/// <summary>
		/// A drop-down button with a themed icon, laid out as one with an image path.
		/// </summary>
		public ToolStripButtonDropDown (PlatformCommon.IThemedIcon pIcon, string pToolTip, CGRect pImageFrame, Action<object, EventArgs> pClickHandler = null, Feature pFeature = null, string pTitle = null)
        : base(pIcon, pToolTip, new CGRect(0, 0, pImageFrame.Width + 10, pImageFrame.Height), pClickHandler, pFeature, pTitle)
		{
            ImageFrame = pImageFrame;
            m_oDropDown = Redline.Factory.GetMenuWindow(string.Empty);
			m_oDropDown.BBMenu.Delegate = this;
            DrawArrow = true;
		}

		public ToolStripButtonDropDown(PlatformCommon.IThemedIcon pIcon, string pToolTip, Action<object, EventArgs> pClickHandler = null, Feature pFeature = null, string pTitle = null)
            : this(pIcon, pToolTip, DefaultFrame, pClickHandler, pFeature, pTitle){}

        public void DoOnBeforeDropDown()
		{
		    if(OnBeforeDropDown != null)
			{
			    OnBeforeDropDown(this, EventArgs.Empty);
			}
		}

		public void AddMenuItem(IMenuItem pItem)
		{
			m_oDropDown.BBMenu.AddMenuItem(pItem);
		}

		public void AddMenuItem(string pTitle, string pImage, EventHandler pClick = null, bool pToggle = false)
		{
			IMenuItem oItem = Redline.Factory.GetMenuItem(pTitle, pImage, null, pClick);

			// The toggled state is set before the item is added to the menu.
			oItem.Toggled = pToggle;

			m_oDropDown.BBMenu.AddMenuItem(oItem);
		}

		public void DidDismissMenu()
		{
		}

		public void RemoveAllItems()
		{
			m_oDropDown.BBMenu.RemoveAllItems();
		}

		/// <summary>
		/// Returns the menu's own item list rather than a snapshot of it.
		/// </summary>
		public List<IMenuItem> SubItems
		{
			get
			{
				return m_oDropDown.BBMenu.SubItems;
			}
		}

		/// <summary>
		/// track mouse down events
		/// </summary>
		/// <param name="theEvent">event</param>
		public override void MouseDown(NSEvent theEvent)
		{
            // A disabled button ignores clicks and never opens the menu.
            if (!Enabled)
            {
                return;
            }

            ProcessDropDown();
		}

        protected void ProcessDropDown()
        {
            DoOnBeforeDropDown();

			// The menu is anchored to the button's full local bounds.
			m_oDropDown.BBMenu.Show(new BBRectangleF(0, 0, (float)Frame.Width, (float)Frame.Height), this);
        }

        protected virtual int DropDownTriangleWidth
        {
            get { return 5; }
        }

        protected virtual int DropDownTriangleOffset
        {
            get { return 4; }
        }

        public bool DrawArrow { get; set; }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);

            if(DrawArrow)
            {
                CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;

                context.SetShouldAntialias(true);

                NSColor.White.SetFill();
                NSColor.White.SetStroke();

                // Apex of the arrow, worked out from dirtyRect: with the defaults (width 5, offset
                // 4) it sits at Right - 11 horizontally and 4 points above the vertical middle.
                CGPoint points = new CGPoint(dirtyRect.Right - 20 + DropDownTriangleOffset + DropDownTriangleWidth, dirtyRect.Y + (dirtyRect.Height / 2) + 1 - DropDownTriangleWidth);

                //Draw a triangle at in the bottom right of the button
                context.MoveTo(points.X, points.Y);
                // Integer division makes 5 / 2 equal 2, so each base corner is 3 points to the
                // side of the apex and 5 points below it, giving a base 6 points wide.
                context.AddLineToPoint(points.X + DropDownTriangleWidth / 2 + 1, points.Y + DropDownTriangleWidth);
                context.AddLineToPoint(points.X - DropDownTriangleWidth / 2 - 1, points.Y + DropDownTriangleWidth);
                context.AddLineToPoint(points.X, points.Y);

                context.FillPath();
            }
        }

        /// <summary>
        /// Extra width is only added when the button has neither an image path nor an icon: twice
        /// the triangle width, which is 10 with the default width.
        /// </summary>
        public override float ExtraBuffer
        {
			get { return string.IsNullOrEmpty(ImagePath) && Icon == null ? DropDownTriangleWidth * 2 : 0; }
        }
	}
}
