using System;
using Mirilix.PDF.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using Mirilix.Apple.PDF;
using Mirilix.PDF.Measurement.Vector;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Util;

namespace PlatformCommon
{
	/// <summary>
	/// Edits an ellipse markup by dragging its control points. While dragging, only the screen
	/// rectangle in m_oRect changes, and the annotation itself changes on touch up.
	/// </summary>
	public class EditEllipseBase : EditMarkupBase
	{
		/// <summary>The temporary rectangle to draw while the object is being edited</summary>
		private BBRectangleF m_oRect;

		/// <summary>
		/// Creates a new ellipse edit controller
		/// </summary>
		/// <param name="pKey">The input leasing key</param>
		public EditEllipseBase( String pKey )
			: base( pKey )
		{
			// Empty means that no drag preview is active. PaintControlPoint checks for this and
			// then draws nothing.
			m_oRect = BBRectangleF.Empty;
		}

		/// <summary>
		/// Gets if the magnifier should currently be showing for the current input state
		/// </summary>
		public override Boolean ShouldDrawMagnifier
		{
			get
			{
				return ApplePreferences.Keg.MagnifierViewOnMarkup;
			}
		}

		/// <summary>
		/// Validates that our control point is movable
		/// </summary>
		/// <param name="pDocSecurityFlags">Current document security string</param>
		/// <returns>True if the control point can be edited</returns>
		public override Boolean ValidateSecurity( Mirilix.PDF.Security.DocSecurityFlags pDocSecurityFlags )
		{
			//Keep track of if we can edit or not. This is used when trying to do a Tap on a markup to see if it loops out
			return pDocSecurityFlags?.CanComment ?? false;
		}

		public override void Reset()
		{
			// Clear the preview before the base reset so that a later paint cannot draw a stale
			// ellipse.
			m_oRect = BBRectangleF.Empty;

			base.Reset();
		}

		/// <summary>
		/// Makes the drag square by moving the point onto a 45 degree diagonal from pStartPoint.
		/// The math runs in the annotation's unrotated space, so the result is square even on
		/// rotated markups. For example, start (0,0) and point (3,-5) give a minimum delta of 3 and
		/// the result (3,-3).
		/// </summary>
		protected override BBPointF GetShiftPoint( BBPointF pPoint, BBPointF pStartPoint, out PDFVectorDataSnapAngle pSnapAngle )
		{
			pSnapAngle = PDFVectorDataSnapAngle.None;

			// Only the first active annotation sets the frame used for the math.
			Annotation ann = ActiveAnnotations[0];
			if ( ann == null )
				return pPoint;

			//If there is a markup with rotation, everything needs to be calculated from the AA matrix.
			pPoint = ann.BackThroughTheAAMatrix( pPoint );
			pStartPoint = ann.BackThroughTheAAMatrix( pStartPoint );

			Single deltaX = pPoint.X - pStartPoint.X;
			Single deltaY = pPoint.Y - pStartPoint.Y;
			// The smaller of the two deltas is kept, so the square never grows past the cursor on
			// either axis.
			Single minDelta = Math.Min( Math.Abs( deltaX ), Math.Abs( deltaY ) );

			if (deltaX < 0)
			{
				deltaX = -minDelta;
				if (deltaY < 0)
				{
					deltaY = -minDelta;
					pSnapAngle = PDFVectorDataSnapAngle.UpLeft;
				}
				else
				{
					deltaY = minDelta;
					pSnapAngle = PDFVectorDataSnapAngle.DownLeft;
				}
			}
			else
			{
				deltaX = minDelta;
				if (deltaY < 0)
				{
					deltaY = -minDelta;
					pSnapAngle = PDFVectorDataSnapAngle.DownLeft;
				}
				else
				{
					deltaY = minDelta;
					pSnapAngle = PDFVectorDataSnapAngle.UpLeft;
				}
			}

			// This point is still in unrotated space. It must go back through the matrix before
			// callers can use it.
			BBPointF newPoint = new BBPointF( pStartPoint.X + deltaX, pStartPoint.Y + deltaY );

			//We need to apply the annotation's AA matrix to get back a point that is relative to the annotation.
			return ann.ThroughTheAAMatrix( newPoint );
		}

