using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Apple.PDF;
using Mirilix.Core.Application;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF.Annotations;
using Mirilix.DIContainer;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.ControlPointModifiers;
using Mirilix.PDF.Contract.Revision;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.DocumentView;
using Mirilix.PDF.Util;
using Mirilix.PDF.PDFGraphics.Rendering;
using Redline = Mirilix.Framework.Redline;

namespace PlatformCommon
{
	/// <summary>
	/// Handles editing for the FreeTextBox
	/// </summary>
	public class EditFreeTextBoxBase : EditMarkupBase
	{
		private const float INVALID_BUFFER = 5f; // Extra amount for invalidation rect

		private BBPointF m_oTempKnee;
		private BBPointF m_oTempEnd;
		private List<BBPointF> m_oTempStarts;
		private BBRectangleF m_rTempRect;
		private AnnotationFreeText m_oAnnotationFreeText;
		private bool m_bAllowPaint;
		private bool m_bMovePartialCallout;

		#region constructor
		/// <summary>
		/// Create a new <see cref="PlatformCommon.EditFreeTextBoxBase"/>.
		/// </summary>
		/// <param name="pKey">The interaction identifier that this command responds to.</param>
		public EditFreeTextBoxBase(string pKey)
			: base(pKey)
		{
			m_oTempKnee = BBPointF.Empty;
			m_oTempEnd = BBPointF.Empty;
			m_oTempStarts = null;
			m_rTempRect = BBRectangleF.Empty;
			m_bMovePartialCallout = true;
		}
		#endregion constructor

		public override Boolean ShouldDrawMagnifier
		{
			get
			{
				return ApplePreferences.Keg.MagnifierViewOnMarkup;
			}
		}

		#region ValidateSecurity
		/// <summary>
		/// Validate security for the given <see cref="Mirilix.PDF.Security.DocSecurityFlags"/>.
		/// </summary>
		/// <param name="pDocSecurityFlags">The security flags to validate.</param>
		/// <returns><value>true</value> if security validates; otherwise <value>false</value>.</returns>
		public override Boolean ValidateSecurity(Mirilix.PDF.Security.DocSecurityFlags pDocSecurityFlags)
		{
			return pDocSecurityFlags?.CanComment == true;
		}
		#endregion ValidateSecurity

		#region Init/Reset
		private string m_sResetMode;

		public override void Init()
		{
			this.m_sResetMode = AApplicationBase.Core.InputManagerInterface.DefaultInteractionMode;
			base.Init();
		}

		/// <summary>
		/// Reset the <see cref="PlatformCommon.EditFreeTextBoxBase"/>.
		/// </summary>
		public override void Reset()
		{
			m_oAnnotationFreeText = null;
			m_oTempKnee = BBPointF.Empty;
			m_oTempEnd = BBPointF.Empty;
			m_rTempRect = BBRectangleF.Empty;
			m_oTempStarts = null;
			m_bAllowPaint = false;
			m_bMovePartialCallout = true;
			base.Reset();
		}
		#endregion Init/Reset

		#region Input Down
		public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
		{
			InputDown(e, pAnnotation);

			base.MouseDownLeft(e, pAnnotation);
		}

		public override void TouchesBegan(BBMouseEventArgs e, Annotation pAnnotation)
		{
			InputDown(e, pAnnotation);

			base.TouchesBegan(e, pAnnotation);
		}

		private void InputDown(BBMouseEventArgs e, Annotation pAnnotation)
		{
			m_oAnnotationFreeText = pAnnotation as AnnotationFreeText;
			bool bIsSpeechBubbleCallout = m_oAnnotationFreeText != null && m_oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.SpeechBubbleCallout;

			if ((m_oAnnotationFreeText != null && AApplicationBase.Core.ActiveDocumentContext.GetAnnotationSelectableRegion(pAnnotation).ContainsPoint(DocumentCanvas.ScreenToPDF((BBPointF)e.Location).ToPointF(), false))
				|| (bIsSpeechBubbleCallout && m_oAnnotationFreeText.RectangleF.ToRect().Contains(DocumentCanvas.ScreenToPDF((BBPointF)e.Location).ToPointF())))
			{
				// Inside the selectable region, or inside a speech bubble's box, the partial
				// callout move is on unless ALT is held. A speech bubble still moves partially
				// with ALT held, unless CTRL is also held.
				m_bMovePartialCallout = !AApplicationBase.Core.InputManagerInterface.ALTDown || (bIsSpeechBubbleCallout && !AApplicationBase.Core.InputManagerInterface.CTRLDown);
			}
			else
			{
				// A press outside the annotation uses the normal whole-annotation move.
				m_bMovePartialCallout = false;
			}
		}
		#endregion Input Down

