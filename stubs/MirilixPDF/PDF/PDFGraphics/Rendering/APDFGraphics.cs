// Stand-in for the PDF engine: APDFGraphics, a drawing surface that keeps its transform and graphics-state stack and draws nothing.
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.PDF.PDFGraphics.Rendering
{
	public enum APDFGraphicsType { NotSet, None, Screen, Print, PrintPrecise, Buffer, GraphicsContext, Quartz2D, Vector, AntiAliased }
	public enum PDFSmoothingMode { Default, None, AntiAlias, HighQuality, HighSpeed }
	public enum PDFFillMode { Alternate, Alternating, Winding, WINDING, EvenOddFillMode }

	public partial interface IPDFBrush
	{
		BBColor Color { get; set; }
	}

	public partial class PDFPen : IPDFPen
	{
		public PDFPen (BBColor pColor, float pWidth) { Color = pColor; Width = pWidth; }
		public BBColor Color { get; set; }
		public float Width { get; set; }
		public float[] DashPattern { get; set; }
	}

	public partial class PDFBrush : IPDFBrush
	{
		public PDFBrush (BBColor pColor) { Color = pColor; }
		public BBColor Color { get; set; }
	}

	public partial class APDFGraphics : IDisposable
	{
		/// <summary>The state PushGS saves and PopGS restores.</summary>
		class GraphicsState
		{
			public BBMatrix Transform;
			public BBColor StrokeColor, FillColor;
			public float StrokeWidth, StrokeOpacity, FillOpacity, StrokeDashOffset;
			public float[] StrokeDashPattern;
			public BBRectangleF? Clip;
		}

		readonly Stack<GraphicsState> m_oStack = new Stack<GraphicsState> ();
		BBMatrix m_oTransform = BBMatrix.Identity;

		public APDFGraphics () : this (null, APDFGraphicsType.Screen) { }

		public APDFGraphics (IPDFGraphicsFactory pFactory, APDFGraphicsType pType)
		{
			PDFGraphicsFactory = pFactory;
		}

		public static APDFGraphics FromImage (object pImage, APDFGraphicsType pType, float pScale = 1f)
		{
			var g = new APDFGraphics (PDFFactory.Worker?.CreatePDFGraphicsFactory (), pType) { Image = pImage };
			if (pScale != 1f)
				g.ScaleTransform (pScale, pScale);
			return g;
		}

		public IPDFGraphicsFactory PDFGraphicsFactory { get; protected set; }
		public object Image { get; private set; }
		/// <summary>The platform context the graphics wraps, when there is one.</summary>
		public object RawGraphics { get; set; }

		public BBMatrix Transform { get => m_oTransform.Clone (); set => m_oTransform = value?.Clone () ?? BBMatrix.Identity; }
		public BBColor StrokeColor { get; set; } = BBColor.Black;
		public BBColor FillColor { get; set; } = BBColor.Black;
		public float StrokeWidth { get; set; } = 1f;
		public float StrokeOpacity { get; set; } = 1f;
		public float FillOpacity { get; set; } = 1f;
		public float[] StrokeDashPattern { get; set; }
		public float StrokeDashOffset { get; set; }
		public PDFSmoothingMode SmoothingMode { get; set; }
		public BBRectangleF? Clip { get; private set; }

		// Transform
		public void TranslateTransform (float dx, float dy) => m_oTransform.Translate (dx, dy);
		public void ScaleTransform (float sx, float sy) => m_oTransform.Scale (sx, sy);
		public void RotateTransform (float pDegrees) => m_oTransform.Rotate (pDegrees);
		public void MultiplyTransform (BBMatrix pMatrix) => m_oTransform.Multiply (pMatrix);
		public BBMatrix GetCTM () => Transform;

		// Graphics state
		public void PushGS () => PushGS (GSCloneEnum.All);
		public void PushGS (GSCloneEnum pClone)
		{
			m_oStack.Push (new GraphicsState {
				Transform = m_oTransform.Clone (), StrokeColor = StrokeColor, FillColor = FillColor, StrokeWidth = StrokeWidth,
				StrokeOpacity = StrokeOpacity, FillOpacity = FillOpacity, StrokeDashPattern = StrokeDashPattern,
				StrokeDashOffset = StrokeDashOffset, Clip = Clip,
			});
		}

		public void PopGS ()
		{
			if (m_oStack.Count == 0)
				return;
			var s = m_oStack.Pop ();
			m_oTransform = s.Transform; StrokeColor = s.StrokeColor; FillColor = s.FillColor; StrokeWidth = s.StrokeWidth;
			StrokeOpacity = s.StrokeOpacity; FillOpacity = s.FillOpacity; StrokeDashPattern = s.StrokeDashPattern;
			StrokeDashOffset = s.StrokeDashOffset; Clip = s.Clip;
		}

		// Clipping: the clip is kept as the bounds of what was intersected, in device space.
		public void InitializeClip () => Clip = null;
		public void ClipPathIntersect (IPDFGraphicsPath pPath)
		{
			var r = m_oTransform.TransformRect (pPath.GetBounds ());
			Clip = Clip.HasValue ? BBRectangleF.Intersect (Clip.Value, r) : r;
		}

		// Pens, brushes and paths
		public IPDFPen CreatePen (BBColor pColor) => new PDFPen (pColor, 1f);
		public IPDFPen CreatePen (BBColor pColor, float pWidth) => new PDFPen (pColor, pWidth);
		public IPDFBrush CreateBrush (BBColor pColor) => new PDFBrush (pColor);
		public IPDFGraphicsPath CreateGraphicsPath () => new PDFGraphicsPath ();

		// Drawing draws nothing.
		public void Clear (BBColor pColor) { }
		public void DrawLine (BBPointF p1, BBPointF p2) { }
		public void DrawLine (IPDFPen pPen, BBPointF p1, BBPointF p2) { }
		public void DrawLine (float x1, float y1, float x2, float y2) { }
		public void DrawRectangle (BBRectangleF pRect) { }
		public void DrawRectangle (IPDFPen pPen, BBRectangleF pRect) { }
		public void FillRectangle (BBRectangleF pRect) { }
		public void FillRectangle (IPDFBrush pBrush, BBRectangleF pRect) { }
		public void DrawEllipse (BBRectangleF pRect) { }
		public void DrawEllipse (IPDFPen pPen, BBRectangleF pRect) { }
		public void FillEllipse (BBRectangleF pRect) { }
		public void FillEllipse (IPDFBrush pBrush, BBRectangleF pRect) { }
		public void DrawArc (BBRectangleF pRect, float pStartAngle, float pSweepAngle) { }
		public void DrawBezier (float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4) { }
		public void DrawPath (IPDFGraphicsPath pPath) { }
		public void DrawPath (IPDFPen pPen, IPDFGraphicsPath pPath) { }
		public void FillPath () { }
		public void FillPath (IPDFGraphicsPath pPath) { }
		public void FillPath (IPDFBrush pBrush, IPDFGraphicsPath pPath) { }
		public void DrawImage (object pImage, BBRectangleF pRect, bool pInterpolate) { }

		/// <summary>The bitmap context the graphics draws into, as a bitmap of its size from the factory (blank: nothing is drawn); null without one.</summary>
		public object GetBackgroundBuffer () => RawGraphics is CoreGraphics.CGBitmapContext c ? PDFGraphicsFactory?.CreatePDFBitmap ((int)c.Width, (int)c.Height, PDFPixelFormat.Format32bppPArgb, 1) : null;

		public virtual void Dispose () { }
	}
}
