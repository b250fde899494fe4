// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGContext.
using System;
using System.Collections.Generic;

namespace CoreGraphics
{
	/// <summary>
	/// A drawing context that draws nothing but keeps its graphics state as set (colours, line settings, the
	/// transform with SaveState/RestoreState, the clip) and the current path, which a fill or stroke consumes.
	/// </summary>
	public class CGContext : IDisposable
	{
		class State
		{
			public CGAffineTransform Ctm = CGAffineTransform.MakeIdentity();
			public CGColor FillColor = new CGColor(0, 0, 0, 1);
			public CGColor StrokeColor = new CGColor(0, 0, 0, 1);
			public nfloat LineWidth = 1;
			public CGLineCap LineCap;
			public CGLineJoin LineJoin;
			public nfloat LineDashPhase;
			public nfloat[] LineDash;
			public bool ShouldAntialias = true;
			public bool AllowsAntialiasing = true;
			public bool ShouldSmoothFonts = true;
			public CGInterpolationQuality InterpolationQuality;
			public CGRect Clip = CGRect.Null;

			public State Clone() => (State)MemberwiseClone();
		}

		State m_state = new State();
		readonly Stack<State> m_saved = new Stack<State>();
		CGPath m_path = new CGPath();

		public CGContext() { }

		public CGContext(IntPtr handle) { Handle = handle; }

		public IntPtr Handle { get; }

		// Graphics state

		public void SaveState() => m_saved.Push(m_state.Clone());

		public void RestoreState()
		{
			if (m_saved.Count > 0)
				m_state = m_saved.Pop();
		}

		public CGAffineTransform GetCTM() => m_state.Ctm;
		public void ConcatCTM(CGAffineTransform transform) => m_state.Ctm = CGAffineTransform.Multiply(transform, m_state.Ctm);
		public void TranslateCTM(nfloat tx, nfloat ty) => ConcatCTM(CGAffineTransform.MakeTranslation(tx, ty));
		public void ScaleCTM(nfloat sx, nfloat sy) => ConcatCTM(CGAffineTransform.MakeScale(sx, sy));

		public CGColor FillColor => m_state.FillColor;
		public CGColor StrokeColor => m_state.StrokeColor;
		public nfloat LineWidth => m_state.LineWidth;

		public void SetFillColor(CGColor color) => m_state.FillColor = color;
		public void SetFillColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) => m_state.FillColor = new CGColor(red, green, blue, alpha);
		public void SetFillColor(nfloat gray, nfloat alpha) => m_state.FillColor = new CGColor(gray, alpha);
		public void SetStrokeColor(CGColor color) => m_state.StrokeColor = color;
		public void SetStrokeColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) => m_state.StrokeColor = new CGColor(red, green, blue, alpha);
		public void SetStrokeColor(nfloat gray, nfloat alpha) => m_state.StrokeColor = new CGColor(gray, alpha);
		public void SetLineWidth(nfloat w) => m_state.LineWidth = w;
		public void SetLineCap(CGLineCap cap) => m_state.LineCap = cap;
		public void SetLineJoin(CGLineJoin join) => m_state.LineJoin = join;
		public void SetShouldAntialias(bool shouldAntialias) => m_state.ShouldAntialias = shouldAntialias;
		public void SetAllowsAntialiasing(bool allowsAntialiasing) => m_state.AllowsAntialiasing = allowsAntialiasing;
		public void SetShouldSmoothFonts(bool shouldSmoothFonts) => m_state.ShouldSmoothFonts = shouldSmoothFonts;

		public CGInterpolationQuality InterpolationQuality
		{
			get { return m_state.InterpolationQuality; }
			set { m_state.InterpolationQuality = value; }
		}

		public void SetLineDash(nfloat phase, nfloat[] lengths)
		{
			m_state.LineDashPhase = phase;
			m_state.LineDash = lengths;
		}

		/// <summary>
		/// n is ignored here and the whole array kept; Quartz uses only the first n lengths.
		/// </summary>
		public void SetLineDash(nfloat phase, nfloat[] lengths, int n) => SetLineDash(phase, lengths);

		// Clipping (kept as the rectangle bounding the clip, in user space)

		public void ClipToRect(CGRect rect) => m_state.Clip = m_state.Clip.IsNull ? rect : CGRect.Intersect(m_state.Clip, rect);

		public void Clip()
		{
			ClipToRect(m_path.BoundingBox);
			m_path = new CGPath();
		}

		// The current path

		public void MoveTo(nfloat x, nfloat y) => m_path.MoveToPoint(x, y);
		public void AddLineToPoint(nfloat x, nfloat y) => m_path.AddLineToPoint(x, y);
		public void AddLines(CGPoint[] points) => m_path.AddLines(points);
		public void AddRect(CGRect rect) => m_path.AddRect(rect);
		public void AddRects(CGRect[] rects) => m_path.AddRects(rects);
		public void AddEllipseInRect(CGRect rect) => m_path.AddEllipseInRect(rect);
		public void AddArc(nfloat x, nfloat y, nfloat radius, nfloat startAngle, nfloat endAngle, bool clockwise) => m_path.AddArc(x, y, radius, startAngle, endAngle, clockwise);
		public void AddArcToPoint(nfloat x1, nfloat y1, nfloat x2, nfloat y2, nfloat radius) => m_path.AddArcToPoint(x1, y1, x2, y2, radius);
		public void AddQuadCurveToPoint(nfloat cpx, nfloat cpy, nfloat x, nfloat y) => m_path.AddQuadCurveToPoint(cpx, cpy, x, y);
		public void AddCurveToPoint(nfloat cp1x, nfloat cp1y, nfloat cp2x, nfloat cp2y, nfloat x, nfloat y) => m_path.AddCurveToPoint(cp1x, cp1y, cp2x, cp2y, x, y);
		// as Quartz does, no path adds nothing
		public void AddPath(CGPath path)
		{
			if (path != null)
				m_path.AddPath(path);
		}

		// Painting: nothing is drawn; painting the path uses it up.

		public void DrawPath(CGPathDrawingMode mode) => m_path = new CGPath();
		public void FillPath() => m_path = new CGPath();
		public void StrokePath() => m_path = new CGPath();
		public void FillRect(CGRect rect) { }
		public void StrokeRect(CGRect rect) { }
		public void StrokeRectWithWidth(CGRect rect, nfloat width) { }
		public void FillEllipseInRect(CGRect rect) { }
		public void StrokeEllipseInRect(CGRect rect) { }
		public void DrawImage(CGRect rect, CGImage image) { }
		public void DrawLinearGradient(CGGradient gradient, CGPoint startPoint, CGPoint endPoint, CGGradientDrawingOptions options) { }
		/// <summary>
		/// The shadow is not kept here, though in Quartz it belongs to the graphics state that
		/// SaveState and RestoreState save and restore.
		/// </summary>
		public void SetShadow(CGSize offset, nfloat blur) { }
		public void SetShadow(CGSize offset, nfloat blur, CGColor color) { }

		public void Flush() { }
		public void Synchronize() { }

		public virtual void Dispose() { }
	}
}
