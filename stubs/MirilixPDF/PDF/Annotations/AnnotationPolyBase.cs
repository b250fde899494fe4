// Stand-in for the PDF engine: AnnotationPolyBase, a markup made of a list of points; its rect bounds them.
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Sets = Mirilix.PDF.Annotations.AnnotationSupportedProperties;

namespace Mirilix.PDF.Annotations
{
	public partial class AnnotationPolyBase : AnnotationMarkup
	{
		public AnnotationPolyBase () { }
		public AnnotationPolyBase (AnnotationTypeEnu pType) : base (pType) { }

		List<PolyPointItem> m_oPoints = new List<PolyPointItem> ();
		/// <summary>Setting takes a copy: the input manager clears its own list once the markup is made.</summary>
		public List<PolyPointItem> Points {
			get => m_oPoints;
			set => m_oPoints = value == null ? new List<PolyPointItem> () : value.Select (p => p.Clone ()).ToList ();
		}
		public virtual bool IsClosed { get; set; }

		public override BBRectangleF Rect {
			get => Points.Count == 0 ? base.Rect : FindBoundingBoxControlPoints (Points.Select (p => p.Point));
			set {
				var old = Rect;
				if (Points.Count == 0) {
					base.Rect = value;
					return;
				}
				// Maps the points from the old box onto the new one (a flat side keeps its scale).
				float sx = old.Width == 0 ? 1 : value.Width / old.Width, sy = old.Height == 0 ? 1 : value.Height / old.Height;
				foreach (var p in Points) {
					p.Point = new BBPointF (value.X + (p.Point.X - old.X) * sx, value.Y + (p.Point.Y - old.Y) * sy);
				}
			}
		}

		/// <summary>One handle a vertex, then, where the kind has them, the box's four corners (clockwise from the top left),
		/// which scale the shape: the same handles while the vertices stay as they are, so a handle picked is found in the list again.</summary>
		public override List<ControlPoint> ControlPoints {
			get {
				var r = Rect;
				var points = Points.Select (p => p.Point).Concat (HasBoxControlPoints ? new [] { r.TopLeft, r.TopRight, r.BottomRight, r.BottomLeft } : new BBPointF[0]).ToList ();
				if (m_oControlPoints.Count != points.Count || m_oControlPoints.Where ((c, i) => c.Annotation != this || c.Index != i || c.PointF != points [i]).Any ())
					m_oControlPoints = points.Select ((p, i) => i < Points.Count ? new ControlPoint (this, p, ControlPoint.TypeEnum.Point, i)
						: new ControlPoint (this, p, ControlPoint.TypeEnum.BoundRect, i) { BallType = ControlPoint.TypeEnum.BoundRect }).ToList ();
				return m_oControlPoints;
			}
		}

		/// <summary>Whether the handles end with the box's corners: a polygon's and a polyline's do, but not one paired with a
		/// callout (Cloud9Friend) nor a line's (its two ends).</summary>
		protected virtual bool HasBoxControlPoints => false;

		/// <summary>A box corner's opposite is the corner across the box.</summary>
		public override ControlPoint GetOppositeControlPoint (ControlPoint pControlPoint)
		{
			int corner = ControlPoints.IndexOf (pControlPoint) - Points.Count;
			return corner < 0 ? base.GetOppositeControlPoint (pControlPoint) : ControlPoints [Points.Count + (corner + 2) % 4];
		}

		/// <summary>Moves the vertex, or scales the shape to the box a corner spans with its opposite one; the contents are the
		/// measurement formatted again (ReformatMeasure). A move onto the place the handle has (within a thousandth of a point,
		/// what a trip to the screen and back can leave) is no edit.</summary>
		public override void MoveControlPoint (ControlPoint pControlPoint, BBPointF pPoint)
		{
			if (pControlPoint != null && pControlPoint.Index >= 0 && pControlPoint.Index < Points.Count) {
				if (BBPointF.Distance (Points [pControlPoint.Index].Point, pPoint) > 0.001f)
					Edit (() => { Points [pControlPoint.Index].Point = pPoint; ReformatMeasure (); });
			} else if (pControlPoint != null && ControlPoints.Contains (pControlPoint) && BBPointF.Distance (pControlPoint.PointF, pPoint) > 0.001f)
				Edit (() => { Rect = CalculateNewRectangle (pControlPoint, pPoint); ReformatMeasure (); });
		}

