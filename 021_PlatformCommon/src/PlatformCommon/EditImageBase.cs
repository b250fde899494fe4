using System;
using Mirilix.PDF.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Measurement.Vector;
using Mirilix.PDF.Util;

namespace PlatformCommon
{
	/// <summary>
	/// Edits an image markup. The aspect ratio comes from the bitmap, and preview painting plus
	/// extra move handling go to a platform policy.
	/// </summary>
	public class EditImageBase : EditRectangleBase
	{
		Mirilix.PDF.Annotations.AnnotationBBImage m_oAnnotationBBImage = null;

		/// <summary>
		/// When this is true, the meaning of SHIFT is reversed for the current drag.
		/// </summary>
		Boolean m_bInvertShift = false;

		private IEditImagePolicy m_oPolicy;
		public IEditImagePolicy PlatformPolicy
		{
			get
			{
				// The policy is created on first use and then kept for the life of this instance,
				// including across resets.
				if ( m_oPolicy == null )
					m_oPolicy = AApplicationBase.Core.InputManagerInterface.CreateEditImagePolicy( this );

				return m_oPolicy;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pKey">Leasing key</param>
		public EditImageBase( String pKey )
			: base(pKey)
		{
			m_oAnnotationBBImage = null;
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
		/// Resets us to the initial state, ready for next time
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			m_oAnnotationBBImage = null;
			m_bInvertShift = false;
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

		private void InputDown( BBMouseEventArgs e, Annotation pAnnotation )
		{
			// This is null when the annotation is not an image. GetShiftPoint then returns Empty.
			m_oAnnotationBBImage = pAnnotation as AnnotationBBImage;
		}

		public override void MouseDownLeft( BBMouseEventArgs e, Annotation pAnnotation )
		{
			// Record the image before the base handler runs, because the base handler can already
			// ask for shift points.
			InputDown( e, pAnnotation );
			base.MouseDownLeft( e, pAnnotation );
		}

		public override void TouchesBegan( BBMouseEventArgs e, Annotation pAnnotation )
		{
			InputDown( e, pAnnotation );
			base.TouchesBegan( e, pAnnotation );
		}

		protected override BBPointF GetShiftPoint( BBPointF pPoint, BBPointF pStartPoint, out PDFVectorDataSnapAngle pSnapAngle )
		{
			pSnapAngle = PDFVectorDataSnapAngle.None;

			return GetShiftPoint( pPoint, pStartPoint );
		}

		/// <summary>
		/// Projects onto the line through pStartPoint with the bitmap's height to width slope, as
		/// the ink editor does. Its result is Empty when there is no image annotation.
		/// </summary>
		protected override BBPointF GetShiftPoint( BBPointF pPoint, BBPointF pStartPoint )
		{
			if ( m_oAnnotationBBImage == null )
				return BBPointF.Empty;
			pPoint = m_oAnnotationBBImage.BackThroughTheAAMatrix( pPoint );
			pStartPoint = m_oAnnotationBBImage.BackThroughTheAAMatrix( pStartPoint );

			Single ratio = (Single)m_oAnnotationBBImage.PDFBitmap.Height / m_oAnnotationBBImage.PDFBitmap.Width;
			// On pages rotated by 90 or 270 the ratio is swapped. For example, a 200x100 bitmap
			// has a ratio of 0.5, which becomes 2.
			if ( AApplicationBase.Core.ActiveDocumentContext.ActivePage.Rotate % 180 == 90 )
				ratio = 1 / ratio;

			Single deltaX = pPoint.X - pStartPoint.X;
			Single deltaY = pPoint.Y - pStartPoint.Y;
			if ( deltaX > 0 )
			{
				if ( deltaY <= 0 )
					ratio = -ratio;
			}
			else
			{
				if ( deltaY > 0 )
					ratio = -ratio;
			}

			Single ratioSquared = ratio * ratio;

			Single x = ( ratioSquared * pStartPoint.X + pPoint.X - ratio * pStartPoint.Y + ratio * pPoint.Y ) / ( 1 + ratioSquared );
			Single y = ( -ratio * pStartPoint.X + ratio * pPoint.X + pStartPoint.Y + ratioSquared * pPoint.Y ) / ( 1 + ratioSquared );

			BBPointF newPoint = new BBPointF( x, y );
			return m_oAnnotationBBImage.ThroughTheAAMatrix( newPoint );
		}

		protected override bool SHIFTDown
		{
			get
			{
				if ( m_bInvertShift )
					return !base.SHIFTDown;
				else
					return base.SHIFTDown;
			}
		}

		public override void ControlPointInit()
		{
			// Dragging a BoundRect handle reverses SHIFT. This is set before the base init, which
			// may read SHIFTDown.
			m_bInvertShift = ( ControlPoint.BallType == ControlPoint.TypeEnum.BoundRect );
			base.ControlPointInit();
		}

		/// <summary>
		/// Called to Move a control  point along a path touch
		/// </summary>
		/// <param name="pControlPoint"></param>
		/// <param name="pScreenPoint"></param>
		public override void TouchMoveControlPoint( ControlPoint pControlPoint, BBPointF pScreenPoint )
		{
			// The base class updates its geometry first, then the policy acts on the result.
			base.TouchMoveControlPoint( pControlPoint, pScreenPoint );
			PlatformPolicy.TouchMoveControlPoint( pControlPoint, pScreenPoint );
		}

		/// <summary>
		/// Called to Move a control  point along a path touch
		/// </summary>
		/// <param name="pControlPoint"></param>
		/// <param name="pScreenPoint"></param>
		public override void TouchUpControlPoint( ControlPoint pControlPoint, BBPointF pScreenPoint )
		{
			base.TouchUpControlPoint( pControlPoint, pScreenPoint );
			PlatformPolicy.TouchUpControlPoint( pControlPoint, pScreenPoint );
		}

		/// <summary>
		/// Returns the edited image's screen bounds after rotation, padded by the policy's
		/// SizeBuffer on every side and made relative to the document's ScreenOffset. This requires
		/// that an image annotation was recorded on input down.
		/// </summary>
		public BBRectangleF GetNewImageRect()
		{
			BBPointF [] arr = GraphicUtil.RectangleFToPointFArray( DocumentCanvas.ScreenToPDF( Rect ) );
			// The points are transformed in place, so the array is reused for the bounding box.
			m_oAnnotationBBImage.ThroughTheAAMatrix( arr );
			BBRectangleF rPDF = DocumentCanvas.PDFToScreen( GraphicUtil.FindBoundingBoxPoints( arr ) );
			BBRectangleF r = new BBRectangleF( rPDF.X - PlatformPolicy.SizeBuffer, rPDF.Y - PlatformPolicy.SizeBuffer, rPDF.Width + 2 * PlatformPolicy.SizeBuffer, rPDF.Height + 2 * PlatformPolicy.SizeBuffer );
			r.X -= AApplicationBase.Core.ActiveDocumentContext.ScreenOffset.X;
			r.Y -= AApplicationBase.Core.ActiveDocumentContext.ScreenOffset.Y;
			return r;
		}

		/// <summary>
		/// Paints the control point being edited
		/// </summary>
		/// <param name="pGraphics">DrawRect graphics object</param>
		/// <param name="pControlPoint">The control point being edited</param>
		public override void PaintControlPoint( APDFGraphics pGraphics, ControlPoint pControlPoint )
		{
			PlatformPolicy.PaintControlPoint( pGraphics, pControlPoint );
		}
	}
}
