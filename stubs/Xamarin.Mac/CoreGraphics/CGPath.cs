// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGPath.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CoreGraphics
{
	/// <summary>Keeps the points of its subpaths (arcs and curves as points along them) and gives back its
	/// bounding box and current point; nothing is drawn.</summary>
	public class CGPath : IDisposable
	{
		internal readonly List<List<CGPoint>> m_subpaths = new List<List<CGPoint>>();
		CGPoint m_current;

		public CGPath() { }

		public CGPath(CGPath reference)
		{
			foreach (var s in reference.m_subpaths)
				m_subpaths.Add(new List<CGPoint>(s));
			m_current = reference.m_current;
		}

		public static CGPath FromRect(CGRect rectangle)
		{
			var p = new CGPath();
			p.AddRect(rectangle);
			return p;
		}

		public static CGPath FromRect(CGRect rectangle, CGAffineTransform transform)
		{
			var p = new CGPath();
			p.AddRect(transform, rectangle);
			return p;
		}

		public static CGPath FromRoundedRect(CGRect rectangle, nfloat cornerWidth, nfloat cornerHeight)
		{
			var p = new CGPath();
			p.AddRoundedRect(rectangle, cornerWidth, cornerHeight);
			return p;
		}

		public static CGPath EllipseFromRect(CGRect boundingRect)
		{
			var p = new CGPath();
			p.AddEllipseInRect(boundingRect);
			return p;
		}

		public bool IsEmpty => m_subpaths.All(s => s.Count == 0);

		public CGRect BoundingBox
		{
			get
			{
				var all = m_subpaths.SelectMany(s => s).ToList();
				if (all.Count == 0)
					return CGRect.Null;
				return CGRect.FromLTRB((nfloat)all.Min(p => (double)p.X), (nfloat)all.Min(p => (double)p.Y), (nfloat)all.Max(p => (double)p.X), (nfloat)all.Max(p => (double)p.Y));
			}
		}

		/// <summary>
		/// PathBoundingBox equals BoundingBox here, and both are measured over the stored points.
		/// In Core Graphics, BoundingBox also takes in curve control points and PathBoundingBox
		/// does not.
		/// </summary>
		public CGRect PathBoundingBox => BoundingBox;

		public void MoveToPoint(nfloat x, nfloat y) => MoveToPoint(new CGPoint(x, y));

		public void MoveToPoint(CGPoint point)
		{
			m_subpaths.Add(new List<CGPoint> { point });
			m_current = point;
		}

		public void MoveToPoint(CGAffineTransform transform, nfloat x, nfloat y) => MoveToPoint(transform.TransformPoint(new CGPoint(x, y)));

		public void AddLineToPoint(nfloat x, nfloat y) => AddLineToPoint(new CGPoint(x, y));

		public void AddLineToPoint(CGPoint point)
		{
			if (m_subpaths.Count == 0)
				m_subpaths.Add(new List<CGPoint> { m_current });
			m_subpaths[m_subpaths.Count - 1].Add(point);
			m_current = point;
		}

		public void AddLineToPoint(CGAffineTransform transform, nfloat x, nfloat y) => AddLineToPoint(transform.TransformPoint(new CGPoint(x, y)));

		public void AddLines(CGPoint[] points)
		{
			if (points == null || points.Length == 0)
				return;
			MoveToPoint(points[0]);
			foreach (var p in points.Skip(1))
				AddLineToPoint(p);
		}

		public void AddLines(CGAffineTransform transform, CGPoint[] points) => AddLines(points.Select(transform.TransformPoint).ToArray());

		public void AddRect(CGRect rect)
		{
			AddLines(new[] { new CGPoint(rect.Left, rect.Top), new CGPoint(rect.Right, rect.Top), new CGPoint(rect.Right, rect.Bottom), new CGPoint(rect.Left, rect.Bottom) });
			CloseSubpath();
		}

		public void AddRect(CGAffineTransform transform, CGRect rect)
		{
			AddLines(transform, new[] { new CGPoint(rect.Left, rect.Top), new CGPoint(rect.Right, rect.Top), new CGPoint(rect.Right, rect.Bottom), new CGPoint(rect.Left, rect.Bottom) });
			CloseSubpath();
		}

		public void AddRects(CGRect[] rects)
		{
			foreach (var r in rects)
				AddRect(r);
		}

		public void AddRoundedRect(CGRect rect, nfloat cornerWidth, nfloat cornerHeight)
		{
			// The corners are inside the rectangle, so the points of its sides bound the path.
			AddRect(rect);
		}

		public void AddRoundedRect(CGAffineTransform transform, CGRect rect, nfloat cornerWidth, nfloat cornerHeight) => AddRect(transform, rect);

		public void AddEllipseInRect(CGRect rect)
		{
			var pts = Enumerable.Range(0, 37).Select(i => i * Math.PI / 18)
				.Select(a => new CGPoint(rect.GetMidX() + rect.Width / 2 * (nfloat)Math.Cos(a), rect.GetMidY() + rect.Height / 2 * (nfloat)Math.Sin(a))).ToArray();
			AddLines(pts);
			CloseSubpath();
		}

		/// <summary>An arc of the circle around (x, y), from startAngle to endAngle (radians).</summary>
		public void AddArc(nfloat x, nfloat y, nfloat radius, nfloat startAngle, nfloat endAngle, bool clockwise)
		{
			double sweep = endAngle - startAngle;
			if (clockwise && sweep > 0) sweep -= 2 * Math.PI;
			if (!clockwise && sweep < 0) sweep += 2 * Math.PI;
			const int steps = 16;
			for (int i = 0; i <= steps; i++)
			{
				double a = startAngle + sweep * i / steps;
				var p = new CGPoint(x + radius * (nfloat)Math.Cos(a), y + radius * (nfloat)Math.Sin(a));
				if (i == 0 && m_subpaths.Count == 0)
					MoveToPoint(p);
				else
					AddLineToPoint(p);
			}
		}

		/// <summary>
		/// The radius is ignored: this stub adds straight lines to both points and ends at (x2,
		/// y2). Core Graphics draws a line to the first tangent point and an arc that ends at the
		/// second tangent point.
		/// </summary>
		public void AddArcToPoint(nfloat x1, nfloat y1, nfloat x2, nfloat y2, nfloat radius)
		{
			AddLineToPoint(x1, y1);
			AddLineToPoint(x2, y2);
		}

		public void AddQuadCurveToPoint(nfloat cpx, nfloat cpy, nfloat x, nfloat y)
		{
			var p0 = m_current;
			for (int i = 1; i <= 8; i++)
			{
				double t = i / 8.0, u = 1 - t;
				AddLineToPoint((nfloat)(u * u * p0.X + 2 * u * t * cpx + t * t * x), (nfloat)(u * u * p0.Y + 2 * u * t * cpy + t * t * y));
			}
		}

		public void AddCurveToPoint(nfloat cp1x, nfloat cp1y, nfloat cp2x, nfloat cp2y, nfloat x, nfloat y)
		{
			var p0 = m_current;
			for (int i = 1; i <= 8; i++)
			{
				double t = i / 8.0, u = 1 - t;
				AddLineToPoint((nfloat)(u * u * u * p0.X + 3 * u * u * t * cp1x + 3 * u * t * t * cp2x + t * t * t * x),
					(nfloat)(u * u * u * p0.Y + 3 * u * u * t * cp1y + 3 * u * t * t * cp2y + t * t * t * y));
			}
		}

		public void AddCurveToPoint(CGPoint cp1, CGPoint cp2, CGPoint point) => AddCurveToPoint(cp1.X, cp1.Y, cp2.X, cp2.Y, point.X, point.Y);

		public void AddPath(CGPath path)
		{
			foreach (var s in path.m_subpaths)
				m_subpaths.Add(new List<CGPoint>(s));
			if (!path.IsEmpty)
				m_current = path.m_current;
		}

		public void CloseSubpath()
		{
			if (m_subpaths.Count > 0 && m_subpaths[m_subpaths.Count - 1].Count > 0)
				m_current = m_subpaths[m_subpaths.Count - 1][0];
		}

		/// <summary>Whether the point is inside the path (even-odd rule over its subpaths' polygons).</summary>
		public bool ContainsPoint(CGPoint point, bool eoFill)
		{
			// eoFill is ignored, so this stub always uses the even-odd rule. Core Graphics uses
			// the nonzero winding rule when eoFill is false.
			bool inside = false;
			foreach (var poly in m_subpaths.Where(s => s.Count > 2))
			{
				for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
				{
					if ((poly[i].Y > point.Y) != (poly[j].Y > point.Y) &&
						point.X < (poly[j].X - poly[i].X) * (point.Y - poly[i].Y) / (poly[j].Y - poly[i].Y) + poly[i].X)
						inside = !inside;
				}
			}
			return inside;
		}

		public CGPath Copy() => new CGPath(this);

		public void Dispose() { }
	}
}
