/*
 * Draws the on-screen selection decoration for a selected annotation: a dashed outline, the
 * grouped-annotation points, the handle bars and the ordinary control points. DrawControlPoints is
 * the entry point. It reads the active document context and decides from grouping, ALT state and
 * cloud-plus pairing which kinds of points to show. It then calls the protected virtual drawers,
 * which subclasses can replace. Points are stored in PDF space, scaled by the context Scale,
 * mapped with PDFToScreen and shifted by ScreenOffset, either through a pushed translation or by
 * subtracting it directly; each drawer pairs PushGS with PopGS so its colors and transforms are
 * not left on the caller's graphics state.
 */
using System;
using System.Collections.Generic;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Framework.Views;
using ValviDor.Model.PDF;
using Mirilix.Core.Framework.DocumentView;

using CoreGraphics;
using Redline = Mirilix.Framework.Redline;


namespace PlatformCommon
{
	/// <summary>
	/// Used to draw control points.
	/// </summary>
	public class ControlPointRenderer
	{
		#region Fields

		/// <summary>
		/// FromArgb takes alpha first, so 192 of 255 makes these colors partly see-through, while
		/// PEN_FOCUSED uses the three-argument form; as mutable statics, a change here recolors
		/// every renderer instance.
		/// </summary>
		public static BBColor PEN_SELECTION = BBColor.FromArgb(192, 128, 128, 255);
		protected static BBColor PEN_SELECTION_SECONDARY = BBColor.FromArgb(192, 96, 96, 96);
		internal static BBColor PEN_FOCUSED = BBColor.FromArgb(0, 0, 0);

		public static BBColor PEN_CONTROL_POINT_OUTLINE = BBColor.FromArgb(192, 0, 0, 0);

		//DashPattern
		public static float[] PEN_SELECTION_DashPattern = new float[] { 3, 2 };
		/// <summary>
		/// Dash arrays alternate drawn and skipped lengths, so {3, 2} gives 3-unit dashes with
		/// 2-unit gaps; each array is a shared instance, so editing an element changes what every
		/// later assignment passes to the graphics.
		/// </summary>
		protected static float[] PEN_SELECTION_SECONDARY_DashPattern = new float[] { 3, 2 };
		internal static float[] PEN_FOCUSED_DashPattern = new float[] { 1, 1 };

		//These should have alpha
		public static BBColor BRUSH_CONTROL_POINT = BBColor.FromArgb(192, 230, 230, 0);
		/// <summary>
		/// BRUSH_CONTROL_POINT fills the points of the annotation at index 0 and SECONDARY those of
		/// later ones, while READONLY replaces the fill when the annotation is locked, read-only or
		/// the document forbids commenting.
		/// </summary>
		protected static BBColor BRUSH_CONTROL_POINT_SECONDARY = BBColor.FromArgb(192, 115, 200, 0);
		protected static BBColor BRUSH_CONTROL_POINT_GROUP = BBColor.FromArgb(192, 0, 0, 255);
		public static BBColor BRUSH_CONTROL_POINT_READONLY = BBColor.FromArgb(192, 128, 128, 128);
		protected static BBColor BRUSH_CONTROL_POINT_ROTATION = BBColor.FromArgb(255, 255, 153, 0);
		protected static BBColor BRUSH_CONTROL_POINT_SELECTED_IN_GROUP = BBColor.FromArgb(192, 130, 30, 150);
		#endregion



		#region Methods

