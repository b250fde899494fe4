/*
 * Draws one clickable tab header: a white, centered title label filling the view, paired with the
 * content view that the tab controls. When Selected is true, DrawRect fills the bounds dark grey
 * and strokes a blue outline along three edges, leaving the y = 0 edge open. A mouse-down raises
 * Clicked, which TabbedHeaderView uses to switch the selection.
 */
using System;
using AppKit;
using CoreGraphics;
using MacUIControls;
using Constants = MacUIControls.Constants;

namespace Mac.Common
{

	public class HeaderView : BBViewLayerBacked 
	{
		public delegate void HandlerHeader (HeaderView PageHeader);
		public HandlerHeader Clicked;


		public HeaderView (String pTitle, NSView pTab)
		{
			TranslatesAutoresizingMaskIntoConstraints = false;

			TitleLabel = new BBHeaderLabel (pTitle);
			TitleLabel.TextColor = NSColor.White;
			TitleLabel.Alignment = NSTextAlignment.Center;
			AddSubview (TitleLabel);

			ConstraintUtilities.ApplyFillConstraint (this, TitleLabel, this);

			TabView = pTab;
		}

		public BBHeaderLabel TitleLabel { get; private set; }
		public NSView TabView { get; private set; }
		/// <summary>
		/// Only DrawRect reads this, so changing it shows no effect until NeedsDisplay is set.
		/// </summary>
		public Boolean Selected { get; set; }

		public override void DrawRect (CGRect dirtyRect)
		{
			CGContext ctx = NSGraphicsContext.CurrentContext.GraphicsPort;

			ctx.SetFillColor(NSColor.Clear.CGColor);
			ctx.FillRect(Bounds);

			if (Selected) {
				ctx.SetFillColor(Constants.DARK_GREY.CGColor);
				ctx.FillRect(Bounds);

				ctx.SetStrokeColor(Constants.JUICY_BLUE.CGColor);
				ctx.MoveTo(0, 0);
				ctx.AddLineToPoint(0, Bounds.Height);
				ctx.AddLineToPoint(Bounds.Width, Bounds.Height);
				ctx.AddLineToPoint(Bounds.Width, 0);
				ctx.SetLineWidth(2);
				ctx.StrokePath();
			}
		}

		public override void MouseDown (NSEvent theEvent)
		{
			base.MouseDown (theEvent);
			// With no subscriber, a click still reaches the base handling but raises nothing.
			if (Clicked != null) {
				Clicked (this);
			}
		}
	}

}
