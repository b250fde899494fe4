/*
 * Extends polygon editing for perimeter measurement annotations so that a shift-press on the
 * caption text, away from any control point, drags the caption instead of the shape. MouseDownLeft
 * starts the drag and records the grab offset, and MouseDragged passes the pointer to
 * DoMouseMoveLeft. Paint draws the dragged text, and InputUp commits new text offsets only after
 * the minimum move distance. _movingCaption and _captionAnnPerimeter carry the drag across these
 * calls; everything else goes to the base class.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Fonts.TextData.TextCommand;
using static Mirilix.PDF.MeasurementHelpers;
using Mirilix.PDF.PDFGraphics.Rendering;
using ValviDor.Model.Core.Interfaces;

namespace PlatformCommon
{
	public class EditMeasurePerimeter : EditPolyBase
	{
		/// <summary>
		/// True from a shift-press on the caption until release; it switches Paint, InputUp and
		/// MouseDragged into caption-drag mode.
		/// </summary>
		bool _movingCaption = false;

		AnnotationMeasurePerimeter _captionAnnPerimeter;

		/// <summary>
		/// Holds the last annotation pressed. When a press lands on a different one, the
		/// per-segment drag lists are cleared so indices from the old shape are not reused.
		/// </summary>
		Annotation _annotation = null;

		public EditMeasurePerimeter(string pKey, ISetMeasurementInteractor pSetMeasurementsInteractor) : base(pKey, pSetMeasurementsInteractor)
			{
				_annotation = null;
			}

		float DragCaptionRotation
		{
			// While a segment label is dragged, the text command rotation is inverted (90 becomes
			// 270); otherwise the caption's own rotation is used.
			get { return IsDraggingSegmentText ? 360 - _mouseTextCommand.Rotation : _captionAnnPerimeter.CaptionRotation; }
		}

		public override void Paint (IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			if (_movingCaption)
			{
				var documentContext = AApplicationBase.Core.ActiveDocumentContext;

				if (documentContext == null)
					return;

				var graphicsTransform = pGraphics.Transform;

				pDocumentCanvas.SetupGraphicsForAnnotationRotation (pGraphics, _captionAnnPerimeter);

				// Each tuple paints from the same saved transform, so the transform is restored
				// and the rotation set up again after every DoPaint.
				if (_dragRichText != null)
				foreach (var tuple in GetMouseDragInfo ())
				{
					DoPaint(pDocumentCanvas, pGraphics, documentContext, tuple.Item1, tuple.Item2, _captionAnnPerimeter, _captionAnnPerimeter.CaptionPosition,
						_captionAnnPerimeter.Rotation, DragCaptionRotation, _captionAnnPerimeter.TextData, _captionAnnPerimeter.RichText, _movingCaption);
					pGraphics.Transform = graphicsTransform;
					pDocumentCanvas.SetupGraphicsForAnnotationRotation (pGraphics, _captionAnnPerimeter);
				}

				pGraphics.Transform = graphicsTransform;
			}
			else
			{
				base.Paint (pDocumentCanvas, pGraphics);
			}
		}

		public override void MouseDownLeft (BBMouseEventArgs e, Annotation pAnnotation)
		{
			var documentContext = AApplicationBase.Core.ActiveDocumentContext;

			if (documentContext == null)
				return;

			if (pAnnotation != _annotation)
			{
				_annotation = pAnnotation;
				_mouseSegmentIndices.Clear ();
				_mouseTextCommands.Clear ();
			}

			// Segment indices are refreshed on every press, whether or not it becomes a caption
			// drag.
			UpdateMouseSegmentIndices (e, pAnnotation);

			if  (SHIFTDown && this.TryGetControlPoint (pAnnotation, e.Location) == null)
			{
				_captionAnnPerimeter = pAnnotation as AnnotationMeasurePerimeter;

				if (_captionAnnPerimeter != null)
				{
					if (!base.ValidateSecurity (_captionAnnPerimeter.Document.DocSecurityFlags) || !ValidateSecurityMoveCaption (_captionAnnPerimeter))
					{
						// A press refused by security returns to the default interaction and skips
						// the base edit.
						AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction (false);
						return;
					}

					var mouseLocation = e.Location;
					BBPointF pdfLocation = DocumentCanvas.ScreenToPDF (mouseLocation);
					
					if (_captionAnnPerimeter.TextRegion != null && _captionAnnPerimeter.TextRegion.HitTest (pdfLocation))
					{
						_captionAnnPerimeter.UpdateMouseText(pdfLocation);

						_dragRichText = _captionAnnPerimeter.DragRichText;
						MeasurementHelpers.UpdateDragCommand (pdfLocation, _captionAnnPerimeter.RichText, _captionAnnPerimeter.TextData, _captionAnnPerimeter, ref _mouseTextCommand, ref _mouseSegmentIndex);
						
						if (_dragRichText != null)
						{
							_movingCaption = true;
							_captionAnnPerimeter.Moving = true;

							this.UpdateCaptionSize (_captionAnnPerimeter.TextData, _captionAnnPerimeter.RichText);

							BBPointF dragPosition = MeasurementHelpers.GetDragCaptionPosition (_mouseSegmentIndex, _captionAnnPerimeter, _captionAnnPerimeter.CaptionPosition, _mouseTextCommand);
							// The grab offset keeps the text under the pointer: a click at (105,
							// 210) on a caption at (100, 200) stores (5, 10).
							_captionGrabOffset = new BBPointF (pdfLocation.X - dragPosition.X, pdfLocation.Y - dragPosition.Y);

							// Both points start at the press, in screen coordinates; InputUp later
							// sets EndPoint to the release point.
							StartPoint = mouseLocation;
							EndPoint = mouseLocation;
							
							// Returning here keeps the base class from starting a shape edit for
							// the same press.
							return;
						}
					}
				}
			}

			base.MouseDownLeft (e, pAnnotation);
		}
		
		protected override void InputUp (BBMouseEventArgs e, Annotation pAnnotation)
		{
			var documentContext = AApplicationBase.Core.ActiveDocumentContext;

			if (documentContext == null)
				return;

			if (_movingCaption)
			{
				EndPoint = e.Location;
				_movingCaption = false;
				_captionAnnPerimeter.Moving = false;
				BBPointF captionOffset = GetCaptionOffset (_captionAnnPerimeter, _captionAnnPerimeter.CaptionPositionDefault, IsDraggingSegmentText);
				
				// A drag shorter than the minimum distance leaves the text offsets unchanged, but
				// the move is still ended below.
				if (MovedMinimumDistance)
				{
					_captionAnnPerimeter.Edit ();
					
					foreach (var tuple in GetMouseDragInfo ())
					{
						_captionAnnPerimeter.UpdateTextOffset (captionOffset, IsDraggingSegmentText, tuple.Item1);
					}
					
					_captionAnnPerimeter.Rebuild ();
					
					_mouseSegmentIndices.Clear ();
					_mouseTextCommands.Clear ();
				}

				_captionAnnPerimeter.EndMove ();

				_captionAnnPerimeter = null;
				
				this.MovingCaptionInputUpHelper();
			}
			else
				base.InputUp(e, pAnnotation);
		}

		public override void MouseDragged (BBMouseEventArgs e, Annotation pAnnotation)
		{
			// With no caption annotation in hand, the move uses BBPointF.Empty as the caption
			// location.
			BBPointF location = _captionAnnPerimeter == null ? BBPointF.Empty : _captionAnnPerimeter.CaptionPosition;
			DoMouseMoveLeft (e, pAnnotation, _movingCaption, location);
			base.MouseDragged (e, pAnnotation);
		}

		void UpdateMouseSegmentIndices (BBMouseEventArgs e, Annotation pAnnotation)
		{
			var documentContext = AApplicationBase.Core.ActiveDocumentContext;

			if (documentContext == null)
				return;

			AnnotationMeasurePerimeter perimeter = pAnnotation as AnnotationMeasurePerimeter;

			// When the pressed annotation is not a perimeter, the document's active annotation is
			// tried instead; if neither is one, nothing is updated.
			if (perimeter == null)
				perimeter = documentContext.ActiveAnnotation as AnnotationMeasurePerimeter;

			if (perimeter == null)
				return;

			DoUpdateMouseSegmentIndices (perimeter, perimeter.RichText, perimeter.TextData, e.Location);
		}
	}
}
