/*
 * Draws one row of a markup filter list as a 25-point-high view that stretches with its
 * superview's width. When Text is set, DrawRect draws it in 11-point Helvetica, truncated at the
 * tail. Otherwise the column draws its header for the annotation into a PDF graphics wrapper
 * around the current Core Graphics context. Both paths indent by TEXT_OFFSET and paint the
 * highlight first, so the content lands on top of it.
 */
using System.Drawing;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using PlatformCommon;
using AppKit;
using CoreGraphics;
using Foundation;


namespace Mac.Common
{
	public class FilterItemView : NSView
	{
		private const int TEXT_OFFSET = 10;

        private readonly IPDFGraphicsFactory _pdfGraphicsFactory;

		public AMarkupColumn Column { get; private set; }
		public IAnnotationNode Annotation { get; private set; }
		public string Text { get; private set; }
		public bool Highlighted { get; private set; }

		/// <summary>
		/// Width starts at 0 and WidthSizable lets autoresizing stretch it, so the row takes its
		/// width from its container.
		/// </summary>
		public FilterItemView(AMarkupColumn pColumn, IAnnotationNode pAnnotation, string pText = null) : base(new CoreGraphics.CGRect(0, 0, 0, 25))
		{
			Column = pColumn;
			Annotation = pAnnotation;
			Text = pText;
			AutoresizingMask = NSViewResizingMask.WidthSizable;
            _pdfGraphicsFactory = PDFFactory.Worker.CreatePDFGraphicsFactory();
        }

		public override void MouseDown(NSEvent theEvent)
		{
			base.MouseDown(theEvent);
		}

		public override void DrawRect(CoreGraphics.CGRect dirtyRect)
		{
			var context = NSGraphicsContext.CurrentContext.GraphicsPort;

			DrawHighlight(context, dirtyRect);

			if (Text != null)
			{
				DrawText(dirtyRect, context);
			}
			else
			{
                // The translate moves the header drawing right by the same 10 points used for
                // text, so both kinds of row line up.
                APDFGraphics wrapper = new PDFGraphicsCG(_pdfGraphicsFactory, context);
				wrapper.TranslateTransform(TEXT_OFFSET, 0);
				Column.DrawHeader(wrapper, Annotation, dirtyRect.ToBBRectF(), string.Empty);
			}

		}

		private void DrawHighlight(CGContext pContext, CGRect pRect)
		{
			if (Highlighted)
			{
				pContext.SetFillColor(Constants.JUICY_BLUE.CGColor);
				pContext.FillRect(pRect);
			}
		}

		private void DrawText(CGRect pFrame, CGContext pContext)
		{
			var nsString = new NSString(Text);

			var centeredStyle = new NSMutableParagraphStyle();
			centeredStyle.LineBreakMode = NSLineBreakMode.TruncatingTail;
			var values = new NSObject[] { NSFont.FromFontName("Helvetica", 11), centeredStyle };
			var keys = new NSObject[] { NSStringAttributeKey.Font, NSStringAttributeKey.ParagraphStyle };
			pContext.SetShouldSmoothFonts(false);
			pContext.SetShouldAntialias(true);
			var attributes = NSDictionary.FromObjectsAndKeys(values, keys);
			// The rectangle starts at the dirty rect's X plus 10 and is 10 narrower. For example,
			// a 200-wide rect at X 0 gives text from x 10 with width 190.
			nsString.DrawString(new CGRect(pFrame.X + TEXT_OFFSET, 0, pFrame.Width - TEXT_OFFSET, pFrame.Height), attributes);
		}
	}
}
