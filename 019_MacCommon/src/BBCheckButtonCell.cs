/*
 * Cell for BBCheckBox that draws a dark box with 3-point insets in place of the system checkbox
 * image. When the state is On, it centres a checkmark image in the box.
 */
using CoreGraphics;

namespace Mac.Common
{
	public class BBCheckButtonCell : ABBButtonCell
	{
		public BBCheckButtonCell() : base()
		{
		}
		/// <summary>
		/// Drawing the box here, instead of the system image, confines the custom look to the image
		/// frame.
		/// </summary>
		public override void DrawImage(AppKit.NSImage image, CoreGraphics.CGRect frame, AppKit.NSView controlView)
		{
			DrawButton (frame);
		}

		protected override void DrawCheckmark (CGContext pContext, CGRect pFrame, float pTranslation)
		{
			// Maps user y to height − y so the checkmark image is drawn upright.
			pContext.ScaleCTM(1, -1);
			pContext.TranslateCTM(0, -pTranslation);

			// The image is fetched on every draw; if it cannot be loaded, a silent message is
			// logged and no mark is drawn.
			var imageRef = Common.ImageUtilities.GetImage ("Images/Check Mark No Padding.png").CGImage; 
			if (imageRef != null)
			{
				// Centres the image: a 16-wide box and a 10-wide image give x + 3.
				CGRect drawRect = new CGRect (pFrame.X + (pFrame.Width - imageRef.Width) / 2, 
					pFrame.Y +(pFrame.Height - imageRef.Height) / 2, imageRef.Width, imageRef.Height); 

				pContext.DrawImage (drawRect, imageRef);
			}		
			else
				Mirilix.PDF.Util.PDFUtil.Report.MsgSilent ("Check mark image null");
		}

		protected override float XOffset
		{
			get { return 3; }
		}

		protected override float YOffset
		{
			get { return 3; }
		}
	}
}