		/// <summary>
		/// Called to Move a control  point along a path touch
		/// </summary>
		/// <param name="pControlPoint"></param>
		/// <param name="pScreenPoint"></param>
		public override void TouchMoveControlPoint( ControlPoint pControlPoint, BBPointF pScreenPoint )
		{
			//First invalidate the old region
			var rInvalidateRect = CreateInvalidRect();
			// Store the point before painting, because PaintControlPoint hands it to the
			// magnifier.
			CachedScreenPoint = pScreenPoint;

			var oCanvas = DocumentCanvas;
			AnnotationCircle ann = pControlPoint.Annotation as AnnotationCircle;
			ControlPoint oppositeControlPoint = ann.GetOppositeControlPoint( pControlPoint );
			BBPointF newPoint;
			// Rotate handles are never constrained, even when SHIFT is held.
			if ( SHIFTDown && pControlPoint.BallType != ControlPoint.TypeEnum.Rotate ) //Snap to constrained angels with SHIFT
			{
				BBPointF newPointPDF = oCanvas.ScreenToPDF( pScreenPoint );
				// The opposite control point stays fixed and is the anchor for the square.
				BBPointF startPointPDF = oppositeControlPoint.PointF;
				//SNAP POINT : Restrict Shift Mode - width == height
				PDFVectorDataSnapAngle snapAngle;
				BBPointF updatedNewPoint = GetShiftPoint( newPointPDF, startPointPDF, out snapAngle );
				// Snap after squaring. The last argument is false here, unlike the normal path, so
				// the snap is not allowed to undo the equal width and height.
				newPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF( oCanvas, updatedNewPoint, true, true, false );
			}
			else //Normal Mode
			{
				//SNAP POINT : ellipse edit of annotation
				newPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF( oCanvas, oCanvas.ScreenToPDF( pScreenPoint ), true, true, true );
			}

			//Assign to temp rectangle that we use for the drawing (we don't want to change the annotation until we're done)
			m_oRect = oCanvas.PDFToScreen( ann.CalculateNewRectangle( pControlPoint, newPoint ) );
			// The union of the old and new preview bounds is redrawn, so the previous frame's
			// ellipse gets erased.
			rInvalidateRect = BBRectangleF.Union( rInvalidateRect, CreateInvalidRect() );

			oCanvas.RefreshFromInteraction( rInvalidateRect );
		}

		/// <summary>Creates a screen rectangle that needs to be redrawn when the object moves</summary>
		/// <returns>Screen rectangle that should be invalidated</returns>
		private BBRectangleF CreateInvalidRect()
		{
			//Nothing to do if there is no control point
			if ( ControlPoint == null)
				return BBRectangleF.Empty;

			// m_oRect is in screen space. It is taken back to PDF space and through the rotation
			// matrix so the invalid area covers the rotated shape.
			IDocumentCanvas oCanvas = DocumentCanvas;
			//Convert to PDF
			BBRectangleF rPDF = oCanvas.ScreenToPDF( m_oRect );

			//Move into AnnotationSpace for proper size
			BBRectangleF oInvalidateRectPDF = ControlPoint.Annotation.ThroughTheAAMatrixBounding( rPDF );

			//Convert the new rectangle into a page aligned rectangle and make sure we have a 2 pixel border
			//to handle small screen updates.
			BBRectangleF oInvalidateRect = oCanvas.PDFToScreen( oInvalidateRectPDF );
			// A 2 pixel margin covers antialiased edges. Without it, thin slivers of the old
			// outline could stay on screen.
			oInvalidateRect.Inflate( 2, 2 );

			return oInvalidateRect;
		}


