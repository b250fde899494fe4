/*
 * Provides the Mac drawing services the shared PDF code asks of AGraphicsAdapter: fixed colours,
 * the current CoreGraphics context, system fonts wrapped in FontMac, and images wrapped in
 * BBImageMac. It also owns one offscreen NSImage that SetGraphicsParameters creates. LockFocus,
 * UnlockFocus and GetContextImage act on that image, so SetGraphicsParameters must run before any
 * of them.
 */
using System;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Adapter;
using Mirilix.PDF.PDFGraphics.Rendering;
using AppKit;
using CoreGraphics;
using Foundation;
using ImageIO;
using MacMirilixPDF;

namespace ElriLio.PDF.Adapter
{
	public class GraphicsAdapterMac : AGraphicsAdapter
	{
		/// <summary>
		/// Null until SetGraphicsParameters runs; while it is null, Size reports an unbounded size.
		/// </summary>
		NSImage m_oImage;
		static GraphicsAdapterMac() { }

		public GraphicsAdapterMac () : base()
		{
		}

		public override BBColor GetDarkGrayColor ()
		{
			return BBColor.FromArgb (255, 34, 34, 34);
		}

		public override BBColor GetLightGrayColor ()
		{
			return BBColor.FromArgb (255, 68, 68, 68);
		}

		public override BBColor GetToolChestBackgroundColor ()
		{
			return NSColor.LightGray.CGColor.ToBB ();
		}

		public override CGContext GetCurrentContext ()
		{
			return NSGraphicsContext.CurrentContext.GraphicsPort;
		}

		public override void LockFocus ()
		{
			m_oImage.LockFocus ();
		}

		public override void UnlockFocus ()
		{
			m_oImage.UnlockFocus ();
		}

		public IBBImage GetContextImage ()
		{
			return new BBImageMac (m_oImage);
		}

		/// <summary>
		/// Replaces any earlier offscreen image with a new one of pSize; only pSize is used.
		/// </summary>
		public void SetGraphicsParameters (CGSize pSize, bool pOpaque, float pScale)
		{
			m_oImage = new NSImage (pSize);
		}

		/// <summary>
		/// Tries three lookups in turn. For "chat.png", the name is split on '.', so the method
		/// first asks for the bundle image "chat". Next it asks for the bundle path of resource
		/// "chat" with type "png". Last it uses pFile itself as a file path, which lets files
		/// outside the bundle load.
		/// </summary>
		public override IBBImage FromFile (string pFile)
		{
			var fileName = pFile.Split ('.');
			var nativeImage = NSBundle.MainBundle.ImageForResource (fileName [0]);

			if (nativeImage == null) {
				var path = fileName.Length > 1 ? NSBundle.MainBundle.PathForResource (fileName [0], fileName [1]) : null;
				if (path == null) {
                    path = pFile; //	try full path covers the save use case
				}

				using (var imgDataProvider = CGDataProvider.FromFile (path)) {
					using (var cgImage = CGImageSource.FromDataProvider (imgDataProvider).CreateImage (0, null)) {
						nativeImage = new NSImage (cgImage, CGSize.Empty);
					}
				}
			}

			return new BBImageMac (nativeImage);
		}

		public override IBBImage FromCGImage (CGImage pCGImage)
		{
			var image = new NSImage (pCGImage, CGSize.Empty);
			return new BBImageMac (image);
		}

		public override BBSizeF Size {
			get {
				if (m_oImage == null) {
					return BBRectangleF.Infinant.Size;
				}

				return m_oImage.Size.ToBBSizeF ();
			}
		}

		public override Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes.IBBFont GetBoldSystemFontOfSize (float pSize)
		{
            var font = NSFont.BoldSystemFontOfSize (pSize);
		    return new FontMac (font);
		}

		public override Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes.IBBFont GetSystemFontOfSize (float pSize)
		{
		    var font = NSFont.SystemFontOfSize (pSize);
		    return new FontMac (font);
		}

		public override Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes.IBBFont CreateFont (string pFontFamilyName, float pFontSize)
		{
            var font = NSFont.SystemFontOfSize(pFontSize);
			return new FontMac (font);
		}
            
		public override IBBImage FromStream (System.IO.Stream pStream)
		{
			var image = NSImage.FromStream (pStream);
			// Rewinds the stream after NSImage reads it so the caller can read it again, which
			// means the stream must be seekable.
			pStream.Position = 0;
			return new BBImageMac (image);
		}
	}
}
