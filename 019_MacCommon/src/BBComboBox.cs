/*
 * Dark-styled combo box. The control reports a fixed 20-point intrinsic height and turns its
 * insertion point white when it takes focus. Its cell paints a dark grey field with inset bevel
 * lines and a drop-down image at the right edge. The cellClass export links the two, so AppKit
 * builds a BBComboBoxCell for each control.
 */
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using Foundation;
using Mirilix.PDF.Util;

namespace Mac.Common
{
	public class BBComboBox : NSComboBox
	{
		public BBComboBox()
		{
		}

		/// <summary>
		/// AppKit asks a control class for cellClass when it creates the control's cell, so
		/// returning BBComboBoxCell here makes every BBComboBox draw through the cell class below.
		/// </summary>
		[Export ("cellClass")]
		public static Class LayerClass()
		{
			return new Class(typeof(BBComboBoxCell));
		}

        public override CGSize IntrinsicContentSize
        {
            get
            {
                // Keeps the base width but fixes the height at 20, so auto layout gives every
                // instance the same height.
                return new CGSize(base.IntrinsicContentSize.Width, 20);
            }
        }

		public override bool BecomeFirstResponder()
		{
			bool isFirstResponder = base.BecomeFirstResponder();
            
            if (isFirstResponder)
            {
                // The field editor exists only once the control has become first responder, which
                // is why the colour is set after the base call succeeds. A white caret stays
                // visible on the dark background.
                NSTextView textView = CurrentEditor as NSTextView;

                textView.InsertionPointColor = NSColor.White;
            }

			return isFirstResponder;
		}
	}

	public class BBComboBoxCell : NSComboBoxCell
	{
		public BBComboBoxCell() : base()
		{
			Editable = true;

            TextColor = NSColor.White;
            BackgroundColor = Constants.DARKER_GREY;
			StringValue = string.Empty;

			DrawsBackground = true;
		}

		public override void DrawInteriorWithFrame(CGRect cellFrame, NSView inView)
        {
			// Only editable cells get the dark fill behind the text.
			if (Editable)
			{
				CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;

                context.SetFillColor(Constants.DARKER_GREY.CGColor);
				context.FillRect(cellFrame);
			}

			AttributedStringValue.DrawString(TitleRectForBounds(cellFrame), NSStringDrawingOptions.TruncatesLastVisibleLine | NSStringDrawingOptions.UsesLineFragmentOrigin);
		}

        public override CGRect TitleRectForBounds(CGRect theRect)
		{
			CGRect titleFrame = theRect;

			// Indents the title 4 points and centres it vertically in the frame height. For
			// example, a frame height of 22 and a text height of 14 give y = (22 - 14) / 2 = 4.
			return new CGRect(titleFrame.X + 4, (titleFrame.Height - AttributedStringValue.Size.Height) / 2, titleFrame.Width, AttributedStringValue.Size.Height);
		}

        public override void DrawWithFrame(CGRect cellFrame, NSView inView)
        {	
			CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;

			// The base cell draws first, so the outline, bevel lines and arrow image land on top
			// of it.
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

            NSImage dropDown = ImageUtilities.GetImage("Images/DropDown Button.png");
            if (dropDown != null)
            {
                // The image's right edge sits 3 points inside the frame and the image is centred
                // vertically. For example, a frame height of 22 with a 16-point image gives y = 3.
                context.DrawImage(new CGRect(cellFrame.Right - dropDown.Size.Width - 3, (cellFrame.Height - dropDown.Size.Height) / 2, dropDown.Size.Width, dropDown.Size.Height), dropDown.CGImage);
            }
            else
            {
                // When the image is missing, this is reported silently and the cell is still
                // drawn, just without the arrow.
                PDFUtil.Report.MsgSilent("drop down image null");
            }
		}
	}
}