		#region Move Inputs
		private bool ShouldCallBaseFromMovingAnnotation(BBMouseEventArgs e, Annotation pAnnotation)
		{
			m_bAllowPaint = true;
			BBPointF oPoint = (BBPointF)e.Location;

			if (m_oAnnotationFreeText != null)
			{
				if(m_bMovePartialCallout)
				{
					// Partial moves apply only to a callout selected alone, or a speech bubble
					// with one or two active annotations. Other cases fall through to the base
					// move.
					if (((m_oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Callout) && this.ActiveAnnotations.Count == 1) ||
						((m_oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.SpeechBubbleCallout) && (this.ActiveAnnotations.Count == 2||this.ActiveAnnotations.Count==1)))
					{
						if (ControlPoint != null)
						{
							this.EndPoint = oPoint;
							TouchMoveControlPointHandler(ControlPoint, (BBPointF)new BBPoint((int)(oPoint.X + ControlPointOffsetX), (int)(oPoint.Y + ControlPointOffsetY)));
						}
						else
						{
							IDocumentCanvas oDoc = this.DocumentCanvas;

							m_oAnnotationFreeText.Moving = true;
							BBPointF oStart = this.StartPoint;
							BBPointF oEnd = this.EndPoint;

							BBRectangleF invalidScreen = CreateInvalidRect(this.StartPointPDF, this.EndPointPDF);

							BBPointF oMouseLocation = oPoint;
							// The nearest control point to the press location is the anchor whose
							// offset is kept through the snap below.
							BBPointF oPointPDF = m_oAnnotationFreeText.GetNearestControlPoint(StartPointPDF).PointF;
							BBPointF oPointScreen = oDoc.PDFToScreen(oPointPDF);
							float fDeltaX = oStart.X - oPointScreen.X;
							float fDeltaY = oStart.Y - oPointScreen.Y;

							// Shift the cursor by the gap between the press point and the nearest
							// control point so the snap applies to that control point's position.
							oMouseLocation.X -= fDeltaX;
							oMouseLocation.Y -= fDeltaY;

							oPoint = AApplicationBase.Core.UnitsManager.GetSnapPointScreen(oDoc, oMouseLocation, true, true, true);

							// Undo the grab offset after snapping so the grabbed point, not the
							// cursor, lands on the grid. For example, grabbing 4,3 screen units
							// right of and below the nearest control point snaps the cursor minus
							// 4,3, then adds 4,3 back.
							oPoint.X += fDeltaX;
							oPoint.Y += fDeltaY;
							this.EndPoint = oPoint;

							// update knee and end immediately
							BBRectangleF rTempRect = m_oAnnotationFreeText.RectangleF;
							// Both points are taken back through the annotation's custom matrix so
							// the delta is in the unrotated frame that RectangleF and the callout
							// points use.
							BBPointF oStartSnap = m_oAnnotationFreeText.BackThroughTheAAMatrix(StartPointPDF);
							BBPointF oEndSnap = m_oAnnotationFreeText.BackThroughTheAAMatrix(EndPointPDF);
							float tempDeltaX = oStartSnap.X - oEndSnap.X;
							float tempDeltaY = oStartSnap.Y - oEndSnap.Y;

							// The preview rectangle is the current rectangle shifted by the drag
							// delta. For example, a drag delta of (-10, 5) moves a rectangle at
							// X=100, Y=50 to X=110, Y=45.
							rTempRect.X -= tempDeltaX;
							rTempRect.Y -= tempDeltaY;
							m_rTempRect = rTempRect;

							// With a single leader the knee and end are recalculated against the
							// moved rectangle, keeping the current knee-to-end length. With
							// several leaders the knee and end are only translated by the drag
							// delta.
							if (m_oAnnotationFreeText.CalloutStartPoints.Count == 1)
							{
								if (m_oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.SpeechBubbleCallout)
								{
									// A speech bubble's start moves with the box, so a provisional
									// start is taken from the new rectangle's center before the
									// knee is calculated.
									m_oTempStarts = new List<BBPointF> { m_oAnnotationFreeText.CalculateCloud9Start(rTempRect.CenterPoint, false) };
								}

								// Callouts keep their stored start. m_oTempStarts is only set here
								// for speech bubbles.
								BBPointF oCalloutStart = m_oTempStarts?[0] ?? m_oAnnotationFreeText.CalloutStartPoints[0];
								BBPointF oKnee;
								BBPointF oCalloutEnd;
								CalculateKneeAndEndFromStartAndRectangle(rTempRect, oCalloutStart, GraphicUtil.LineLength(m_oAnnotationFreeText.CalloutKnee, m_oAnnotationFreeText.CalloutEnd), out oKnee, out oCalloutEnd);
								m_oTempKnee = oKnee;
								m_oTempEnd = oCalloutEnd;

								// update start, knee and end based off intersection
								if (m_oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.SpeechBubbleCallout)
								{
									// Recompute the speech bubble start from the new knee so the
									// preview leader meets the bubble where the knee now points.
									m_oTempStarts = new List<BBPointF> { m_oAnnotationFreeText.CalculateCloud9Start(m_oTempKnee, false) };
								}
							}
							else
							{
								m_oTempKnee = new BBPointF(m_oAnnotationFreeText.CalloutKnee.X - tempDeltaX, m_oAnnotationFreeText.CalloutKnee.Y - tempDeltaY);
								m_oTempEnd = new BBPointF(m_oAnnotationFreeText.CalloutEnd.X - tempDeltaX, m_oAnnotationFreeText.CalloutEnd.Y - tempDeltaY);
							}

							oDoc.RefreshFromInteraction();
						}

						// A partial callout drag is drawn here in full, so the base drag handling
						// is skipped. Returning true lets the base move the whole selection.
						return false;
					}
				}
				return true;
			}
			return false;
		}

		public override void MouseDragged(BBMouseEventArgs e, Annotation pAnnotation)
		{
			if (ShouldCallBaseFromMovingAnnotation(e, pAnnotation))
				base.MouseDragged(e, pAnnotation);
		}

		public override void HandlePan(BBMouseEventArgs e, BBPointF pTranslation, Annotation pAnn)
		{
			if (ShouldCallBaseFromMovingAnnotation(e, pAnn))
				base.HandlePan(e, pTranslation, pAnn);
		}
		#endregion Move Inputs

		#region Input Up
		//Without this override the last used mouse finger was not set to "Default" after making new markup, and when using the two finger pinch gesture the movement after the callout has been added was restricted.
		public override void MouseUpLeft(BBMouseEventArgs e, Annotation pAnnotation)
		{
			if (ShouldCallBaseInputUp(e, pAnnotation))
				base.MouseUpLeft(e, pAnnotation);
		}

		public override void TouchesEnded(BBMouseEventArgs e, Annotation pAnnotation)
		{
			if (ShouldCallBaseInputUp(e, pAnnotation))
				base.TouchesEnded(e, pAnnotation);
		}

