// Stand-in for the PDF engine: IPDFGraphicsPath, a path of figures; it keeps its points so its bounds are real.
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;

namespace Mirilix.PDF.PDFGraphics.Rendering
{
	public interface IPDFGraphicsPath : IDisposable
	{
		PDFFillMode FillMode { get; set; }
		void AddLine (BBPointF p1, BBPointF p2);
		void AddLine (float x1, float y1, float x2, float y2);
		void AddLines (BBPointF[] pPoints);
		void AddLineToPoint (BBPointF pPoint);
		void AddLineToPoint (float x, float y);
		void AddBezier (BBPointF p1, BBPointF p2, BBPointF p3, BBPointF p4);
		void AddRectangle (BBRectangleF pRect);
		void AddEllipse (BBRectangleF pRect);
		void AddArc (BBRectangleF pRect, float pStartAngle, float pSweepAngle);
		void AddPath (IPDFGraphicsPath pPath, bool pConnect);
		void CloseFigure ();
		void Transform (BBMatrix pMatrix);
		BBRectangleF GetBounds ();
		BBPointF[] PathPoints { get; }
	}

	public partial class PDFGraphicsPath : IPDFGraphicsPath
	{
		readonly List<BBPointF> m_oPoints = new List<BBPointF> ();

		public PDFFillMode FillMode { get; set; }
		public BBPointF[] PathPoints => m_oPoints.ToArray ();

		public void AddLine (BBPointF p1, BBPointF p2) { m_oPoints.Add (p1); m_oPoints.Add (p2); }
		public void AddLine (float x1, float y1, float x2, float y2) => AddLine (new BBPointF (x1, y1), new BBPointF (x2, y2));
		public void AddLines (BBPointF[] pPoints) { if (pPoints != null) m_oPoints.AddRange (pPoints); }
		public void AddLineToPoint (BBPointF pPoint) => m_oPoints.Add (pPoint);
		public void AddLineToPoint (float x, float y) => m_oPoints.Add (new BBPointF (x, y));
		public void AddBezier (BBPointF p1, BBPointF p2, BBPointF p3, BBPointF p4) { m_oPoints.Add (p1); m_oPoints.Add (p2); m_oPoints.Add (p3); m_oPoints.Add (p4); }
		public void AddRectangle (BBRectangleF r) { m_oPoints.Add (r.TopLeft); m_oPoints.Add (r.TopRight); m_oPoints.Add (r.BottomRight); m_oPoints.Add (r.BottomLeft); }
		public void AddEllipse (BBRectangleF r) => AddRectangle (r);
		public void AddArc (BBRectangleF r, float pStartAngle, float pSweepAngle)
		{
			// Points along the arc every 10 degrees, so the bounds follow it.
			int steps = Math.Max (1, (int)Math.Ceiling (Math.Abs (pSweepAngle) / 10f));
			for (int i = 0; i <= steps; i++) {
				var a = (pStartAngle + pSweepAngle * i / steps) * Math.PI / 180.0;
				m_oPoints.Add (new BBPointF (r.X + r.Width / 2f + (float)Math.Cos (a) * r.Width / 2f, r.Y + r.Height / 2f + (float)Math.Sin (a) * r.Height / 2f));
			}
		}
		public void AddPath (IPDFGraphicsPath pPath, bool pConnect) { if (pPath != null) m_oPoints.AddRange (pPath.PathPoints); }
		public void CloseFigure () { }
		public void Transform (BBMatrix pMatrix)
		{
			var pts = m_oPoints.ToArray ();
			pMatrix.TransformPoints (pts);
			m_oPoints.Clear ();
			m_oPoints.AddRange (pts);
		}
		public BBRectangleF GetBounds () => m_oPoints.Count == 0 ? BBRectangleF.Empty
			: BBRectangleF.FromLTRB (m_oPoints.Min (p => p.X), m_oPoints.Min (p => p.Y), m_oPoints.Max (p => p.X), m_oPoints.Max (p => p.Y));
		public void Dispose () { }
	}
}
