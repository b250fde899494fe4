using System;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.Types.Core.Enums;
using Mirilix.PDF.API;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Fonts.RichText.Renderers;
using Mirilix.PDF.PDFGraphics.Rendering;
using ValviDor.Model.Core.Interfaces;
using Mirilix.Studio.Client.SDK;
using Mirilix.Core.Framework.DocumentView;
using ValviDor.Model.Core;
using Mirilix.PDF.Util;
using Mirilix.Core.Framework;

namespace PlatformCommon
{
	/// <summary>
	/// Edit tool for count markups. Shift plus a click on the caption text, away from any control
	/// point, starts a caption drag that this class handles itself; every other input goes to the
	/// base poly editor.
	/// </summary>
	public class EditMeasureCount : EditPolyBase
	{
		#region Members

		/// <summary>
		/// PDF-space position of the count symbol while a control point is being dragged by touch;
		/// the preview in PaintControlPoint is built around it.
		/// </summary>
		BBPointF m_oPDFPoint = BBPointF.Empty;
		AnnotationMeasureCount _captionAnnCount;
		/// <summary>
		/// True only between a Shift caption grab in MouseDownLeft and the next InputUp. While it
		/// is set, Paint and MouseDragged skip the base behaviour.
		/// </summary>
		bool _movingCaption;

		#endregion

		#region Constructors

		public EditMeasureCount(string pKey, ISetMeasurementInteractor pSetMeasurementsInteractor) :
			base(pKey, pSetMeasurementsInteractor)
		{
		}

		#endregion

		#region Tool Overrides

		public override void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			// While the caption is being dragged, only the floating caption preview is painted,
			// not the base tool's drawing.
			if (_movingCaption)
			{
				var docCtx = AApplicationBase.Core.ActiveDocumentContext;
				if (docCtx == null)
					return;

				//Store the old transform.
				var BBOrig = pGraphics.Transform;

				//Move graphics transform to the center of the PDF annotation, rotate by the annotation's rotation.
				pDocumentCanvas.SetupGraphicsForAnnotationRotation(pGraphics, _captionAnnCount);

				if (null != _dragRichText)
				{
					BBPointF pointPdf = pDocumentCanvas.ScreenToPDF(EndPoint);

					//Update the transformation matrix so the caption stays with the mouse when rotation is changed.
					var centerDiff = new BBPointF(pointPdf.X - _captionGrabOffset.X, pointPdf.Y - _captionGrabOffset.Y);
					var matRotated = pDocumentCanvas.PDFToScreen(centerDiff);

					//Determine the text rotation that will draw
					BBMatrix MatRot = BBMatrix.Identity;
					float rotation = _captionAnnCount.Rotation;
					UpdateMatrixAndCaptionPos(pDocumentCanvas, rotation, _captionAnnCount.Rect, ref MatRot, ref matRotated);

					#region Scale Calculations

					//Calculate the new scale
					float scaleScreenX = docCtx.Scale * Mirilix.Framework.Redline.BaseScaleX;
					float scaleScreenY = docCtx.Scale * Mirilix.Framework.Redline.BaseScaleY;

					#endregion

					#region Transform Calculation

					// The matrix filled by UpdateMatrixAndCaptionPos is discarded here and rebuilt
					// from identity; only the adjusted matRotated position is kept.
					MatRot = BBMatrix.Identity;
					// Handle case of edge snapping first because DragCaptionRotation will be 0 in this case however we do not want the textbox to be rotated, just the captions
					if (DragCaptionRotation != 9999 && !IsDraggingSegmentText)
					{
						// Start with the inverse of the annot then add the painting rotation
						MatRot.RotateAt(360 - rotation + DragCaptionRotation, matRotated);
					}

					// Modify the data for drawing based on text flipping settings if necessary
					MeasurementHelpers.UpdateDraggingMatrixWithRotation(matRotated, IsDraggingSegmentText, _mouseTextCommand, _captionAnnCount.Page, MatRot);

					// Shifts the origin by half the scaled caption size so the caption is centered
					// on the cursor point. For example, a caption 40 wide at scale 2 is shifted 40
					// screen units left.
					MatRot.Translate(
									matRotated.X - _captionSize.Width / 2 * scaleScreenX,
									matRotated.Y - _captionSize.Height / 2 * scaleScreenY
									);

					MatRot.Scale(scaleScreenX, scaleScreenY);
					MatRot.Rotate(docCtx.Rotation);

					#endregion

					#region Draw

					pGraphics.MultiplyTransform(MatRot);
					var rect = new BBRectangleF(0, 0, _captionSize.Width, _captionSize.Height);
					// The caption is rendered in its own unscaled units; the scale in MatRot maps
					// it to screen size.
					_dragRichText.Render(pGraphics, rect, ARTRenderer.RenderModeEnu.RenderAppearance, ARTRenderer.DisplayModeEnu.DisplayNormal);

					#endregion
				}
				//Restore the old transform.
				pGraphics.Transform = BBOrig;
			}
			else
				base.Paint(pDocumentCanvas, pGraphics);
		}

