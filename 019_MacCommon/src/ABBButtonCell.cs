/*
 * Base cell that paints a flat dark button; subclasses call DrawButton and DrawTitle from their
 * own drawing overrides. DrawButton insets the frame by XOffset and YOffset, strokes a rounded
 * rectangle with a corner radius of 2 and clips to it. It then fills a two-stop grey gradient with
 * a lighter edge line, overlays a darker gradient while highlighted, and calls DrawCheckmark when
 * the state is On. Subclasses change the inset or add a checkmark by overriding the virtual
 * members.
 */
using System;
using Mirilix.PDF;
using CoreGraphics;
using AppKit;
using Foundation;

namespace Mac.Common
{
	public abstract class ABBButtonCell : NSButtonCell
	{
		protected ABBButtonCell ()
		{
		}

		protected void DrawButton (CGRect pFrame)
		{
			CGContext currentContext = NSGraphicsContext.CurrentContext.GraphicsPort;
			// For example, a 100×30 frame at the origin with the default offsets 8 and 6 gives the
			// rectangle (8, 6, 84, 18).
			CGRect contextRect = new CGRect (pFrame.X + (nfloat)XOffset, pFrame.Y + (nfloat)YOffset, pFrame.Width - (nfloat)(XOffset * 2), pFrame.Height - (nfloat)(YOffset * 2));
			NSBezierPath rectPath = NSBezierPath.FromRoundedRect (contextRect, 2, 2);
			currentContext.SetLineWidth (1);
			NSColor.Black.SetStroke ();
			rectPath.Stroke ();
			// The clip is set after the stroke and stays in force for the gradient, highlight and
			// checkmark, so none of them spill past the rounded corners.
			rectPath.SetClip ();
			// The full frame height, not the inset height, is passed on because the checkmark
			// override uses it to flip the y axis.
			DrawGradient (currentContext, contextRect, (float)pFrame.Height);
			DrawHighlight (currentContext, contextRect, (float)pFrame.Height);

			if (State == NSCellStateValue.On) {
				DrawCheckmark (currentContext, contextRect, (float)pFrame.Height);
			}
		}

		private void DrawGradient (CGContext pContext, CGRect pRect, float pTranslation)
		{
			CGGradient gradient = new CGGradient (CGColorSpace.CreateDeviceRGB (),
				new nfloat[] { (nfloat)0.2627451f, (nfloat)0.2627451f, (nfloat)0.2627451f, (nfloat)1.0, (nfloat)0.22352941f, (nfloat)0.22352941f, (nfloat)0.22352941f, (nfloat)1.0 },
				new nfloat[] { 0, 1 });
			// DrawsAfterEndLocation keeps painting the last colour past the end point, so the
			// whole clipped rectangle is filled.
			pContext.DrawLinearGradient (gradient, pRect.Location, new CGPoint (pRect.X, pRect.Height + pRect.X), CGGradientDrawingOptions.DrawsAfterEndLocation);
			pContext.SetLineWidth (1);
			pContext.SetStrokeColor (new CGColor ((nfloat)0.2901961f, (nfloat)0.2901961f, (nfloat)0.2901961f));
			// Draws a 1-point lighter line along the rectangle's minimum-y edge, inset by 1 point
			// at each end.
			pContext.MoveTo (pRect.X + (nfloat)1, pRect.Y);
			pContext.AddLineToPoint (pRect.Right - (nfloat)1, pRect.Y);
			pContext.StrokePath ();
		}

		/// <summary>
		/// Horizontal inset applied to each side; the button body is 2 × XOffset narrower than the
		/// frame.
		/// </summary>
		protected virtual float XOffset
		{
			get { return 8; }
		}

		protected virtual float YOffset
		{
			get { return 6; }
		}

		protected virtual void DrawHighlight (CGContext pContext, CGRect pRect, float pTranslation)
		{	
			// Drawn only while pressed, on top of the base gradient, using darker colours with the
			// stops reversed.
			if (Highlighted) {
				CGGradient gradient = new CGGradient (CGColorSpace.CreateDeviceRGB (),
					new nfloat[] { (nfloat)0.11764706f, (nfloat)0.11764706f, (nfloat)0.11764706f, (nfloat)1.0, (nfloat)0.09803922f, (nfloat)0.09803922f, (nfloat)0.09803922f, (nfloat)1.0 },
					new nfloat[] { 1, 0 });
				pContext.DrawLinearGradient (gradient, pRect.Location, new CGPoint (pRect.X, pRect.Height + pRect.X), CGGradientDrawingOptions.DrawsAfterEndLocation);
			}
		}

		/// <summary>
		/// Does nothing by default; only cells that show a checked state override it.
		/// </summary>
		protected virtual void DrawCheckmark (CGContext pContext, CGRect pFrame, float pTranslation)
		{
		}

		protected void DrawTitle (CGRect pRect)
		{	
			NSMutableParagraphStyle paragraphStyle = new NSMutableParagraphStyle ();
			paragraphStyle.Alignment = NSTextAlignment.Center;
			// Disabled buttons draw their title in the system's disabled text colour instead of
			// white.
			var drawColor = Enabled ? NSColor.White : NSColor.DisabledControlText;
			var fontArray = new NSObject[] { NSFont.SystemFontOfSize (11), drawColor, paragraphStyle };
			var keyArray = new NSObject[] { NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.ParagraphStyle };
			NSDictionary attrDict = NSDictionary.FromObjectsAndKeys (fontArray, keyArray);
			NSString stringToMeasure = new NSString (Title);
			var sizeToDraw = stringToMeasure.StringSize (attrDict);
			// Centres the text vertically: a rectangle 18 high and text 14 high place the text 2
			// points below the rectangle's y.
			CGRect rectToDrawIn = new CGRect (pRect.X, pRect.Y + ((pRect.Height - sizeToDraw.Height) / 2f), pRect.Width, sizeToDraw.Height);
			stringToMeasure.DrawString (rectToDrawIn, attrDict);
		}
	}
}