		public override void Offset (float dx, float dy)
		{
			if (Points.Count == 0) {
				base.Offset (dx, dy);
				return;
			}
			foreach (var p in Points)
				p.Offset (dx, dy);
		}

		public BBPointF[] GetPoints () => Points.Select (p => p.Point).ToArray ();

		/// <summary>Drawn at the point: inside it when it is closed, or within pReach of its line.</summary>
		public override bool IsDrawnAt (BBPointF pPoint, float pReach)
			=> Points.Count == 0 ? base.IsDrawnAt (pPoint, pReach)
				: IsClosed && new Mirilix.Apple.PDF.AppleHitTester (GetPoints ()).HitTest (pPoint) || IsOnPath (Points, IsClosed, pPoint, pReach);

		/// <summary>Whether the point is within pReach of a segment of the path (of its point, a path of one), the closing one too
		/// when it is closed.</summary>
		protected static bool IsOnPath (IList<PolyPointItem> pPoints, bool pClosed, BBPointF pPoint, float pReach)
		{
			for (int i = 0; i < pPoints.Count; i++) {
				int next = i + 1 < pPoints.Count ? i + 1 : pClosed ? 0 : i;
				if (DistanceToSegment (pPoint, pPoints [i].Point, pPoints [next].Point) <= pReach)
					return true;
			}
			return false;
		}

		/// <summary>Sum of the segment lengths, with the closing segment when the shape is closed.</summary>
		public static float PathLength (IList<BBPointF> pPoints, bool pClosed)
		{
			float len = 0f;
			for (int i = 1; i < pPoints.Count; i++)
				len += BBPointF.Distance (pPoints [i - 1], pPoints [i]);
			if (pClosed && pPoints.Count > 2)
				len += BBPointF.Distance (pPoints [pPoints.Count - 1], pPoints [0]);
			return len;
		}

		/// <summary>Shoelace area of the polygon.</summary>
		public static float PolygonArea (IList<BBPointF> pPoints)
		{
			double a = 0;
			for (int i = 0; i < pPoints.Count; i++) {
				var p = pPoints [i]; var q = pPoints [(i + 1) % pPoints.Count];
				a += (double)p.X * q.Y - (double)q.X * p.Y;
			}
			return (float)Math.Abs (a / 2.0);
		}
	}

	public partial class AnnotationPolygon : AnnotationPolyBase
	{
		public AnnotationPolygon () : base (AnnotationTypeEnu.Polygon) { IsClosed = true; }
		/// <summary>A polygon of the type; a cloud's polygon type is Cloud, a Cloud+'s CloudPlus.</summary>
		public AnnotationPolygon (AnnotationTypeEnu pType) : base (pType)
		{
			IsClosed = true;
			PolygonType = pType == AnnotationTypeEnu.Cloud ? PolygonTypeEnum.Cloud : pType == AnnotationTypeEnu.CloudPlus ? PolygonTypeEnum.CloudPlus : PolygonTypeEnum.Polygon;
		}
		public override AnnotationPropertyEnu SupportedProperties => Sets.Shape;

		protected override bool HasBoxControlPoints => Cloud9Friend == null;

