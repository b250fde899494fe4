/*
 * Handles editing of a measured-area annotation. It adds three things to polygon editing:
 * Shift-dragging of the caption or segment text, checks that the outline and cutouts are drawn
 * correctly, and static helpers to hit-test and delete a cutout. MouseDownLeft with Shift held and
 * no control point under the pointer hit-tests the caption text and sets _movingCaption and the
 * grab offset. While that flag is set, Paint draws the dragged text and InputUp commits the new
 * offsets and clears the drag state. Otherwise every call goes to the base class. The checks
 * flatten the outer path (m_oPoints) and each cutout path (m_oPointsAlternate) into closed
 * polylines.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Apple.PDF;
using Mirilix.Apple.Resources;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Fonts.TextData;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Util;
using ValviDor.Model.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using static PlatformCommon.AApplicationBase;

namespace PlatformCommon
{
	public class EditMeasureArea : EditPolyBase
	{
		public EditMeasureArea(string pKey, ISetMeasurementInteractor pSetMeasurementsInteractor) : base(pKey, pSetMeasurementsInteractor)
		{
			// Setting _annotation to null means the first MouseDownLeft always counts as a new
			// annotation, which clears the recorded segment indices and text commands.
			_annotation = null;
		}

		/// <summary>
		/// Holds the annotation whose caption is under a Shift-click. MouseDownLeft sets it even
		/// when no drag starts, and InputUp sets it back to null after a caption move ends.
		/// </summary>
		AnnotationMeasureArea _captionAnnArea;
		/// <summary>
		/// True from a caption hit in MouseDownLeft until the next InputUp. It sends Paint and
		/// InputUp away from the base behaviour.
		/// </summary>
		private bool _movingCaption;
		/// <summary>
		/// The last annotation passed to MouseDownLeft. When it changes, the recorded drag segments
		/// and commands are cleared.
		/// </summary>
		private Annotation _annotation;

		public override void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			if (_movingCaption)
			{
				var dc = Core.ActiveDocumentContext;
				if (dc == null)
					return;

				// The original matrix is saved so it can be put back after the rotated caption
				// drawing.
				var prevMatrix = pGraphics.Transform;
				pDocumentCanvas.SetupGraphicsForAnnotationRotation(pGraphics, _captionAnnArea);

                if (_dragRichText != null)
                {
                    // Each recorded drag entry (segment index and text command) is drawn at its
                    // own position with DoPaint.
                    foreach (var indexAndCommand in GetMouseDragInfo())
                    {
                        DoPaint(pDocumentCanvas, pGraphics, dc, indexAndCommand.Item1, indexAndCommand.Item2,
                                _captionAnnArea,
                                _captionAnnArea.CaptionPosition,
                                _captionAnnArea.Rotation,
                                DragCaptionRotation,
                                _captionAnnArea.TextData,
                                _captionAnnArea.RichText,
                                _movingCaption);

                        // Reset and reapply the rotation after each entry, so every entry starts
                        // from the same rotated transform rather than from one left by the
                        // previous DoPaint call.
                        pGraphics.Transform = prevMatrix;
                        pDocumentCanvas.SetupGraphicsForAnnotationRotation(pGraphics, _captionAnnArea);
                    }
                }          
				// Restore the unrotated transform so later painting is not affected.
				pGraphics.Transform = prevMatrix;
			}
			else
			{
				base.Paint(pDocumentCanvas, pGraphics);
			}
		}

		public override void MouseDragged(BBMouseEventArgs e, Annotation pAnnotation)
		{
			// Use Empty when no caption is tracked, so DoMouseMoveLeft always gets a position
			// together with the moving flag.
			var captionPos = _captionAnnArea == null ? BBPointF.Empty : _captionAnnArea.CaptionPosition;
			DoMouseMoveLeft(e, pAnnotation, _movingCaption, captionPos);
			base.MouseDragged(e, pAnnotation);
		}

		protected override void InputUp(BBMouseEventArgs e, Annotation pAnnotation)
		{
			var dc = Core.ActiveDocumentContext;
			if (dc == null)
				return;

			if (_movingCaption)
			{
				// The release location becomes EndPoint before the minimum-distance check below.
				EndPoint = e.Location;
				_movingCaption = false;
				_captionAnnArea.Moving = false;
                // The offset is measured from CaptionPositionDefault and taken before Edit.
                var captionOffset = GetCaptionOffset(_captionAnnArea, _captionAnnArea.CaptionPositionDefault, IsDraggingSegmentText);

				// If the pointer did not move far enough, nothing is committed. The Moving flag is
				// still cleared and EndMove still runs, but the recorded indices and commands are
				// kept.
				if (MovedMinimumDistance)
				{
					// Edit comes before the offset updates and Rebuild after them. The same offset
					// is applied for each recorded segment index.
					_captionAnnArea.Edit();
                    foreach (var indexAndCommand in GetMouseDragInfo())
                    {
                        _captionAnnArea.UpdateTextOffset(captionOffset, IsDraggingSegmentText, indexAndCommand.Item1);
                    }    
                
					_captionAnnArea.Rebuild();
                    // The lists are cleared only after a committed move, so the next drag starts
                    // with no entries.
                    _mouseSegmentIndices.Clear();
                    _mouseTextCommands.Clear();
				}

				// Runs whether or not the move was committed, ending the caption move and
				// releasing the tracked annotation.
				_captionAnnArea.EndMove();
				_captionAnnArea = null;
                MovingCaptionInputUpHelper();
			}
			else
			{
				base.InputUp(e, pAnnotation);
			}
		}

		/// <summary>
		/// The base checks run first, then self-crossing, then cutout containment. The first
		/// failure rejects the points.
		/// </summary>
		protected override bool ValidatePoints(AnnotationPolyBase pAnnPoly)
		{
			var bValid = base.ValidatePoints(pAnnPoly);
			if (!bValid)
				return false;

			if (CheckForLineCrossing())
				return false;

			if (!CheckAreaContainsCutouts())
				return false;

			return true;
		}

		/// <summary>
		/// After the base class moves the point, an invalid shape (crossing lines, or a cutout
		/// outside the outer path) undoes the move. The matching path item is copied from the
		/// annotation back into the working path.
		/// </summary>
		public override void TouchMoveControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
		{
			base.TouchMoveControlPoint(pControlPoint, pScreenPoint);

			if (CheckForLineCrossing() || !CheckAreaContainsCutouts())
			{
				var annPoly = pControlPoint.Annotation as AnnotationPolyBase;

				int nControlPointIndex;
				if (pControlPoint is ControlPointHandleBar)
				{
					var handleBar = pControlPoint as ControlPointHandleBar;
					// A handle bar is located by the index of the control point it refers to.
					nControlPointIndex = annPoly.ControlPoints.IndexOf(handleBar.Reference);
				}
				else
				{
					nControlPointIndex = annPoly.ControlPoints.IndexOf(pControlPoint);
				}

				if (nControlPointIndex >= 0)
				{
					List<PolyPointItem> polyPointItems;
					int index;
					GetPath(nControlPointIndex, out polyPointItems, out index);

					List<PolyPointItem> polyPointItemsBackup;
					int pointIndex;
					annPoly.GetPath(nControlPointIndex, out polyPointItemsBackup, out pointIndex);

					// If either path or index cannot be found, the invalid move is left in place.
					if (polyPointItems == null || index < 0 || polyPointItemsBackup == null || pointIndex < 0)
						return;

					// Clone so the working path does not share its item with the annotation.
					polyPointItems[index] = polyPointItemsBackup[pointIndex].Clone();
					// The restored item's points are mapped through annPoly.ThroughTheAAMatrix
					// into the space of the working path.
					polyPointItems[index].ProcessPoints(pPoint => annPoly.ThroughTheAAMatrix(pPoint));
					DocumentCanvas.RefreshFromInteraction();
				}
			}
		}

		/// <summary>
		/// Returns true when there are no cutouts. Otherwise every vertex of each flattened cutout
		/// must be inside the flattened outer polygon, or lie on one of its edges, including the
		/// closing edge from the last point back to the first.
		/// </summary>
		private bool CheckAreaContainsCutouts()
		{
			if (m_oPointsAlternate == null)
				return true;

			var pointsBigger = GraphicUtil.FlattenCurve(m_oPoints, CurveToleranceQuality.Optimal);
			foreach (var points in m_oPointsAlternate)
			{
				var pointsSmaller = GraphicUtil.FlattenCurve(points, CurveToleranceQuality.Optimal);
				foreach (var testPt in pointsSmaller)
				{
					if (!GraphicUtil.Contains(pointsBigger, testPt))
					{
						var bOnBoundaryLine = false;
						for (var i = 0; i < pointsBigger.Count; i++)
						{
							// Example: outer square (0,0)-(10,10) and cutout vertex (10,5). If
							// Contains rejects it, the edge (10,0)-(10,10) contains it, so it is
							// accepted.
							if ((bOnBoundaryLine = GraphicUtil.SegmentContainsPoint(pointsBigger[i], pointsBigger[(i + 1) % pointsBigger.Count], testPt)))
								break;
						}

						if (!bOnBoundaryLine)
							return false;
					}
				}
			}
			return true;
		}

		private bool CheckForLineCrossing()
		{
			// Flattening turns curves into straight segments so the line-crossing tests can work
			// on polylines.
			var pointsOuter = GraphicUtil.FlattenCurve(m_oPoints, CurveToleranceQuality.Optimal);

			if (CheckInternalCrossing(pointsOuter))
				return true;

			// inner
			if (m_oPointsAlternate != null)
			{
				var pointsInner = new List<List<BBPointF>>();
				foreach (var points in m_oPointsAlternate)
					pointsInner.Add(GraphicUtil.FlattenCurve(points, CurveToleranceQuality.Optimal));

				foreach (var points in pointsInner)
				{
					if (CheckInternalCrossing(points))
						return true;
				}

				// lets check potential interlacing
				pointsInner.Insert(0, pointsOuter);

				for (var i = 0; i < pointsInner.Count; i++)
				{
					for (var j = i + 1; j < pointsInner.Count; j++)
					{
						if (CheckMultipleCrossing(pointsInner[i], pointsInner[j]))
							return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Tests every pair of edges i&lt;j of one closed polyline. The modulo index makes the last
		/// edge wrap around to the first point.
		/// </summary>
		private bool CheckInternalCrossing(List<BBPointF> pPoints)
		{
			var pt = BBPointF.Empty;

			var pointCount = pPoints.Count;
			for (var i = 0; i < pointCount; i++)
			{
				for (var j = i + 1; j < pointCount; j++)
				{
					if (GraphicUtil.LinesCross(pPoints[i], pPoints[(i + 1) % pointCount], pPoints[j], pPoints[(j + 1) % pointCount], ref pt))
					{
						// check that point of crossing is not the same as any point on the polyline, which could be legit
						if (pt != pPoints[i] && pt != pPoints[(i + 1) % pointCount])
							return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Tests every edge of one closed polyline against every edge of another. Only a proper
		/// crossing counts: a touch at any of the four endpoints or a collinear overlap is ignored.
		/// </summary>
		private bool CheckMultipleCrossing(List<BBPointF> pPoints1, List<BBPointF> pPoints2)
		{
			var pt = BBPointF.Empty;

			for (var i = 0; i < pPoints1.Count; i++)
			{
				for (var j = 0; j < pPoints2.Count; j++)
				{
					var pt1 = pPoints1[i];
					var pt2 = pPoints1[(i + 1) % pPoints1.Count];
					var pt3 = pPoints2[j];
					var pt4 = pPoints2[(j + 1) % pPoints2.Count];

					if (GraphicUtil.LinesCross(pt1, pt2, pt3, pt4, ref pt))
					{
						if (GraphicUtil.ComparePoints(pt, pt1) || GraphicUtil.ComparePoints(pt, pt2) || GraphicUtil.ComparePoints(pt, pt3) || GraphicUtil.ComparePoints(pt, pt4))
							continue;

						if (GraphicUtil.IsCollinear(new BBPointF[] { pt1, pt2, pt3, pt4 }))
							continue;

						return true;
					}
				}
			}

			return false;
		}

        /// <summary>
        /// Uses the same lock, read-only and comment-permission guards as DeleteCutout. It returns
        /// true at the first cutout bezier segment, closing segment included, that lies within the
        /// pick distance of the point.
        /// </summary>
        public static bool CanDeleteCutout(IDocumentCanvas pDocumentCanvas, AnnotationMeasureArea pAnnMeasureArea, BBPointF pPDFPoint)
        {
            if (pAnnMeasureArea.Locked || pAnnMeasureArea.ReadOnly)
                return false;

            if (!pAnnMeasureArea.Document.DocSecurityFlags.CanComment)
                return false;

            var alternatePaths = pAnnMeasureArea.AlternatePaths;
            if (alternatePaths == null)
                return false;

            var dc = pDocumentCanvas.DocumentContext as DocumentContext;
            if (dc == null)
                return false;

            // The pick tolerance grows with the document scale, so it follows the zoom level.
            var fAdjustedPick = dc.Scale * Mirilix.Framework.Redline.BaseScaleX;

            float fParam;
            // The PDF point is mapped back through the annotation's matrix so it is in the same
            // space as the stored path points.
            var pPdfPoint = pAnnMeasureArea.BackThroughTheAAMatrix(pPDFPoint);

            foreach (var altPolyPointItems in alternatePaths)
            {
                var nCount = altPolyPointItems.Count;
                for (var i = 1; i < nCount; i++)
                {
                    var ppii0 = altPolyPointItems[i - 1];
                    var ppii1 = altPolyPointItems[i];
                    if (GraphicUtil.TryFindNearestPointOnBezier(ppii0.Point, ppii0.ControlPointNext, ppii1.ControlPointPrev, ppii1.Point, pPdfPoint, 10f, fAdjustedPick, out fParam))
                    {
                        return true;
                    }
                }

                // last part of bezier
                var ppiiLast = altPolyPointItems[nCount - 1];
                var ppiiFirst = altPolyPointItems[0];
                if (GraphicUtil.TryFindNearestPointOnBezier(ppiiLast.Point, ppiiLast.ControlPointNext, ppiiFirst.ControlPointPrev, ppiiFirst.Point, pPdfPoint, 10f, fAdjustedPick, out fParam))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks for the same segment as CanDeleteCutout, but records the index of the first cutout
        /// that is hit and removes it.
        /// </summary>
        public static bool DeleteCutout(IDocumentCanvas pDocumentCanvas, AnnotationMeasureArea pAnnMeasureArea, BBPointF pPDFPoint)
        {
            if (pAnnMeasureArea.Locked || pAnnMeasureArea.ReadOnly)
                return false;

            if (!pAnnMeasureArea.Document.DocSecurityFlags.CanComment)
                return false;

            var arrAlternatePaths = pAnnMeasureArea.AlternatePaths;
            if (arrAlternatePaths == null)
                return false;

            var dc = pDocumentCanvas.DocumentContext as DocumentContext;
            int nPathIndexToDelete = -1;

            var fAdjustedPick = dc.Scale * Mirilix.Framework.Redline.BaseScaleX;
            var pPdfPoint = pAnnMeasureArea.BackThroughTheAAMatrix(pPDFPoint);

            for (var j = 0; j < arrAlternatePaths.Count; j++)
            {
                var altPolyPointItems = arrAlternatePaths[j];

                float fParam;
                var nCount = altPolyPointItems.Count;
                for (var i = 1; i < nCount; i++)
                {
                    var ppii0 = altPolyPointItems[i - 1];
                    var ppii1 = altPolyPointItems[i];
                    if (GraphicUtil.TryFindNearestPointOnBezier(ppii0.Point, ppii0.ControlPointNext, ppii1.ControlPointPrev, ppii1.Point, pPdfPoint, 10f, fAdjustedPick, out fParam))
                    {
                        nPathIndexToDelete = j;
                        break;
                    }
                }

                // Once the inner loop finds a hit, leave the outer loop too and skip that cutout's
                // closing segment.
                if (nPathIndexToDelete >= 0)
                    break;

                // last part of bezier
                var ppiiLast = altPolyPointItems[nCount - 1];
                var ppiiFirst = altPolyPointItems[0];
                if (GraphicUtil.TryFindNearestPointOnBezier(ppiiLast.Point, ppiiLast.ControlPointNext, ppiiFirst.ControlPointPrev, ppiiFirst.Point, pPdfPoint, 10f, fAdjustedPick, out fParam))
                {
                    nPathIndexToDelete = j;
                    break;
                }
            }

            if (nPathIndexToDelete >= 0)
            {
                // Begin and End are paired through try/finally, so the batch is closed even if the
                // edit throws. Edit, removal, ReformatMeasure(false) and Rebuild all happen inside
                // the batch.
                try
                {
                    Mirilix.Framework.Redline.Core.BatchAnnotationManager.Begin(pAnnMeasureArea.Document, Resources.StrDeleteCutout);
                    pAnnMeasureArea.Edit();
                    pAnnMeasureArea.AlternatePaths.RemoveAt(nPathIndexToDelete);
                    pAnnMeasureArea.ReformatMeasure(false);
                    pAnnMeasureArea.Rebuild();
                }
                finally
                {
                    Mirilix.Framework.Redline.Core.BatchAnnotationManager.End(pAnnMeasureArea.Document);
                }
				// The canvas is refreshed only after a cutout has been removed.
				pDocumentCanvas.RefreshFromInteraction();
                return true;
            }

            return false;
        }

		public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
		{
			var dc = Core.ActiveDocumentContext;
			if (dc == null)
				return;

            // A different annotation than last time clears the recorded drag entries before new
            // ones are collected.
            if (pAnnotation != _annotation)
            {
                _annotation = pAnnotation;
                _mouseSegmentIndices.Clear();
                _mouseTextCommands.Clear();
            }

            UpdateMouseSegmentIndices(e, pAnnotation);

			// A control point is looked up only while Shift is held. Shift on a control point
			// falls through to the base edit.
			var cp = SHIFTDown ? TryGetControlPoint(pAnnotation, e.Location) : null;
			if (SHIFTDown && cp == null)
			{
				// Check if in caption
				_captionAnnArea = pAnnotation as AnnotationMeasureArea;
				if (_captionAnnArea != null)
				{
					var point = new BBPoint(e.X, e.Y);
					var pdfPoint = DocumentCanvas.ScreenToPDF(point);

                    if (!ValidateSecurity(_captionAnnArea.Document.DocSecurityFlags) || !ValidateSecurityMoveCaption(_captionAnnArea))
                    {
                        // If security blocks the edit, the default interaction is restored and the
                        // base handler is skipped.
                        Core.InputManagerInterface.SetDefaultInteraction(false);
                        return;
                    }
                    
					if (_captionAnnArea.TextRegion.HitTest(pdfPoint))
					{
						_captionAnnArea.UpdateMouseText(pdfPoint);
						_dragRichText = _captionAnnArea.DragRichText;
						// Fills _mouseTextCommand and _mouseSegmentIndex by reference for the text
						// under the pointer.
						MeasurementHelpers.UpdateDragCommand(pdfPoint, _captionAnnArea.RichText, _captionAnnArea.TextData, _captionAnnArea, ref _mouseTextCommand, ref _mouseSegmentIndex);

						if (_dragRichText != null)
						{
							_movingCaption = true;
							_captionAnnArea.Moving = true;
							UpdateCaptionSize(_captionAnnArea.TextData, _captionAnnArea.RichText);

							var captionPosition = MeasurementHelpers.GetDragCaptionPosition(_mouseSegmentIndex, _captionAnnArea, _captionAnnArea.CaptionPosition, _mouseTextCommand);
							// Records where inside the caption the pointer took hold. Example:
							// pointer (105,52) and caption (100,50) give (5,2).
							_captionGrabOffset = new BBPointF(pdfPoint.X - captionPosition.X, pdfPoint.Y - captionPosition.Y);

							// Both points start at the press location. The return skips the base
							// class, so no polygon edit begins.
							StartPoint = point;
							EndPoint = point;
							return;
						}
					}
				}
			}

			// Reached without Shift, on a control point, for an annotation of another type, or
			// when no draggable text was hit.
			base.MouseDownLeft(e, pAnnotation);
		}

		private float DragCaptionRotation
		{
			// Segment text uses 360 minus the command's rotation (30 becomes 330). Otherwise the
			// caption rotation is used.
			get { return IsDraggingSegmentText ? 360 - _mouseTextCommand.Rotation : _captionAnnArea.CaptionRotation; }
		}

        /// <summary>
        /// Falls back to the document's active annotation when the given one is not a measured
        /// area. Nothing happens if neither is.
        /// </summary>
        private void UpdateMouseSegmentIndices(BBMouseEventArgs e, Annotation pAnnotation)
        {
            var dc = Core.ActiveDocumentContext;
            if (dc == null)
                return;

            var annotation = pAnnotation as AnnotationMeasureArea;
            if (annotation == null)
                annotation = dc.ActiveAnnotation as AnnotationMeasureArea;
            if (annotation == null)
                return;

            DoUpdateMouseSegmentIndices(annotation, annotation.RichText, annotation.TextData, e.Location);
        }
	}
}
