// Stand-in for the PDF engine: BBMatrix, a 3x2 affine matrix (x' = x*M11 + y*M21 + OffsetX).
using System;

namespace Mirilix.Core.Graphics
{
	public enum BBMatrixOrder { Prepend = 0, Append = 1 }

	[Serializable]
	public partial class BBMatrix : ICloneable
	{
		float m11 = 1, m12, m21, m22 = 1, dx, dy;

		/// <summary>A new identity matrix each time, so callers may change it.</summary>
		public static BBMatrix Identity => new BBMatrix ();

		public BBMatrix () { }
		public BBMatrix (float pM11, float pM12, float pM21, float pM22, float pDx, float pDy)
		{
			m11 = pM11; m12 = pM12; m21 = pM21; m22 = pM22; dx = pDx; dy = pDy;
		}
		public BBMatrix (double pM11, double pM12, double pM21, double pM22, double pDx, double pDy)
			: this ((float)pM11, (float)pM12, (float)pM21, (float)pM22, (float)pDx, (float)pDy) { }

		/// <summary>The matrix that maps the rectangle's top-left, top-right and bottom-left corners to the three points.</summary>
		public BBMatrix (BBRectangleF pRect, BBPointF[] pPoints)
		{
			var sx = pRect.Width == 0 ? 1 : pRect.Width; var sy = pRect.Height == 0 ? 1 : pRect.Height;
			m11 = (pPoints [1].X - pPoints [0].X) / sx; m12 = (pPoints [1].Y - pPoints [0].Y) / sx;
			m21 = (pPoints [2].X - pPoints [0].X) / sy; m22 = (pPoints [2].Y - pPoints [0].Y) / sy;
			dx = pPoints [0].X - pRect.X * m11 - pRect.Y * m21;
			dy = pPoints [0].Y - pRect.X * m12 - pRect.Y * m22;
		}

		public float[] Elements => new [] { m11, m12, m21, m22, dx, dy };
		public float OffsetX => dx;
		public float OffsetY => dy;
		public bool IsIdentity => m11 == 1 && m12 == 0 && m21 == 0 && m22 == 1 && dx == 0 && dy == 0;
		public bool IsInvertible => (m11 * m22 - m12 * m21) != 0;

		public BBMatrix Clone () => new BBMatrix (m11, m12, m21, m22, dx, dy);
		object ICloneable.Clone () => Clone ();

		public void Reset () { m11 = 1; m12 = 0; m21 = 0; m22 = 1; dx = 0; dy = 0; }

		public void Multiply (BBMatrix pMatrix) => Multiply (pMatrix, BBMatrixOrder.Prepend);
		public void Multiply (BBMatrix pMatrix, BBMatrixOrder pOrder)
		{
			var a = pOrder == BBMatrixOrder.Prepend ? pMatrix : this;
			var b = pOrder == BBMatrixOrder.Prepend ? this : pMatrix;
			float n11 = a.m11 * b.m11 + a.m12 * b.m21;
			float n12 = a.m11 * b.m12 + a.m12 * b.m22;
			float n21 = a.m21 * b.m11 + a.m22 * b.m21;
			float n22 = a.m21 * b.m12 + a.m22 * b.m22;
			float ndx = a.dx * b.m11 + a.dy * b.m21 + b.dx;
			float ndy = a.dx * b.m12 + a.dy * b.m22 + b.dy;
			m11 = n11; m12 = n12; m21 = n21; m22 = n22; dx = ndx; dy = ndy;
		}

		public void Translate (float x, float y) => Translate (x, y, BBMatrixOrder.Prepend);
		public void Translate (float x, float y, BBMatrixOrder pOrder) => Multiply (new BBMatrix (1, 0, 0, 1, x, y), pOrder);

		public void Scale (float sx, float sy) => Scale (sx, sy, BBMatrixOrder.Prepend);
		public void Scale (float sx, float sy, BBMatrixOrder pOrder) => Multiply (new BBMatrix (sx, 0, 0, sy, 0, 0), pOrder);

		/// <summary>Rotates by degrees.</summary>
		public void Rotate (float pAngle) => Rotate (pAngle, BBMatrixOrder.Prepend);
		public void Rotate (float pAngle, BBMatrixOrder pOrder)
		{
			var r = pAngle * Math.PI / 180.0;
			float c = (float)Math.Cos (r), s = (float)Math.Sin (r);
			Multiply (new BBMatrix (c, s, -s, c, 0, 0), pOrder);
		}

		public void RotateAt (float pAngle, BBPointF pPoint) => RotateAt (pAngle, pPoint, BBMatrixOrder.Prepend);
		public void RotateAt (float pAngle, BBPointF pPoint, BBMatrixOrder pOrder)
		{
			var m = new BBMatrix ();
			m.Translate (pPoint.X, pPoint.Y);
			m.Rotate (pAngle);
			m.Translate (-pPoint.X, -pPoint.Y);
			Multiply (m, pOrder);
		}

		public void Invert ()
		{
			var det = m11 * m22 - m12 * m21;
			if (det == 0)
				throw new InvalidOperationException ("Matrix is not invertible");
			float n11 = m22 / det, n12 = -m12 / det, n21 = -m21 / det, n22 = m11 / det;
			float ndx = -(dx * n11 + dy * n21), ndy = -(dx * n12 + dy * n22);
			m11 = n11; m12 = n12; m21 = n21; m22 = n22; dx = ndx; dy = ndy;
		}

		public BBPointF TransformPoint (BBPointF p) => new BBPointF (p.X * m11 + p.Y * m21 + dx, p.X * m12 + p.Y * m22 + dy);

		public void TransformPoints (BBPointF[] pPoints)
		{
			if (pPoints == null)
				return;
			for (int i = 0; i < pPoints.Length; i++)
				pPoints [i] = TransformPoint (pPoints [i]);
		}

		public BBRectangleF TransformRect (BBRectangleF r)
		{
			var pts = new [] { r.TopLeft, r.TopRight, r.BottomLeft, r.BottomRight };
			TransformPoints (pts);
			float l = float.MaxValue, t = float.MaxValue, rr = float.MinValue, b = float.MinValue;
			foreach (var p in pts) { l = Math.Min (l, p.X); t = Math.Min (t, p.Y); rr = Math.Max (rr, p.X); b = Math.Max (b, p.Y); }
			return BBRectangleF.FromLTRB (l, t, rr, b);
		}
	}
}
