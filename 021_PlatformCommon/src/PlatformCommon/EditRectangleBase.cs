/*
 * Edit tool for square-style annotations that follows a dragged control point with a screen-space
 * preview rectangle and commits the move on release. TouchMoveControlPoint snaps the touch point,
 * optionally holds it to a square with Shift, and stores the resulting screen rectangle in Rect.
 * PaintControlPoint draws that rectangle and GetScreenRefreshRectangle bounds it.
 * TouchUpControlPoint repeats the same point calculation, moves the annotation's control point,
 * and clears Rect and CachedScreenPoint; an empty Rect means no drag preview.
 */
using System;

using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.View;
using Mirilix.PDF.Util;
using Mirilix.Framework.Views;
using Mirilix.Core.Graphics;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Apple.PDF;

namespace PlatformCommon
{
	/// <summary>
	/// base for rectangle, square and circle
	/// hold the rect property
	/// </summary>
	public class EditRectangleBase : EditMarkupBase
	{
		public EditRectangleBase(string pKey)
			: base(pKey)
		{
			//Just start from empty
			this.Rect = BBRectangleF.Empty;
		}

		/// <summary>
		/// Screen-space preview of the rectangle being dragged; it is empty when no drag is in
		/// progress, which PaintControlPoint checks before drawing.
		/// </summary>
		public BBRectangleF Rect { get; set; }

		public override bool ValidateSecurity(Mirilix.PDF.Security.DocSecurityFlags pDocSecurityFlags)
		{
			// A missing flags object denies editing; otherwise editing follows the comment
			// permission.
			return (pDocSecurityFlags == null) ? false : pDocSecurityFlags.CanComment;			
		}

		public override bool ShouldDrawMagnifier
		{
			get
			{
				return ApplePreferences.Keg.MagnifierViewOnMarkup;
			}
		}

		/// <summary>
		/// Gets a relative position to the start point.
		/// </summary>
		/// <param name="pPoint">Screen point.</param>
		/// <param name="pStartPoint">Start point.</param>
		/// <returns>A point.</returns>
		protected override BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint)
		{
			// Only the first active annotation's matrix is used, and if that slot is null the
			// point is returned unchanged.
			Annotation lMarkup = this.ActiveAnnotations[0];
			if (lMarkup == null)
				return pPoint;

			// Both points are mapped back out of the annotation's matrix so the square is formed
			// in the annotation's unrotated space.
			pPoint = lMarkup.BackThroughTheAAMatrix(pPoint);
			pStartPoint = lMarkup.BackThroughTheAAMatrix(pStartPoint);

			float lX = pPoint.X - pStartPoint.X;
			float lY = pPoint.Y - pStartPoint.Y;

			// Each offset keeps its sign but takes the smaller magnitude; e.g. start (0, 0) and
			// point (10, -4) give (4, -4). A zero offset counts as positive.
			float lMin = Math.Min(Math.Abs(lX), Math.Abs(lY));

			if (lX < 0)
			{
				lX = -lMin;
				if (lY < 0)
				{
					lY = -lMin;
				}
				else
				{
					lY = lMin;
				}
			}
			else
			{
				lX = lMin;
				if (lY < 0)
				{
					lY = -lMin;
				}
				else
				{
					lY = lMin;
				}
			}

			BBPointF lPoint = new BBPointF(pStartPoint.X + lX, pStartPoint.Y + lY);

			// The constrained point is mapped back into the annotation's space before it is
			// returned.
			return lMarkup.ThroughTheAAMatrix(lPoint);
		}

		/// <summary>
		/// Handles touch move control points event.
		/// </summary>
		/// <param name="pControlPoint">The control point.</param>
		/// <param name="pScreenPoint">Screen point.</param>
		public override void TouchMoveControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
		{
			// The raw touch point is kept so PaintControlPoint can place the magnifier there.
			this.CachedScreenPoint = pScreenPoint;
			var lDocumentCanvas = this.DocumentCanvas;
			AnnotationSquare lSquare = pControlPoint.Annotation as AnnotationSquare;
			var lOppositeControlPoint = lSquare.GetOppositeControlPoint(pControlPoint);

			BBPointF lSnappedPDFPoint;

			// Shift holds the drag to a square measured from the opposite corner, except for
			// rotation handles; both branches then snap in PDF space.
			if (this.SHIFTDown && pControlPoint.BallType != ControlPoint.TypeEnum.Rotation)
			{
				BBPointF pointScreen = lDocumentCanvas.ScreenToPDF(pScreenPoint);
				BBPointF lStartPoint = lOppositeControlPoint.PointF;

				BBPointF lAdjustedPoint = this.GetShiftPoint(pointScreen, lStartPoint);
				
				lSnappedPDFPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(lDocumentCanvas, lAdjustedPoint, this.SupportSnapToContent, this.SupportSnapToMarkup, false);
			}
			else
			{
				lSnappedPDFPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(lDocumentCanvas, lDocumentCanvas.ScreenToPDF(pScreenPoint), this.SupportSnapToContent, this.SupportSnapToMarkup, false);
			}

			// The annotation is not changed yet; only the preview rectangle, converted back to
			// screen space, is updated.
			this.Rect = lDocumentCanvas.PDFToScreen(lSquare.CalculateNewRectangle(pControlPoint, lSnappedPDFPoint));
			this.RefreshRectangle();
		}

