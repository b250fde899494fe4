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

		public BBPointF Point { get; set; }
		public BBPointF ControlPointNext { get; set; }
		public BBPointF ControlPointPrev { get; set; }
		public bool HasControlPointNext { get; set; }
		public bool HasControlPointPrev { get; set; }

		public PolyPointItem Clone () => (PolyPointItem)MemberwiseClone ();

		/// <summary>Moves the point and its handles.</summary>
		public void Offset (float dx, float dy)
		{
			Point = new BBPointF (Point.X + dx, Point.Y + dy);
			ControlPointNext = new BBPointF (ControlPointNext.X + dx, ControlPointNext.Y + dy);
			ControlPointPrev = new BBPointF (ControlPointPrev.X + dx, ControlPointPrev.Y + dy);
		}

		public void Transform (BBMatrix pMatrix)
		{
			Point = pMatrix.TransformPoint (Point);
			ControlPointNext = pMatrix.TransformPoint (ControlPointNext);
			ControlPointPrev = pMatrix.TransformPoint (ControlPointPrev);
		}
	}
}