		private bool ShouldCallBaseInputUp(BBMouseEventArgs e, Annotation pAnnotation)
		{
			IDocumentCanvas oDoc = this.DocumentCanvas;
			IDocumentContext oDocumentContext = AApplicationBase.Core.ActiveDocumentContext;

			//if active document is null return
			if (oDocumentContext == null)
			{
				return false;
			}

			// The annotation field is cleared before the checks, so an early return still ends the
			// drag state.
			AnnotationFreeText oAnnotationFreeText = m_oAnnotationFreeText;
			m_oAnnotationFreeText = null;

			if(m_bMovePartialCallout)
			{
				if (ControlPoint == null && oAnnotationFreeText != null)
				{
					if (((oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Callout) && this.ActiveAnnotations.Count == 1) ||
						((oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.SpeechBubbleCallout) && (this.ActiveAnnotations.Count == 2 || this.ActiveAnnotations.Count == 1)))
					{
						if (!ItemCopied)
						{
							oAnnotationFreeText.Moving = false;
							EndPoint = (BBPointF)e.Location;
							BBPointF start = this.StartPoint;
							BBPointF end = this.EndPoint;

							string strTransactionText = ResolveDocTransactionDisplayText(EditMarkupTransactionType.Move, new List<Annotation> { oAnnotationFreeText });

							// If no actual move occurred (jitter only) then don't modify the annotation - it could update the 'welded' state incorrectly
							if (!BBMath.Equals(start.X - end.X, 0f) || !BBMath.Equals(start.Y - end.Y, 0f))
							{
								try
								{
									// Active annotations are cleared both before the batch and
									// after it ends, so the selection is rebuilt from the edited
									// annotation.
									this.ActiveAnnotations = null;
									// Begin and End in try/finally group the rectangle, knee and
									// end changes into one undoable edit, and the batch is closed
									// even if an edit throws.
									Redline.Core.BatchAnnotationManager.Begin(oDocumentContext.Document, strTransactionText);

									//Since the Annotation no longer welds we need to compute the delta to it from
									//the biggest knee delta.  So previously we had a knee for example x of 20 and the annotation
									//had a Left of 10, after the move since they were 10 apart and the knee x is 12 the the left would be only
									//2 making the place of the knee different then where the user had moved it.

									//Compute the change relative to the knee going to the and not from the left.
									BBPointF oKneeOffset = oAnnotationFreeText.BackThroughTheAAMatrix(oAnnotationFreeText.GetNearestControlPoint(StartPointPDF).PointF);
									BBPointF oStart = oAnnotationFreeText.BackThroughTheAAMatrix(StartPointPDF);
									BBPointF oEnd = oAnnotationFreeText.BackThroughTheAAMatrix(EndPointPDF);
									float fDeltaX = oStart.X - oKneeOffset.X;
									float fDeltaY = oStart.Y - oKneeOffset.Y;

									// The end point is shifted to the knee's position, snapped in
									// PDF space, and the snapped result gives the final delta. For
									// example, start 50 with the knee at 40 gives an offset of 10.
									// An end of 73 becomes 63, snaps to 60, and the final delta is
									// 50 - (60 + 10) = -20.
									oEnd.X -= fDeltaX;
									oEnd.Y -= fDeltaY;
									oEnd = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(oDoc, oEnd, true, true, false);

									// Recompute simple delta from the scaled knee and the current start
									float finalDeltaX = oStart.X - (oEnd.X + fDeltaX);
									float finalDeltaY = oStart.Y - (oEnd.Y + fDeltaY);

									BBRectangleF rAnnotationRect = oDocumentContext.GetAnnotationRect(oAnnotationFreeText);
									// The new location is the annotation rectangle from the
									// document context, shifted by the final snapped delta. MoveTo
									// below receives this position, not a delta.
									BBPointF oAnnotationDelta = new BBPointF(rAnnotationRect.X - finalDeltaX, rAnnotationRect.Y - finalDeltaY);

									if (oAnnotationFreeText.CalloutStartPoints.Count == 1)
									{
										BBRectangleF rectAnn = oAnnotationFreeText.RectangleF;

										// apply the delta to get to the position the user offset it
										// calculate actual knee and callout end from positon and intersecting rectangle
										rectAnn.X -= finalDeltaX;
										rectAnn.Y -= finalDeltaY;

										if (oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.SpeechBubbleCallout)
										{
											// For a speech bubble the start is recalculated from
											// the moved rectangle's center before the knee and end
											// are fitted.
											oAnnotationFreeText.CalloutStartPoints[0] = oAnnotationFreeText.CalculateCloud9Start(rectAnn.CenterPoint, true);
										}

										BBPointF oKnee;
										BBPointF oCalloutEnd;
										CalculateKneeAndEndFromStartAndRectangle(rectAnn, oAnnotationFreeText.CalloutStartPoints[0], oAnnotationFreeText.CalloutKnee, oAnnotationFreeText.CalloutEnd, out oKnee, out oCalloutEnd);

										// apply the delta so the manually set callout position stays, and it stays within the rect bounds
										oCalloutEnd = new BBPointF(oCalloutEnd.X + finalDeltaX, oCalloutEnd.Y + finalDeltaY);
										oKnee = new BBPointF(oKnee.X + finalDeltaX, oKnee.Y + finalDeltaY);

										oAnnotationFreeText.CalloutEnd = oCalloutEnd;
										oAnnotationFreeText.CalloutKnee = oKnee;
									}

									// apply the delta and move the annotation
									oAnnotationFreeText.MoveTo(oAnnotationDelta, false, true);

									// Cloud9 annotations get their start recomputed after the
									// move, since the leader start depends on the final box
									// position.
									if (oAnnotationFreeText.IsValidCloud9())
										oAnnotationFreeText.UpdateCloud9Start();
								}
								finally
								{
									Redline.Core.BatchAnnotationManager.End(oDocumentContext.Document);
									this.ActiveAnnotations = null;
								}
							}

							// Default interaction is restored after a partial move, and the base
							// up handler is skipped for this gesture.
							AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);

							RedrawSelectedAnnotation();

							return false;
						}
					}
				}
				return true;
			}
			else
			{
				return true;
			}
		}
		#endregion Input Up

