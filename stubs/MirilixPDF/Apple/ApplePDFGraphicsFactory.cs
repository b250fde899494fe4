// Stand-in for the PDF engine's Apple back end: ApplePDFGraphicsFactory, graphics and bitmaps over CoreGraphics.
using CoreGraphics;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Apple.PDF
{
	public partial class ApplePDFGraphicsFactory : IPDFGraphicsFactory
	{
		public static ApplePDFGraphicsFactory Instance { get; } = new ApplePDFGraphicsFactory ();

		public APDFGraphics CreatePDFGraphics () => new APDFGraphics (this, APDFGraphicsType.Quartz2D);
		public APDFGraphics CreatePDFGraphics (object pContext, APDFGraphicsType pType) => new APDFGraphics (this, pType) { RawGraphics = pContext };

		/// <summary>A blank bitmap of that pixel size.</summary>
		public ADrawImage CreatePDFBitmap (int pWidth, int pHeight, PDFPixelFormat pFormat, float pScale)
			=> new DrawImageNormal (this, new CGImage (pWidth, pHeight), false);

		public IBBFont CreateFont (string pFamily, float pSize) => new PDFFont (pFamily, pSize);
	}
}
