using System;
using System.Collections.Generic;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Apple.PDF;
using Mirilix.PDF.Util;

namespace PlatformCommon
{
	/// <summary>
	/// Edits freehand ink by scaling all strokes to the dragged control point. While dragging, a
	/// screen space preview path is rebuilt for every move.
	/// </summary>
	public class EditInkBase : EditRectangleBase
    {
        /// <summary>The temporary path while the object is being edited</summary>
        private IPDFGraphicsPath m_oTempPath = null;

        /// <summary>
        /// The ink bounds captured when the drag starts. Its height to width ratio is the aspect
        /// ratio that the drag keeps.
        /// </summary>
        BBRectangleF m_rInitRect;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pKey">Leasing key</param>
		public EditInkBase( String pKey )
			: base(pKey)
		{
			m_oTempPath = null;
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

		/// <summary>
		/// Does this control support snapping to content?
		/// </summary>
		public override Boolean SupportSnapToContent
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Projects pPoint onto the line through pStartPoint whose slope is the initial aspect
		/// ratio, or its negative depending on the drag quadrant. For example, start (0,0), point
		/// (2,1) and ratio 1 give (1.5,1.5). A zero initial width returns the point as is, which
		/// avoids dividing by zero.
		/// </summary>
		protected override BBPointF GetShiftPoint( BBPointF pPoint, BBPointF pStartPoint )
		{
			Annotation ann = ActiveAnnotations[0];
			if ( ann == null || m_rInitRect.Width == 0 ) return pPoint;

			pPoint = ann.BackThroughTheAAMatrix( pPoint );
			pStartPoint = ann.BackThroughTheAAMatrix( pStartPoint );

			Single ratio = m_rInitRect.Height / m_rInitRect.Width;

			Single deltaX = pPoint.X - pStartPoint.X;
			Single deltaY = pPoint.Y - pStartPoint.Y;
			// The sign of ratio follows the quadrant, so the projection stays on the diagonal that
			// points toward the cursor.
			if (deltaX > 0)
			{
				if (deltaY <= 0)
					ratio = -ratio;
			}
			else
			{
				if (deltaY > 0)
					ratio = -ratio;
			}

			Single ratioSquared = ratio * ratio;

			Single x = (ratioSquared * pStartPoint.X + pPoint.X - ratio * pStartPoint.Y + ratio * pPoint.Y) / (1 + ratioSquared);
			Single y = (-ratio * pStartPoint.X + ratio * pPoint.X + pStartPoint.Y + ratioSquared * pPoint.Y) / (1 + ratioSquared);

			BBPointF newPoint = new BBPointF( x, y );
			return ann.ThroughTheAAMatrix( newPoint );
		}

		public override void ControlPointInit()
		{
			AnnotationInk ann = ControlPoint.Annotation as AnnotationInk;

			// Without an ink annotation, m_rInitRect keeps its previous value.
			if ( ann!=null )
				m_rInitRect = ann.RectBoxNoBorder;
		}

		/// <summary>
		/// Called to Move a control  point along a path touch
		/// </summary>
		/// <param name="pControlPoint"></param>
		/// <param name="pScreenPoint"></param>
		public override void TouchMoveControlPoint( ControlPoint pControlPoint, BBPointF pScreenPoint )
		{
			CachedScreenPoint = pScreenPoint;
			BBRectangleF oInvalidate = BBRectangleF.Empty;
			if ( m_oTempPath != null )
				oInvalidate = CreateInvalidRect( m_oTempPath.GetBounds() );

			var oCanvas = DocumentCanvas;
			AnnotationInk ann = pControlPoint.Annotation as AnnotationInk;
			BBPointF newPoint = oCanvas.ScreenToPDF( pScreenPoint );
			ControlPoint oppositeControlPoint = ann.GetOppositeControlPoint( pControlPoint );

			// The aspect ratio is kept only while SHIFT is not held.
			if ( !SHIFTDown )
				newPoint = GetShiftPoint( newPoint, oppositeControlPoint.PointF );

			List<BBPointF []> newInk = ann.CalculateNewInk( pControlPoint, newPoint );

			// The old path is disposed before it is replaced, because each move makes a new native
			// path.
			if ( m_oTempPath != null )
			{
				m_oTempPath.Dispose();
				m_oTempPath = null;
			}

			m_oTempPath = new PDFGraphicsPathCG();
			// Each stroke adds a segment between each pair of neighbouring points. A stroke with
			// fewer than two points adds nothing.
			foreach ( BBPointF [] arr in newInk )
				for ( Int32 i = 0; i < arr.Length - 1; i++ )
				{
					BBPointF oStart = oCanvas.PDFToScreen( ann.ThroughTheAAMatrix( arr [i] ) );
					BBPointF oEnd = oCanvas.PDFToScreen( ann.ThroughTheAAMatrix( arr [i + 1] ) );
					m_oTempPath.AddLine( oStart,

											oEnd );
				}

			//Invalidate new rect
			oInvalidate = BBRectangleF.Union( oInvalidate, CreateInvalidRect( m_oTempPath.GetBounds() ) );
			oCanvas.RefreshFromInteraction( oInvalidate );
		}

		/// <summary>
		/// Grows the rectangle by 1 pixel on each side. For example, (10,10,5,5) becomes (9,9,7,7).
		/// </summary>
		private BBRectangleF CreateInvalidRect( BBRectangleF pRect )
		{
			//The computation for the InvalidRectangle adds a 1px border around the annotation to allow for antialiasing artifacts
			return new BBRectangleF( pRect.X - 1,
										pRect.Y - 1,
										pRect.Width + 2,
										pRect.Height + 2 );
		}


		/// <summary>
		/// Called to Move a control  point along a path touch
		/// </summary>
		/// <param name="pControlPoint"></param>
		/// <param name="pScreenPoint"></param>
		public override void TouchUpControlPoint( ControlPoint pControlPoint, BBPointF pScreenPoint )
		{
			IDocumentCanvas oCanvas = DocumentCanvas;
			IDocumentContext oContext = AApplicationBase.Core.ActiveDocumentContext;

			if ( oContext == null )
				return;

			// The preview is dropped first, so PaintControlPoint stops drawing it even if the
			// early return below is taken.
			if ( m_oTempPath != null )
			{
				m_oTempPath.Dispose();
				m_oTempPath = null;
			}

			AnnotationInk ann = pControlPoint.Annotation as AnnotationInk;
			BBPointF newPoint = oCanvas.ScreenToPDF( pScreenPoint );
			ControlPoint oppositeControlPoint = ann.GetOppositeControlPoint( pControlPoint );
			if ( !SHIFTDown )
				newPoint = GetShiftPoint( newPoint, oppositeControlPoint.PointF );
			//Compare deltaX  and then deltaY. If the annotation points are as the new points, there is no reason to redraw.
			//This causes some built in problems with faster input output and the drawing code, so we need to avoid it.
			Single annWidth = ann.RectBoxNoBorder.Width;
			Single annHeight = ann.RectBoxNoBorder.Height;

			Boolean forceRedraw = false;
			//If the width or height of the ink was zero and the AA matrix is flipped causing the oppositePoint to be the same as the newPoint
			//then the degenerate ink will not expand and it will remain a straight line. MOLE 10207
			if ((BBMath.Equals(annWidth, 0f) && (!BBMath.Equals(newPoint.Y, oppositeControlPoint.PointF.Y, 0.1f)))
				|| (BBMath.Equals(annHeight, 0f) && (!BBMath.Equals(newPoint.X, oppositeControlPoint.PointF.X, 0.1f))))
			{
				forceRedraw = true;
			}
			if ((!forceRedraw) && GraphicUtil.CompareWidthOrHeight(newPoint, oppositeControlPoint.PointF))
				return;

			ann.MoveControlPoint( pControlPoint, newPoint );
			RedrawSelectedAnnotation();
		}

		/// <summary>
		/// Paints the control point being edited
		/// </summary>
		/// <param name="pGraphics">DrawRect graphics object</param>
		/// <param name="pControlPoint">The control point being edited</param>
		public override void PaintControlPoint( APDFGraphics pGraphics, ControlPoint pControlPoint )
		{
			if ( m_oTempPath != null )
			{
				pGraphics.StrokeColor = BBColor.Black;
				pGraphics.DrawPath( m_oTempPath );
			}
		}
	}
}