		#region CalculateAnchorSide
		/// <summary>
		/// Calculate the best anchor side for the given rectangle points.
		/// </summary>
		/// <param name="pRectangle">The rectangle to calculate an anchor side for.</param>
		/// <param name="pStartPoint">The start point of the anchor.</param>
		/// <returns>An <see cref="PDFGlobalRouting.AnchorSide"/> that was calculated.</returns>
		public static AnchorSide CalculateAnchorSide(BBRectangleF pRectangle, BBPointF pStartPoint)
		{
			BBPointF oCenter = GraphicUtil.FindCenter(pRectangle);

			float fdeltaX = oCenter.X - pStartPoint.X;
			float fdeltaY = oCenter.Y - pStartPoint.Y;

			var oAnchorSide = AnchorSide.Left;
			// A vertical line between the center and the start cannot be divided by zero, so only
			// the sign of dy picks the side. A center below the start gives Bottom.
			if (BBMath.IsZero(fdeltaX))
			{
				if (fdeltaY > 0)
					oAnchorSide = AnchorSide.Bottom;
				else
					oAnchorSide = AnchorSide.Top;
			}
			else
			{
				// A slope steeper than 45 degrees anchors to top or bottom, otherwise to left or
				// right. For example, center (10,10) and start (0,5) give m = 0.5 and dx > 0, so
				// the anchor is Left. Exactly 45 degrees counts as horizontal.
				float m = fdeltaY / fdeltaX;
				if (m > 1.0f || m < -1.0f)
				{
					if (fdeltaY > 0)
						oAnchorSide = AnchorSide.Bottom;
					else
						oAnchorSide = AnchorSide.Top;
				}
				else if (fdeltaX > 0)
				{
					oAnchorSide = AnchorSide.Left;
				}
				else
				{
					oAnchorSide = AnchorSide.Right;
				}
			}

			return oAnchorSide;
		}
		#endregion CalculateAnchorSide

		protected override bool MultiSelect
		{
			get
			{
				AnnotationFreeText oAnnotation = (ActiveAnnotations != null) && (ActiveAnnotations.Count == 1) ? ActiveAnnotations[0] as AnnotationFreeText : null;
				if((oAnnotation != null) && (oAnnotation.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Callout))
				{
					// Multi-select is suppressed for a lone callout while its partial move is
					// active.
					return !m_bMovePartialCallout;
				}

				return base.MultiSelect;
			}
		}

		#region UpdateTemps
		/// <summary>
		/// Update the temp data based off the other temp data. Used for syncing the calculations.
		/// </summary>
		/// <param name="pStart">Update temp start point.</param>
		/// <param name="pKnee">Update temp knee point.</param>
		/// <param name="pEnd">Update temp end point.</param>
		/// <param name="pRect">Update temp rectangle.</param>
		public void UpdateTemps(BBPointF pStart, BBPointF pKnee, BBPointF pEnd, BBRectangleF pRect)
		{
			// Only values already in use are replaced, so this never starts a preview that was not
			// already being drawn. Only index 0 of the starts is updated.
			if (m_oTempStarts != null)
			{
				m_oTempStarts[0] = pStart;
			}
			if (!m_oTempKnee.IsEmpty)
				m_oTempKnee = pKnee;
			if (!m_oTempEnd.IsEmpty)
				m_oTempEnd = pEnd;
			if (!m_rTempRect.IsEmpty)
				m_rTempRect = pRect;
		}
		#endregion

		#region Control Points
		/// <summary>
		/// Called when a control point is inited and injects the callout.
		/// </summary>
		public override void ControlPointInit()
		{
			AnnotationFreeText oAnnFreeText = ControlPoint.Annotation as AnnotationFreeText;
			// Callout control points capture the current knee, end and starts in the unrotated
			// frame. Box corners, stretch handles and rotation handles set no callout preview
			// here.
			if (!IsTextControlPoint(ControlPoint) && ControlPoint.BallType != ControlPoint.TypeEnum.Rotation)
			{
				m_oTempEnd = oAnnFreeText.CalloutEnd;
				m_oTempKnee = oAnnFreeText.BackThroughTheAAMatrix(oAnnFreeText.ControlPointCalloutKnee.PointF);
				m_oTempStarts = new List<BBPointF>();
				for (int i = 0; i < oAnnFreeText.ControlPointsCalloutStart.Count; i++)
				{
					m_oTempStarts.Add(oAnnFreeText.BackThroughTheAAMatrix(oAnnFreeText.ControlPointsCalloutStart[i].PointF));
				}
			}
		}

