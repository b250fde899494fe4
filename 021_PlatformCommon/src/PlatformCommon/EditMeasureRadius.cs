/*
 * Edits a radius measurement with three points: the middle one is the arc centre and the first and
 * last are the arc ends. Dragging an end handle keeps it on the circle of the annotation's current
 * radius. Any other handle is placed with GetNormalOnLine, using the midpoint of the ends and the
 * centre. Each move updates the point list in place and sends the radius and sweep angle to the
 * measurement interactor. PaintControlPoint draws the arc and both radii as a preview.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Dependencies;
using ValviDor.Model.Core.Interfaces;
using Mirilix.Framework.Views;
using Mirilix.PDF.Util;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Security;
using Mirilix.Studio.Client.SDK;

namespace PlatformCommon
{
	public class EditMeasureRadius : EditPolyBase
	{
		public EditMeasureRadius(string pKey, ISetMeasurementInteractor pSetMeasurementsInteractor) :
			base(pKey, pSetMeasurementsInteractor)
		{
		}

		public override bool ShouldDrawMagnifier
		{
			get
			{
				return !m_oScreenPoint.IsEmpty;
			}
		}

		public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
		{
			// A null flags object blocks editing, the same as flags without comment rights.
			return pDocSecurityFlags != null && pDocSecurityFlags.CanComment;
		}

		protected override bool ForceAspectRatio
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Returns a screen-space square around the centre (point 1), with half its side equal to
		/// the screen distance from point 0 to the centre, so the whole circle fits inside. It is
		/// empty unless exactly three points exist.
		/// </summary>
		protected override BBRectangle GetRectangle()
		{
			if (null != m_oPoints && m_oPoints.Count == 3)
			{
				var oCanvas = DocumentCanvas;
				BBPointF p0 = oCanvas.PDFToScreen(m_oPoints[0].Point);
				BBPointF p1 = oCanvas.PDFToScreen(m_oPoints[1].Point);

				float length = GraphicUtil.LineLength(p0, p1);

				var rect = new BBRectangleF(
					p1.X - length,
					p1.Y - length,
					length * 2, length * 2);
				// Adds two pixels on each side before rounding to integer coordinates.
				rect.Inflate(2, 2);
				return BBRectangle.Round(rect);
			}

			return BBRectangle.Empty;
		}

		public override BBRectangleF GetScreenRefreshRectangle()
		{
			return (BBRectangleF)GetRectangle();
		}

		protected override BBPointF ProcessPointNorm(AnnotationPolyBase pAnn, ControlPoint pControlPoint, BBPointF pScreenPoint, int pIndex, bool pInvalidate)
		{
			AnnotationMeasureRadius pRadiusArc = pAnn as AnnotationMeasureRadius;

			var oCanvas = DocumentCanvas;
			BBPointF pPDFPoint = oCanvas.ScreenToPDF(pScreenPoint);
			if ((pControlPoint == pRadiusArc.ControlPointStart) ||
				(pControlPoint == pRadiusArc.ControlPointEnd))
			{

				BBPointF p0 = m_oPoints[1].Point;
				float radius = pRadiusArc.Radius;
				BBPointF px = new BBPointF(p0.X + radius, p0.Y);
				BBPointF pointNorm = GraphicUtil.GetLineIndent(p0, pPDFPoint, -radius);
				// Angle of the dragged position about the centre, measured from the point one
				// radius along +X.
				float angle = GraphicUtil.AngleCircle(px, p0, pointNorm);

				if (SHIFTDown)
				{
					// SHIFT snaps to the nearest 15 degrees: 37 gives (int)(2.47+0.5)=2, so 30,
					// and 38 gives 45.
					angle = (int)((angle / 15f) + 0.5f) * 15;
				}

				// Putting a handle on the angle of either arc end is refused; the handle's place
				// before the drag is returned, so it is dropped there and nothing moves.
				if ((BBMath.Equals(angle, pRadiusArc.Angle1)) ||
					(BBMath.Equals(angle, pRadiusArc.Angle2)))
				{
					//Invalid Control point position.
					return oCanvas.PDFToScreen(pRadiusArc.ThroughTheAAMatrix(pRadiusArc.Points[pIndex].Point));
				}

				double theta = angle * (Math.PI / 180.0);
				// With a positive radius the division cancels inside Atan2, so phi equals theta
				// and the new point lies exactly on the circle; at 90 degrees it is (cx, cy +
				// radius).
				double phi = Math.Atan2(Math.Sin(theta) / radius, Math.Cos(theta) / radius);
				float x = (float)(radius * Math.Cos(phi));
				float y = (float)(radius * Math.Sin(phi));

				pPDFPoint = new BBPointF(p0.X + x, p0.Y + y);
			}
			else
			{
				BBPointF pa = m_oPoints[0].Point;
				BBPointF pb = m_oPoints[2].Point;
				BBPointF pcenter = GraphicUtil.MidPoint(pa, pb);
				BBPointF px = m_oPoints[1].Point;
				pPDFPoint = GraphicUtil.GetNormalOnLine(pcenter, px, pPDFPoint);
			}

			PolyPointItem pPolyPointItem = m_oPoints[pIndex];
			var dx = pPDFPoint.X - pPolyPointItem.Point.X;
			var dy = pPDFPoint.Y - pPolyPointItem.Point.Y;
			// Offsetting the stored item changes m_oPoints itself, so UpdateMeasureTotals below
			// reads the new position.
			pPolyPointItem.Offset(dx, dy);

			UpdateMeasureTotals(pAnn, pPDFPoint);

			return oCanvas.PDFToScreen(pPDFPoint);
		}

		void UpdateMeasureTotals(Annotation pAnn, BBPointF pPDFPoint)
		{
			// With fewer than three points the interactor values stay unchanged.
			if (m_oPoints.Count < 3)
				return;
			BBPointF p0 = m_oPoints[0].Point;
			BBPointF p1 = m_oPoints[2].Point;
			BBPointF pc = m_oPoints[1].Point;

			float length = GraphicUtil.LineLength(p0, pc);
			BBPointF px = new BBPointF(pc.X + length, pc.Y);

			float angle0 = GraphicUtil.AngleCircle(px, pc, p0);
			float angle1 = GraphicUtil.AngleCircle(px, pc, p1);

			float measure = GraphicUtil.LineLengthScaled(p0, pc,
				AApplicationBase.Core.MeasurementManager.GetMeasure(pAnn.Page, p0));

			m_oSetMeasurementsInteractor.SetRadius(measure);

			// Keeps the sweep from angle0 to angle1 positive: angle0 300 and angle1 60 become -60
			// and 60, a sweep of 120 degrees.
			if (angle0 > angle1)
				angle0 -= 360f;

			m_oSetMeasurementsInteractor.SetAngle(
				angle1 - angle0);
		}

		public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
		{
			if (null != m_oPoints)
			{
				var oCanvas = DocumentCanvas;

				BBPointF p0 = m_oPoints[0].Point;
				BBPointF p1 = m_oPoints[2].Point;
				BBPointF pc = m_oPoints[1].Point;

				float length = GraphicUtil.LineLength(p0, pc);
				BBPointF px = new BBPointF(pc.X + length, pc.Y);

				float angle0 = GraphicUtil.AngleCircle(px, pc, p0);
				float angle1 = GraphicUtil.AngleCircle(px, pc, p1);

				// Arc around the centre from point 0's angle to point 2's angle, with its radius
				// taken from point 0.
				ArcBuilder m_builder = new ArcBuilder(
					pc, length, length, angle0, angle1);

				pGraphics.StrokeColor = BBColor.Black;

				BBPointF last = BBPointF.Empty;
				// The first callback records the start point in screen space. Each Bezier segment
				// then starts at the previous end, so the segments join.
				m_builder.BuildPath(
					delegate(BBPointF p) { last = oCanvas.PDFToScreen(p); },
					delegate(BBPointF p, BBPointF q, BBPointF r)
					{
						BBPointF b = oCanvas.PDFToScreen(p);
						BBPointF c = oCanvas.PDFToScreen(q);
						BBPointF d = oCanvas.PDFToScreen(r);
						pGraphics.DrawBezier(last.X, last.Y, b.X, b.Y, c.X, c.Y, d.X, d.Y);
						last = d;
					}
				);

				px = oCanvas.PDFToScreen(p0);
				BBPointF q0 = oCanvas.PDFToScreen(p1);
				BBPointF q1 = oCanvas.PDFToScreen(pc);

				pGraphics.DrawLine(px, q1);
				pGraphics.DrawLine(q0, q1);

				ControlPoint = pControlPoint;
				// Diamond handles do not set the magnifier point.
				if (pControlPoint.BallType != ControlPoint.TypeEnum.Diamond)
				{
					MagnifierPoint = m_oScreenPoint;
				}
			}
		}
	}
}
