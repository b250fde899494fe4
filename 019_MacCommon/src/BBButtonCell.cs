/*
 * Draws the dark button body and then its centred title, insetting the title rectangle by the same
 * offsets as the body.
 */
using System;
using Foundation;
using AppKit;
using CoreText;
using CoreGraphics;
using Mirilix.PDF;
using Mirilix.Core.PDF;
using Mirilix.PDF.PDFTypes.Annotations;
using Mirilix.Apple.PDF;

namespace Mac.Common
{
	public class BBButtonCell : ABBButtonCell
	{
		public BBButtonCell() : base()
		{
		}

		public override void DrawWithFrame(CGRect cellFrame, NSView inView)
		{	
			// The body is drawn first so the title is painted on top of the gradient.
			DrawButton (cellFrame);
			DrawTitle (new CGRect(cellFrame.X + (nfloat)XOffset, cellFrame.Y + (nfloat)YOffset
				, cellFrame.Width - (nfloat)(2 * XOffset), cellFrame.Height - (nfloat)(2 * YOffset)));
		}
	}
}