		public override void TouchMoveControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint) //override for cntrl point move after pivot codereview
		{
			CachedScreenPoint = pScreenPoint;

			IDocumentCanvas oDocumentCanvas = this.DocumentCanvas;
			if (IsTextControlPoint(pControlPoint))
			{
				BBRectangleF oInvalidBefore = CreateInvalidRect(pControlPoint);
				AnnotationFreeText annFreeText = pControlPoint.Annotation as AnnotationFreeText;
				BBPointF oNewPoint = oDocumentCanvas.ScreenToPDF(pScreenPoint);

				// Resizes snap in PDF space before the new rectangle is calculated, so the
				// previewed box matches what TouchUpControlPoint commits.
				oNewPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(oDocumentCanvas, oNewPoint, true, true, true);
				var annRect = oDocumentCanvas.PDFToScreen(annFreeText.CalculateNewRectangle(pControlPoint, oNewPoint));
				m_rTempRect = annRect;
				// The area to redraw is the union of the old and new preview rectangles, so stale
				// outline pixels are cleared.
				oInvalidBefore = BBRectangleF.Union(oInvalidBefore, CreateInvalidRect(pControlPoint));

				oDocumentCanvas.RefreshFromInteraction(oInvalidBefore);
			}
			else
			{
				AnnotationFreeText oAnnotationFreeText = pControlPoint.Annotation as AnnotationFreeText;
				int i_CalloutPointIndex = oAnnotationFreeText.ControlPointsCalloutStart.IndexOf(pControlPoint);

				if (i_CalloutPointIndex >= 0)
				{
					BBPointF oCalloutPoint;

					oCalloutPoint = oDocumentCanvas.ScreenToPDF(pScreenPoint);

					oCalloutPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(oDocumentCanvas, oCalloutPoint, true, true, true);
					oCalloutPoint = oAnnotationFreeText.BackThroughTheAAMatrix(oCalloutPoint);

					if (SHIFTDown)
					{
						// Shift constrains the start relative to the temporary knee, not the
						// stored one, so it follows a knee moved earlier in this edit.
						oCalloutPoint = GetShiftPoint(oCalloutPoint, m_oTempKnee);
					}

					// m_oTempStarts was sized in ControlPointInit, so the index from
					// ControlPointsCalloutStart is assumed to match.
					m_oTempStarts[i_CalloutPointIndex] = oCalloutPoint;
				}
				else if (pControlPoint == oAnnotationFreeText.ControlPointCalloutKnee)
				{
					BBPointF oCalloutPoint;

					//Transform into page coordinates
					oCalloutPoint = oDocumentCanvas.ScreenToPDF(pScreenPoint);

					//Untransform the custom rotation
					oCalloutPoint = oAnnotationFreeText.BackThroughTheAAMatrix(oCalloutPoint);

					BBPointF knee = default(BBPointF);
					BBPointF end = default(BBPointF);

					// CalculateKnee derives both the knee and the end from the cursor, so the end
					// moves with the knee.
					AnnotationFreeText.CalculateKnee(oAnnotationFreeText, oCalloutPoint, ref knee, ref end);

					m_oTempKnee = knee;
					m_oTempEnd = end;

					if ((m_oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.SpeechBubbleCallout))
					{
						// m_oAnnotationFreeText is used here, not the control point's annotation,
						// so a speech bubble preview relies on the press having set it.
						m_oTempStarts[0] = m_oAnnotationFreeText.CalculateCloud9Start(m_oTempKnee, true);
					}
				}

				oDocumentCanvas.RefreshFromInteraction();
			}
		}

		private bool IsTextControlPoint(ControlPoint pControlPoint)
		{
			Annotation annot = pControlPoint.Annotation;
			return pControlPoint == annot.ControlPointLowerLeft ||
				pControlPoint == annot.ControlPointLowerRight ||
				pControlPoint == annot.ControlPointUpperLeft ||
				pControlPoint == annot.ControlPointUpperRight ||
				pControlPoint == annot.ControlPointStretchLeft ||
				pControlPoint == annot.ControlPointStretchRight ||
				pControlPoint == annot.ControlPointStretchTop ||
				pControlPoint == annot.ControlPointStretchBottom;
		}

		/// <summary>
		/// Generate an invalid rects that need update due to control point movement.
		/// </summary>
		/// <param name="pControlPoint">The control point being moved.</param>
		/// <returns>An rect dictating the region to invalidate.</returns>
		private BBRectangleF CreateInvalidRect(ControlPoint pControlPoint)
		{
			var oDocumentCanvas = this.DocumentCanvas;
			BBRectangleF oScreenRect = pControlPoint.Annotation.ThroughTheAAMatrixBounding(oDocumentCanvas.ScreenToPDF(m_rTempRect));

			var oResult = oDocumentCanvas.PDFToScreen(oScreenRect);
			oResult.Inflate(2f, 2f);

			return oResult;
		}

		/// <summary>
		/// Generate an invalid rects that need update due to annotation movement.
		/// </summary>
		/// <param name="pStartPointPDF">The start point of the move in PDF space.</param>
		/// <param name="pEndPointPDF">The end point of the move in PDF space.</param>
		/// <returns>An rect dictating the region to invalidate.</returns>
		private BBRectangleF CreateInvalidRect(BBPointF pStartPointPDF, BBPointF pEndPointPDF)
		{
			BBPointF oStart = m_oAnnotationFreeText.BackThroughTheAAMatrix(pStartPointPDF);
			BBPointF oActiveDocCanvasPDF = m_oAnnotationFreeText.BackThroughTheAAMatrix(pEndPointPDF);
			float deltaX = oStart.X - oActiveDocCanvasPDF.X;
			float deltaY = oStart.Y - oActiveDocCanvasPDF.Y;
			BBRectangleF annRect = m_oAnnotationFreeText.RectangleF;

			annRect.X -= deltaX;
			annRect.Y -= deltaY;

			switch (m_oAnnotationFreeText.Shape)
			{
				case AnnotationFreeText.FreeTextShapeEnu.Square:
					// nothing to do
					break;
				case AnnotationFreeText.FreeTextShapeEnu.Circle:
					annRect = GraphicUtil.GetBoundingCircle(annRect);
					break;
				case AnnotationFreeText.FreeTextShapeEnu.Triangle:
					BBPointF[] arrTriPoints = GraphicUtil.GetBoundingTriangle(annRect, true);

					annRect = GraphicUtil.FindBoundingBoxPoints(arrTriPoints);
					break;
				default:
					break;
			}

			// make sure to include the knee and end points
			if (m_oTempKnee != BBPointF.Empty && m_oTempEnd != BBPointF.Empty)
			{
				BBRectangleF kneeRect = GraphicUtil.FindBoundingBoxPoints(new BBPointF[] { m_oTempEnd, m_oTempKnee });
				annRect = BBRectangleF.Union(annRect, kneeRect);
				foreach (BBPointF start in m_oAnnotationFreeText.CalloutStartPoints)
				{
					BBRectangleF startRect = GraphicUtil.FindBoundingBoxPoints(new BBPointF[] { m_oTempKnee, start });
					annRect = BBRectangleF.Union(annRect, startRect);
				}
			}

			// and update to screen
			annRect = m_oAnnotationFreeText.ThroughTheAAMatrixBounding(annRect);
			return this.DocumentCanvas.PDFToScreen(annRect);
		}

		/// <summary>
		/// Finish a rotation of the free text box. Speech bubble callouts also get their callout start recalculated.
		/// </summary>
		/// <param name="pControlPoint">The control point being moved.</param>
		/// <param name="pScreenPoint">The point on the screen.</param>
		public override void TouchUpControlPointRotation(ControlPoint pControlPoint, BBPointF pScreenPoint)
		{
			AnnotationFreeText annFreeText = pControlPoint.Annotation as AnnotationFreeText;

			//Audit log -- the batch below carries the edit description
			if (annFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.SpeechBubbleCallout)
			{
				var oDocContext = AApplicationBase.Core.ActiveDocumentContext;
				if (oDocContext == null)
				{
					return;
				}

				// The rotation and the speech bubble start update form one undoable edit.
				try
				{
					Redline.Core.BatchAnnotationManager.Begin(annFreeText.Document, "StrEdit " + annFreeText.DisplayText);
					base.TouchUpControlPointRotation(pControlPoint, pScreenPoint);
					// After rotation the bubble start is recomputed from the knee and moved
					// through the matrix, because MoveControlPoint expects transformed
					// coordinates.
					BBPointF start = annFreeText.CalculateCloud9Start(annFreeText.CalloutKnee, true);
					annFreeText.MoveControlPoint(annFreeText.ControlPointsCalloutStart[0], annFreeText.ThroughTheAAMatrix(start));
					// since the temporary rect should not be used, ensure that the temporary set and current values are the same
					UpdateTemps(annFreeText.CalloutStartPoints[0], annFreeText.CalloutKnee, annFreeText.CalloutEnd, annFreeText.RectangleF);
				}
				finally
				{
					Redline.Core.BatchAnnotationManager.End(annFreeText.Document);
				}
			}
			else //Normal
			{
				base.TouchUpControlPointRotation(pControlPoint, pScreenPoint);
			}
		}

		/// <summary>
		/// Update the control point after the user lets go of the mouse button.
		/// </summary>
		/// <param name="pControlPoint">The control point being moved.</param>
		/// <param name="pScreenPoint">The point on the screen.</param>
		public override void TouchUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
		{
			IDocumentCanvas oDoc = this.DocumentCanvas;
			IDocumentContext oDocumentContext = AApplicationBase.Core.ActiveDocumentContext;

			//if active document is null return
			if (oDocumentContext == null)
			{
				return;
			}

			AnnotationFreeText oAnnotationFreeText = pControlPoint.Annotation as AnnotationFreeText;
			BBPointF point = BBPointF.Empty;
			if (IsTextControlPoint(pControlPoint))
			{
				point = oDoc.ScreenToPDF(pScreenPoint);

				point = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(oDoc, point, true, true, false);

				ControlPoint oOppositePoint = pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint);
				// A resize is dropped when CompareWidthOrHeight reports a collapsed width or
				// height against the opposite corner.
				if (GraphicUtil.CompareWidthOrHeight(point, oOppositePoint.PointF))
					return;
			}
			else
			{
				if (oAnnotationFreeText.ControlPointsCalloutStart.Contains(pControlPoint))
				{
					pScreenPoint = oDoc.ScreenToPDF(pScreenPoint);

					point = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(oDoc, pScreenPoint, true, true, false);

					//Apply any custom rotations to the calcuation start with rect or texstart
					point = oAnnotationFreeText.BackThroughTheAAMatrix(point);

					if (SHIFTDown)
					{
						point = GetShiftPoint(point, oAnnotationFreeText.BackThroughTheAAMatrix(oAnnotationFreeText.ControlPointCalloutKnee.PointF));
					}
				}
				else if (pControlPoint == oAnnotationFreeText.ControlPointCalloutKnee)
				{
					point = oDoc.ScreenToPDF(pScreenPoint);

					point = oAnnotationFreeText.BackThroughTheAAMatrix(point);

					BBPointF end = default(BBPointF);
					BBPointF knee = default(BBPointF);

					AnnotationFreeText.CalculateKnee(oAnnotationFreeText, point, ref knee, ref end);

					point = knee;
				}

				// Callout points are calculated unrotated and transformed back, since
				// MoveControlPoint takes points in the annotation's transformed space.
				point = oAnnotationFreeText.ThroughTheAAMatrix(point);
			}

			oAnnotationFreeText.MoveControlPoint(pControlPoint, point);

			if (oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.SpeechBubbleCallout)
			{
				UpdateTemps(oAnnotationFreeText.CalloutStartPoints[0], oAnnotationFreeText.CalloutKnee, oAnnotationFreeText.CalloutEnd, oAnnotationFreeText.RectangleF);
			}

			RedrawSelectedAnnotation();

			// Clearing the cached point ends the magnifier position for this drag.
			CachedScreenPoint = BBPointF.Empty;
		}

		public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
		{
			pGraphics.StrokeColor = BBColor.Black;
			MagnifierPoint = CachedScreenPoint;

			AnnotationFreeText annFreeText = pControlPoint.Annotation as AnnotationFreeText;

			if (annFreeText != null)
			{
				IDocumentCanvas oDocumentCanvas = this.DocumentCanvas;
				ControlPoint oOppositePoint = null;
				bool isRotation = pControlPoint == annFreeText.ControlPointLowerLeft ||
					pControlPoint == annFreeText.ControlPointLowerRight ||
					pControlPoint == annFreeText.ControlPointUpperLeft ||
					pControlPoint == annFreeText.ControlPointUpperRight ||
					pControlPoint == annFreeText.ControlPointStretchLeft ||
					pControlPoint == annFreeText.ControlPointStretchRight ||
					pControlPoint == annFreeText.ControlPointStretchTop ||
					pControlPoint == annFreeText.ControlPointStretchBottom;
				if (isRotation)
				{
					oOppositePoint = annFreeText.GetOppositeControlPoint(pControlPoint);
				}
				else
				{
					// Graphics pivot on the opposite corner for box handles. A start pivots on the
					// knee, and the knee on the first start.
					oOppositePoint = annFreeText.ControlPointsCalloutStart.Contains(pControlPoint) ? annFreeText.ControlPointCalloutKnee : annFreeText.ControlPointsCalloutStart[0];
				}

				oDocumentCanvas.SetupGraphicsForAnnotationRotation(pGraphics, annFreeText, oOppositePoint);

				if (m_rTempRect != BBRectangleF.Empty && isRotation)
				{
					var oTempScreen = oDocumentCanvas.PDFToScreen(m_rTempRect);
					pGraphics.DrawRectangle(m_rTempRect);
				}

				if (m_oTempEnd != BBPointF.Empty)
				{
					BBPointF kneeScreen = oDocumentCanvas.PDFToScreen(m_oTempEnd);

					if (m_oTempKnee != BBPointF.Empty)
					{
						BBPointF oTempKnee = oDocumentCanvas.PDFToScreen(m_oTempKnee);

						pGraphics.DrawLine(kneeScreen.X, kneeScreen.Y, oTempKnee.X, oTempKnee.Y);
						if (m_oTempStarts != null)
						{
							foreach (BBPointF start in m_oTempStarts)
							{
								BBPointF startScreen = oDocumentCanvas.PDFToScreen(start);
								pGraphics.DrawLine(oTempKnee.X, oTempKnee.Y, startScreen.X, startScreen.Y);
							}
						}
					}
					else if (m_oTempStarts != null)
					{
						foreach (BBPointF start in m_oTempStarts)
						{
							BBPointF startScreen = oDocumentCanvas.PDFToScreen(start);
							pGraphics.DrawLine(kneeScreen.X, kneeScreen.Y, startScreen.X, startScreen.Y);
						}
					}
				}
			}
		}
		#endregion Control Points

		#region Paint
		/// <summary>
		/// Paint the annotation's callout and text box differently due to lack of initial anchor and trying not to
		/// unobfuscate consistency.
		/// </summary>
		/// <param name="pDocumentCanvas">The document view control to handle interactive rendering .</param>
		/// <param name="pGraphics">The graphics methods to paint with.</param>
		public override void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			try
			{
				if (m_oAnnotationFreeText != null)
				{
					if((m_bMovePartialCallout && (m_oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Callout) &&
						this.ActiveAnnotations.Count == 1) ||
						((m_oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.SpeechBubbleCallout) &&
                        (this.ActiveAnnotations.Count == 2||this.ActiveAnnotations.Count==1)))
					{
						if (ControlPoint == null)
						{
							// m_bAllowPaint prevents a single frame first render at the 0 0 center of the page canvas
							if (m_bAllowPaint)
							{
								pDocumentCanvas.SetupGraphicsForAnnotationRotation(pGraphics, m_oAnnotationFreeText);

								if (m_rTempRect != BBRectangleF.Empty && m_oTempKnee != BBPointF.Empty && m_oTempEnd != BBPointF.Empty)
								{
									BBRectangleF rTempRect = pDocumentCanvas.PDFToScreen(m_rTempRect);
									BBPointF oTempKnee = pDocumentCanvas.PDFToScreen(m_oTempKnee);
									BBPointF oTempEnd = pDocumentCanvas.PDFToScreen(m_oTempEnd);
									BBPointF[] oTempStarts = m_oTempStarts?.ToArray() ?? m_oAnnotationFreeText.CalloutStartPoints.ToArray();

									for (var i = 0; i < oTempStarts.Length; i++)
									{
										oTempStarts[i] = pDocumentCanvas.PDFToScreen(oTempStarts[i]);
									}

									using (var gp = pGraphics.CreateGraphicsPath())
									{
										switch (m_oAnnotationFreeText.Shape)
										{
											case AnnotationFreeText.FreeTextShapeEnu.Square:
												gp.AddRectangle(rTempRect);

												break;
											case AnnotationFreeText.FreeTextShapeEnu.Circle:
												var circleRect = GraphicUtil.GetBoundingCircle(rTempRect);
												gp.AddEllipse(circleRect);
												var circleCenter = GraphicUtil.FindCenter(rTempRect);
												var originalDistance = GraphicUtil.LineLength(circleCenter.X, circleCenter.Y, rTempRect.X, rTempRect.Y);
												var tempEndDistance = GraphicUtil.LineLength(circleCenter.X, circleCenter.Y, oTempEnd.X, oTempEnd.Y);
												var tempKneeDistance = GraphicUtil.LineLength(circleCenter.X, circleCenter.Y, oTempKnee.X, oTempKnee.Y);

												// Within a circle, an end that falls inside the
												// circle while the knee lies outside is pulled out
												// along the center line to the radius.
												if (tempEndDistance < originalDistance && tempKneeDistance > originalDistance)
												{
													oTempEnd = GraphicUtil.GetLineIndent(oTempEnd, circleCenter, originalDistance - tempEndDistance);
												}
												break;
											case AnnotationFreeText.FreeTextShapeEnu.Triangle:
												var t = GraphicUtil.GetBoundingTriangle(rTempRect, false);
												gp.AddLines(t);
												gp.CloseFigure();
												for (int i = 0; i < t.Length; i++)
												{
													BBPointF p0 = t[i];
													BBPointF p1 = t[(i + 1) % t.Length];
													BBPointF oCross = default(BBPointF);
													// The end is clipped to the first triangle edge that
													// the knee-to-end line crosses.
													if (GraphicUtil.LinesCross(p0, p1, oTempEnd, oTempKnee, ref oCross))
													{
														oTempEnd = oCross;
														break;
													}
												}
												break;
											default:
												break;
										}
										pGraphics.StrokeColor = BBColor.Black;
										pGraphics.DrawPath(gp);
									}

									for (var i = 0; i < oTempStarts.Length; i++)
									{
										nfloat start_x = oTempStarts[i].X;
										nfloat start_y = oTempStarts[i].Y;
										pGraphics.DrawLine((float)start_x, (float)start_y, oTempKnee.X, oTempKnee.Y);
									}
									pGraphics.DrawLine(oTempKnee.X, oTempKnee.Y, oTempEnd.X, oTempEnd.Y);
								}
							}
						}
						else
						{
							switch (ControlPoint.BallType)
							{
								case ControlPoint.TypeEnum.Rotation:
									PaintControlPointRotation(pGraphics, ControlPoint);
									break;
								default:
									{
										if (ControlPoint.Group)
										{
											PaintControlPointGroup(pGraphics, ControlPoint);
										}
										else
										{
											PaintControlPoint(pGraphics, ControlPoint);
										}
										break;
									}
							}
						}
					}
					else
					{
						base.Paint(pDocumentCanvas, pGraphics);
					}
				}
			}
			finally
			{
			}
		}
		#endregion Paint

		#region Speech Bubble Callout Leader Addition/Removal
		/// <summary>
		/// Checks if the control point can have an additional leader.
		/// </summary>
		/// <param name="pControlPoint">The control point to check.</param>
		/// <param name="pSHIFTDown"><value>true</value> if the shift key is down; otherwise <value>false</value>.</param>
		/// <returns><value>true</value> if the leader can be added; otherwise <value>false</value>.</returns>
		public static bool CanAddLeader(ControlPoint pControlPoint, bool pSHIFTDown)
		{
			if (!pSHIFTDown)
				return false;

			AnnotationFreeText annFreeText = pControlPoint.Annotation as AnnotationFreeText;
			if (annFreeText == null)
				return false;

			if (!ValidateFreeTextForCalloutSecurity(annFreeText))
				return false;

			// Cloud9 annotations cannot take an extra leader.
			if (annFreeText.IsValidCloud9())
				return false;

			if (pControlPoint == annFreeText.ControlPointCalloutKnee)
				return true;

			return false;
		}

		/// <summary>
		/// Checks if the control point can have a leader removed from it.
		/// </summary>
		/// <param name="pControlPoint">The control point to check.</param>
		/// <param name="pSHIFTDown"><value>true</value> if the shift key is down; otherwise <value>false</value>.</param>
		/// <returns><value>true</value> if the leader can be removed; otherwise <value>false</value>.</returns>
		public static bool CanSubtractLeader(ControlPoint pControlPoint, bool pSHIFTDown)
		{
			if (!pSHIFTDown)
				return false;

			AnnotationFreeText annFreeText = pControlPoint.Annotation as AnnotationFreeText;
			if (annFreeText == null)
				return false;

			if (!ValidateFreeTextForCalloutSecurity(annFreeText))
				return false;

			int pointIdx = annFreeText.ControlPointsCalloutStart.IndexOf(pControlPoint);
			// The last leader cannot be removed, so at least one start is always kept.
			if ((annFreeText.ControlPointsCalloutStart.Count > 1) && (pointIdx >= 0))
				return true;

			return false;
		}

		/// <summary>
		/// Performs validation of the locked/readonly state and checks the security flags.
		/// </summary>
		/// <param name="pAnnFreeText">The free text annotation to check.</param>
		/// <returns><value>true</value> if the free text annotation can be edited for callout changes; otherwise <value>false</value>.</returns>
		private static bool ValidateFreeTextForCalloutSecurity(AnnotationFreeText pAnnFreeText)
		{
			if (pAnnFreeText.Locked || pAnnFreeText.ReadOnly)
				return false;

			if (pAnnFreeText.HasCallout == false)
				return false;

			if (pAnnFreeText.Document.DocSecurityFlags.CanComment == false)
				return false;

			return true;
		}

		/// <summary>
		/// Called when a button is pressed for a control point and it will delete the leader under that control point if Shift is pressed.
		/// </summary>
		/// <param name="pControlPoint">The control point being clicked.</param>
		/// <returns><value>true</value> if the single click is on a leader control point; otherwise <value>false</value>.</returns>
		protected override bool SingleClickControlPoint(ControlPoint pControlPoint)
		{
			if (!SHIFTDown)
				return false;

			AnnotationFreeText annFreeText = pControlPoint.Annotation as AnnotationFreeText;
			if (annFreeText == null)
				return false;

			if (annFreeText.IsValidCloud9())
				return false;

			if (!ValidateFreeTextForCalloutSecurity(annFreeText))
				return false;

			int pointIdx = annFreeText.ControlPointsCalloutStart.IndexOf(pControlPoint);
			if ((annFreeText.ControlPointsCalloutStart.Count > 1) && (pointIdx >= 0))
			{
				try
				{
					Redline.Core.BatchAnnotationManager.Begin(annFreeText.Document, "Delete Leader");
					annFreeText.Edit();
					annFreeText.CalloutStartPoints.RemoveAt(pointIdx);
					// The anchor is moved to the knee because the removed start may have been the
					// anchor.
					annFreeText.ControlPointAnchor = annFreeText.ControlPointCalloutKnee;
					annFreeText.Rebuild();
				}
				finally
				{
					Redline.Core.BatchAnnotationManager.End(annFreeText.Document);
				}
				return true;
			}

			if (pControlPoint == annFreeText.ControlPointCalloutKnee)
			{
				IDocumentContext oContext = AApplicationBase.Core.ActiveDocumentContext;

				if (oContext.Document == annFreeText.Document)
				{
					oContext.ActiveAnnotation = annFreeText;
				}

				// A shift-click on the knee switches the reset interaction to AddLeader, and
				// ResetInteractionMode returns it once this interaction ends.
				m_sResetMode = "AddLeader";
				return true;
			}

			return false;
		}
		protected override string ResetInteractionMode
		{
			get
			{
				return m_sResetMode;
			}
		}
		#endregion Speech Bubble Callout Leader Addition/Removal

		#region Callout Knee and End
		/// <summary>
		/// Puts the callout's end in the middle of the box side that faces the start, and the knee
		/// pKneeLength away from it toward the start on the same level. E.g. the box (100,100,50,20)
		/// with the start (0,0) and knee length 30 gives the end (100,110) and the knee (70,110).
		/// </summary>
		public static void CalculateKneeAndEndFromStartAndRectangle(BBRectangleF pRect, BBPointF pStart, float pKneeLength, out BBPointF pKnee, out BBPointF pEnd)
		{
			bool bStartOnLeft = pStart.X < pRect.CenterPoint.X;
			pEnd = new BBPointF(bStartOnLeft ? pRect.Left : pRect.Right, pRect.CenterPoint.Y);
			pKnee = new BBPointF(bStartOnLeft ? pEnd.X - pKneeLength : pEnd.X + pKneeLength, pEnd.Y);
		}

		/// <summary>
		/// As above, keeping the knee as far from the end as it was.
		/// </summary>
		public static void CalculateKneeAndEndFromStartAndRectangle(BBRectangleF pRect, BBPointF pStart, BBPointF pOldKnee, BBPointF pOldEnd, out BBPointF pKnee, out BBPointF pEnd)
		{
			CalculateKneeAndEndFromStartAndRectangle(pRect, pStart, GraphicUtil.LineLength(pOldKnee, pOldEnd), out pKnee, out pEnd);
		}
		#endregion Callout Knee and End
	}
}
