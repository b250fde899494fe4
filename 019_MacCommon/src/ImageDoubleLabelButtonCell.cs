/*
 * Adds an 18-point button pinned to the cell's right edge. The button starts hidden and is
 * revealed on mouse enter only when ButtonCanBeShown is true, then hidden again on mouse exit. A
 * tracking area with InVisibleRect drives the enter and exit events, and UpdateTrackingAreas
 * re-adds it whenever AppKit has dropped it. Clicks reach the virtual Button_Activated method,
 * which subclasses override.
 */
using System;
using AppKit;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.MacCommon.Properties;
using Mirilix.Studio.Client.SDK.Sessions;
using CoreGraphics;
using Mac.Common.ToolStrip;
using MacUIControls;

namespace Mac.Common
{
	public class ImageDoubleLabelButtonCell : ImageDoubleLabelCell
	{
		public ToolStripButton Button {get; private set;}

		private NSTrackingArea _trackingArea;
			/// <summary>
		/// When the cell is moused over it will show a button if ButtonCanBeShown is true
		/// </summary>
		protected bool ButtonCanBeShown {get; set;}

		#region constructor
		/// <summary>
		/// for the cell to be moused over it needs to be inside of a listview which uses the 
		/// cell as it's datatype for it's columns 
		/// </summary>
        public ImageDoubleLabelButtonCell (string pButtonImagePath, string pTooltip) 
		{
			Button = new ToolStripButton(pButtonImagePath, pTooltip, new CGRect (0, 0, 18, 18), Button_Activated);

			Button.TranslatesAutoresizingMaskIntoConstraints = false;
			Button.DisableClickPassthrough = true;
			AddSubview(Button);

			var rightConstraint = NSLayoutConstraint.Create(Button, NSLayoutAttribute.Right, 
				NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1, 0);
			AddConstraint (rightConstraint);
			// The same fixed 18-point height is given to the button through a helper.
			ConstraintUtilities.ApplyHeightConstraint (this, Button, 18);
			
			// With a multiplier of 0 and a constant of 18, the width is a fixed 18 points
			// regardless of the cell's width.
			var widthConstraint = NSLayoutConstraint.Create(Button, NSLayoutAttribute.Width, 
				NSLayoutRelation.Equal, this, NSLayoutAttribute.Width, 0, 18);
			AddConstraint(widthConstraint);
			
			Button.Hidden = true;

			// An empty rect is enough here because InVisibleRect makes the area follow the view's
			// visible rect. ActiveAlways keeps hover working even when the window is not key.
			_trackingArea = new NSTrackingArea (CGRect.Empty, (NSTrackingAreaOptions) (
				NSTrackingAreaOptions.InVisibleRect | 
				NSTrackingAreaOptions.MouseEnteredAndExited | 
				NSTrackingAreaOptions.ActiveAlways
			), this, null);
		}
		#endregion
		protected virtual void Button_Activated(object sender, EventArgs e){}

		/// <summary>
		/// An empty string leaves the right label without a width predicate in the format string.
		/// </summary>
		protected override string RightWidth {get { return ""; }}
		
		#region mouse interaction
		public override void MouseEntered(NSEvent theEvent)
		{
			base.MouseEntered(theEvent);
			// Whether the button shows is decided at the moment of entry, so a later change to
			// ButtonCanBeShown takes effect on the next enter.
			Button.Hidden = !ButtonCanBeShown;
		}

		public override void MouseExited(NSEvent theEvent)
		{
			base.MouseExited(theEvent);
			Button.Hidden = true;
		}

		public override void UpdateTrackingAreas ()
		{
			base.UpdateTrackingAreas ();
			// Adds the area only when it is missing, so repeated calls never register it twice.
			if (Array.IndexOf (TrackingAreas (), _trackingArea) == -1)
			{
				AddTrackingArea (_trackingArea);
			}									  
		}
		#endregion
	}
}
