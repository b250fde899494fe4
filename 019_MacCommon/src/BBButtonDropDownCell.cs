/*
 * Pop-up button cell drawn in the same dark style as ABBButtonCell, but it carries its own drawing
 * code because it derives from NSPopUpButtonCell. It uses smaller insets, a left-aligned title or
 * an image, a solid highlight, and a pair of arrows at the right edge. DrawWithFrame paints the
 * body, then the title or image in a content rectangle that leaves room for the arrows, and
 * finally the arrows.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Util;
using Mirilix.Apple.PDF;
using Mirilix.PDF;

namespace Mac.Common
{
	public class BBButtonDropDownCell : NSPopUpButtonCell
	{
		public BBButtonDropDownCell () : base()
		{
		}

		public override void DrawWithFrame (CGRect cellFrame, NSView inView)
		{	
			// The content rectangle is shifted 5 points further right and loses ArrowOffset plus
			// both horizontal insets. A 120×26 frame at the origin gives (9, 3, 92, 20).
			CGRect contextRect = new CGRect (cellFrame.X + (nfloat)XOffset + 5, cellFrame.Y + (nfloat)YOffset
				, cellFrame.Width - (nfloat)ArrowOffset - (nfloat)(2 * XOffset), cellFrame.Height - (nfloat)(2 * YOffset));	
			DrawButton (new CGRect(cellFrame.X, cellFrame.Y, cellFrame.Width, cellFrame.Height));
			// The image is drawn only when one is set and RepresentedObject is null; in every
			// other case the title path is used.
			if (Image == null || RepresentedObject != null)
				DrawTitle (contextRect);
			else
				DrawContentImage (contextRect, cellFrame.Height);
			// The arrow area is the rightmost ArrowOffset (20) points; its x comes from the frame
			// width alone.
			DrawArrow (new CGRect(cellFrame.Width - ArrowOffset, cellFrame.Y, ArrowOffset, cellFrame.Height));
		}

		private void DrawContentImage (CGRect pRect, nfloat pTranslation)
		{
			if (Image != null) {
				CGContext currentContext = NSGraphicsContext.CurrentContext.GraphicsPort;
				// Together with the translation, this maps user y to height − y, so the CGImage is
				// drawn upright in the cell's coordinate space.
				currentContext.ScaleCTM(1, -1);
				currentContext.TranslateCTM(0, -pTranslation);
				currentContext.DrawImage (pRect, Image.CGImage);
			}
		}

		private void DrawArrow (CGRect pRect)
		{
			CGContext currentContext = NSGraphicsContext.CurrentContext.GraphicsPort;			
			// The arrows use the same enabled and disabled colours as the title.
			CGColor drawColor = Enabled ? NSColor.White.CGColor : NSColor.DisabledControlText.CGColor;
			currentContext.SetStrokeColor (drawColor);
			currentContext.SetFillColor (drawColor);
			nfloat rightSideX = pRect.Width + pRect.X;
			// Both triangles are 6 wide, centred 10 points left of the right edge, and point away
			// from the middle. With a height of 26, the bases sit at 11.5 and 14.5 and the tips at
			// 7.5 and 18.5.
			nfloat top = pRect.Height / 2 + 1.5f;
			nfloat bottom = pRect.Height / 2 - 1.5f;
			currentContext.MoveTo (rightSideX - 7, bottom);
			currentContext.AddLineToPoint (rightSideX - 10, bottom - 4);
			currentContext.AddLineToPoint (rightSideX - 13, bottom);
			currentContext.AddLineToPoint (rightSideX - 7, bottom);
			currentContext.FillPath ();
			currentContext.MoveTo (rightSideX - 7, top);
			currentContext.AddLineToPoint (rightSideX - 10, top + 4);
			currentContext.AddLineToPoint (rightSideX - 13, top);
			currentContext.AddLineToPoint (rightSideX - 7, top);
			currentContext.FillPath ();
		}

		/// <summary>
		/// Width reserved at the right for the arrows; it is subtracted from the content rectangle.
		/// </summary>
		private float ArrowOffset
		{
			get { return 20; }
		}

		/// <summary>
		/// Follows the same steps as ABBButtonCell.DrawButton, with the gradient and edge line
		/// inline and a solid-fill highlight.
		/// </summary>
		protected void DrawButton (CGRect pFrame)
		{
			CGContext currentContext = NSGraphicsContext.CurrentContext.GraphicsPort;
			CGRect contextRect = new CGRect (pFrame.X + (nfloat)XOffset, pFrame.Y + (nfloat)YOffset, pFrame.Width - (nfloat)(XOffset * 2), pFrame.Height - (nfloat)(YOffset * 2));
			NSBezierPath rectPath = NSBezierPath.FromRoundedRect (contextRect, 2, 2);
			currentContext.SetLineWidth (1);
			NSColor.Black.SetStroke ();
			rectPath.Stroke ();
			currentContext.SetLineWidth (1);
			rectPath.SetClip();			
			CGGradient gradient = new CGGradient (CGColorSpace.CreateDeviceRGB (),
				new nfloat[] { (nfloat)0.2627451f, (nfloat)0.2627451f, (nfloat)0.2627451f, (nfloat)1.0, (nfloat)0.22352941f, (nfloat)0.22352941f, (nfloat)0.22352941f, (nfloat)1.0 },
				new nfloat[] { 0, 1 });
			currentContext.DrawLinearGradient (gradient, contextRect.Location, new CGPoint (contextRect.X, contextRect.Height + contextRect.X), CGGradientDrawingOptions.DrawsAfterEndLocation);
			currentContext.SetLineWidth (1);
			currentContext.SetStrokeColor (new CGColor ((nfloat)0.2901961f, (nfloat)0.2901961f, (nfloat)0.2901961f));
			currentContext.MoveTo (contextRect.X + (nfloat)1, contextRect.Y);
			currentContext.AddLineToPoint (contextRect.Right - (nfloat)1, contextRect.Y);
			currentContext.StrokePath ();
			// The highlight is drawn after the gradient, inside the rounded clip.
			DrawHighlight (currentContext, contextRect);

			if (State == NSCellStateValue.On) {
				DrawCheckmark (currentContext, contextRect, pFrame.Height);
			}
		}

		/// <summary>
		/// Horizontal inset of 4 per side, half of the ABBButtonCell default.
		/// </summary>
		protected virtual float XOffset
		{
			get { return 4; }
		}

		protected virtual float YOffset
		{
			get { return 3; }
		}

		protected virtual void DrawHighlight (CGContext pContext, CGRect pRect)
		{	
			if (Highlighted) {
				pContext.SetFillColor (Constants.DARK_GREY.CGColor);
				pContext.FillRect (pRect);
			}
		}

		protected virtual void DrawCheckmark (CGContext pContext, CGRect pFrame, nfloat pTranslation)
		{
		}

		/// <summary>
		/// Left-aligned, unlike ABBButtonCell's centred title, so menu item text lines up at the
		/// start.
		/// </summary>
		protected void DrawTitle (CGRect pRect)
		{	
			NSMutableParagraphStyle paragraphStyle = new NSMutableParagraphStyle ();
			paragraphStyle.Alignment = NSTextAlignment.Left;
			var drawColor = Enabled ? NSColor.White : NSColor.DisabledControlText;
			var fontArray = new NSObject[] { NSFont.SystemFontOfSize (11), drawColor, paragraphStyle };
			var keyArray = new NSObject[] { NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.ParagraphStyle };
			NSDictionary attrDict = NSDictionary.FromObjectsAndKeys (fontArray, keyArray);
			NSString stringToMeasure = new NSString (Title);
			// An empty Title falls back to RepresentedObject when it is an NSString; otherwise
			// nothing is drawn.
			if (string.IsNullOrEmpty (Title))
				stringToMeasure = RepresentedObject as NSString;
			if (stringToMeasure != null) {
				var sizeToDraw = stringToMeasure.StringSize (attrDict);

				CGRect rectToDrawIn = new CGRect (pRect.X, pRect.Y + ((pRect.Height - sizeToDraw.Height) / 2f), pRect.Width, sizeToDraw.Height);
				stringToMeasure.DrawString (rectToDrawIn, attrDict);
			}
		}
	}
}
