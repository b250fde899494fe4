/*
 * Renders the document canvas's active page into an offscreen image the size of the given
 * rectangle. It then fills that area white in the current graphics context and draws the image
 * over it.
 */
using System;
using SelleTro.Framework;
using Mirilix.PDF;
using AppKit;
using Mirilix.Core.Framework.DocumentView;
using CoreGraphics;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Dependencies;
using VeldaTix.Cocoa.Mac; using MacGraphicsUtil = VeldaTix.Cocoa.Mac.MacGraphicsUtil;
using Mirilix.Core.Graphics;
using Mac.Common.Util;

namespace Mac.Common.Windows.View
{
	public class DrawBuffer
	{
		DocumentCanvas m_oDocumentCanvas;
		readonly IPDFGraphicsFactory m_oPDFGraphicsFactory;
		public DrawBuffer (DocumentCanvas pDocumentCanvas)
		{
			// Initialize
			this.m_oDocumentCanvas = pDocumentCanvas;
			m_oPDFGraphicsFactory = PDFFactory.Worker.CreatePDFGraphicsFactory();
		}

		public void Draw(BBRectangleF pRect)
		{
			Console.WriteLine ("DrawBuffer...: " + pRect);
			if (m_oDocumentCanvas != null) {
				IDocumentContextCore docContext = this.m_oDocumentCanvas.DocumentContext;
				// An ActivePageIndex of -1 means no active page, and nothing is drawn.
				if (docContext != null && docContext.ActivePageIndex != -1) {
					Document document = docContext.Document;
					Page page = document.DocCatalog.Pages [docContext.ActivePageIndex];
					if (page != null) {
						CGContext displayContext = NSGraphicsContext.CurrentContext.GraphicsPort;
						float width = page.Width;
						float height = page.Height;
						BBSizeF displaySize = pRect.Size;
						float PPI = 1f;
						float pageRatio = width / height;
						float displayRatio = displaySize.Width / displaySize.Height;
						float imageWidth = 0;
						float imageHeight = 0;
						// The scale uses whichever axis fits. A 612×792 page (ratio 0.77) in a
						// 1000×800 rectangle (ratio 1.25) scales by height, giving PPI = 800/792 ≈
						// 1.01. The image itself always takes the full rectangle size.
						if (displayRatio > pageRatio) {
							// Scale by height
							PPI = displaySize.Height / height;
						} else {
							// Scale by width
							PPI = displaySize.Width / width;
						}
						imageWidth = displaySize.Width;
						imageHeight = displaySize.Height;
						NSImage nsImage = new NSImage (new CGSize (imageWidth, imageHeight));
						nsImage.LockFocusFlipped (true);
						APDFGraphics graphics = m_oPDFGraphicsFactory.CreatePDFGraphics (null, new APDFGraphicsType());
						page.Draw(graphics, -1, PPI, 1.667f, true, false);
						nsImage.UnlockFocus ();

						displayContext.SetFillColor (CommonUtilities.GetCGColor (NSColor.White));
						displayContext.FillRect (new CGRect (0, 0, imageWidth, imageHeight));

						nsImage.Draw (new CGRect(0, 0, imageWidth, imageHeight), CGRect.Empty, NSCompositingOperation.Highlight, 1);

						Console.WriteLine ("Page should be drawn");
					}
				}
			}
		}
	}
}