		/// <summary>
		/// Draws a selection line around the Annotation.
		/// </summary>
		/// <param name="g">PDFGrahpics object.</param>
		/// <param name="pAnn">The annotation.</param>
		public void DrawSelectionLine(APDFGraphics g, Annotation pAnn)
		{
			// The context is read on every call, so the outline follows the current scroll
			// position and zoom.
			var lActiveDocContext = AApplicationBase.Core.ActiveDocumentContext;
            var lDocumentCanvas = lActiveDocContext.DocumentCanvas;
     
			// The method sets the dashed selection pen itself, so it does not depend on state left
			// by DrawControlPoints.
			this.SetUpGraphicsForSelectionLine(g);
		
			CGPath lCGPath = new CGPath();

			// Only markups get a path; for any other annotation the path stays empty.
			if (pAnn is AnnotationMarkup)
			{
                BBPointF[] lDisplayPath = lActiveDocContext.GetAnnotationDisplayPath(pAnn as AnnotationMarkup);
				//Offset for scrolling
				for (int i = 0; i < lDisplayPath.Length; i++)
				{
					// Each vertex goes from PDF to screen and then has the scroll offset
					// subtracted; e.g. screen point (300, 200) with offset (100, 50) becomes (200,
					// 150).
					lDisplayPath[i] = lDocumentCanvas.PDFToScreen(lDisplayPath[i]);
                    lDisplayPath[i] = new BBPointF(lDisplayPath[i].X - lActiveDocContext.ScreenOffset.X, lDisplayPath[i].Y - lActiveDocContext.ScreenOffset.Y);
				}

				lCGPath.AddLines(lDisplayPath.ToPointArray());
				// A segment back to the first vertex closes the outline.
				lCGPath.AddLineToPoint(lDisplayPath[0].ToPointF());
			}

			g.DrawPath(new PDFGraphicsPathCG(lCGPath));
		}

		/// <summary>
		/// Setups the graphics for selection line.
		/// </summary>
		/// <param name="g">PDFGraphics object.</param>
		private void SetUpGraphicsForSelectionLine(APDFGraphics g)
		{
			g.StrokeColor = PEN_SELECTION;
			g.StrokeDashPattern = PEN_SELECTION_DashPattern;
			g.StrokeDashOffset = 0;
			g.StrokeWidth = 1f;
		}

