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
		Mirilix.Fonts.AFont CreateFont (string pFamily, float pSize);
		IRenderSurface CreateRenderSurface (int pWidth, int pHeight);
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
		public PDFPixelFormat PixelFormat { get; set; }
		public bool Interpolate { get; set; }
		/// <summary>The Core Graphics image this wraps, if any.</summary>
		public CoreGraphics.CGImage Image => NativeImage as CoreGraphics.CGImage;
		public virtual object NativeImage => null;

		public void SetResolution (float pX, float pY) { }

		public virtual void Dispose () { }
	}

	/// <summary>A font known by family and size (the engine's AFont made by the graphics factory).</summary>
	public partial class PDFFont : Mirilix.Fonts.AFont
	{
		public PDFFont (string pName, float pSize, bool pBold = false, bool pItalic = false) : base (pName, pSize, pBold, pItalic) { }
	}

	public partial class PDFGraphicsFactory : IPDFGraphicsFactory
	{
		public APDFGraphics CreatePDFGraphics () => new APDFGraphics (this, APDFGraphicsType.Screen);
		public APDFGraphics CreatePDFGraphics (object pContext, APDFGraphicsType pType) => new APDFGraphics (this, pType) { RawGraphics = pContext };
		public ADrawImage CreatePDFBitmap (int pWidth, int pHeight, PDFPixelFormat pFormat, float pScale) => new ADrawImage (pWidth, pHeight, pFormat);
		public Mirilix.Fonts.AFont CreateFont (string pFamily, float pSize) => new PDFFont (pFamily, pSize);
		public IRenderSurface CreateRenderSurface (int pWidth, int pHeight) => new MemoryRenderSurface (this, pWidth, pHeight);
	}

	/// <summary>A 32-bit surface held in memory; nothing is drawn into it, so its pixels stay clear.</summary>
	public partial class MemoryRenderSurface : IRenderSurface
	{
		byte[] m_oPixels;
		System.Runtime.InteropServices.GCHandle m_oLock;

		public MemoryRenderSurface (IPDFGraphicsFactory pFactory, int pWidth, int pHeight)
		{
			PDFGraphicsFactory = pFactory;
			Width = Math.Max (0, pWidth);
			Height = Math.Max (0, pHeight);
			m_oPixels = new byte [Stride * Height];
		}

		public IPDFGraphicsFactory PDFGraphicsFactory { get; }
		public int Width { get; }
		public int Height { get; }
		public BBSize Size => new BBSize (Width, Height);
		public int Stride => PDFBitmap.StrideSize (Width, PDFPixelFormat);
		public PDFPixelFormat PDFPixelFormat => PDFPixelFormat.ARGB32;
		public bool GpuBacked => false;

		public IRenderSurface Clone ()
		{
			var c = new MemoryRenderSurface (PDFGraphicsFactory, Width, Height);
			Array.Copy (m_oPixels, c.m_oPixels, m_oPixels.Length);
			return c;
		}

		public IntPtr LockBits ()
		{
			if (!m_oLock.IsAllocated)
				m_oLock = System.Runtime.InteropServices.GCHandle.Alloc (m_oPixels, System.Runtime.InteropServices.GCHandleType.Pinned);
			return m_oLock.AddrOfPinnedObject ();
		}

		public void UnlockBits ()
		{
			if (m_oLock.IsAllocated)
				m_oLock.Free ();
		}

		public PDFBitmap GetPDFBitmap () => new PDFBitmap (Width, Height, PDFPixelFormat);
		public void Save (string pFileName) => File.WriteAllBytes (pFileName, m_oPixels);
		public void Save (string pFileName, PDFImageFormat pFormat) => Save (pFileName);
		public void Save (Stream pStream, PDFImageFormat pFormat) => pStream.Write (m_oPixels, 0, m_oPixels.Length);
		public void Flush () { }
		public void Dispose () => UnlockBits ();
	}
}

namespace Mirilix.Fonts
{
	/// <summary>A font known by family and size; without font files its text measures 0.6 of the size per character.</summary>
	public abstract partial class AFont : IBBFont, IDisposable
	{
		protected AFont (string pName, float pSize, bool pBold, bool pItalic) { Name = pName; Size = pSize; Bold = pBold; Italic = pItalic; }
		public string Name { get; }
		public float Size { get; }
		public bool Bold { get; }
		public bool Italic { get; }
		public bool Underline { get; set; }
		public bool Strickout { get; set; }
		public IBBFont Clone (float pSize) => new Mirilix.PDF.Dependencies.PDFFont (Name, pSize, Bold, Italic);
		public BBSizeF MeasureText (string pText) => new BBSizeF ((pText?.Length ?? 0) * Size * 0.6f, Size);
		public void Dispose () { }
	}
}
