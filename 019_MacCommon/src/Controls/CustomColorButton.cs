/*
 * A borderless square push button that shows a centered white title from resources on a dark grey
 * background, turns blue while the pointer is over it, and turns grey again when the pointer
 * leaves.
 */
using AppKit;
using CoreGraphics;
using Mirilix.Apple.Resources;
using Foundation;

namespace Mac.Common.Controls
{
	public class CustomColorButton : NSButton
	{

		public CustomColorButton () : base (CGRect.Empty)
		{
			Initialize ();
		}

		private void Initialize()
		{
			Bordered = false;
			Cell.BackgroundColor = Constants.DARK_GREY;
			SetButtonType (NSButtonType.MomentaryPushIn);
			BezelStyle = NSBezelStyle.RegularSquare;
			Title = Resources.StrCustom;
			// The range covers the whole title string, so the color and the centering apply to
			// every character.
			NSMutableAttributedString attrString = new NSMutableAttributedString (Title);
			NSRange range = new NSRange (0, Title.Length);
			attrString.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.White, range);
			NSMutableParagraphStyle para = new NSMutableParagraphStyle();
			para.Alignment = NSTextAlignment.Center;
			attrString.AddAttribute (NSStringAttributeKey.ParagraphStyle, para, range);
			AttributedTitle = attrString;

			// InVisibleRect makes the tracking area follow the visible rect, so the empty Bounds
			// passed at construction does not leave a zero-sized area.
			var options = NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.InVisibleRect;
			var trackingArea = new NSTrackingArea (Bounds, options, this, new NSDictionary ());
			AddTrackingArea (trackingArea);
		}

		public override void MouseExited (NSEvent theEvent)
		{
			base.MouseExited (theEvent);
			Cell.BackgroundColor = Constants.DARK_GREY;
		}

		public override void MouseEntered (NSEvent theEvent)
		{
			base.MouseEntered (theEvent);
			Cell.BackgroundColor = Constants.JUICY_BLUE;
		}
	}
}