		/// <summary>
		/// Draws an Annotation's control points.
		/// For markups only.
		/// </summary>
		/// <param name="g">PDFGrahpics object.</param>
		/// <param name="pAnn">The annotation.</param>
		/// /// <param name="pDrawOutlineOnly">Whether to draw outline only. -- used by shape edit tool to make control point highlight equal to shape highlight</param>
		public void DrawControlPoints(APDFGraphics g, Annotation pAnn, int pAnnIndex, bool pDrawOutlineOnly)
		{
            // Nothing is drawn when the current interaction hides selections or the annotation is
            // hidden.
            if (!AApplicationBase.Core.InputManagerInterface.CurrentInteraction.DrawAnnotationSelection || pAnn.Hidden)
			{
				return;
			}
         
            IDocumentContext lActiveDocContext = AApplicationBase.Core.ActiveDocumentContext;
            IDocumentCanvasCore lDocumentCanvas = lActiveDocContext.DocumentCanvas;
            float lDrawScale = lActiveDocContext.Scale;
            bool lDocSecFlagsCanComment = lActiveDocContext.Document.DocSecurityFlags.CanComment;
		    bool lIsGroupChild = false;
		    bool lIsGroupParent = false;
			CloudPlusItemType lCloudplusType = CloudPlusItemType.None;
			
            // Group selection mode (ALT held, or some in-group annotation already selected) shows
            // members' own points instead of the group's, and measure counts are always treated as
            // being in that mode.
            bool lInGroupSelectionMode = AApplicationBase.Core.InputManagerInterface.ALTDown || !AApplicationBase.Core.ActiveDocumentContext.SelectedInGroupAnnotations.IsEmpty;

			if (pAnn is AnnotationMeasureCount)
			{
				lInGroupSelectionMode = true;
			}

			var lAnnMarkup = pAnn as AnnotationMarkup;
			
			if (lAnnMarkup != null)
			{
				lIsGroupChild = lAnnMarkup.IsGroupedChild;
				lIsGroupParent = lAnnMarkup.IsGroupedParent;
			}

			// Example: a group parent outside group mode draws only group points, an ungrouped
			// annotation draws only normal points, and a group child outside group mode draws
			// neither.
			bool lDrawGroupPoints = lIsGroupParent && !lInGroupSelectionMode;
			bool lDrawNormalPoints = lInGroupSelectionMode || (!lIsGroupParent && !lIsGroupChild);
			
            // This outer state holds the selection pen and is popped before the points are drawn,
            // so the point drawers start from the caller's state.
            g.PushGS(GSCloneEnum.All);
            SetUpGraphicsForSelectionLine(g);

			// Measure counts get no outline; other annotations get it when their own points are
			// shown or when they lead a group.
			if (!(pAnn is AnnotationMeasureCount))
			{
                if (lDrawNormalPoints || lIsGroupParent)
				{
					this.DrawSelectionLine(g, pAnn);
				}
			}

			// Outline-only callers stop here, after the outline, with the state pushes and pops
			// balanced.
			if(pDrawOutlineOnly)
			{
				g.PopGS();
				return;
			}

			// Cloudy polygons get an extra dashed trace of the shape, mapped through PDFToScreen
			// under a translation that removes the scroll offset.
			if (lDrawNormalPoints && pAnn is AnnotationPolygon)
			{
				g.PushGS(GSCloneEnum.All);
				g.TranslateTransform(-lActiveDocContext.ScreenOffset.X, -lActiveDocContext.ScreenOffset.Y);

				var lAnnPlanarMarkup = pAnn as AnnotationPolygon;
				if (lAnnPlanarMarkup.BorderEffect == Annotation.BorderEffectEnum.Cloudy)
				{
					var lPen = new PDFPenCG(PEN_SELECTION, 1) {DashPattern = PEN_SELECTION_DashPattern};
					lAnnPlanarMarkup.DrawShape(g, lPen, pPolyPoint => lDocumentCanvas.PDFToScreen(pPolyPoint));
				}
				g.PopGS();
			}

			g.PopGS();

			List<ControlPoint> lGroupPoints = pAnn.ControlPointsGroup;
			Annotation lFriendAnnotation = null;

			// Cloud-plus pairing is only checked for grouped annotations.
			if (lIsGroupChild || lIsGroupParent)
			{
				lCloudplusType = AInteractionBase.DetermineCloudPlusItemType(pAnn);
			}

			if (lCloudplusType != CloudPlusItemType.None)
			{
				// For a cloud, the group points come from its friend annotation; otherwise the
				// annotation is cast as a text box and its own group list is kept. Either way,
				// both kinds of points are then forced on.
				if (lCloudplusType == CloudPlusItemType.Cloud)
				{
					//Group points should display on the cloud
					lFriendAnnotation = (pAnn as AnnotationPolygon).Cloud9Friend;
					lGroupPoints = lFriendAnnotation.ControlPointsGroup;
				}
				else
				{
					//Group points should display on the text box
					lFriendAnnotation = (pAnn as AnnotationFreeText).Cloud9Friend;
				}

				//Always draw group and normal points
				lDrawGroupPoints = true;
				lDrawNormalPoints = true;
			}

			//Control Points need to be disabled if the user can't comment or if the annot securities don't allow them to edit it.
			var lDrawControlPointsDisabled = pAnn.Locked || pAnn.ReadOnly || !lActiveDocContext.Document.DocSecurityFlags.CanComment;
			
			// Drawing order is group points, then handle bars, then normal points, so later kinds
			// paint over earlier ones where they overlap.
			if (lDrawGroupPoints && lGroupPoints != null)
			{
				this.DrawGroupPoints(pAnn, lActiveDocContext, lAnnMarkup, lGroupPoints, g, lDrawControlPointsDisabled);
			}

			if (lDrawNormalPoints && pAnn.ControlPointsHandlebar != null)
			{
				this.DrawHandleBars(pAnn, lActiveDocContext, pAnnIndex, g, lDrawControlPointsDisabled);
			}

			if (lDrawNormalPoints && pAnn.ControlPoints != null)
			{
				this.DrawNormalPoints(pAnn, lAnnMarkup, lActiveDocContext, pAnnIndex, g, lDrawControlPointsDisabled);
			}


			// The friend's normal points are drawn as well, with a disabled state taken from the
			// friend's own lock, read-only and comment flags but with this annotation's index.
			if (lFriendAnnotation != null && lFriendAnnotation.ControlPoints != null)
			{
				lAnnMarkup = lFriendAnnotation as AnnotationMarkup;
				lDrawControlPointsDisabled = lFriendAnnotation.Locked || lFriendAnnotation.ReadOnly ||
											!lActiveDocContext.Document.DocSecurityFlags.CanComment;

				DrawNormalPoints(lFriendAnnotation, lAnnMarkup, lActiveDocContext, pAnnIndex, g, lDrawControlPointsDisabled);
			}
		}

