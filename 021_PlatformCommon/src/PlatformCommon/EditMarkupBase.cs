/*
 * Handles mouse and touch gestures that edit markup annotations already on the page: dragging a
 * whole selection, dragging control points (single handles, group scale handles and rotation
 * handles) and dragging measurement caption text. A press goes through ClickOrTouch, which
 * captures the working annotation set, the primary annotation, any hit control point and the start
 * point. Drags update EndPoint and either preview a body move or route to the control point
 * handlers. The release (InputUp) commits the change inside a batch transaction, or runs the
 * single-click path when the pointer barely moved. Paint draws the live preview from the same
 * shared state (ActiveAnnotations, ControlPoint, StartPointPDF/EndPointPDF, GroupRect,
 * CachedScreenPoint), and subclasses supply per-type handle behavior through the virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.View.Input;
using Mirilix.PDF;
using static Mirilix.PDF.Adapter.Adapters;
using Mirilix.PDF.Adapter.Views;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Controllers.AnnotationControllers;
using Mirilix.PDF.CoreTypesCore;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.Fonts.RichText.Renderers;
using Mirilix.PDF.Fonts.TextData;
using Mirilix.PDF.Fonts.TextData.TextCommand;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Security;
using Mirilix.PDF.Util;
using Mirilix.Core.Application;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Framework.Views;
using Mirilix.Framework;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Utils;

namespace PlatformCommon
{
	/// <summary>
	/// Base interaction for editing placed markups; the gesture state below lives only between a
	/// press and the matching release or Reset.
	/// </summary>
	public class EditMarkupBase :AInteractionBase
	{
		/// <summary>
		/// Backing field for PlatformPolicy; stays null until the first pan, then holds the policy
		/// created for this interaction.
		/// </summary>
		private IEditMarkupPolicy m_oPolicy;
		/// <summary>
		/// Segment indices picked for a multi-segment caption drag; DoUpdateMouseSegmentIndices
		/// keeps this list the same length as _mouseTextCommands so GetMouseDragInfo can pair them
		/// by position.
		/// </summary>
		protected List<int> _mouseSegmentIndices;
		/// <summary>
		/// Text command under the mouse for a single-segment caption drag; paired with
		/// _mouseSegmentIndex when no multi-selection exists.
		/// </summary>
		protected APDFTextCommand _mouseTextCommand;
		/// <summary>
		/// Text commands matching _mouseSegmentIndices one for one, in the same order.
		/// </summary>
		protected List<APDFTextCommand> _mouseTextCommands;

		// currently being modified index from _mouseSegmentIndices and _mouseTextCommands and the true
		// index in the markup's data
		protected int _mouseSegmentIndex;
		/// <summary>
		/// Subtracted from the mouse PDF point in GetCaptionOffset and GetTextRect, so the caption
		/// keeps its position relative to the point where it was grabbed.
		/// </summary>
		protected BBPointF _captionGrabOffset;
		/// <summary>
		/// Rich text of the dragged caption; cleared in the constructor.
		/// </summary>
		protected PDFRichText _dragRichText;
		/// <summary>
		/// Largest width and largest height over all dragged caption segments, computed by
		/// UpdateCaptionSize and used by GetTextRect to size the invalidation rectangle.
		/// </summary>
		protected BBSizeF _captionSize;

		/// <summary>
		/// Puts every piece of gesture state into its idle value; _mouseSegmentIndex of -1 makes
		/// IsDraggingSegmentText false.
		/// </summary>
		public EditMarkupBase(string pKey)
			: base(pKey)
		{
			ActiveAnnotations = null;
			PrimaryAnnotation = null;
			ControlPoint = null;
			// The StartPoint setter converts through the canvas, so StartPointPDF receives the PDF
			// image of the empty screen point.
			StartPoint = BBPoint.Empty;
			ItemCopied = false;
			Moving = false;
			GroupRect = BBRectangleF.Empty;
			ControlPointRender = new ControlPointRenderer();
			CanSingleClick = true;
			_mouseSegmentIndex = -1;
			_mouseSegmentIndices = new List<int>();
			_mouseTextCommand = null;
		    _mouseTextCommands = new List<APDFTextCommand>();
		    _dragRichText = null;
		}

		/// <summary>
		/// Copy of the selection taken at press time and sorted by annotation index; null means no
		/// gesture is in progress, and most handlers check for that first.
		/// </summary>
		protected List<Annotation> ActiveAnnotations { get; set; }

		/// <summary>
		/// The annotation that was under the pointer at press time; its nearest control point
		/// anchors snapping and the move offset.
		/// </summary>
		protected Annotation PrimaryAnnotation { get; set; }

		/// <summary>
		/// Non-null while a handle is being dragged, so drags and the release edit that handle
		/// instead of moving the markup.
		/// </summary>
		public ControlPoint ControlPoint { get; set; }

		/// <summary>
		/// Press position kept in PDF space; the StartPoint property converts it to screen space on
		/// each read.
		/// </summary>
		protected BBPointF StartPointPDF { get; set; }

		/// <summary>
		/// Current drag position in PDF space, exposed through EndPoint in screen space.
		/// </summary>
		protected BBPointF EndPointPDF { get; set; }

		/// <summary>
		/// Added to the mouse X in MouseDragged and InputUp to get the handle's screen position;
		/// Reset returns it to 0.
		/// </summary>
		protected float ControlPointOffsetX { get; set; }

		/// <summary>
		/// Added to the mouse Y the same way as ControlPointOffsetX.
		/// </summary>
		protected float ControlPointOffsetY { get; set; }

		/// <summary>
		/// Set when CTRL was down at press and the clipboard copy succeeded; the release then
		/// pastes a copy instead of moving, and the originals are never flagged as moving.
		/// </summary>
		protected bool ItemCopied { get; set; }

		/// <summary>
		/// Becomes true on the first MoveMarkup call; IsMarkup reports it and DrawMoving draws only
		/// while it is set.
		/// </summary>
		private bool Moving { get; set; }

		/// <summary>
		/// Cleared at press time before a body drag.
		/// </summary>
		public BBPointF LastMovePoint { get; set; }

		/// <summary>
		/// Screen rectangle of the live group-scale preview; Empty when no group drag is active,
		/// which also turns off PaintControlPointGroup.
		/// </summary>
		protected BBRectangleF GroupRect { get; set; }

		/// <summary>
		/// Center of the group preview, used as the rotation pivot when painting it.
		/// </summary>
		private BBPointF GroupCenter { get; set; }

		/// <summary>
		/// Normalized group box captured when a group handle is pressed; its height to width ratio
		/// fixes the aspect used by GetShiftPointGroup.
		/// </summary>
		protected BBRectangleF GroupInitRect { get; set; }

		/// <summary>
		/// Last screen point of a rotation drag; Empty means there is no rotation preview to paint,
		/// and OnSHIFTChange replays it.
		/// </summary>
		protected BBPointF CachedScreenPoint { get; set; }

		/// <summary>
		/// Draws the selection outline during a body move.
		/// </summary>
		private ControlPointRenderer ControlPointRender { get; set; }

		/// <summary>
		/// True at press; cleared once the pointer moves 2 pixels or more, which stops InputUp from
		/// treating the release as a click.
		/// </summary>
		protected bool CanSingleClick { get; set; }

        /// <summary>
        /// Result of the last single-click handling in ModifyControlPoint, reported through
        /// SkipProcessMultiSelect.
        /// </summary>
        private bool m_bSkipProcessMultiSelect = false;
        public override bool SkipProcessMultiSelect { get { return m_bSkipProcessMultiSelect; } }

	    /// <summary>
	    /// Created on first use by the input manager, passing this interaction, then cached in
	    /// m_oPolicy.
	    /// </summary>
	    private IEditMarkupPolicy PlatformPolicy
	    {
	        get
	        {
	            if (m_oPolicy == null)
	            {
	                m_oPolicy = AApplicationBase.Core.InputManagerInterface.CreateEditMarkupPolicy(this);
	            }
	            return m_oPolicy;
	        }
	    }

		/// <summary>
		/// Tests the selection where it will land: each active rectangle is shifted by the drag
		/// displacement (EndPointPDF minus StartPointPDF) before testing it against pBBox. Example:
		/// a rect at (100,100) sized 50x20 with a drag from (10,10) to (40,25) is tested at
		/// (130,115). If no rectangle intersects, the result falls back to whether the end point
		/// lies inside pBBox; with no active set the result is false.
		/// </summary>
		public override bool IsMarkupIn3DContent(BBRectangleF pBBox)
		{
			var displacement = new BBPointF(EndPointPDF.X - StartPointPDF.X, EndPointPDF.Y - StartPointPDF.Y);
			if (ActiveAnnotations != null)
			{
				foreach (var annotationRect in from annotation in ActiveAnnotations
											  let annotationRect = annotation.Rect
											  select BBRectangleF.FromXYWH((annotationRect.X + displacement.X), (annotationRect.Y + displacement.Y), annotationRect.Width, annotationRect.Height))
				{
					if (pBBox.IntersectsWith(annotationRect))
					{
						return true;
					}
				}
				return pBBox.Contains(EndPointPDF);
			}
			return false;
		}

		public override bool SkipSetCursor
		{
			get { return true; }
		}

		/// <summary>
		/// Comparison for ActiveAnnotations.Sort, ordering by GetIndex ascending; when either
		/// argument is null it returns -1.
		/// </summary>
		private int AnnotationSortHelper(Annotation p1, Annotation p2)
		{
			if (p1 != null && p2 != null)
			{
				return p1.GetIndex().CompareTo(p2.GetIndex());
			}
			return -1;
		}

		/// <summary>
		/// Reports whether a body move is under way.
		/// </summary>
		public override bool IsMarkup
		{
			get { return Moving; }
		}

		/// <summary>
		/// Editing needs comment permission; null flags deny it.
		/// </summary>
		public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
		{
			return pDocSecurityFlags != null ? pDocSecurityFlags.CanComment : false;
		}

		/// <summary>
		/// Caption moves are refused on read-only or locked annotations; subclasses may widen the
		/// test.
		/// </summary>
		protected virtual bool ValidateSecurityMoveCaption(Annotation annotation)
		{
			return !(annotation.ReadOnly || annotation.Locked);
		}

		/// <summary>
		/// Screen view of StartPointPDF; each read converts through the current canvas mapping, so
		/// the value follows scrolling or zoom during the gesture.
		/// </summary>
		public BBPointF StartPoint
		{
			get { return DocumentCanvas.PDFToScreen(StartPointPDF); }
			set { StartPointPDF = DocumentCanvas.ScreenToPDF(value); }
		}

		/// <summary>
		/// Screen view of EndPointPDF, converted the same way as StartPoint.
		/// </summary>
		public BBPointF EndPoint
		{
			get { return DocumentCanvas.PDFToScreen(EndPointPDF); }
			set { EndPointPDF = DocumentCanvas.ScreenToPDF(value); }
		}

		/// <summary>
		/// Clears each annotation's Moving flag before dropping the list, so no annotation stays
		/// flagged once the gesture is abandoned.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			if (ActiveAnnotations != null)
			{
				foreach (Annotation t in ActiveAnnotations)
				{
					t.Moving = false;
				}
			}
			ActiveAnnotations = null;
			PrimaryAnnotation = null;
			ControlPoint = null;
			StartPoint = BBPoint.Empty;
			EndPoint = BBPoint.Empty;
			ControlPointOffsetX = 0f;
			ControlPointOffsetY = 0f;
			ItemCopied = false;
		}

		public override bool AllowAnnotationSelection
		{
			get { return false; }
		}

		/* Returns true if any markups are locked, read-only or a text markup type
		     * and sets the interaction back to default */
		private bool IsLockedReadonlyOrTextMarkup()
		{
			// Stops at the first annotation that blocks editing; ActiveAnnotations must already be
			// set, which ClickOrTouch does before calling this.
			foreach (Annotation annotation in ActiveAnnotations)
			{
				// Read-only or locked widgets fall through here and are rejected only if they are
				// text markups.
				if (annotation.ReadOnly || annotation.Locked)
				{
					// If the annotation is a validate signature or Link
				    var widget = annotation as AnnotationWidget;
				    if (widget == null)
				    {
				        // A locked or read-only hyperlink switches to the link interaction instead
				        // of the default one.
				        if (annotation is AnnotationHyperlink)
				        {
				            AApplicationBase.Core.InputManagerInterface.SetCurrentInteraction("AddLink");
				        }
				        else
				        {
				            AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
				        }

				        return true;
				    }
				}
                // Text markups are never edited by this interaction, whatever their lock state.
                var annotationMarkup = annotation as AnnotationMarkup;
                if (annotationMarkup != null && annotationMarkup.IsTextMarkup)
				{
					AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
					return true;
				}
			}
			return false;
		}
		/*
		 * Common update for MouseDown and TouchesBegan
		 * */
		private void ClickOrTouch(BBPoint pActionPoint, Annotation pAnnotation)
		{
			// Captures the selection, the hit handle and the press point; the order matters,
			// because later steps read ActiveAnnotations and PrimaryAnnotation.
			IDocumentContext dc = AApplicationBase.Core.ActiveDocumentContext;
			Annotation anInput = AApplicationBase.Core.InputManagerInterface.CurrentInputAnnotation;
			// if the alt key is down, only move the selected annot
			if (AApplicationBase.Core.InputManagerInterface.ALTDown || !AApplicationBase.Core.ActiveDocumentContext.SelectedInGroupAnnotations.IsEmpty)
			{
                // The pressed annotation joins the in-group selection when missing, so it always
                // belongs to the working set.
                if (!AApplicationBase.Core.ActiveDocumentContext.SelectedInGroupAnnotations.Contains(anInput))
                {
                    AApplicationBase.Core.DoOnGroupAnnotationSelected(anInput);
                }
                // The list is copied, so later changes to the document selection do not alter this
                // gesture.
                ActiveAnnotations = new List<Annotation>(AApplicationBase.Core.ActiveDocumentContext.SelectedInGroupAnnotations.ToAnnotList());
			}
			else
			{
				ActiveAnnotations = new List<Annotation>(dc.ActiveAnnotations);
			}
			PrimaryAnnotation = pAnnotation;
			// Sorting by index gives a stable order for moves, painting and transaction text.
			ActiveAnnotations.Sort(AnnotationSortHelper);
			// A press on empty space ends this interaction.
			if (pAnnotation == null)
			{
				AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
			}
			else
			{
				// pAnnotation.Document must be non-null here; without comment permission the
				// gesture is abandoned.
				if (!pAnnotation.Document.DocSecurityFlags.CanComment)
				{
					AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
					return;
				}
				if (IsLockedReadonlyOrTextMarkup())
				{
					return;
				}

				// A handle hit takes priority over a body move; the cursor is switched first, then
				// either the group setup or the per-subclass setup runs.
				ControlPoint = TryGetControlPoint(pAnnotation, pActionPoint);
				if (ControlPoint != null)
				{
					ICursor pointer = AApplicationBase.Core.GetControlPointCursor(ControlPoint);
					DocumentCanvas.SetDocumentCursor(pointer);
					if (ControlPoint.Group)
					{
						ControlPointGroupInit();
					}
					else
					{
						ControlPointInit();
					}
				}
				else
				{
					// Count measures cannot be moved by dragging their body, so the gesture is
					// abandoned.
					if (PrimaryAnnotation is AnnotationMeasureCount)
					{
						AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
						return;
					}
					LastMovePoint = BBPointF.Empty;
					// With CTRL held, the selection is copied now and pasted on release instead of
					// moved.
					if (AApplicationBase.Core.InputManagerInterface.CTRLDown)
					{
						ItemCopied = AApplicationBase.Core.ClipboardManager.CopyItem();
					}
					var pdfPoint = new BBPointF((float)pActionPoint.X, (float)pActionPoint.Y);

				    var cursor = AApplicationBase.Core.GetCursorMarkupSelect(PrimaryAnnotation as AnnotationMarkup,
				        pdfPoint);
                    DocumentCanvas.SetDocumentCursor(cursor);
				}
				// Both points start at the press location, so the drag displacement is zero until
				// the first move; the early returns above leave them unchanged.
				StartPoint = pActionPoint;
				EndPoint = pActionPoint;
			}
		}

	    /// <summary>
	    /// Runs the base handling first, then the same press logic as the mouse path.
	    /// </summary>
	    public override void TouchesBegan(BBMouseEventArgs e, Annotation pAnnotation)
	    {
	        base.TouchesBegan(e, pAnnotation);
			ClickOrTouch(e.Location, pAnnotation);
	    }

		/// <summary>
		/// Without an active document there is nothing to edit; CanSingleClick is re-armed on every
		/// press.
		/// </summary>
		public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
		{
			IDocumentContext dc = AApplicationBase.Core.ActiveDocumentContext;
			if (dc == null)
			{
				return;
			}
			CanSingleClick = true;
            base.MouseDownLeft(e, pAnnotation);

			ClickOrTouch(e.Location, pAnnotation);
		}

		/// <summary>
		/// Projects pPoint onto the line through pStartPoint whose slope is the group box ratio,
		/// signed to match the drag quadrant, so a group resize keeps its aspect. Example: a 100x50
		/// box gives norm 0.5; start (0,0) and point (10,10) give x = (10 + 5) / 1.25 = 12 and y =
		/// (5 + 2.5) / 1.25 = 6, which lies on y = 0.5x. GroupInitRect must have been set by
		/// ControlPointGroupInit before this is called.
		/// </summary>
		protected BBPointF GetShiftPointGroup(BBPointF pPoint, BBPointF pStartPoint)
		{
			float norm = GroupInitRect.Height / GroupInitRect.Width;

			float dx = pPoint.X - pStartPoint.X;
			float dy = pPoint.Y - pStartPoint.Y;
			// Down-right or up-left drags use a positive slope; the two other quadrants flip it.
			if (dx > 0)
			{
				if (dy <= 0)
				{
					norm = -norm;
				}
			}
			else
			{
				if (dy > 0)
				{
					norm = -norm;
				}
			}
			// find newPoint from dependence line y = norm * x + (y1 - norm * x1)
			float x = ((norm * norm * pStartPoint.X) + pPoint.X - norm * pStartPoint.Y + norm * pPoint.Y) / (1 + norm * norm);
			float y = (-norm * pStartPoint.X + norm * pPoint.X + pStartPoint.Y + norm * norm * pPoint.Y) / (1 + norm * norm);
			return new BBPointF(x, y);
		}

		/// <summary>
		/// Records the box whose aspect must be kept during a group scale; for non-markups it is
		/// Empty.
		/// </summary>
		protected virtual void ControlPointGroupInit()
		{
			var markup = ControlPoint.Annotation as AnnotationMarkup;
			if (markup != null)
			{
				GroupInitRect = markup.FindGroupControlPointBBoxNormalized();
			}
			else
			{
				GroupInitRect = BBRectangleF.Empty;
			}
		}

		/// <summary>
		/// Live preview of a group scale: the handle opposite the dragged one stays fixed while the
		/// dragged point moves.
		/// </summary>
		private void TouchMoveControlPointGroup(ControlPoint pControlPoint, BBPointF pScreenPoint)
		{
			ControlPoint originGroupPoint = pControlPoint.Annotation.ControlPointData.GetOppositeControlPointGroup(pControlPoint);
			float rotation = 0f;
			var annotationMarkup = pControlPoint.Annotation as AnnotationMarkup;
			if (annotationMarkup != null)
			{
				rotation = annotationMarkup.GroupRotation;
			}
			IDocumentCanvas dc = DocumentCanvas;
			BBPointF origin = dc.PDFToScreen(originGroupPoint.PointF);
			// Both points are turned back by the group rotation about their midpoint, so the
			// rectangle is built axis-aligned in the group's own frame.
			NormalizePoints(ref origin, ref pScreenPoint, rotation);

			GroupRect = BuildRectangleFromPoints(origin, pScreenPoint);
			// The center is taken before the aspect constraint below and serves as the paint
			// pivot.
			GroupCenter = GraphicUtil.FindCenter(GroupRect);

			// The aspect constraint is applied in PDF space and then mapped back to screen space.
			pScreenPoint = dc.PDFToScreen(GetShiftPointGroup(dc.ScreenToPDF(pScreenPoint), dc.ScreenToPDF(origin)));

			// Shift point inside the rect
			GroupRect = BuildRectangleFromPoints(origin, pScreenPoint);

			var rfInv = GroupRect;
			//Make it cover the handles too
			rfInv.Inflate(40f, 40f);
			BBRectangleF refreshRect = rfInv;
			// The previous and the new preview area are both redrawn, so no stale outline stays
			// behind; InvalidRect keeps the new area for the next union.
			if (!InvalidRect.IsEmpty)
			{
				refreshRect = BBRectangleF.Union(InvalidRect, rfInv);
			}
			InvalidRect = rfInv;

			DocumentCanvas.RefreshFromInteraction(refreshRect);
		}

		/// <summary>
		/// Outside a group drag this is Empty.
		/// </summary>
		public override BBRectangleF GetScreenRefreshRectangle()
		{
			return GroupRect;
		}

		/// <summary>
		/// Turns both points by -pRotation about their midpoint, writing the results back through
		/// the ref parameters.
		/// </summary>
		private void NormalizePoints(ref BBPointF p1, ref BBPointF p2, float pRotation)
		{
			BBPointF c = GraphicUtil.MidPoint(p1, p2);
			var pts = new[] { p1, p2 };

			BBMatrix matrix = BBMatrix.Identity;
			matrix.RotateAt(-pRotation, c);
			matrix.TransformPoints(pts);
			p1 = pts[0];
			p2 = pts[1];
		}
		/* Finds the correct point where the Rotation control point should point to given a screen point*/

		private BBPointF RotatePoint(BBPointF pPoint, BBPointF pAnchorPoint, float pRotation)
		{
			var pts = new[] { pPoint };

			BBMatrix matrix = BBMatrix.Identity;
			matrix.RotateAt(pRotation, pAnchorPoint);
			matrix.TransformPoints(pts);
			return pts[0];
		}

		/// <summary>
		/// Builds a normalized rectangle from any two corners. Example: (10,40) and (30,5) give
		/// left 10, top 5, right 30, bottom 40.
		/// </summary>
		protected BBRectangleF BuildRectangleFromPoints(BBPointF p1, BBPointF p2)
		{
			return BBRectangleF.FromLTRB(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y), Math.Max(p1.X, p2.X),
				Math.Max(p1.Y, p2.Y));
		}

		/// <summary>
		/// Commits a group scale in one batch transaction.
		/// </summary>
		protected virtual void TouchUpControlPointGroup(ControlPoint pControlPoint, BBPointF pScreenPoint)
		{
			IDocumentCanvas dc = DocumentCanvas;
			try
			{
				// The batch begins before the markup check, so the End in the finally block is
				// always paired with it, even on the early return.
				Redline.Core.BatchAnnotationManager.Begin(pControlPoint.Annotation.Document, Resources.StrScaleGroup);
				var annotationMarkup = pControlPoint.Annotation as AnnotationMarkup;
				if (annotationMarkup == null)
				{
					return;
				}
				float rotation = annotationMarkup.GroupRotation;
				ControlPoint origin = annotationMarkup.ControlPointData.GetOppositeControlPointGroup(pControlPoint);
				BBPointF pdfOrigin = origin.PointF;
				BBPointF pdfScreen = dc.ScreenToPDF(pScreenPoint);
				// The release point is turned into the group's unrotated frame about the fixed
				// opposite handle, constrained to the box aspect, then turned back before it is
				// applied.
				BBPointF rotatedOrigin = RotatePoint(pdfScreen, pdfOrigin, rotation);

				rotatedOrigin = GetShiftPointGroup(rotatedOrigin, pdfOrigin);
				pdfScreen = RotatePoint(rotatedOrigin, pdfOrigin, -rotation);

				annotationMarkup.BeginBatchUpdate();

				annotationMarkup.MoveControlPoint(pControlPoint, pdfScreen);

				// Grouped children redefine their handles while the parent is still in batch
				// update; the parent redefines its own after EndBatchUpdate.
				if (annotationMarkup.IsGroupedParent)
				{
					foreach (AnnotationMarkup grandChild in annotationMarkup.GroupChildren)
					{
						grandChild.DefineControlPoints(grandChild.ControlPointData);
					}
				}
				annotationMarkup.EndBatchUpdate();

				annotationMarkup.DefineControlPoints(annotationMarkup.ControlPointData);
			}
			finally
			{
				// Clearing GroupRect stops the preview outline whatever happens above.
				GroupRect = BBRectangleF.Empty;
				Redline.Core.BatchAnnotationManager.End(pControlPoint.Annotation.Document);
				dc.RefreshActiveAnnotation();
			}
		}

		/// <summary>
		/// Draws the group-scale outline rotated about GroupCenter by the group rotation; the
		/// graphics state is popped in the finally block, so the transform never leaks into later
		/// drawing.
		/// </summary>
		protected void PaintControlPointGroup(APDFGraphics pGraphics, ControlPoint pControlPoint)
		{
			try
			{
				pGraphics.PushGS(GSCloneEnum.gsClone_Color);
				var annotationMarkup = pControlPoint.Annotation as AnnotationMarkup;
				if (annotationMarkup != null && GroupRect != BBRectangleF.Empty)
				{
					float rotation = annotationMarkup.GroupRotation;
					BBMatrix matrix = BBMatrix.Identity;
					matrix.RotateAt(rotation, GroupCenter);
					pGraphics.MultiplyTransform(matrix);
					pGraphics.FillColor = BBColor.Black;
					pGraphics.DrawRectangle(GroupRect);
				}
			}
			finally
			{
				pGraphics.PopGS();
			}
		}

		/// <summary>
		/// Hook run at press time after a non-group handle is hit.
		/// </summary>
		public virtual void ControlPointInit()
		{
		}
		/// <summary>
		/// Only acts when a press captured a primary annotation and a non-empty working set.
		/// </summary>
		public override void MouseDragged(BBMouseEventArgs e, Annotation pAnnotation)
		{
			if (PrimaryAnnotation != null && ActiveAnnotations != null && ActiveAnnotations.Count > 0)
			{
				if (ControlPoint != null)
				{
					// EndPoint keeps the raw pointer position; the handle position adds the grab
					// offsets.
					EndPoint = e.Location;
					var screenPoint = new BBPointF((float)e.Location.X + ControlPointOffsetX, (float)e.Location.Y + ControlPointOffsetY);
					// The handler is not called while the pointer still sits exactly on the press
					// point.
					if (!BBMath.Equals(e.Location.X, StartPoint.X) || !BBMath.Equals(e.Location.Y, StartPoint.Y))
					{
						TouchMoveControlPointHandler(ControlPoint, screenPoint);
					}
				}
				else
				{
					MoveMarkup(e);
				}
			}
		}

		/// <summary>
		/// Caption drags refresh only the caption areas; any other drag moves the markup preview.
		/// </summary>
		protected void DoMouseMoveLeft(BBMouseEventArgs e, Annotation pAnnotation, bool pMovingCaption, BBPointF pCaptionPosition)
		{
			if (!pMovingCaption)
			{
				MoveMarkup(e);
			}
			else
			{
				// The caption position of the segment under the mouse is the reference, and each
				// dragged segment is placed by its offset from that reference.
				var mouseCaptionPosition = MeasurementHelpers.GetDragCaptionPosition(_mouseSegmentIndex, pAnnotation, pCaptionPosition, _mouseTextCommand);

				var invalidRects = new List<BBRectangleF>();
				BBRectangle rect = new BBRectangle();
				foreach (Tuple<int, APDFTextCommand> dragInfo in GetMouseDragInfo())
				{
					var position = MeasurementHelpers.GetDragCaptionPosition(dragInfo.Item1, pAnnotation, pCaptionPosition,
						dragInfo.Item2);
					var offset = position - mouseCaptionPosition;
					// Each call also sets EndPoint to the current location.
					rect = GetMouseMoveLeftInvalidRect(e, offset);
					invalidRects.Add(rect);
				}
				rect = BBRectangle.Round(GraphicUtil.FindBoundingBoxRectangles(invalidRects));
				// Multi-segment drags get 10 extra pixels on every side.
				if (_mouseSegmentIndices.Count > 1)
				{
					rect.Inflate(10, 10);
				}
				DocumentCanvas.RefreshFromInteraction(rect);
			}
		}

		/// <summary>
		/// Renders each dragged segment's caption unwrapped inside an unbounded rectangle and keeps
		/// the largest width and the largest height separately. Example: sizes 40x12 and 25x18 give
		/// 40x18.
		/// </summary>
		protected void UpdateCaptionSize(PDFTextData pPDFTextData, PDFRichText pRichText)
		{
			BBRectangleF rect = new BBRectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);

			_captionSize = BBSizeF.Empty;
			foreach (Tuple<int, APDFTextCommand> dragInfo in GetMouseDragInfo())
			{
				PDFRichText outRichText = null;
				string captionText = string.Empty;
				MeasurementHelpers.UpdateMouseText(pPDFTextData, dragInfo.Item2, pRichText, ref outRichText, ref captionText);
				DeviceRTRenderer renderer = new DeviceRTRenderer(outRichText, rect, ARTRenderer.DisplayModeEnu.Final, ARTRenderer.WordWrapModeEnu.None);
				var size = renderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.None);
				_captionSize.Width = Math.Max(_captionSize.Width, size.Width);
				_captionSize.Height = Math.Max(_captionSize.Height, size.Height);
			}
		}

		/// <summary>
		/// With no multi-selection this returns one pair built from _mouseSegmentIndex and
		/// _mouseTextCommand; otherwise one pair per selected segment, matched by list position.
		/// </summary>
		protected List<Tuple<int, APDFTextCommand>> GetMouseDragInfo()
		{
			var ret = new List<Tuple<int, APDFTextCommand>>();
			if (_mouseSegmentIndices.Count == 0)
			{
				var dragInfo = new Tuple<int, APDFTextCommand>(_mouseSegmentIndex, _mouseTextCommand);
				ret.Add(dragInfo);
			}
			else
			{
				for (int i = 0; i < _mouseSegmentIndices.Count; i++)
				{
					var dragInfo = new Tuple<int, APDFTextCommand>(_mouseSegmentIndices[i], _mouseTextCommands[i]);
					ret.Add(dragInfo);
				}
			}
			return ret;
		}

		/// <summary>
		/// With a non-zero rotation, builds a matrix that turns by -pRotation about the screen
		/// center of pRect and moves the caption position with it; with zero rotation both ref
		/// values are left untouched.
		/// </summary>
		protected void UpdateMatrixAndCaptionPos(IDocumentCanvas pDocumentCanvas, float pRotation, BBRectangleF pRect, ref BBMatrix pMatrix, ref BBPointF pCaptionPos)
		{
			var posArray = new[] { pCaptionPos };

			if (pRotation != 0)
			{
				var rect = pDocumentCanvas.PDFToScreen(pRect);
				float dx = rect.X + rect.Width / 2;
				float dy = rect.Y + rect.Height / 2;
				pMatrix = BBMatrix.Identity;

				pMatrix.Translate(dx, dy);
				pMatrix.Rotate(-pRotation);
				pMatrix.Translate(-dx, -dy);
				pMatrix.TransformPoints(posArray);
				pCaptionPos = posArray[0];
			}
		}

		/// <summary>
		/// Measures how far the caption moved in the annotation's own space: the release point
		/// minus the grab offset, mapped back through the annotation matrix, minus a baseline.
		/// Segment text drags use the press point as the baseline, so only the movement counts.
		/// Example: with no grab offset, an identity matrix, a press at (100,100) and a release at
		/// (120,90), the offset is (20,-10).
		/// </summary>
		protected BBPointF GetCaptionOffset(Annotation pAnnotation, BBPointF pCaptionPositionDefault, bool pIsDraggingSegmentText)
		{
			BBPointF mouseUp = DocumentCanvas.ScreenToPDF(EndPoint);
			BBPointF dragPos = pAnnotation.BackThroughTheAAMatrix(new BBPointF(mouseUp.X - _captionGrabOffset.X, mouseUp.Y - _captionGrabOffset.Y));
			BBPointF captionPos = pCaptionPositionDefault;
			if (pIsDraggingSegmentText)
			{
				mouseUp = DocumentCanvas.ScreenToPDF(StartPoint);
				captionPos = pAnnotation.BackThroughTheAAMatrix(new BBPointF(mouseUp.X - _captionGrabOffset.X, mouseUp.Y - _captionGrabOffset.Y));

			}
			var captionOffsetInPDF = new BBPointF(dragPos.X - captionPos.X, dragPos.Y - captionPos.Y);
			return captionOffsetInPDF;
		}

		/// <summary>
		/// Hit-tests the caption text under the pointer; a miss clears both segment lists.
		/// </summary>
		protected void DoUpdateMouseSegmentIndices(Annotation annotation, PDFRichText PDFRichText, PDFTextData PDFTextData, BBPoint location)
		{
			APDFTextCommand mouseCommand = null;
			int segmentIndex = -1;
			BBPointF pdfPoint = DocumentCanvas.ScreenToPDF(location);
			MeasurementHelpers.UpdateDragCommand(pdfPoint, PDFRichText, PDFTextData, annotation, ref mouseCommand, ref segmentIndex);
			if (segmentIndex == -1)
			{
				_mouseSegmentIndices.Clear();
				_mouseTextCommands.Clear();
				return;
			}
			// Without SHIFT the selection becomes just the segment that was hit.
			if (segmentIndex != -1)
			{
				// Shift adds to the selection. A segment already selected is not added again, so
				// both lists keep the same length and index pairing.
				if (SHIFTDown)
				{
					if (!_mouseSegmentIndices.Contains(segmentIndex))
					{
						_mouseSegmentIndices.Add(segmentIndex);
						_mouseTextCommands.Add(mouseCommand);
					}
				}
				else
				{
					_mouseSegmentIndices.Clear();
					_mouseSegmentIndices.Add(segmentIndex);
					_mouseTextCommands.Clear();
					_mouseTextCommands.Add(mouseCommand);
				}
			}
		}

		/// <summary>
		/// Ends a caption drag: restores the cursor and default interaction, resets the units
		/// manager for this canvas and redraws the canvas.
		/// </summary>
		protected void MovingCaptionInputUpHelper()
		{
			AApplicationBase.Core.InputManagerInterface.SetDocumentCursor(DefaultCursor);
			AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
			AApplicationBase.Core.UnitsManager.Reset(DocumentCanvas);
			DocumentCanvas.RefreshFromInteraction();
		}

		/// <summary>
		/// The before rectangle uses the previous EndPoint, which is why EndPoint is updated only
		/// between the two calls.
		/// </summary>
		protected BBRectangle GetMouseMoveLeftInvalidRect(BBMouseEventArgs e, BBPointF pPdfOffset)
		{
			BBRectangleF rectBefore = GetTextRect(pPdfOffset);
			EndPoint = e.Location;
			BBRectangleF rectAfter = GetTextRect(pPdfOffset);
			// The new rect may not overlap with the old rect, so union the rects
			BBRectangle ret = BBRectangle.Round(GraphicUtil.FindBoundingBoxRectangles(new[] { rectBefore, rectAfter }));
			// The shorter side is grown to match the longer one, making the area square. Example:
			// 100x40 grows by 30 on top and bottom to 100x100.
			ret.Inflate((ret.Height < ret.Width) ? 0 : ((ret.Height - ret.Width) / 2),
				(ret.Width < ret.Height) ? 0 : ((ret.Width - ret.Height) / 2));

			return ret;
		}

		/// <summary>
		/// Caption center is the mouse PDF point plus the segment offset minus the grab offset; the
		/// rect uses _captionSize, is mapped to screen space and padded by 8 pixels.
		/// </summary>
		protected BBRectangleF GetTextRect(BBPointF pPdfOffset)
		{
			IDocumentCanvas dc = DocumentCanvas;
			BBPointF mouseUp = dc.ScreenToPDF(EndPoint);
			BBPointF captionCenter = new BBPointF(mouseUp.X + pPdfOffset.X - _captionGrabOffset.X, mouseUp.Y + pPdfOffset.Y - _captionGrabOffset.Y);

			BBRectangleF textBounds = new BBRectangleF(captionCenter.X - _captionSize.Width / 2f, captionCenter.Y - _captionSize.Height / 2f, _captionSize.Width, _captionSize.Height);
			textBounds = dc.PDFToScreen(textBounds);
			textBounds.Inflate(8f, 8f);

			return textBounds;
		}

		/// <summary>
		/// The value -1 means no single segment is being dragged.
		/// </summary>
		protected bool IsDraggingSegmentText
		{
			get { return _mouseSegmentIndex > -1; }
		}

		/// <summary>
		/// The threshold is 1 pixel, or 3 when several segments are dragged, and must be exceeded.
		/// Example: a 2-pixel move with two segments gives false.
		/// </summary>
		protected bool MovedMinimumDistance
		{
			get
			{
				float widthAbs = Math.Abs(EndPoint.X - StartPoint.X);
				float heightAbs = Math.Abs(EndPoint.Y - StartPoint.Y);
				float minimumDistance = _mouseSegmentIndices.Count > 1 ? 3 : 1;
				return (widthAbs > minimumDistance || heightAbs > minimumDistance);
			}
		}

		/// <summary>
		/// Updates the body-move preview: invalidates where the selection was drawn, computes the
		/// snapped end point, then invalidates where it will be drawn.
		/// </summary>
		private void MoveMarkup(BBMouseEventArgs e)
		{
			IDocumentCanvas dc = DocumentCanvas;
			IDocumentContext doctxt = AApplicationBase.Core.ActiveDocumentContext;

			BBPointF start = StartPoint;
			BBPointF end = EndPoint;
			// Before the first real move, a drag event exactly on the press point is ignored.
			if (!Moving)
			{
				if (BBMath.Equals(e.Location.X, start.X))
				{
					if (BBMath.Equals(e.Location.Y, start.Y))
					{
						return;
					}
				}
			}
			// A move of 2 pixels or more on either axis turns the release into a drag.
			if (Math.Abs(e.Location.X - start.X) >= 2f || Math.Abs(e.Location.Y - start.Y) >= 2f)
			{
				CanSingleClick = false;
			}
			BBRectangleF refreshRect = BBRectangleF.Empty;
			Moving = true;
			foreach (Annotation annot in ActiveAnnotations)
			{
				// During a copy drag the originals are not flagged as moving.
				if (!ItemCopied)
				{
					annot.Moving = true;
				}
				BBRectangleF newBBox;
				if (annot is AnnotationMarkup)
				{
					AnnotationMarkup aMarkup = annot as AnnotationMarkup;
					// Grouped children are skipped because the parent's display path already
					// covers them.
					if (aMarkup.IsGroupedParent || !aMarkup.IsGrouped)
					{
						newBBox = dc.PDFToScreen(GraphicUtil.FindBoundingBoxPoints(doctxt.GetAnnotationDisplayPath(annot as AnnotationMarkup)));
					}
					else
					{
						continue;
					}
				}
				else
				{
					newBBox = dc.PDFToScreen(doctxt.GetAnnotationRect(annot));
				}
				// The old area uses the previous EndPoint, padded 2 pixels on each side.
				BBRectangleF deln = new BBRectangleF(newBBox.X - (start.X - end.X) - 2f, newBBox.Y - (start.Y - end.Y) - 2f, newBBox.Width + 4f, newBBox.Height + 4f);
				if (refreshRect == BBRectangleF.Empty)
				{
					refreshRect = deln;
				}
				else
				{
					refreshRect = BBRectangleF.Union(refreshRect, deln);
				}
			}
			BBPointF pt = e.Location;
			if (pt != start)
			{
				// The distance between the press point and the nearest control point (or the rect
				// corner) is removed before snapping and added back after, so the control point
				// lands on the snap grid, not the cursor. Example: press (200,150) and control
				// point (190,140) give shift (10,10); pointer (253,167) snaps from (243,157) to,
				// say, (240,160), giving (250,170).
				ControlPoint cp = PrimaryAnnotation.GetNearestControlPoint(StartPointPDF);
				BBPointF cpPoint;
				if (cp != null)
				{
					cpPoint = cp.PointF;
				}
				else
				{
					cpPoint = PrimaryAnnotation.Rect.Location;
				}
				BBPointF cpPointScreen = dc.PDFToScreen(cpPoint);
				float shiftX = start.X - cpPointScreen.X;
				float shiftY = start.Y - cpPointScreen.Y;
				// SHIFT locks the move to the axis with the larger travel.
				if (SHIFTDown)
				{
					float widthAbs = Math.Abs(pt.X - start.X);
					float heightAbs = Math.Abs(pt.Y - start.Y);
					if (widthAbs > heightAbs)
					{
						pt.Y = start.Y;
					}
					else
					{
						pt.X = start.X;
					}
				}
				pt.X -= shiftX;
				pt.Y -= shiftY;
				pt = AApplicationBase.Core.UnitsManager.GetSnapPointScreen(dc, pt, true, true, true);
				pt.X += shiftX;
				pt.Y += shiftY;
			}
			EndPoint = pt;
			foreach (Annotation annot1 in ActiveAnnotations)
			{
				BBRectangleF newBBox;
				if (annot1 is AnnotationMarkup)
				{
					AnnotationMarkup aMarkup = annot1 as AnnotationMarkup;
					if (aMarkup.IsGroupedParent || !aMarkup.IsGrouped)
					{
						newBBox = dc.PDFToScreen(GraphicUtil.FindBoundingBoxPoints(doctxt.GetAnnotationDisplayPath(annot1 as AnnotationMarkup)));
					}
					else
					{
						continue;
					}
				}
				else
				{
					newBBox = dc.PDFToScreen(doctxt.GetAnnotationRect(annot1));
				}
				BBRectangleF deln = new BBRectangleF(newBBox.X - (start.X - pt.X) - 2f, newBBox.Y - (start.Y - pt.Y) - 2f, newBBox.Width + 4f, newBBox.Height + 4f);
				refreshRect = BBRectangleF.Union(refreshRect, deln);
			}
			dc.RefreshFromInteraction(refreshRect);
		}

		/// <summary>
		/// Panning is handled by the platform policy.
		/// </summary>
		public override void HandlePan(BBMouseEventArgs e, BBPointF pTranslation, Annotation pAnn)
		{
			PlatformPolicy.HandlePan(e, pTranslation, pAnn);
		}

		public void TouchMoveControlPointHandler(ControlPoint pControlPoint, BBPointF pScreenPoint)
		{
			// Ball, Line and any unlisted handle type edit geometry; only Rotate handles turn the
			// markup.
			switch (pControlPoint.BallType)
			{
				case ControlPoint.TypeEnum.Ball: /* fall through */
				case ControlPoint.TypeEnum.Line:
				default:
					if (pControlPoint.Group)
					{
						TouchMoveControlPointGroup(pControlPoint, pScreenPoint);
					}
					else
					{
						TouchMoveControlPoint(pControlPoint, pScreenPoint);
					}
					break;
				case ControlPoint.TypeEnum.Rotate:
					TouchMoveControlPointRotation(pControlPoint, pScreenPoint);
					break;
			}
		}

		/// <summary>
		/// Hook for moving a single, non-group handle; the base does nothing.
		/// </summary>
		public virtual void TouchMoveControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
		{
		}

		public override void MouseUpLeft(BBMouseEventArgs e, Annotation pAnnotation)
		{
			InputUp(e, pAnnotation);
		}

		/// <summary>
		/// Finishes the gesture: commits a move, copy, page change or handle edit, or runs the
		/// click path.
		/// </summary>
		protected virtual void InputUp(BBMouseEventArgs e, Annotation pAnnotation)
		{
			try
			{
				IDocumentCanvas dc = DocumentCanvas;
				IDocumentContext dctxt = AApplicationBase.Core.ActiveDocumentContext;
				// Nothing is committed unless a press captured a working set.
				if (PrimaryAnnotation != null && ActiveAnnotations != null && ActiveAnnotations.Count > 0)
				{
					// The gesture counts as a drag if it was already marked as one or the release
					// is 2 pixels or more from the press.
					if (!CanSingleClick || Math.Abs(StartPoint.X - EndPoint.X) >= 2f || Math.Abs(StartPoint.Y - EndPoint.Y) >= 2f)
					{
						// A release over an annotation outside the working set abandons the edit;
						// the finally block still resets the interaction.
						if (!ActiveAnnotations.Contains(pAnnotation))
						{
							return;
						}
						if (ControlPoint == null)
						{
							Moving = false;
							foreach (Annotation t in ActiveAnnotations)
							{
								t.Moving = false;
							}
							// The paste position is always computed, because the copy branch uses
							// it even when the page stays the same.
							Page otherPage;
							BBPointF pastePoint;
							bool needToChangePage = NeedToChangePage(dctxt, e.Location, out otherPage, out pastePoint);
							// A move onto another page is a cut and paste recorded as one
							// transaction.
							if (needToChangePage && !ItemCopied)
							{
								string transactionDisplayText = ResolveDocTransactionDisplayText(EditMarkupTransactionType.Move, ActiveAnnotations);

								Redline.Core.BatchAnnotationManager.Begin(dctxt.Document, transactionDisplayText);

								MoveMarkupToOtherPage(otherPage, pastePoint);

								Redline.Core.BatchAnnotationManager.End(dctxt.Document, transactionDisplayText);
							}
							else if (ItemCopied)
							{
								ActiveAnnotations = null;
								AApplicationBase.Core.ClipboardManager.PasteItem(pastePoint, false);
							}
							else // just moving
							{
								// A plain move shifts every annotation by the PDF drag vector.
								// Example: press (100,100) and release (130,95) give shift
								// (-30,5), so a rect at (50,60) moves to (80,55).
								var transactionDisplayText = ResolveDocTransactionDisplayText(EditMarkupTransactionType.Move, ActiveAnnotations);
								try
								{
									Redline.Core.BatchAnnotationManager.Begin(dctxt.Document, transactionDisplayText);

									bool multiSelect = MultiSelect;
									ControlPoint primCp = PrimaryAnnotation.GetNearestControlPoint(StartPointPDF);
									// The set is snapshotted and cleared first, so Paint stops
									// drawing the moving preview while the commit runs.
									var activeAnnotations = ActiveAnnotations.ToArray();
									ActiveAnnotations = null;
									BBPointF startPdfPoint = StartPointPDF;
									BBPointF endPdfPoint = dc.ScreenToPDF(EndPoint);
									// SHIFT applies the same axis lock as the preview, now in PDF
									// space.
									if (SHIFTDown)
									{
										float widthAbs = Math.Abs(endPdfPoint.X - startPdfPoint.X);
										float heightAbs = Math.Abs(endPdfPoint.Y - startPdfPoint.Y);
										if (widthAbs > heightAbs)
										{
											endPdfPoint.Y = startPdfPoint.Y;
										}
										else
										{
											endPdfPoint.X = startPdfPoint.X;
										}
									}
									float shiftX = startPdfPoint.X - endPdfPoint.X;
									float shiftY = startPdfPoint.Y - endPdfPoint.Y;

									var annotationMarkupsToMove = new List<AnnotationMarkup>();

									foreach (Annotation annot in activeAnnotations)
									{
										// Count measures are never moved here.
										if (annot is AnnotationMeasureCount)
										{
											continue;
										}
										var annotationMarkup = annot as AnnotationMarkup;
										// Group parents stay in batch update until every member
										// has moved; their children then redefine handles before
										// the parent ends the batch.
										if (annotationMarkup != null && annotationMarkup.IsGroupedParent)
										{
											annotationMarkupsToMove.Add(annotationMarkup);
											annotationMarkup.BeginBatchUpdate();
										}
										BBRectangleF rect = dctxt.GetAnnotationRect(annot);
										BBPointF newBBoxLocation = new BBPointF(rect.X - shiftX, rect.Y - shiftY);
										annot.MoveTo(newBBoxLocation, multiSelect, true);
									}
									foreach (AnnotationMarkup groupParent in annotationMarkupsToMove)
									{
										foreach (AnnotationMarkup groupChild in groupParent.GroupChildren)
										{
											groupChild.DefineControlPoints(groupChild.ControlPointData);
										}
										groupParent.EndBatchUpdate();
										groupParent.DefineControlPoints(groupParent.ControlPointData);
									}
								}
								finally
								{
									Redline.Core.BatchAnnotationManager.End(dctxt.Document);
									ActiveAnnotations = null;
									PrimaryAnnotation = null;
								}
							}
						}
						else
						{
                            if(ControlPoint.Annotation != PrimaryAnnotation)
                            {
                                //Control points that aren't on our annotation are only accepted within the same group
                                var cpannotation = (ControlPoint.Annotation as AnnotationMarkup);
                                // Both annotations are cast to AnnotationMarkup; the handle is
                                // accepted only when both share the same group root.
                                Annotation cpRootAnnotation = (cpannotation.IsGroupedParent) ? cpannotation : cpannotation.GroupParent;
                                var primAnnot = (PrimaryAnnotation as AnnotationMarkup);
                                Annotation primRootAnnotation = (primAnnot.IsGroupedParent) ? primAnnot : primAnnot.GroupParent;
                                if (cpRootAnnotation != primRootAnnotation || !cpannotation.IsGrouped)
                                {
                                    AApplicationBase.Core.InputManagerInterface.SetCurrentInteraction(ResetInteractionMode);
                                    ControlPoint = null;
                                    return;
                                }
                            }
							// The handle's screen position adds the grab offsets to the release
							// point.
							BBPointF screenPoint = new BBPointF((float)e.X + ControlPointOffsetX, (float)e.Y + ControlPointOffsetY);
							Page otherPage;
							BBPointF newLocation;
							bool needToChangePage = NeedToChangePage(dctxt, e.Location, out otherPage, out newLocation);
							var transactionDisplayText = ResolveDocTransactionDisplayText(EditMarkupTransactionType.Edit, ActiveAnnotations);
							// With a page change, the handle edit and the move are recorded as one
							// transaction.
							if (needToChangePage)
							{
							    Redline.Core.BatchAnnotationManager.Begin(dctxt.Document, transactionDisplayText);
							}
							// ControlPoint is cleared before the commit, so Paint no longer draws
							// the handle preview.
							ControlPoint cp = ControlPoint;
							ControlPoint = null;
							switch (cp.BallType)
							{
								case ControlPoint.TypeEnum.Ball: /* fall through */
								case ControlPoint.TypeEnum.Line:
								default:
									if (cp.Group)
									{
										TouchUpControlPointGroup(cp, screenPoint);
									}
									else
									{
										TouchUpControlPoint(cp, screenPoint);
									}
									break;
								case ControlPoint.TypeEnum.Rotate:
									TouchUpControlPointRotation(cp, screenPoint);
									break;
							}
							if (needToChangePage)
							{
							    // After the edit, the annotation is moved to the other page at its
							    // own new location.
							    MoveMarkupToOtherPage(otherPage, cp.Annotation.Location);
							    Redline.Core.BatchAnnotationManager.End(dctxt.Document, transactionDisplayText);
							}
						}
					}
					else if (CanSingleClick)
					{
						ModifyControlPoint(e, dctxt);
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are reported rather than thrown; the finally block resets the interaction
				// and simulates a mouse move on every path, including the early returns above.
				PDFUtil.Report.Err(ex);
			}
			finally
			{
				AApplicationBase.Core.InputManagerInterface.SetCurrentInteraction(ResetInteractionMode);
				AApplicationBase.Core.InputManagerInterface.SimulateMouseMove();
			}
		}

		/// <summary>
		/// Uses the single-item text with the first annotation's DisplayText when exactly one
		/// annotation is active or IsCloud9Markup reports true; otherwise the plural text. Example:
		/// two annotations with Move give StrMoveMarkups. An unlisted type is reported and gives an
		/// empty string.
		/// </summary>
		public static string ResolveDocTransactionDisplayText(EditMarkupTransactionType pType, List<Annotation> pActiveAnnotations)
		{
			var isCloud9 = EditCloudPlus.IsCloud9Markup(pActiveAnnotations);
			var isSingleAnnotation = (pActiveAnnotations.Count == 1 || isCloud9);

			switch (pType)
			{
				case EditMarkupTransactionType.Edit:
					return isSingleAnnotation ? String.Format(Resources.StrEditX, pActiveAnnotations[0].DisplayText) : Resources.StrEditMarkups;
				case EditMarkupTransactionType.Move:
					return isSingleAnnotation ? String.Format(Resources.StrMoveX, pActiveAnnotations[0].DisplayText) : Resources.StrMoveMarkups;
				case EditMarkupTransactionType.Delete:
					return isSingleAnnotation ? String.Format(Resources.StrDeleteX, pActiveAnnotations[0].DisplayText) : Resources.StrDeleteMarkups;
				default:
					PDFUtil.Report.Err(String.Format("Unable to set transaction display text at {0}", MethodBase.GetCurrentMethod()));
					return String.Empty;
			}
		}

		/// <summary>
		/// Click with no handle: SingleClick decides, and multi-select processing is skipped only
		/// if the click was handled and the primary annotation is already the document's active
		/// one.
		/// </summary>
		private void ModifyControlPoint(BBMouseEventArgs e, IDocumentContext pDocContext)
		{
			if (ControlPoint == null)
			{
                m_bSkipProcessMultiSelect = false;
				bool commonSelected = false;
				commonSelected = SingleClick(PrimaryAnnotation, e.Location);
                if(commonSelected && PrimaryAnnotation == pDocContext.ActiveAnnotation)
                {
                    m_bSkipProcessMultiSelect = true;
                }
			}
			else
			{
				// Click on a handle: the handle is released first, then the subclass result
				// decides the skip flag.
				ControlPoint cp = ControlPoint;
				ControlPoint = null;
                
				m_bSkipProcessMultiSelect = SingleClickControlPoint(cp);
			}

		}

		/// <summary>
		/// True only when a nearest page is found for the paste position and it differs from the
		/// active page; the paste position is set either way.
		/// </summary>
		private bool NeedToChangePage(IDocumentContext pDc, BBPoint pPosition, out Page pNewPage, out BBPointF pNewPastePosition)
		{
			var curPage = pDc.ActivePage;
			pNewPastePosition = FindPDFPastePosition(DocumentCanvas, pDc, pPosition);
			BBPointF pointOnPage;
			if (PlatformCommonUtilities.TryFindNearestPage(pDc, pNewPastePosition, out pNewPage, out pointOnPage) && pDc.ActivePage != pNewPage)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The paste runs only if the cut succeeded; the working set is cleared before pasting.
		/// </summary>
		private void MoveMarkupToOtherPage(Page pOtherPage, BBPointF pPdfPosition)
		{
			var dctxt = AApplicationBase.Core.ActiveDocumentContext;
			if (AApplicationBase.Core.ClipboardManager.CutItem())
			{
				ActiveAnnotations = null;
				AApplicationBase.Core.ClipboardManager.PasteItem(pPdfPosition, false);
			}
		}


		/// <summary>
		/// Touch release uses the same commit logic as the mouse.
		/// </summary>
		public override void TouchesEnded(BBMouseEventArgs e, Annotation pAnnotation)
		{
			InputUp(e, pAnnotation);
		}

		protected virtual bool SingleClickControlPoint(ControlPoint pControlPoint)
		{
			// return if processed common annotation selection
			return false;
		}

		protected virtual bool SingleClick(Annotation pAnnotation, BBPointF pPoint)
		{
			// return if processed common annotation selection
			return false;
		}

		protected virtual void DoubleClickControlPoint(ControlPoint pControlPoint)
		{
			//implement in sub-classes
		}

		/// <summary>
		/// Interaction restored after every release; subclasses may return a different mode.
		/// </summary>
		protected virtual string ResetInteractionMode
		{
			get { return AApplicationBase.Core.InputManagerInterface.DefaultInteractionMode; }
		}

		public virtual void TouchUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
		{

		}

		/// <summary>
		/// Paints nothing without a working set; a body drag draws the moving preview, and handle
		/// drags dispatch by handle type in the same way as TouchMoveControlPointHandler.
		/// </summary>
		public override void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			if (ActiveAnnotations != null && ActiveAnnotations.Count > 0)
			{
				if (ControlPoint == null)
				{
					DrawMoving(pGraphics);
				}
				else
				{
					switch (ControlPoint.BallType)
					{
						case ControlPoint.TypeEnum.Ball: /* fall through */
						case ControlPoint.TypeEnum.Line:
						default:
							if (ControlPoint.Group)
							{
								PaintControlPointGroup(pGraphics, ControlPoint);
							}
							else
							{
								PaintControlPoint(pGraphics, ControlPoint);
							}
							break;
						case ControlPoint.TypeEnum.Rotate:
							PaintControlPointRotation(pGraphics, ControlPoint);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Draws the selection shifted by the screen drag vector, then by the document screen
		/// offset, at the current rotation and scale.
		/// </summary>
		private void DrawMoving(APDFGraphics pGraphics)
		{
			IDocumentContext doctxt = AApplicationBase.Core.ActiveDocumentContext;
			BBPointF start = StartPoint;
			BBPointF end = EndPoint;
			float translateX = start.X - end.X;
			float translateY = start.Y - end.Y;
			if (Moving)
			{
				pGraphics.TranslateTransform(-translateX, -translateY);
				pGraphics.TranslateTransform(doctxt.ScreenOffset.X, doctxt.ScreenOffset.Y);
				float bsx = Mirilix.Framework.Redline.BaseScaleX * doctxt.Scale;
				int r = doctxt.Rotation;
				foreach (Annotation annot in ActiveAnnotations)
				{
					// Count measures are not drawn in the preview, matching the move commit that
					// skips them.
					if (annot is AnnotationMeasureCount)
					{
						continue;
					}
					// Each annotation draws inside its own pushed state, so its colors do not
					// carry over to the next one.
					pGraphics.PushGS(GSCloneEnum.gsClone_Color);
					annot.Page.Annotations.Draw(pGraphics, BBRectangleF.Empty, r, bsx, Mirilix.Framework.Redline.BaseScaleX, annot, false);
					pGraphics.PopGS();
					var annotationMarkup = annot as AnnotationMarkup;
					if (annotationMarkup != null)
					{
						// Only ungrouped annotations and group parents get a selection outline.
						if (!annotationMarkup.IsGrouped || annot.IsGroupedParent)
						{
							DrawSelectionPath(pGraphics, annot);
						}
					}
				}
			}
		}

		private void DrawSelectionPath(APDFGraphics pGraphics, Annotation pAnn)
		{
			ControlPointRender.DrawSelectionLine(pGraphics, pAnn);
		}

		/// <summary>
		/// Switching documents abandons the gesture.
		/// </summary>
		public override void OnDocumentContextSwitch(IDocumentContextCore pDocumentContext)
		{
			AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
		}
		/// <summary>
		/// Hook for painting a single handle drag; the base draws nothing.
		/// </summary>
		public virtual void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
		{

		}

		/// <summary>
		/// Caches the pointer for painting and OnSHIFTChange, then redraws a square around the
		/// rotation center large enough for the arc and label.
		/// </summary>
		public virtual void TouchMoveControlPointRotation(ControlPoint pControlPoint, BBPointF pScreenPoint)
		{
			CachedScreenPoint = pScreenPoint;
			var annotationMarkup = pControlPoint.Annotation as AnnotationMarkup;
			if (annotationMarkup != null)
			{
				BBPointF initPoint;
				BBPointF centerPoint;
				BBPointF screenPoint;
				float lineLength;
				bool isMarkupGroupParent = annotationMarkup.IsGroupedParent && pControlPoint.Group;
				float rotation;
				if (isMarkupGroupParent)
				{
					rotation = annotationMarkup.GroupRotation;
				}
				else if (pControlPoint.CaptionRotation)
				{
					// A CaptionRotation of 9999f makes the caption drag start from 0.
					if (annotationMarkup.CaptionRotation != 9999f)
					{
						rotation = annotationMarkup.CaptionRotation;
					}
					else
					{
						rotation = 0f;
					}
				}
				else
				{
					rotation = annotationMarkup.Rotation;
				}

				float d = GetNewDeltaAngle(pControlPoint, CachedScreenPoint, out initPoint, out centerPoint, out screenPoint, out lineLength);
				float newRotation = rotation + d;
				if (newRotation < 0)
				{
					newRotation += 360;
				}
				if (newRotation > 360)
				{
					newRotation -= 360;
				}
				var invalidRect = new BBRectangleF(centerPoint, BBSizeF.Empty);
				// The area covers the full circle of handle radius plus 24 pixels.
				invalidRect.Inflate(lineLength + 24f, lineLength + 24f);
				DocumentCanvas.RefreshFromInteraction(invalidRect);
			}
		}

		/// <summary>
		/// Commits a rotation from the cached drag point, not from pScreenPoint, so the result
		/// matches the last painted preview.
		/// </summary>
		public virtual void TouchUpControlPointRotation(ControlPoint pControlPoint, BBPointF pScreenPoint)
		{
			IDocumentContext dc = AApplicationBase.Core.ActiveDocumentContext;
			if (dc == null)
			{
				return;
			}

			var annotationMarkup = (pControlPoint.Annotation as AnnotationMarkup);
			if (annotationMarkup != null)
			{
				BBPointF initPoint;
				BBPointF centerPoint;
				BBPointF screenPoint;
				float lineLength;

				bool isMarkupGroupParent = annotationMarkup.IsGroupedParent && pControlPoint.Group;
				// A caption handle uses the caption rotation unless it is 9999f.
				float rotation = isMarkupGroupParent ? annotationMarkup.GroupRotation : annotationMarkup.Rotation;
				if (pControlPoint.CaptionRotation && annotationMarkup.CaptionRotation != 9999f)
				{
					rotation = annotationMarkup.CaptionRotation;
				}

				float d = GetNewDeltaAngle(pControlPoint, CachedScreenPoint, out initPoint, out centerPoint, out screenPoint, out lineLength);

				// The angle is truncated to whole degrees before wrapping, leaving a range of 0 to
				// 360 inclusive.
				float newRotation = (float)(int)(rotation + d);
				// there is unknown math when rotating symmetric or text markups, clamp back to 0-360
				if (newRotation < 0)
				{
					newRotation += 360;
				}
				if (newRotation > 360)
				{
					newRotation -= 360;
				}

				if (!SHIFTDown)
				{
					// Without SHIFT the angle snaps to the nearest 15 degrees, halves rounding up.
					// Example: 37 becomes 30, 38 becomes 45, and 355 becomes 360.
					newRotation = (int)((newRotation / 15) + 0.5) * 15;
				}
				try
				{
					Redline.Core.BatchAnnotationManager.Begin(annotationMarkup.Document, "Rotate " + annotationMarkup.DisplayText); //Matches legacy behavior
					// Group parents store the group rotation directly; other markups are edited,
					// given the new rotation or caption rotation, then re-measured and rebuilt.
					if (isMarkupGroupParent)
					{
						annotationMarkup.GroupRotation = newRotation;
					}
					else
					{
                        annotationMarkup.Edit();
						if (!pControlPoint.CaptionRotation)
						{
							annotationMarkup.Rotation = newRotation;
						}
						else
						{
							annotationMarkup.CaptionRotation = newRotation;
						}
						annotationMarkup.ReformatMeasure(false);
						annotationMarkup.Rebuild();
					}
				}
				finally
				{
					Redline.Core.BatchAnnotationManager.End(annotationMarkup.Document);
				}
			}
			// Clearing the cache ends the rotation preview in PaintControlPointRotation.
			CachedScreenPoint = BBPoint.Empty;
			RedrawSelectedAnnotation();
		}

		/// <summary>
		/// Draws two dashed radii (handle to center, center to pointer), the arc swept between them
		/// and a label with the angle that would be committed.
		/// </summary>
		public virtual void PaintControlPointRotation(APDFGraphics pGraphics, ControlPoint pControlPoint)
		{
			if (ControlPoint != null && CachedScreenPoint != BBPoint.Empty)
			{
				var annotationMarkup = (ControlPoint.Annotation as AnnotationMarkup);
				if (annotationMarkup != null)
				{
					pGraphics.PushGS(GSCloneEnum.gsClone_Color);

					IDocumentCanvas dc = DocumentCanvas;
					IDocumentContext dctxt = AApplicationBase.Core.ActiveDocumentContext;

					BBPointF initPoint; BBPointF centerPoint;
					BBPointF screenPoint;
					float lineLength;

					bool isMarkupGroupParent = annotationMarkup.IsGroupedParent && pControlPoint.Group;
					float rotation;
					if (isMarkupGroupParent)
					{
						rotation = annotationMarkup.GroupRotation;
					}
					else if (pControlPoint.CaptionRotation && annotationMarkup.CaptionRotation != 9999f)
					{
						rotation = annotationMarkup.CaptionRotation;
					}
					else
					{
						rotation = annotationMarkup.Rotation;
					}

					float d = GetNewDeltaAngle(pControlPoint, CachedScreenPoint, out initPoint, out centerPoint, out screenPoint, out lineLength);
					// The arc starts at the handle's angle: stored rotation minus 90 plus the view
					// rotation.
					float startAngle = rotation - 90 + dctxt.Rotation;

					pGraphics.StrokeColor = ControlPointRenderer.PEN_SELECTION;
					pGraphics.StrokeDashPattern = ControlPointRenderer.PEN_SELECTION_DashPattern;

					pGraphics.DrawLine(initPoint.X, initPoint.Y, centerPoint.X, centerPoint.Y);
					pGraphics.DrawLine(centerPoint.X, centerPoint.Y, screenPoint.X, screenPoint.Y);

					pGraphics.DrawArc(BBRectangleF.FromXYWH(centerPoint.X - (lineLength), centerPoint.Y - (lineLength), lineLength * 2, lineLength * 2), startAngle, d);

					int newRotation = (int)(d + rotation);
					if (newRotation < 0)
					{
						newRotation += 360;
					}
					if (newRotation >= 360)
					{
						newRotation -= 360;
					}

					// The label snaps like the commit but wraps to 0 to 359. Example: rotation 0
					// with a 44-degree drag shows 45°.
					if (!SHIFTDown)
					{
						newRotation = (int)(((float)newRotation / 15) + 0.5f) * 15;
					}

					newRotation = newRotation % 360;

					string s = newRotation.ToString() + "°";
					AApplicationBase.Core.DrawString(pGraphics, s, PlatformAdapter.GraphicsAdapter.GetSystemFontOfSize(12), BBRectangleF.FromXYWH(initPoint.X + 6, initPoint.Y + 6, 40, 40), BBColor.Blue);

					pGraphics.PopGS();
				}
			}
		}

		/// <summary>
		/// Returns the signed angle from the handle to the pointer about the rotation center, in
		/// the range -180 to 180. The center is the group center, the markup rotation point or the
		/// caption rotation point, depending on the handle. pNewPoint comes from GetLineIndent
		/// using the center, the pointer and the handle radius, and the out values feed the preview
		/// drawing. Example: 270 becomes -90, and -200 becomes 160.
		/// </summary>
		protected float GetNewDeltaAngle(ControlPoint pControlPoint, BBPointF pScreenPoint, out BBPointF pInitialPoint, out BBPointF pCenterPoint, out BBPointF pNewPoint, out float pLineLength)
		{
			IDocumentCanvas dc = DocumentCanvas;
			IDocumentContext dctxt = AApplicationBase.Core.ActiveDocumentContext;

			float scale = dctxt.Scale * Mirilix.Framework.Redline.BaseScaleY;
			pInitialPoint = dc.PDFToScreen(pControlPoint.GetScaledPointF(scale, scale));
			var anotMarkup = pControlPoint.Annotation as AnnotationMarkup;
			if (pControlPoint.Group)
			{
				pCenterPoint = dc.PDFToScreen(anotMarkup.GroupCenter);
			}
			else if (!pControlPoint.CaptionRotation)
			{
				pCenterPoint = dc.PDFToScreen(anotMarkup.RotationPoint);
			}
			else
			{
				pCenterPoint = dc.PDFToScreen(anotMarkup.CaptionRotationPoint);
			}
			pLineLength = GraphicUtil.LineLength(pInitialPoint, pCenterPoint);

			pNewPoint = GraphicUtil.GetLineIndent(pCenterPoint, pScreenPoint, -pLineLength);

			float gradAngle = GraphicUtil.AngleCircle(pInitialPoint, pCenterPoint, pNewPoint);
			if (gradAngle > 180)
			{
				gradAngle -= 360;
			}
			if (gradAngle < -180)
			{
				gradAngle += 360;
			}
			return gradAngle;
		}

		public void RedrawSelectedAnnotation()
		{
			DocumentCanvas.RefreshActiveAnnotation();
		}

		/// <summary>
		/// Read in InputUp before the working set is cleared.
		/// </summary>
		protected virtual bool MultiSelect
		{
			get { return ActiveAnnotations != null && ActiveAnnotations.Count > 1; }
		}
		/* Find the destination point in line with the way you'd move on the screen. This is based on StartPoint and EndPoint*/

		private BBPointF FindPDFPastePosition(IDocumentCanvas pDocumentCanvas, IDocumentContext pDocumentContext, BBPointF pPoint)
		{
			// Moves the bounding box of the selection's control points by the PDF drag vector,
			// using the same SHIFT axis lock as the move.
			var start = StartPointPDF;
			var end = pDocumentCanvas.ScreenToPDF(EndPoint);
			if (SHIFTDown)
			{
				float tmpX = Math.Abs(end.X - start.X);
				float tmpY = Math.Abs(end.Y - start.Y);
				if (tmpX > tmpY)
				{
					end.Y = start.Y;
				}
				else
				{
					end.X = start.X;
				}
			}
			var r = Annotation.FindBoundingBoxControlPoints(ActiveAnnotations);

			var position = new BBPointF(r.X - (start.X - end.X), r.Y - (start.Y - end.Y));
			// On rotated pages a different box corner is used as the paste anchor. Example: at 90
			// degrees the box width is added to X; at 180 both width and height are added.
			switch (pDocumentContext.ActivePage.Rotate)
			{
				case 0:
				default:
					break;
				case 90:
					position.X += r.Width;
					break;
				case 180:
					position.X += r.Width;
					position.Y += r.Height;
					break;
				case 270:
					position.Y += r.Height;
					break;
			}
			return position;
		}

		/// <summary>
		/// Replays the last rotation point so the preview switches between snapped and free angles
		/// as soon as SHIFT changes.
		/// </summary>
		protected internal override void OnSHIFTChange()
		{
			if (ControlPoint != null && CachedScreenPoint != BBPoint.Empty)
			{
				TouchMoveControlPointHandler(ControlPoint, CachedScreenPoint);
			}
		}

		public override bool ShouldHandleDoubleTapForAnnotation
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Screen drag vector from press to current point.
		/// </summary>
		public virtual BBPointF MoveOffsetScreen
		{
			get
			{
				return new BBPointF(EndPoint.X - StartPoint.X, EndPoint.Y - StartPoint.Y);
			}
		}

		/// <summary>
		/// Selects the singular or plural transaction text in ResolveDocTransactionDisplayText.
		/// </summary>
		public enum EditMarkupTransactionType
		{
			Move,
			Edit,
			Delete,
		}
	}
}
