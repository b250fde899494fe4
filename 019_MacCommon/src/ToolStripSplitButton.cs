/*
 * Toolbar button split in two: clicks left of a divider act as a normal click, and clicks on the
 * right open the drop-down. SplitOffset places the divider, and drawing and hit testing both use
 * it.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Mac.Common.ToolStrip;
using Mac.Common.User;

namespace Mac.Common
{
	public class ToolStripSplitButton : ToolStripButtonDropDown
	{
		private const int OFFSET = 4;

		public ToolStripSplitButton (string pImagePath, string pToolTip, Action<object, EventArgs> pClickHandler = null, Mac.Common.User.Feature pFeature = null, string pTitle = null) : base (pImagePath, pToolTip, pClickHandler, pFeature, pTitle)
		{
		}

		protected override void DrawSelectedRect (CGContext pContext, CGRect pRect)
		{
			base.DrawSelectedRect (pContext, pRect);
			pContext.MoveTo (SplitOffset, pRect.Height + 2);
			pContext.AddLineToPoint (SplitOffset, pRect.Y);
			pContext.StrokePath ();
		}

		protected override void DrawTitle (CGPoint pPoint)
		{
			if (!string.IsNullOrEmpty(Title))
			{
				var s = new NSString (Title);

				var rec = new CGRect (new CGPoint (pPoint.X, -pPoint.Y), new CGSize (SplitOffset, Bounds.Height));
				s.DrawString (rec, GetTitleAttributes ());
			}
		}	

		/// <summary>
		/// Divider x from the left edge: width minus triangle width, triangle offset and OFFSET.
		/// With a width of 60 and a triangle width of 10, it is 60 - 10 - 6 - 4 = 40.
		/// </summary>
		private nfloat SplitOffset{ get { return Bounds.Width - DropDownTriangleWidth - DropDownTriangleOffset - OFFSET; } }

		bool PointOverDropdown (CGPoint pLocation)
		{
			// A point exactly on the divider counts as the main button.
			return pLocation.X > SplitOffset;
		}

		public override void MouseDown (NSEvent theEvent)
		{
			if (!Enabled)
				return;
			if (PointOverDropdown (ConvertPointFromView (theEvent.LocationInWindow, null)))
			{
				ProcessDropDown ();
			}
			else
			{
				Click (theEvent);
			}
		}

		protected override int DropDownTriangleOffset { get { return 6; } }
	}
}