		/// <summary>
		/// Draws each group point as a filled, outlined circle of radius ControlPointDisplayRadius
		/// centered on its screen position, all inside one translation by the negative scroll
		/// offset. Caption points use the rotation fill and, when a markup is given, get a dashed
		/// line to RotationBoxJoinPointGroup. Other points use the group fill, and locked turns
		/// every fill gray.
		/// </summary>
		protected virtual void DrawGroupPoints(Annotation pAnn, IDocumentContext docContext, AnnotationMarkup annMarkup, List<ControlPoint> groupPoints, APDFGraphics g, bool locked)
		{
			g.PushGS(GSCloneEnum.All);
			g.TranslateTransform(-docContext.ScreenOffset.X, -docContext.ScreenOffset.Y);
			
			//Draw group control points
			foreach (ControlPoint cp in groupPoints)
			{
				BBPointF pointScreen = docContext.DocumentCanvas.PDFToScreen(cp.GetScaledPointF(docContext.Scale, docContext.Scale));
				// Example: radius 5 and screen point (100, 40) give the rectangle (95, 35, 10,
				// 10).
				BBRectangleF controlPointRect = new BBRectangleF(
					pointScreen.X - Redline.Core.Container.ControlPointDisplayRadius,
					pointScreen.Y - Redline.Core.Container.ControlPointDisplayRadius,
					Redline.Core.Container.ControlPointDisplayRadius * 2,
					Redline.Core.Container.ControlPointDisplayRadius * 2);
													
				switch (cp.BallType)
				{
					case ControlPoint.TypeEnum.Caption:
						if (annMarkup != null)
						{
							BBPointF joinScreen = docContext.DocumentCanvas.PDFToScreen(annMarkup.RotationBoxJoinPointGroup);
							g.PushGS(GSCloneEnum.All);
							g.StrokeColor = PEN_SELECTION;
							g.StrokeDashPattern = PEN_SELECTION_DashPattern;
							g.DrawLine(pointScreen.X, pointScreen.Y, joinScreen.X, joinScreen.Y);
							g.PopGS();
						}
						g.FillColor = (locked) ? BRUSH_CONTROL_POINT_READONLY : BRUSH_CONTROL_POINT_ROTATION;
						g.FillEllipse(controlPointRect);
						break;

					default:
						g.FillColor = (locked) ? BRUSH_CONTROL_POINT_READONLY : BRUSH_CONTROL_POINT_GROUP;
						g.FillEllipse(controlPointRect);
						break;
				}

				g.FillColor = PEN_CONTROL_POINT_OUTLINE;
				g.DrawEllipse(controlPointRect);
			}

			g.PopGS();
		}

