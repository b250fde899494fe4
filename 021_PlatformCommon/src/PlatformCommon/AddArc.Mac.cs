/*
 * Creates an arc annotation on the active page, either from a dragged rectangle or through an arc
 * tracker. In the drag path, ProcessArc looks at where the pan point lies relative to the touch
 * point and picks one of four quadrant routines. That routine can change the rectangle and
 * supplies the start and end angles, which feed both the live preview in Paint and the final
 * annotation in CreateNewAnnotation. When the tracker takes a press, its OnSelectArc callback
 * skips the rectangle and builds the arc from a center and radius. Both paths end in CreateArc.
 */
using Mirilix.Core.Graphics;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Util;
using System;
using Mirilix.Framework;
using Mirilix.Core.Framework.DocumentView;

namespace PlatformCommon
{
	public partial class AddArc : SelectRectangleBase, IAddAnnotation
	{
		#region Data
		private ArcTracker m_oArcTracker;
		#endregion

		#region Constructor/Setup
		public AddArc(string pKey)
			: base(pKey)
		{
			// Tracker-selected arcs arrive through this event instead of the drag path, so both
			// paths share CreateArc.
			m_oArcTracker = new ArcTracker(this, true);
			m_oArcTracker.OnSelectArc += m_oArcTracker_OnSelectArc;
		}
		#endregion

		#region IInputInteraction Implementation

		public override ICursor Cursor
		{
			get { return GetCursor(CursorEnum.Crosshair); }
		}
		protected override Annotation CreateNewAnnotation(IDocumentCanvas pCanvas)
		{
			BBRectangleF rect = GetBoundingRectangle();
			float angle1, angle2;

			// Which quadrant routine runs depends on TouchPoint and PanPoint, not on the
			// rectangle; the rectangle is passed by ref and may come back changed.
			ProcessArc(ref rect, out angle1, out angle2);

			return CreateArc(rect, angle1, angle2, false);
		}

		private void m_oArcTracker_OnSelectArc(BBPointF pCenter, float pRadius, float pAngle1, float pAngle2)
		{
			// The tracker is reset, then the circle's bounding square is built; for example,
			// center (10,20) with radius 5 gives the rectangle (5,15,10,10).
			m_oArcTracker.Init();
			BBRectangleF rect = new BBRectangleF(pCenter.X - pRadius, pCenter.Y - pRadius, pRadius * 2, pRadius * 2);
			CreateArc(rect, pAngle1, pAngle2, true);
		}

		private void ScreenToPDFAngle(ref float pAngle1, ref float pAngle2)
		{
			if ((BBMath.Equals(pAngle1, 90f) && BBMath.Equals(pAngle2, 180f)) || (BBMath.Equals(pAngle1, 270) && BBMath.Equals(pAngle2, 360f)))
			{
				pAngle1 += 90f;
				pAngle2 += 90f;
			}
			else
			{
				pAngle1 -= 90f;
				pAngle2 -= 90f;
			}
		}

		private Annotation CreateArc(BBRectangleF pRectangle, float pAngle1, float pAngle2, bool pHalfLineOffset)
		{
			IDocumentCanvas canvasLocal = DocumentCanvas;
			IDocumentContextCore documentContextLocal = canvasLocal.DocumentContext;
			// Returns null when no document is open, so CreateNewAnnotation can yield null.
			if (documentContextLocal == null)
				return null;

			AnnotationArc pItem = documentContextLocal.ActivePage.Annotations.Add(AnnotationTypeEnu.Arc) as AnnotationArc;

			if (Redline.Core.TempAnnotation is AnnotationArc) // likely didn't have a chance to get processed yet due to this happening fast
			{
				// The temp arc's data is copied before SetArc, so the rectangle and angles passed
				// in are applied afterward.
				pItem.SetData(Redline.Core.TempAnnotation.GetData(false), false, false);
			}

			if (pHalfLineOffset)
			{
				// Only the tracker path sets this flag. Inflate grows each side by half the border
				// width; with a border width of 4, a 10x10 square becomes 14x14.
				pRectangle.Inflate(pItem.BorderWidth / 2, pItem.BorderWidth / 2);
			}
			pItem.SetArc(pRectangle, pAngle1, pAngle2);

			return pItem;
		}
		#endregion

		#region overridden method
		public override void Init()
		{
			base.Init();
			m_oArcTracker.Init();
			// Clearing both points makes them equal, so Paint draws nothing until a new drag moves
			// PanPoint.
			TouchPoint = BBPointF.Empty;
			PanPoint = BBPointF.Empty;
		}

