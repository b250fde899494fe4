/*
 * A cell that shows an 18-point toolbar button at its right edge, only while the pointer is over
 * it and a subclass allows it. Hover comes from a tracking area that follows the visible rect.
 * Entering shows the button when ButtonCanBeShown is true, and exiting always hides it. Clicks go
 * to the virtual Button_Activated, which does nothing here.
 */
using System;
using AppKit;
using Mirilix.Apple.Resources;
using static Mirilix.Framework.Redline;
using CoreGraphics;
using Mac.Common;
using Mac.Common.ToolStrip;
using MacUIControls;

namespace Mac.Common
{
	public class ImageLabelButtonCell : ImageLabelCell
	{
		private NSTrackingArea _trackingArea;

		public ImageLabelButtonCell(string pButtonImagePath, string pTooltip)
		{
			Button = new ToolStripButton(pButtonImagePath, pTooltip, new CGRect(0f, 0f, 18f, 18f), Button_Activated);
			Button.TranslatesAutoresizingMaskIntoConstraints = false;
			Button.DisableClickPassthrough = true;
			AddSubview(Button);

			var widthConstraint = NSLayoutConstraint.Create(Button, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1, 0);
			AddConstraint(widthConstraint);

			ConstraintUtilities.ApplyHeightConstraint(this, Button, 18);
			// A multiplier of 0 cancels the cell's width, so the button is pinned to a constant 18
			// points wide.
			var buttonWidthConstraint = NSLayoutConstraint.Create(Button, NSLayoutAttribute.Width, NSLayoutRelation.Equal, this, NSLayoutAttribute.Width, 0, 18);
			AddConstraint(buttonWidthConstraint);

			Button.Hidden = true;

			// The empty rect is not a problem because InVisibleRect makes the area follow the
			// view's visible bounds.
			_trackingArea = new NSTrackingArea(CGRect.Empty,
				NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect, this, null);

		}

		public ToolStripButton Button { get; private set; }
		protected bool ButtonCanBeShown { get; set; }

		public override string IDWidthConstraint
		{
			get { return string.Empty; }
		}

		protected virtual void Button_Activated(object sender, EventArgs e)
		{

		}

		#region Mouse Events

		public override void MouseEntered(NSEvent theEvent)
		{
			base.MouseEntered(theEvent);
			Button.Hidden = !ButtonCanBeShown;
		}

		public override void MouseExited(NSEvent theEvent)
		{
			base.MouseExited(theEvent);
			Button.Hidden = true;
		}

		public override void UpdateTrackingAreas()
		{
			base.UpdateTrackingAreas();

			// UpdateTrackingAreas can run many times, and this check keeps the same area from
			// being added twice.
			if (Array.IndexOf(TrackingAreas(), _trackingArea) == -1)
			{
				AddTrackingArea(_trackingArea);
			}
		}
		#endregion
	}
}