		/// <summary>
		/// Draws each handle bar point as a circle joined by a dashed line to its Reference point,
		/// going from last to first so the first handle ends up on top. The fill is gray when
		/// locked, the primary fill for the annotation at index 0 or a measure count, and the
		/// secondary fill otherwise.
		/// </summary>
		protected virtual void DrawHandleBars(Annotation pAnn, IDocumentContext docContext, int pAnnIndex, APDFGraphics g, bool locked)
		{
			g.PushGS(GSCloneEnum.All);
			g.TranslateTransform(-docContext.ScreenOffset.X, -docContext.ScreenOffset.Y);

			for (int i = pAnn.ControlPointsHandlebar.Count - 1; i >= 0; i--)
			{
				var cp = pAnn.ControlPointsHandlebar[i];
				BBPointF pointScreen = docContext.DocumentCanvas.PDFToScreen(cp.GetScaledPointF(docContext.Scale, docContext.Scale));
				BBRectangleF controlPointRect = new BBRectangleF(
					pointScreen.X - Redline.Core.Container.ControlPointDisplayRadius,
					pointScreen.Y - Redline.Core.Container.ControlPointDisplayRadius,
					Redline.Core.Container.ControlPointDisplayRadius * 2,
					Redline.Core.Container.ControlPointDisplayRadius * 2);

				BBColor lBrushControlPoint;
				if (locked)
				{
					lBrushControlPoint = BRUSH_CONTROL_POINT_READONLY;
				}
				else if (pAnnIndex == 0 || pAnn is Mirilix.PDF.Annotations.AnnotationMeasureCount)
				{
					lBrushControlPoint = BRUSH_CONTROL_POINT;
				}
				else
				{
					lBrushControlPoint = BRUSH_CONTROL_POINT_SECONDARY;
				}

				BBPointF joinScreen = docContext.DocumentCanvas.PDFToScreen(cp.Reference.GetScaledPointF(docContext.Scale, docContext.Scale));

				// The line and the fill share a pushed state; the outline is drawn after the pop
				// and leaves its stroke color on the enclosing state, which the final PopGS
				// discards.
				g.PushGS(GSCloneEnum.All);
				g.StrokeColor = PEN_SELECTION;
				g.StrokeDashPattern = PEN_SELECTION_DashPattern;
				g.StrokeWidth = 1;
				g.FillColor = lBrushControlPoint;
				g.DrawLine(pointScreen, joinScreen);
				g.FillEllipse(controlPointRect);
				g.PopGS();
				g.StrokeColor = PEN_CONTROL_POINT_OUTLINE;
				g.DrawEllipse(controlPointRect);
			}
			
			g.PopGS();
		}

