// Stand-in for the PDF engine's Apple back end: DrawImageNormal, an engine image backed by a CGImage.
using System;
using System.IO;
using System.Threading;
using CoreGraphics;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.PDF.PDFGraphics.Rendering
{
	public partial class DrawImageNormal : ADrawImage, IRenderableBitmap
	{
		CGImage m_oImage;

		public DrawImageNormal (IPDFGraphicsFactory pFactory, CGImage pImage, bool pInterpolate)
			: base ((int)(pImage?.Width ?? 0), (int)(pImage?.Height ?? 0), PDFPixelFormat.Format32bppPArgb)
		{
			PDFGraphicsFactory = pFactory;
			m_oImage = pImage;
			Interpolate = pInterpolate;
			ResetPoints (null);
		}

		public DrawImageNormal (CGImage pImage, bool pInterpolate) : this (PDFFactory.Worker?.GetActiveGraphicsFactory (), pImage, pInterpolate) { }

		public IPDFGraphicsFactory PDFGraphicsFactory { get; }
		public new CGImage Image => m_oImage;
		public CGImage RawImage => m_oImage;
		public override object NativeImage => m_oImage;

		/// <summary>Where the image is placed: top-left, top-right and bottom-left corners (its pixel box when not given).</summary>
		public BBPointF[] DrawPoints { get; set; }

		public void ResetPoints (BBPointF[] pPoints)
		{
			DrawPoints = pPoints != null ? (BBPointF[])pPoints.Clone ()
				: new [] { new BBPointF (0, 0), new BBPointF (Width, 0), new BBPointF (0, Height) };
		}

		public void TransformPoints (float[] pMatrixElements)
		{
			var m = new BBMatrix (pMatrixElements [0], pMatrixElements [1], pMatrixElements [2], pMatrixElements [3], pMatrixElements [4], pMatrixElements [5]);
			var pts = (BBPointF[])DrawPoints.Clone ();
			m.TransformPoints (pts);
			DrawPoints = pts;
		}

		public IRenderableBitmap Clone () => new DrawImageNormal (PDFGraphicsFactory, m_oImage, Interpolate) { DrawPoints = (BBPointF[])DrawPoints.Clone () };

		/// <summary>Bytes the pixels take at four bytes a pixel.</summary>
		public long GetByteSize () => (long)Width * Height * 4;

		public PDFBitmap GetPDFBitmap () => new PDFBitmap (Width, Height, PixelFormat);

		// Masks change pixels, which the stand-in does not keep; they are remembered only.
		public int[] MaskColors { get; private set; }
		public CGImage ImageMask { get; private set; }
		public CGImage SoftMask { get; private set; }
		public void ApplyMaskColors (int[] pMaskArray) => MaskColors = pMaskArray;
		public void ApplyImageMask (CGImage pMask) => ImageMask = pMask;
		public void ApplySMask (CGImage pMask) => SoftMask = pMask;

		// Drawing draws nothing.
		public void Draw (CGContext pGraphics, Action pProgressUpdate = null, CancellationToken? pCancel = null) { }
		public void Draw (CGContext pGraphics, BBRectangleF pRect, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.None) { }

		/// <summary>The stand-in keeps no pixels, so nothing is written.</summary>
		public void Save (Stream pStream, PDFImageFormat pFormat) { }

		public override void Dispose ()
		{
			m_oImage?.Dispose ();
			m_oImage = null;
		}
	}
}
