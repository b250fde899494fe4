/*
 * Wraps an AppKit NSImage as an IBBImage so the shared PDF code can draw, measure and convert
 * images on the Mac. GraphicsAdapterMac creates these wrappers, and ToADrawImage turns the image
 * into a CoreGraphics bitmap whose resolution comes from its point size.
 */
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using AppKit;
using CoreGraphics;
using Foundation;
using ImageIO;

namespace ElriLio.PDF.Adapter
{
	public class BBImageMac : IBBImage
	{
		NSImage m_oImage;

		public BBImageMac (NSImage pImage)
		{
			m_oImage = pImage;
		}

		public void Draw (BBRectangleF pRect)
		{
			m_oImage.Draw (pRect.ToRect (), CGRect.Empty, NSCompositingOperation.Highlight, 1.0f);
		}

		public void Draw (BBPointF pPoint)
		{
			m_oImage.Draw (pPoint.ToPointF (), CGRect.Empty, NSCompositingOperation.Highlight, 1.0f);
		}

		public void Dispose ()
		{
			m_oImage.Dispose ();
		}

		public ADrawImage ToADrawImage (IPDFGraphicsFactory pPDFGraphicsFactory)
		{
			var imageSize = m_oImage.Size;
			var r = new CGRect (new CGPoint (0, 0), imageSize);
			var nativeImage = m_oImage.AsCGImage (ref r, null, null);
			// Point sizes are in 1/72 inch, so pixels divided by inches gives DPI. A
			// 144-point-wide image backed by 300 pixels is 2 inches wide, which gives 150 dpi.
			var xDpi = (float)nativeImage.Width / (float)(imageSize.Width / 72f);
			var yDpi = (float)nativeImage.Height / (float)(imageSize.Height /72f);
			var drawImage = new DrawImageNormal (pPDFGraphicsFactory, nativeImage, false);
			drawImage.SetResolution (xDpi, yDpi);
			return drawImage;
		}

		public NSImage ToNSImage ()
		{
			return m_oImage;
		}

		public object Native {
			get {
				var r = CGRect.Empty;
				var img = m_oImage.AsCGImage (ref r, null, null);

				return img;
			}
		}

		public BBSizeF Size {
			get {
				return m_oImage.Size.ToBBSizeF ();
			}
		}

        public void Save(string pFileName)
        {
        }

		/// <summary>
		/// Returns a new wrapper around the same NSImage instance, so disposing either wrapper
		/// disposes the image both share.
		/// </summary>
		public object Clone ()
		{
			return new BBImageMac (m_oImage);
		}
	}
}