		/// <summary>
		/// Get the refresh rect in screen coordinate
		/// </summary>
		/// <returns></returns>
		public override BBRectangleF GetScreenRefreshRectangle()
		{
			var lDocumentCanvas = this.DocumentCanvas;
			BBRectangleF lBBRectPDF = lDocumentCanvas.ScreenToPDF(this.Rect);
			// Bounding the rectangle after passing it through the annotation's matrix puts a
			// rotated preview fully inside the refreshed area.
			BBRectangleF lBoundsPDF = this.ControlPoint.Annotation.ThroughTheAAMatrixBounding(lBBRectPDF);

			//screen points of boundry
			return lDocumentCanvas.PDFToScreen(lBoundsPDF);
		}

		/// <summary>
		/// Handles touch up control points event.
		/// </summary>
		/// <param name="pControlPoint">The control point.</param>
		/// <param name="pScreenPoint">Screen point.</param>
		public override void TouchUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
		{
			var docCanvas = this.DocumentCanvas;
			IDocumentContext lActiveContext = AApplicationBase.Core.ActiveDocumentContext;
			if (lActiveContext == null)
				return;
			AnnotationSquare lSquare = pControlPoint.Annotation as AnnotationSquare;
			var lOppositeControlPoint = lSquare.GetOppositeControlPoint(pControlPoint);

			BBPointF lSnappedPDFPoint;

			if (this.SHIFTDown && pControlPoint.BallType != ControlPoint.TypeEnum.Rotation)
			{
				BBPointF pointScreen = docCanvas.ScreenToPDF(pScreenPoint);
				BBPointF lStartPoint = lOppositeControlPoint.PointF;

				BBPointF lAdjustedPoint = this.GetShiftPoint(pointScreen, lStartPoint);
				lSnappedPDFPoint = lAdjustedPoint;

				lSnappedPDFPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(docCanvas, lAdjustedPoint, this.SupportSnapToContent, this.SupportSnapToMarkup, false);
			}
			else
			{
				lSnappedPDFPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(docCanvas, docCanvas.ScreenToPDF(pScreenPoint), this.SupportSnapToContent, this.SupportSnapToMarkup, false);
			}

			//Since a 2-pixel width cannot produce an image, we don't allow this to occur
			if (GraphicUtil.CompareWidthOrHeight(lSquare.BackThroughTheAAMatrix(lSnappedPDFPoint), lSquare.BackThroughTheAAMatrix(lOppositeControlPoint.PointF)))
			{
				// On this early return Rect and CachedScreenPoint are not cleared.
				return;
			}

			// The move is committed in PDF space before the preview state is cleared and the
			// annotation redrawn.
			lSquare.MoveControlPoint(pControlPoint, lSnappedPDFPoint);
                        CachedScreenPoint = BBPointF.Empty;
			//reset the Rect
			this.Rect = BBRectangleF.Empty;
			this.RedrawSelectedAnnotation();
		}

		public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
		{
                        // Uses the tool's current ControlPoint rather than the pControlPoint
                        // argument, and draws only while a drag preview exists.
                        if ( this.Rect != BBRectangleF.Empty && this.ControlPoint != null)
			{
				AnnotationSquare lSquare = this.ControlPoint.Annotation as AnnotationSquare;
				
				if (lSquare != null)
				{
					ControlPoint lOppositeCP = lSquare.GetOppositeControlPoint(this.ControlPoint);
				    // The graphics are set up for the annotation's rotation, using the opposite
				    // corner, before the black preview outline is drawn.
				    DocumentCanvas.SetupGraphicsForAnnotationRotation(pGraphics, lSquare, lOppositeCP);

                    pGraphics.StrokeColor = BBColor.Black;
					
					pGraphics.DrawRectangle(this.Rect);

                    this.MagnifierPoint = this.CachedScreenPoint;
				}
			}
		}

		/// <summary>
		/// Just to tell the system we can support intelligent snap to content.
		/// </summary>
		public override bool SupportSnapToContent
		{
			// Passed to GetSnapPointPDF in both touch handlers so dragged corners can snap to page
			// content.
			get { return true; }
		}

	}
}
