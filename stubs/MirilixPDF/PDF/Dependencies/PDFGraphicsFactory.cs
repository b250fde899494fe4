// Stand-in for the PDF engine: IPDFGraphicsFactory, which makes graphics, bitmaps and fonts for the renderer.
using System;
using System.IO;
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.PDF.Dependencies
{
	public interface IPDFGraphicsFactory
	{
		APDFGraphics CreatePDFGraphics ();
		APDFGraphics CreatePDFGraphics (object pContext, APDFGraphicsType pType);
		ADrawImage CreatePDFBitmap (int pWidth, int pHeight, PDFPixelFormat pFormat, float pScale);
		IBBFont CreateFont (string pFamily, float pSize);
	}

	/// <summary>An image the engine draws with: its pixel size and resolution; the stand-in holds no pixels.</summary>
	public partial class ADrawImage : IDisposable
	{
		public ADrawImage (int pWidth, int pHeight, PDFPixelFormat pFormat)
		{
			Width = pWidth; Height = pHeight; PixelFormat = pFormat;
		}

		public int Width { get; protected set; }
		public int Height { get; protected set; }
		public PDFPixelFormat PixelFormat { get; protected set; }
		public bool Interpolate { get; set; }
		/// <summary>The platform image this wraps, if any.</summary>
		public object Image => NativeImage;
		public virtual object NativeImage => null;

		public void SetResolution (float pX, float pY) { }

		public virtual void Dispose () { }
	}

	/// <summary>A font known by family and size; without font files its text measures 0.6 of the size per character.</summary>
	public partial class PDFFont : IBBFont
	{
		public PDFFont (string pName, float pSize, bool pBold = false, bool pItalic = false) { Name = pName; Size = pSize; Bold = pBold; Italic = pItalic; }
		public string Name { get; }
		public float Size { get; }
		public bool Bold { get; }
		public bool Italic { get; }
		public bool Underline { get; set; }
		public bool Strickout { get; set; }
		public IBBFont Clone (float pSize) => new PDFFont (Name, pSize, Bold, Italic);
		public BBSizeF MeasureText (string pText) => new BBSizeF ((pText?.Length ?? 0) * Size * 0.6f, Size);
	}

	public partial class PDFGraphicsFactory : IPDFGraphicsFactory
	{
		public APDFGraphics CreatePDFGraphics () => new APDFGraphics (this, APDFGraphicsType.Screen);
		public APDFGraphics CreatePDFGraphics (object pContext, APDFGraphicsType pType) => new APDFGraphics (this, pType) { RawGraphics = pContext };
		public ADrawImage CreatePDFBitmap (int pWidth, int pHeight, PDFPixelFormat pFormat, float pScale) => new ADrawImage (pWidth, pHeight, pFormat);
		public IBBFont CreateFont (string pFamily, float pSize) => new PDFFont (pFamily, pSize);
	}
}
