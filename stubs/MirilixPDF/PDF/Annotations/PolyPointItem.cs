// Stand-in for the PDF engine: PolyPointItem, a vertex of a polyline with optional curve handles.
using System;
using Mirilix.Core.Graphics;

namespace Mirilix.PDF.Annotations
{
	[Serializable]
	public partial class PolyPointItem
	{
		public PolyPointItem () { }
		public PolyPointItem (BBPointF pPoint) { Point = pPoint; }
		public PolyPointItem (float x, float y) { Point = new BBPointF (x, y); }
		public PolyPointItem (BBPointF pPoint, BBPointF pPrev, BBPointF pNext)
		{
			Point = pPoint; ControlPointPrev = pPrev; ControlPointNext = pNext;
			HasControlPointPrev = true; HasControlPointNext = true;
		}

		BBPointF? m_oNext, m_oPrev;

		public BBPointF Point { get; set; }
		/// <summary>A handle not set, or set onto its point, is at the point (that side of the segment is straight) and
		/// moves with it.</summary>
		public BBPointF ControlPointNext { get => m_oNext ?? Point; set => m_oNext = value == Point ? null : value; }
		public BBPointF ControlPointPrev { get => m_oPrev ?? Point; set => m_oPrev = value == Point ? null : value; }
		public bool HasControlPointNext { get => m_oNext != null; set { if (!value) m_oNext = null; } }
		public bool HasControlPointPrev { get => m_oPrev != null; set { if (!value) m_oPrev = null; } }

		public PolyPointItem Clone () => (PolyPointItem)MemberwiseClone ();

		/// <summary>Moves the point and its handles.</summary>
		public void Offset (float dx, float dy)
		{
			if (HasControlPointNext) ControlPointNext = new BBPointF (ControlPointNext.X + dx, ControlPointNext.Y + dy);
			if (HasControlPointPrev) ControlPointPrev = new BBPointF (ControlPointPrev.X + dx, ControlPointPrev.Y + dy);
			Point = new BBPointF (Point.X + dx, Point.Y + dy);
		}

		public void Transform (BBMatrix pMatrix)
		{
			if (HasControlPointNext) ControlPointNext = pMatrix.TransformPoint (ControlPointNext);
			if (HasControlPointPrev) ControlPointPrev = pMatrix.TransformPoint (ControlPointPrev);
			Point = pMatrix.TransformPoint (Point);
		}
	}
}
