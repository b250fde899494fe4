/*
 * A borderless, non-editable text field with a clear background that shows its title in an
 * 11.5-point system font, truncated at the tail. Its private cell fills the frame with the
 * background colour and then draws the text centred vertically.
 */
using AppKit;
using CoreGraphics;
using CoreText;
using Foundation;
using System;

namespace MacUIControls
{
	public class BBLabel : NSTextField
	{
		public const float FONT_SIZE = 11.5f;

		public BBLabel(string pTitle) : base()
		{
			// The custom cell is installed first, so the settings that follow apply to it.
			Cell = new BBLabelCell();
			Editable = false;
			Bezeled = false;
			BackgroundColor = NSColor.Clear;
			StringValue = pTitle;
			Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
			Font = NSFont.SystemFontOfSize(BBLabel.FONT_SIZE);
		}

		public BBLabel(IntPtr pParent) : base(pParent)
		{

		}

		public override CGRect Frame
		{
			get { return base.Frame; }
			set 
			{
				base.Frame = value;
				// Marks the whole label for redrawing on any frame change, so the centred text is
				// drawn again at the new size.
				this.NeedsDisplay = true;
			}
		}



		class BBLabelCell : NSTextFieldCell
		{
			public BBLabelCell() : base()
			{
			}

			public override void DrawInteriorWithFrame(CGRect cellFrame, NSView inView)
			{
				BackgroundColor.SetFill();
				NSGraphicsContext.CurrentContext.GraphicsPort.FillRect(cellFrame);

				AttributedStringValue.DrawString (TitleRectForBounds (cellFrame), NSStringDrawingOptions.UsesLineFragmentOrigin | NSStringDrawingOptions.TruncatesLastVisibleLine);

			}

			public override CGRect TitleRectForBounds(CGRect theRect)
			{
				CGRect baseTitleFrame = base.TitleRectForBounds(theRect);
				CGRect titleRect = AttributedStringValue.BoundingRectWithSize(theRect.Size, NSStringDrawingOptions.UsesLineFragmentOrigin);
				// The y origin is half the spare height. A 22-point cell with text 14 points tall
				// gives (22 − 14) / 2 = 4. The x origin is moved one point in.
				return new CGRect(baseTitleFrame.X + 1, (baseTitleFrame.Height - titleRect.Height) / 2.0f,
											   baseTitleFrame.Width, baseTitleFrame.Height);
			}
		}
	}
}
