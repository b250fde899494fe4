// Stand-in for the PDF engine: ControlPoint, a handle on an annotation that the user drags.
using Mirilix.Core.Graphics;

namespace Mirilix.PDF.Annotations
{
	public partial class ControlPoint
	{
		public enum TypeEnum { Point, Diamond, Anchor, Caption, Rotation, Range, Group, Rotate, Radius, BoundRect, Ball, Line, Center }
		public enum EditControlPointEnu { None, Add, Subtract, Convert }
		public enum CursorTypeEnum { All, LeftRight, UpDown, Rotation }

		public const float CONTROL_POINT_SELECTION_RADIUS = 6f;
		public const float CONTROL_POINT_DISPLAY_RADIUS = 4f;

		public ControlPoint (Annotation pAnnotation, BBPointF pPoint, TypeEnum pType)
		{
			Annotation = pAnnotation;
			PointF = pPoint;
			Type = pType;
		}

		public ControlPoint (Annotation pAnnotation, BBPointF pPoint, TypeEnum pType, int pIndex) : this (pAnnotation, pPoint, pType)
		{
			Index = pIndex;
		}

		public Annotation Annotation { get; set; }
		public BBPointF PointF { get; set; }
		public float X => PointF.X;
		public float Y => PointF.Y;
		public TypeEnum Type { get; set; }
		public TypeEnum BallType { get; set; }
		public int Index { get; set; }
		/// <summary>True for a handle of a whole group.</summary>
		public bool Group { get; set; }
		/// <summary>True for the handle that rotates the caption.</summary>
		public bool CaptionRotation { get; set; }
		public CursorTypeEnum CursorType { get; set; }

		/// <summary>The handle's point in page space, which its callers map to the screen themselves at the view's scale
		/// (the stand-in keeps no point in any other space, so the scale changes nothing).</summary>
		public BBPointF GetScaledPointF (float pScaleX, float pScaleY) => PointF;
	}
}
