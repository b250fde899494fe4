/*
 * Dark text field cell: editable, white text on a dark grey background, with the title indented
 * and centred vertically. When editable, it draws the same outline and inset bevel lines as the
 * combo box cell. DrawFocusRing is empty, so no focus ring is drawn, and XOffset and YOffset
 * always return 0.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace Mac.Common
{
	public class BBTextFieldCell : NSTextFieldCell
	{
        public BBTextFieldCell()
		{
			Editable = true;

            TextColor = NSColor.White;
            BackgroundColor = Constants.DARKER_GREY;
			StringValue = string.Empty;

			DrawsBackground = true;
		}

        /*** Overrides ***/

        public override void DrawFocusRing(CGRect cellFrameMask, NSView inControlView)
		{
		}

		public override void DrawInteriorWithFrame(CGRect cellFrame, NSView inView)
		{
			CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;

            context.SetFillColor(Constants.DARKER_GREY.CGColor);
			// Unlike the combo box cell, this cell paints the dark fill whether or not it is
			// editable.
			context.FillRect(cellFrame);

			AttributedStringValue.DrawString(TitleRectForBounds(cellFrame), NSStringDrawingOptions.TruncatesLastVisibleLine | NSStringDrawingOptions.UsesLineFragmentOrigin);
		}

		public override CGRect TitleRectForBounds(CGRect theRect)
		{
			CGRect titleFrame = theRect;

			// Uses the same title geometry as BBComboBoxCell: x + 4 and y = (height - text height)
			// / 2. For example, a height of 20 and a text height of 12 give y = 4.
			return new CGRect(titleFrame.X + 4, (titleFrame.Height - AttributedStringValue.Size.Height) / 2, titleFrame.Width, AttributedStringValue.Size.Height);
		}

		public override void DrawWithFrame(CGRect cellFrame, NSView inView)
		{	
			CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;

			// Base drawing runs before the bevel so the bevel lines are not painted over.
			base.DrawWithFrame(cellFrame, inView);

			if (Editable)
			{
				// black
				context.SetLineWidth(1);
                context.SetStrokeColor(Constants.DARKER_GREY.CGColor);
				context.StrokeRect(cellFrame);

				context.SetStrokeColor(NSColor.Black.CGColor);

				// top
				context.MoveTo(cellFrame.X + 2, cellFrame.Y + 2);
				context.AddLineToPoint(cellFrame.Right - 2, cellFrame.Y + 2);
				context.StrokePath();

				// left
				context.MoveTo(cellFrame.X + 2, cellFrame.Y + 2);
				context.AddLineToPoint(cellFrame.X + 2, cellFrame.Bottom - 2);
				context.StrokePath();

				// right
				context.MoveTo(cellFrame.Right - 2, cellFrame.Y + 2);
				context.AddLineToPoint(cellFrame.Right - 2, cellFrame.Bottom - 2);
				context.StrokePath();

                context.SetStrokeColor(Constants.LIGHT_GREY.CGColor);
				// bottom
				context.MoveTo(cellFrame.X + 2, cellFrame.Bottom - 2);
				context.AddLineToPoint(cellFrame.Right - 2, cellFrame.Bottom - 2);
				context.StrokePath();
			}
		}

		/*** Properties ***/

		public float XOffset
		{
			get
			{
				return 0f;
			}
		}
	
		public float YOffset
		{
			get
			{
				return 0f;
			}
		}
	}
}