		public override void TouchesBegan(BBMouseEventArgs e, Annotation pAnnotation)
		{
			// The tracker gets the press first; the base starts a rectangle drag only when the
			// tracker declines it.
			if (!m_oArcTracker.InputDown(DocumentCanvas, e.Location, pAnnotation))
				base.TouchesBegan(e, pAnnotation);
		}

		public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
		{
			if (!m_oArcTracker.InputDown(DocumentCanvas, e.Location, pAnnotation))
				base.MouseDownLeft(e, pAnnotation);
		}

		public override void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			// do not draw if start/end positions are the same
			var touchPointTemp = TouchPoint;
			var panPointTemp = PanPoint;
			if (touchPointTemp == panPointTemp)
				return;
			BBColor annotationColor = BBColor.Red;
			AnnotationArc pItem = Redline.Core.TempAnnotation as AnnotationArc;
			if (pItem != null)
				annotationColor = pItem.Color;

			pGraphics.StrokeColor = annotationColor;
			pGraphics.StrokeWidth = 1;

			// When the tracker paints its own feedback, the rectangle preview and the magnifier
			// update are both skipped.
			if (!m_oArcTracker.Paint(pDocumentCanvas, pGraphics))
			{
				// Width and height are the raw drag extents, taken before ProcessArc adjusts the
				// rectangle; they go to ArcBuilder around the adjusted rectangle's center.
				float width = Math.Abs(touchPointTemp.X - panPointTemp.X);
				float height = Math.Abs(touchPointTemp.Y - panPointTemp.Y);

				BBRectangleF boundingRect = GetBoundingRectangle();

				float angle1, angle2;

				ProcessArc(ref boundingRect, out angle1, out angle2);

				if (!boundingRect.IsEmpty && angle1 != angle2)
				{
					BBPointF center = GraphicUtil.FindCenter(boundingRect);
					ArcBuilder arcBuilder = new ArcBuilder(center, width, height, angle1, angle2);

					BBPointF last = BBPointF.Empty;
					// The first callback records the start point in screen space. Each Bezier
					// callback draws from that point and then moves it to the segment's end,
					// chaining the segments.
					arcBuilder.BuildPath((BBPointF p1) =>
					{
						last = pDocumentCanvas.PDFToScreen(p1);
					},
					delegate (BBPointF p2, BBPointF p3, BBPointF p4)
					{
						BBPointF sp2 = pDocumentCanvas.PDFToScreen(p2);
						BBPointF sp3 = pDocumentCanvas.PDFToScreen(p3);
						BBPointF sp4 = pDocumentCanvas.PDFToScreen(p4);
						pGraphics.DrawBezier(last.X, last.Y, sp2.X, sp2.Y, sp3.X, sp3.Y, sp4.X, sp4.Y);
						last = sp4;
					});
				}

				// Set up the magnifier view
				MagnifierPoint = DocumentCanvas.PDFToScreen(PanPoint);
			}
		}

		private void ProcessArc(ref BBRectangleF pRect, out float pAngle1, out float pAngle2)
		{
			// Ties count as right or upper; for example, touch (0,0) with pan (5,-3) selects
			// LowerRight.
			if (PanPoint.X >= TouchPoint.X)
			{
				if (PanPoint.Y >= TouchPoint.Y)
				{
					ProcessArcUpperRight(ref pRect, out pAngle1, out pAngle2);
				}
				else
				{
					ProcessArcLowerRight(ref pRect, out pAngle1, out pAngle2);
				}
			}
			else
			{
				if (PanPoint.Y >= TouchPoint.Y)
				{
					ProcessArcUpperLeft(ref pRect, out pAngle1, out pAngle2);
				}
				else
				{
					ProcessArcLowerLeft(ref pRect, out pAngle1, out pAngle2);
				}
			}
		}
		#endregion

		public void BuildTempAnnotation()
		{
			// A new temp arc is added to TempPage only when the current temp annotation isn't
			// already an arc, and Rebuild runs only if that cast succeeded.
			if (!(Redline.Core.TempAnnotation is AnnotationArc))
			{
				var cloud = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Arc) as AnnotationArc;
				Redline.Core.TempAnnotation = cloud;

				if (cloud != null)
					Redline.Core.TempAnnotation.Rebuild();
			}
		}

		public override bool AllowAnnotationSelection
		{
			get { return false; }
		}

		public override bool CanBeSticky
		{
			get { return true; }
		}

		public override bool SupportSnapToGrid
		{
			get { return true; }
		}

		public override bool SupportSnapToContent
		{
			get { return true; }
		}
	}
}