		/// <summary>
		/// Draws each control point from last to first, subtracting the scroll offset from the
		/// rectangle itself rather than through a translation. Rotation points and any unlisted
		/// type become squares; range, group and caption points stay circles. A locked annotation
		/// overrides every fill with gray after the type switch.
		/// </summary>
		protected virtual void DrawNormalPoints(Annotation pAnn, AnnotationMarkup annMarkup, IDocumentContext docContext, int pAnnIndex, APDFGraphics g, bool locked)
		{
			for (int i = pAnn.ControlPoints.Count - 1; i >= 0; i--)
			{
				ControlPoint lCP = pAnn.ControlPoints[i];

				// Despite its name, pointPDF holds the screen position before the scroll offset is
				// removed.
				BBPointF pointPDF = docContext.DocumentCanvas.PDFToScreen(lCP.GetScaledPointF(docContext.Scale, docContext.Scale));
				BBRectangleF controlPointRect = new BBRectangleF(
					pointPDF.X - Redline.Core.Container.ControlPointDisplayRadius - docContext.ScreenOffset.X,
					pointPDF.Y - Redline.Core.Container.ControlPointDisplayRadius - docContext.ScreenOffset.Y,
					Redline.Core.Container.ControlPointDisplayRadius * 2,
					Redline.Core.Container.ControlPointDisplayRadius * 2);

				bool lIsCircle = true;
				BBColor lBrush;
				switch (lCP.BallType)
				{
					case ControlPoint.TypeEnum.Rotation:
					default:
						lIsCircle = false;
						// Inflate(-1, -1) shrinks the square by one unit on every side, so with
						// radius 5 a 10 by 10 square becomes 8 by 8.
						controlPointRect.Inflate(-1, -1);
						// Fill priority is selected-inside-a-group first, then the primary fill
						// for index 0, measure counts or cloud-plus items, then the secondary
						// fill.
						if (AApplicationBase.Core.ActiveDocumentContext.SelectedInGroupAnnotations.Contains(pAnn))
						{
							lBrush = BRUSH_CONTROL_POINT_SELECTED_IN_GROUP;
						}
						else if (pAnnIndex == 0 || pAnn is Mirilix.PDF.Annotations.AnnotationMeasureCount
												|| AInteractionBase.DetermineCloudPlusItemType(pAnn) != CloudPlusItemType.None)
						{
							lBrush = BRUSH_CONTROL_POINT;
						}
						else
						{
							lBrush = BRUSH_CONTROL_POINT_SECONDARY;
						}
						break;
					case ControlPoint.TypeEnum.Range:
						if (AApplicationBase.Core.ActiveDocumentContext.SelectedInGroupAnnotations.Contains(pAnn))
						{
							lBrush = BRUSH_CONTROL_POINT_SELECTED_IN_GROUP;
						}
						else if (pAnnIndex == 0 || pAnn is Mirilix.PDF.Annotations.AnnotationMeasureCount
												|| AInteractionBase.DetermineCloudPlusItemType(pAnn) != CloudPlusItemType.None)
						{
							lBrush = BRUSH_CONTROL_POINT;
						}
						else
						{
							lBrush = BRUSH_CONTROL_POINT_SECONDARY;
						}
						break;
					case ControlPoint.TypeEnum.Group:
						lBrush = BRUSH_CONTROL_POINT_GROUP;
						break;
					// Caption points are joined by a dashed line to the rotation box join point,
					// or to the caption rotation handle when CaptionRotation is set; the
					// translation is needed here because pointPDF still carries the scroll offset.
					case ControlPoint.TypeEnum.Caption:
						if (annMarkup != null)
						{
							if (!lCP.CaptionRotation)
							{
								BBPointF joinScreen = docContext.DocumentCanvas.PDFToScreen(annMarkup.RotationBoxJoinPoint);
								g.PushGS(GSCloneEnum.All);
								g.TranslateTransform(-docContext.ScreenOffset.X, -docContext.ScreenOffset.Y);
								g.StrokeColor = PEN_SELECTION;
								g.StrokeDashPattern = PEN_SELECTION_DashPattern;
								g.DrawLine(pointPDF.X, pointPDF.Y, joinScreen.X, joinScreen.Y);
								g.PopGS();
							}
							else
							{
								BBPointF rotationHandlerScreen = docContext.DocumentCanvas.PDFToScreen(annMarkup.CaptionRotationHandlePoint);
								g.PushGS(GSCloneEnum.All);
								g.TranslateTransform(-docContext.ScreenOffset.X, -docContext.ScreenOffset.Y);
								g.StrokeColor = PEN_SELECTION;
								g.StrokeDashPattern = PEN_SELECTION_DashPattern;
								g.DrawLine(pointPDF.X, pointPDF.Y, rotationHandlerScreen.X, rotationHandlerScreen.Y);
								g.PopGS();
							}
						}
						lBrush = BRUSH_CONTROL_POINT_ROTATION;
						break;
				}

				if (locked)
				{
					lBrush = BRUSH_CONTROL_POINT_READONLY;
				}

				g.FillColor = lBrush;
				if (lIsCircle)
				{
					g.FillEllipse(controlPointRect);
					g.StrokeColor = PEN_CONTROL_POINT_OUTLINE;
					g.DrawEllipse(controlPointRect);
				}
				else //To use rotation, you must not actually rotate matrix or anything else stacked on the stack
				{
					g.PushGS(GSCloneEnum.All);
					if (annMarkup != null)
					{
						// The cast truncates the angle, and only angles that are not multiples of
						// 90 rotate the square, since a square turned by 0, 90, 180 or 270 degrees
						// about its center looks the same; e.g. 45 rotates and 90 does not.
						int lRotation = (int)annMarkup.Rotation;
						if (lRotation % 90 != 0)
						{
							// Translating to the square's center, rotating, and translating back
							// turns the square about its own center rather than about the origin.
							g.TranslateTransform(pointPDF.X - docContext.ScreenOffset.X, pointPDF.Y - docContext.ScreenOffset.Y);
							g.RotateTransform(lRotation);
							g.TranslateTransform(-pointPDF.X + docContext.ScreenOffset.X, -pointPDF.Y + docContext.ScreenOffset.Y);
						}
					}

					g.FillRectangle(controlPointRect);
					g.StrokeColor = PEN_CONTROL_POINT_OUTLINE;
					g.DrawRectangle(controlPointRect);
					g.PopGS();
				}
			}
		}

		#endregion
	}
}
