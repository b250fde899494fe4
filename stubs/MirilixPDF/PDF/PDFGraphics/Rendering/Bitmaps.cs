// Stand-in for the PDF engine: rendered bitmaps (PDFBitmap, render surfaces, striped bitmaps) and draw results.
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.PDF
{
	public enum DrawResult { OK, Normal = OK, Fail, Cancelled }
}

namespace Mirilix.Core.Graphics.Transformations { internal static class NamespaceMarker { } }

namespace Mirilix.PDF.PDFTypes.Extended { internal static class NamespaceMarker { } }

namespace Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes
{
	public static partial class PDFPixelFormatExtensions
	{
		public static int GetBitsPerComponent (this PDFPixelFormat pFormat)
		{
			switch (pFormat) {
			case PDFPixelFormat.Format1bppIndexed: return 1;
			default: return 8;
			}
		}

		public static int GetBitsPerPixel (this PDFPixelFormat pFormat)
		{
			switch (pFormat) {
			case PDFPixelFormat.Format1bppIndexed: return 1;
			case PDFPixelFormat.Format8bppIndexed: return 8;
			default: return 32;
			}
		}
	}

	/// <summary>A surface the renderer draws a page into.</summary>
	public interface IRenderSurface : IDisposable
	{
		IPDFGraphicsFactory PDFGraphicsFactory { get; }
		int Width { get; }
		int Height { get; }
		BBSize Size { get; }
		int Stride { get; }
		PDFPixelFormat PDFPixelFormat { get; }
		IRenderSurface Clone ();
		IntPtr LockBits ();
		void UnlockBits ();
		PDFBitmap GetPDFBitmap ();
		void Save (string pFileName);
		void Save (string pFileName, PDFImageFormat pFormat);
		void Save (System.IO.Stream pStream, PDFImageFormat pFormat);
		bool GpuBacked { get; }
		void Flush ();
	}
}

namespace Mirilix.PDF.PDFGraphics.Rendering
{
	/// <summary>A bitmap in memory: its size, pixel format and row length.</summary>
	public partial class PDFBitmap : IDisposable
	{
		public PDFBitmap (int pWidth, int pHeight, PDFPixelFormat pFormat)
		{
			Width = pWidth; Height = pHeight; PixelFormat = pFormat;
		}

		public int Width { get; }
		public int Height { get; }
		public PDFPixelFormat PixelFormat { get; }
		public int Stride => StrideSize (Width, PixelFormat);

		/// <summary>Bytes in a row, rounded up to whole 4-byte words.</summary>
		public static int StrideSize (int pWidth, PDFPixelFormat pFormat)
		{
			long bits = (long)pWidth * pFormat.GetBitsPerPixel ();
			return checked((int)(((bits + 31) / 32) * 4));
		}

		public void Dispose () { }
	}

	/// <summary>A horizontal band of a large bitmap.</summary>
	public partial class Stripe<T> where T : class, IRenderableBitmap
	{
		public Stripe (int pTop, int pWidth, int pHeight)
		{
			Top = pTop; Width = pWidth; Height = pHeight;
			DrawPoints = new [] { new BBPointF (0, pTop), new BBPointF (pWidth, pTop), new BBPointF (0, pTop + pHeight) };
		}

		public int Top { get; }
		public int Width { get; }
		public int Height { get; }
		public BBPointF[] DrawPoints { get; set; }
		public T Bitmap { get; set; }
	}

	/// <summary>A bitmap kept as horizontal stripes, each a bitmap of its own.</summary>
	public abstract partial class StripedBitmap<T> : IRenderableBitmap where T : class, IRenderableBitmap
	{
		/// <summary>Stripes hold at most this many bytes each.</summary>
		public const int MAX_STRIPE_BYTES = 12500000;

		protected List<Stripe<T>> _stripes;
		protected BBMatrix _transform = BBMatrix.Identity;
		readonly IPDFGraphicsFactory m_oFactory;

		protected StripedBitmap (IPDFGraphicsFactory pFactory, List<Stripe<T>> pStripes, int pWidth, int pHeight)
		{
			m_oFactory = pFactory;
			_stripes = pStripes;
			Width = pWidth;
			Height = pHeight;
			DrawPoints = new [] { new BBPointF (0, 0), new BBPointF (pWidth, 0), new BBPointF (0, pHeight) };
		}

		protected StripedBitmap (StripedBitmap<T> pCopy)
		{
			m_oFactory = pCopy.m_oFactory;
			_stripes = new List<Stripe<T>> (pCopy._stripes);
			_transform = pCopy._transform.Clone ();
			Width = pCopy.Width;
			Height = pCopy.Height;
			DrawPoints = (BBPointF[])pCopy.DrawPoints.Clone ();
		}

		/// <summary>Splits an image of the given size and byte count into stripes of at most MAX_STRIPE_BYTES.</summary>
		public static List<Stripe<T>> GetBitmapStripes (int pWidth, int pHeight, int pBytes)
		{
			var list = new List<Stripe<T>> ();
			if (pHeight <= 0)
				return list;
			long bytesPerRow = Math.Max (1L, (long)pBytes / pHeight);
			int rows = (int)Math.Max (1L, MAX_STRIPE_BYTES / bytesPerRow);
			for (int top = 0; top < pHeight; top += rows)
				list.Add (new Stripe<T> (top, pWidth, Math.Min (rows, pHeight - top)));
			return list;
		}

		public IPDFGraphicsFactory PDFGraphicsFactory => m_oFactory;
		public int Width { get; }
		public int Height { get; }
		public BBPointF[] DrawPoints { get; set; }

		/// <summary>Keeps the transform for drawing the stripes (elements of a 3x2 matrix).</summary>
		public void TransformPoints (float[] pMatrixElements)
		{
			var m = new BBMatrix (pMatrixElements [0], pMatrixElements [1], pMatrixElements [2], pMatrixElements [3], pMatrixElements [4], pMatrixElements [5]);
			_transform.Multiply (m, BBMatrixOrder.Append);
			var pts = (BBPointF[])DrawPoints.Clone ();
			m.TransformPoints (pts);
			DrawPoints = pts;
		}

		public abstract IRenderableBitmap Clone ();

		public void Dispose ()
		{
			foreach (var s in _stripes)
				s.Bitmap?.Dispose ();
		}
	}
}