		/// <summary>
		/// Called to Move a control  point along a path touch
		/// </summary>
		/// <param name="pControlPoint"></param>
		/// <param name="pScreenPoint"></param>
		public override void TouchUpControlPoint( ControlPoint pControlPoint, BBPointF pScreenPoint )
		{
			// Commits the drag to the annotation. It repeats the move logic, so the shift and snap
			// rules must stay in step with TouchMoveControlPoint.
			IDocumentCanvas oCanvas = DocumentCanvas;
			IDocumentContext oContext = AApplicationBase.Core.ActiveDocumentContext;

			if ( oContext == null )
				return;

			// This cast is not null checked, so the control point must belong to an
			// AnnotationCircle.
			AnnotationCircle ann = pControlPoint.Annotation as AnnotationCircle;
			ControlPoint oppositeControlPoint = ann.GetOppositeControlPoint( pControlPoint );
			BBPointF newPoint;
			if ( SHIFTDown && pControlPoint.BallType != ControlPoint.TypeEnum.Rotate )
			{
				BBPointF newPointPDF = oCanvas.ScreenToPDF( pScreenPoint );
				BBPointF startPointPDF = oppositeControlPoint.PointF;
				// RESTRICT SHIFT : Rectangle Width == Rectangle Height
				PDFVectorDataSnapAngle snapAngle;
				BBPointF updatedNewPoint = GetShiftPoint( newPointPDF, startPointPDF, out snapAngle );
				newPoint = updatedNewPoint;
				//Apply snapPoint after rect was built based on shift.
				//SNAP POINT : Shift Edit
				newPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF( oCanvas, updatedNewPoint, true, true, false );
			}
			else
			{
				//SNAP POINT : ellipse edit, mouse up
				newPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF( oCanvas, oCanvas.ScreenToPDF( pScreenPoint ), true, true, false );
			}

			//Compare deltaX  and then deltaY. If the annotation points are the same as the new points, there is no reason to redraw.
			//This causes some built in problems with faster input output and the drawing code, so we need to avoid it.
			if (GraphicUtil.CompareWidthOrHeight(ann.BackThroughTheAAMatrix(newPoint), ann.BackThroughTheAAMatrix(oppositeControlPoint.PointF)))
				return;

			// The annotation changes only here. After that, the cached point and preview are
			// cleared so painting stops.
			ann.MoveControlPoint( pControlPoint, newPoint );
			CachedScreenPoint = BBPointF.Empty;
			m_oRect = BBRectangleF.Empty;
			RedrawSelectedAnnotation();
		}

		/// <summary>
		/// Paints the control point currently being edited
		/// </summary>
		/// <param name="pGraphics">The graphics object</param>
		/// <param name="pControlPoint">The control point being dragged</param>
		public override void PaintControlPoint( APDFGraphics pGraphics, ControlPoint pControlPoint )
		{
			//If the rect is empty, we don't want to paint it. This means the touch has ended and we dont paint
			//the control point until after the tap is done and device proper data is sent.
			if (m_oRect == BBRectangleF.Empty)
				return;

			//We are no longer busy editing the control point
			if ( ControlPoint == null)
				return;

			// The control point can be cleared between touch up and a pending paint, so each step
			// bails out on null.
			AnnotationCircle ann = ControlPoint.Annotation as AnnotationCircle;
			if ( ann == null )
				return;

			ControlPoint oppositeControlPoint = ann.GetOppositeControlPoint( ControlPoint );
			IDocumentCanvas oCanvas = DocumentCanvas;
			// The graphics are rotated around the opposite control point. Without that, m_oRect
			// would draw unrotated on rotated markups.
			oCanvas.SetupGraphicsForAnnotationRotation( pGraphics, ann, oppositeControlPoint );
			pGraphics.StrokeColor = BBColor.Black;
			pGraphics.DrawEllipse( m_oRect );

			//Set the magnifier point to the last touch point
			MagnifierPoint = CachedScreenPoint;
		}
	}
}
