// Stand-in for the PDF engine's Apple back end: graphics, pens and paths over a CoreGraphics context.
using System;
using CoreGraphics;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Apple.PDF
{
	/// <summary>An APDFGraphics whose raw graphics is a CGContext; it keeps the engine's state and draws nothing.</summary>
	public partial class PDFGraphicsCG : APDFGraphics
	{
		public PDFGraphicsCG (CGContext pContext) : this (PDFFactory.Worker?.GetActiveGraphicsFactory (), pContext) { }

		/// <summary>Graphics of the factory with no context yet (CreateBackgroundGraphics gives it one).</summary>
		public PDFGraphicsCG (IPDFGraphicsFactory pFactory) : this (pFactory, null) { }

		public PDFGraphicsCG (IPDFGraphicsFactory pFactory, CGContext pContext) : base (pFactory, APDFGraphicsType.Quartz2D)
		{
			RawGraphics = pContext;
		}

		/// <summary>Graphics drawing into the surface's pixels, through a bitmap context over them.</summary>
		public PDFGraphicsCG (IRenderSurface pSurface, APDFGraphicsType pType) : base (pSurface?.PDFGraphicsFactory, pType)
		{
			m_oSurface = pSurface;
			if (pSurface != null)
				RawGraphics = new CGBitmapContext (pSurface.LockBits (), pSurface.Width, pSurface.Height, 8, pSurface.Stride, CGColorSpace.CreateDeviceRGB (), CGBitmapFlags.PremultipliedLast);
		}

		readonly IRenderSurface m_oSurface;

		public CGContext Context => RawGraphics as CGContext;

		/// <summary>Makes a bitmap context of that size the graphics' context.</summary>
		public void CreateBackgroundGraphics (int pWidth, int pHeight, int pBitsPerComponent, int pBytesPerRow, CGColorSpace pColorSpace)
		{
			(RawGraphics as IDisposable)?.Dispose ();
			RawGraphics = new CGBitmapContext (IntPtr.Zero, pWidth, pHeight, pBitsPerComponent, pBytesPerRow, pColorSpace, CGBitmapFlags.PremultipliedLast);
		}

		/// <summary>As CreateBackgroundGraphics, the bitmap's alpha laid out as given.</summary>
		public void CreateBackgroundGraphics (int pWidth, int pHeight, int pBitsPerComponent, int pBytesPerRow, CGColorSpace pColorSpace, CGImageAlphaInfo pAlphaInfo)
		{
			(RawGraphics as IDisposable)?.Dispose ();
			RawGraphics = new CGBitmapContext (IntPtr.Zero, pWidth, pHeight, pBitsPerComponent, pBytesPerRow, pColorSpace, pAlphaInfo);
		}

		/// <summary>As CreateBackgroundGraphics, the size given in device pixels.</summary>
		public void CreateScaledBackgroundGraphics (int pWidth, int pHeight, int pBitsPerComponent, int pBytesPerRow, CGColorSpace pColorSpace)
			=> CreateBackgroundGraphics (pWidth, pHeight, pBitsPerComponent, pBytesPerRow, pColorSpace);

		public override void Dispose ()
		{
			(RawGraphics as IDisposable)?.Dispose ();
			RawGraphics = null;
			m_oSurface?.UnlockBits ();
		}
	}

	public partial class PDFPenCG : PDFPen
	{
		public PDFPenCG (BBColor pColor, float pWidth) : base (pColor, pWidth) { }
	}

	public partial class PDFBrushCG : PDFBrush
	{
		public PDFBrushCG (BBColor pColor) : base (pColor) { }
	}

	public partial class PDFGraphicsPathCG : PDFGraphicsPath
	{
		/// <summary>The path as a CoreGraphics path: its points joined by lines (the stand-in keeps no curves).</summary>
		public CGPath Path
		{
			get {
				var path = new CGPath ();
				var points = PathPoints;
				if (points.Length > 0)
					path.AddLines (System.Array.ConvertAll (points, p => new CGPoint (p.X, p.Y)));
				return path;
			}
		}
	}
}