		public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
		{
			DocumentContext docCtx = AApplicationBase.Core.ActiveDocumentContext as DocumentContext;
			if (docCtx == null)
				return;
			Annotation activeAnn = docCtx.ActiveAnnotation;
			_captionAnnCount = pAnnotation as AnnotationMeasureCount;

			// A caption drag needs Shift, no control point under the cursor, and a count
			// annotation. Otherwise the base tool gets the click.
			if (SHIFTDown
				&& TryGetControlPoint(pAnnotation, (BBPointF)e.Location) == null
				&& _captionAnnCount != null)
			{
				if (!ValidateSecurity(_captionAnnCount.Document.DocSecurityFlags) ||
					!ValidateSecurityMoveCaption(_captionAnnCount))
				{                    
					// Without permission, interaction falls back to the default, and the base tool
					// does not get the click either.
					AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
					return;
				}
				BBPoint iPoint = e.Location;
				BBPointF pointPdf = DocumentCanvas.ScreenToPDF((BBPointF)iPoint);

				if (null != _captionAnnCount.TextRegion && _captionAnnCount.TextRegion.HitTest(pointPdf))
				{
					// We want to use _mouseTextCommand instead of CaptionPosFlags since we might not always be editing the main segment
					_captionAnnCount.UpdateMouseText(pointPdf);

					_dragRichText = _captionAnnCount.DragRichText;
					MeasurementHelpers.UpdateDragCommand(pointPdf, _captionAnnCount.RichText, _captionAnnCount.TextData, _captionAnnCount,
									  ref _mouseTextCommand, ref _mouseSegmentIndex);
					if (null != _dragRichText)
					{
						_movingCaption = true;
						_captionAnnCount.Moving = true;

						// Find the absolute size of the _dragRichText to ensure the correct drawing location, this will
						// be offset by the _captionGrabOffset
						var drawingRect = new BBRectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);
						var deviceRenderer = new DeviceRTRenderer(_dragRichText, drawingRect,
																  ARTRenderer.DisplayModeEnu.DisplayNormal,
																  ARTRenderer.WordWrapModeEnu.NoWordWrap);
						_captionSize = deviceRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.NoWordWrap);

						// Need this offset to not move the caption if we just click instead of dragging
						// Get the caption position based on mouse position
						var captionPos = MeasurementHelpers.GetDragCaptionPosition(_mouseSegmentIndex, _captionAnnCount,
																_captionAnnCount.CaptionPosition, _mouseTextCommand);

						// This is how much the mouse position wants to change the caption position based on a click
						// This is not technically correct when we're editing a segment, but the drag caption position 
						// gets recalculated later when we rebuild the annot
						_captionGrabOffset = new BBPointF(pointPdf.X - captionPos.X, pointPdf.Y - captionPos.Y);

						// Start and end points are both set to the click, so a click with no drag
						// gives zero movement.
						StartPoint = (BBPointF)iPoint;
						EndPoint = (BBPointF)iPoint;
						return;
					}
				}
			}

			base.MouseDownLeft(e, pAnnotation);
		}

		public override void MouseDragged(BBMouseEventArgs e, Annotation pAnnotation)
		{
			if (_movingCaption)
			{
				var Invalid = GetMouseMoveLeftInvalidRect(e, BBPointF.Empty);
				DocumentCanvas.RefreshFromInteraction((BBRectangleF)Invalid);
			}
			else
				base.MouseDragged(e, pAnnotation);
		}

		protected override void InputUp(BBMouseEventArgs e, Annotation pAnnotation)
		{
			if (_movingCaption)
			{
				EndPoint = (BBPointF)e.Location;
				_movingCaption = false;
				_captionAnnCount.Moving = false;

				//Get the pdf space pixel offset of the caption.
				var iOffset = GetCaptionOffset(_captionAnnCount, _captionAnnCount.CaptionPositionDefault, false);

				// For custom counts the offset comes from the dropped PDF point minus the grab
				// offset, relative to CaptionPositionDefault, rather than from GetCaptionOffset.
				if (_captionAnnCount.CountStyle == MeasureCountStyleEnum.Custom)
				{
					// In the custom case, top left corner is (0, 0) so we need to instead subtract the caption position default
					// Also, for whatever reason, here _captionGrabOffset acts differently than in all other markups so we need
					// to manually do the calculation instead
					var iPointPdf = DocumentCanvas.ScreenToPDF(EndPoint);
					var iOffsetPdf = new BBPointF(iPointPdf.X - _captionGrabOffset.X, iPointPdf.Y - _captionGrabOffset.Y);
					var positionDefault = _captionAnnCount.CaptionPositionDefault;
					iOffset = new BBPointF(iOffsetPdf.X - positionDefault.X, iOffsetPdf.Y - positionDefault.Y);
				}

				//Determine if we need to update the CaptionOffset.
				float iDiffX = Math.Abs(iOffset.X - _captionAnnCount.CaptionOffset.X);
				float iDiffY = Math.Abs(iOffset.Y - _captionAnnCount.CaptionOffset.Y);
				// Changes of 0.01 PDF units or less count as a plain click. The annotation is left
				// unedited and the base tool handles the release.
				if (iDiffX > 0.01 || iDiffY > 0.01)
				{
					_captionAnnCount.Edit();
					_captionAnnCount.UpdateTextOffset(iOffset, IsDraggingSegmentText, _mouseSegmentIndex);
					_captionAnnCount.Rebuild();
					_captionAnnCount.EndMove();
					// The reference is cleared only on the edit path. After a plain click it still
					// refers to the last annotation.
					_captionAnnCount = null;
					MovingCaptionInputUpHelper();
				}
				else
					base.InputUp(e, pAnnotation);

				DocumentCanvas.RefreshFromInteraction();
			}
			else
				base.InputUp(e, pAnnotation);
		}

		public override void TouchMoveControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
		{
			AnnotationMeasureCount pAnnotation = pControlPoint.Annotation as AnnotationMeasureCount;
			// The point is invalidated before and after the move so both the old and the new
			// symbol outlines are covered.
			InvalidatePoint(pAnnotation);
			m_oPDFPoint = this.DocumentCanvas.ScreenToPDF(pScreenPoint);
			InvalidatePoint(pAnnotation);
			DocumentCanvas.RefreshFromInteraction();		 
		}

		void InvalidatePoint(AnnotationMeasureCount pAnnotation)
		{
			var points = AnnotationMeasureCount.BuildPoints(
				pAnnotation.CountStyle,
				this.m_oPDFPoint,
				pAnnotation.Scale,
				pAnnotation.Page.Rotate, null);

			BBRectangleF rect = GraphicUtil.FindBoundingBoxPoints(points);

			// The inflated screen rectangle is not used.
			DocumentCanvas.PDFToScreen(rect).Inflate(2, 2);
		}

		public override void TouchUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
		{
			AnnotationMeasureCount pAnnotation = pControlPoint.Annotation as AnnotationMeasureCount;
			// Edit, change, then Rebuild is the order used for every annotation change here.
			pAnnotation.Edit();
			pAnnotation.Center = this.DocumentCanvas.ScreenToPDF(pScreenPoint);
			pAnnotation.Rebuild();
			RedrawSelectedAnnotation();      
		}

		public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
		{
			var BBOrig = pGraphics.Transform;
			var oCanvas = this.DocumentCanvas;
			AnnotationMeasureCount pAnn = pControlPoint.Annotation as AnnotationMeasureCount;
			DocumentContext pDocCtx = oCanvas.DocumentContext as DocumentContext;
			try
			{
				// Custom counts have no point list to preview. The annotation itself is drawn
				// instead, shifted by the drag distance.
				if (pAnn.IsCustom)
				{
					// update the snap contents widget
					AApplicationBase.Core.UnitsManager.DrawSnapContentWidget(DocumentCanvas, pGraphics);

					// This is for the custom polygon count. Before, there was the bug where if the imported PDF had been rotated,
					// the drag indicator outline would be drawn incorrectly. To fix this, we draw a copy of the polygon with
					// the same style to preview it (it would be complicated to redraw the original in the correct spot because
					// we don't have its points yet). We used to just draw with low opacity, but now we move the points such that 
					// they stay positioned where they used to before the rotation flip/change was made since that makes more
					// sense for editing
					var startPoint = StartPoint;
					var endPoint = EndPoint;
					var translatePoint = new BBPointF(startPoint.X - endPoint.X, startPoint.Y - endPoint.Y);

					// Moves the drawing by end minus start, so the preview follows the drag. For
					// example, a drag from (10,10) to (30,15) translates by (20,5).
					pGraphics.TranslateTransform(-translatePoint.X, -translatePoint.Y);

					pGraphics.TranslateTransform(pDocCtx.ScreenOffset.X, pDocCtx.ScreenOffset.Y);

					var scale = Mirilix.Framework.Redline.BaseScaleX * pDocCtx.Scale;
					var degree = pDocCtx.Rotation;

					BBMatrix matrixOri = pGraphics.Transform;
					pAnn.Page.Annotations.Draw(pGraphics, BBRectangleF.Empty, degree, scale, Mirilix.Framework.Redline.BaseScaleX, pAnn, false);
					// The early return still passes through finally, which restores the original
					// transform anyway.
					pGraphics.Transform = matrixOri;
					return;
				}
				// For built-in styles the preview is the symbol outline rebuilt around m_oPDFPoint
				// and filled with the annotation's interior colour.
				var points = AnnotationMeasureCount.BuildPoints(pAnn.CountStyle, this.m_oPDFPoint, pAnn.Scale, pAnn.Page.Rotate, null);

				for (int i = 0; i < points.Count; i++)
				{
					points[i] = oCanvas.PDFToScreen(points[i]);
				}

				var oPath = pGraphics.CreateGraphicsPath();
				oPath.AddLines(points.ToArray());

				pGraphics.FillColor = pAnn.InteriorColor;
				pGraphics.FillPath(oPath);
				oPath.Dispose();
			}
			finally
			{
				pGraphics.Transform = BBOrig;
			}
		}

		#endregion

		#region Private Functions
		float DragCaptionRotation
		{
			// When a segment's text is being dragged, its rotation is inverted (360 - r);
			// otherwise the annotation's caption rotation is used.
			get { return IsDraggingSegmentText ? 360 - _mouseTextCommand.Rotation : _captionAnnCount.CaptionRotation; }
		}
		#endregion
	}
}