		/// <summary>Where a callout's leader leaves this shape: the point of its outline nearest the knee. The outline
		/// (pArrows) and its transform (pMatrix, here the identity) are given back for CalculateLeaderStartCloud.</summary>
		public BBPointF CalculateLeaderStartPoly (BBPointF pKnee, out List<BBPointF> pArrows, out BBMatrix pMatrix)
		{
			pArrows = GetPoints ().ToList ();
			pMatrix = BBMatrix.Identity;
			return NearestOnOutline (pArrows, pKnee);
		}

		/// <summary>The point of the outline (pArrows under pMatrix) nearest the new knee; the old start when there is no outline.</summary>
		public BBPointF CalculateLeaderStartCloud (BBPointF pKnee, List<BBPointF> pArrows, BBMatrix pMatrix, BBPointF pStart)
		{
			if (pArrows == null || pArrows.Count == 0)
				return pStart;
			var outline = pArrows.ToArray ();
			pMatrix?.TransformPoints (outline);
			return NearestOnOutline (outline, pKnee);
		}

		static BBPointF NearestOnOutline (IList<BBPointF> pOutline, BBPointF pPoint)
		{
			if (pOutline.Count == 0)
				return pPoint;
			BBPointF best = pOutline [0];
			float bestDist = float.MaxValue;
			for (int i = 0; i < pOutline.Count; i++) {
				BBPointF a = pOutline [i], b = pOutline [(i + 1) % pOutline.Count];
				float dx = b.X - a.X, dy = b.Y - a.Y, len2 = dx * dx + dy * dy;
				float t = len2 == 0 ? 0 : Math.Clamp (((pPoint.X - a.X) * dx + (pPoint.Y - a.Y) * dy) / len2, 0f, 1f);
				var q = new BBPointF (a.X + t * dx, a.Y + t * dy);
				float d = BBPointF.Distance (q, pPoint);
				if (d < bestDist) {
					bestDist = d;
					best = q;
				}
			}
			return best;
		}
	}

	public partial class AnnotationPolyline : AnnotationPolyBase
	{
		public AnnotationPolyline () : base (AnnotationTypeEnu.Polyline) { }
		public AnnotationPolyline (AnnotationTypeEnu pType) : base (pType) { }
		public override AnnotationPropertyEnu SupportedProperties => Sets.Line;

		protected override bool HasBoxControlPoints => Cloud9Friend == null;
	}

	public partial class AnnotationInk : AnnotationPolyBase
	{
		List<PolyPointItem> m_oCurrentPath;

		public AnnotationInk () : base (AnnotationTypeEnu.Ink) { }
		/// <summary>A pen's or a highlighter's: Color, Highlight, Opacity, LineWidth.</summary>
		public override AnnotationPropertyEnu SupportedProperties => Sets.Colour | AnnotationPropertyEnu.BlendMode | AnnotationPropertyEnu.LineWidth;

		public List<List<PolyPointItem>> Paths { get; } = new List<List<PolyPointItem>> ();

		/// <summary>Drawn at the point: within pReach of one of its strokes.</summary>
		public override bool IsDrawnAt (BBPointF pPoint, float pReach)
			=> Paths.Count == 0 ? base.IsDrawnAt (pPoint, pReach) : Paths.Any (p => IsOnPath (p, false, pPoint, pReach));

		public void BeginAddPath () { m_oCurrentPath = new List<PolyPointItem> (); }
		public void AddPath (BBPointF pPoint)
		{
			if (m_oCurrentPath == null)
				BeginAddPath ();
			var p = new PolyPointItem (pPoint);
			m_oCurrentPath.Add (p);
			Points.Add (p);
		}
		/// <summary>Adds a whole stroke.</summary>
		public void AddPath (BBPointF[] pPoints)
		{
			BeginAddPath ();
			foreach (var p in pPoints ?? Array.Empty<BBPointF> ())
				AddPath (p);
			EndAddPath ();
		}

		public void EndAddPath ()
		{
			if (m_oCurrentPath != null && m_oCurrentPath.Count > 0)
				Paths.Add (m_oCurrentPath);
			m_oCurrentPath = null;
		}
	}
}
