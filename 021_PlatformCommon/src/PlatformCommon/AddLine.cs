/*
 * Lets the user drag out a plain line, an arrow or a leader line on a PDF page and turns the
 * gesture into a line annotation. A temporary AnnotationLine kept in Redline.Core.TempAnnotation,
 * created by BuildTempAnnotation, serves as the style template. Its colors, line ending and width
 * drive the live preview in PaintMarkup, and CreateNewAnnotation copies them into the real
 * annotation. Start and end points come from the inherited touch and pan positions. Leader lines
 * finish by opening a caption editor; the other types complete through the base class.
 */
using Mirilix.PDF.Annotations;
using Mirilix.Framework;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Security;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.View;
using Mirilix.Framework.Views;
using Mirilix.Framework.View.Input;
using Mirilix.PDF.Measurement.Vector;
using Mirilix.PDF.Annotations.Properties;
using Mirilix.PDF.Util;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.Apple.PDF;

namespace PlatformCommon
{
    public class AddLine : SelectRectangleBase, IAddAnnotation
    {
		/// <summary>
		/// Set once in the constructor, this value chooses the cursor, the preview drawing, the
		/// annotation type that is created and the defaults of the template.
		/// </summary>
		protected AnnotationLine.LineTypeEnum m_eLineType;
		
		public AddLine(string pKey, AnnotationLine.LineTypeEnum pLineType) : base(pKey)
        {
			m_eLineType = pLineType;
        }
		
		public override bool ShouldDrawMagnifier { get => ApplePreferences.Keg.MagnifierViewOnMarkup;}
				
		public override ICursor Cursor
		{  get
			{
				switch(m_eLineType)
				{
					case AnnotationLine.LineTypeEnum.LeaderLine:
						return GetCursor(CursorEnum.LeaderLine);
					default:
						return GetCursor(CursorEnum.Crosshair);
				} 
			}
		}
	
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // A null flags object gives false here, because null == true is false, so the tool
            // only works on documents that allow commenting.
            return pDocSecurityFlags?.CanComment == true;
        }

        protected virtual BBColor LineColor
		{
			get
			{
				// The preview stroke follows the template's color so it matches what will be
				// created; red is used while no line template exists.
				if (Redline.Core.TempAnnotation is AnnotationLine oLineAnn)
					return oLineAnn.Color;
				
				return BBColor.Red;
			}
		}
		
		protected virtual BBColor FillColor
		{
			get
			{
				if (Redline.Core.TempAnnotation is AnnotationLine oLineAnn)
					return oLineAnn.InteriorColor;
				
				return BBColor.Red;
			}
		}


		protected override void PaintMarkup(APDFGraphics pGraphics)
		{
			// The magnifier point is cleared before drawing and set to the screen end point only
			// after drawing, so the magnifier follows the dragged end.
			MagnifierPoint = BBPointF.Empty;

			// This combines zoom with the base scale, so the fixed preview offsets (10, 12 and 3
			// units) grow and shrink with the page.
			float fScale = DocumentCanvas.DocumentContext.Scale * Redline.BaseScaleX;
			AnnotationLine oLineAnn = Redline.Core.TempAnnotation as AnnotationLine;
			pGraphics.StrokeColor = LineColor;
			
			switch (m_eLineType)
			{
				case AnnotationLine.LineTypeEnum.LeaderLine:
					// Each end gets two offset points, at scaled distances of 10 and 12. The stem
					// joins the two 10-offset points, and short segments join each end to its
					// 12-offset point. The end-side calls swap the point order and negate the
					// distance, which pairs them with the start-side offsets.
					BBPointF oPoint1 = GraphicUtil.GetNormalFromLine(ScreenStartPoint, ScreenEndPoint, 10 * fScale);
					BBPointF oPoint2 = GraphicUtil.GetNormalFromLine(ScreenEndPoint, ScreenStartPoint, -10 * fScale);
					
					BBPointF oStart = GraphicUtil.GetNormalFromLine(ScreenStartPoint, ScreenEndPoint, 12 * fScale);
					BBPointF oEnd = GraphicUtil.GetNormalFromLine(ScreenEndPoint, ScreenStartPoint, -12 * fScale);
					
					pGraphics.DrawLine(ScreenStartPoint, oStart);
					pGraphics.DrawLine(oPoint1, oPoint2); //stem
					pGraphics.DrawLine(oEnd, ScreenEndPoint);
					break;
				case AnnotationLine.LineTypeEnum.Line:
					pGraphics.DrawLine(ScreenStartPoint, ScreenEndPoint);
					break;
				case AnnotationLine.LineTypeEnum.Arrow:
					AnnotationLine.LineEndEnum eEndLine = AnnotationLine.LineEndEnum.OpenArrow;
					float fEndScale = 1;
					if (oLineAnn != null)
					{
						eEndLine = oLineAnn.EndLine;
						// A positive EndLineScale takes priority, otherwise the border width is
						// used. For example, EndLineScale 0, BorderWidth 2 and fScale 1.5 give a
						// head size of 3 * 1.5 * 2 = 9.
						fEndScale = oLineAnn.EndLineScale > 0 ? oLineAnn.EndLineScale : oLineAnn.BorderWidth;
					}

					// The end point is passed first so the line ending is built at the dragged end
					// rather than at the start.
					IPDFGraphicsPath oPath = pGraphics.CreateGraphicsPathEndPoint(ScreenEndPoint, ScreenStartPoint, eEndLine, 3 * fScale * fEndScale);
					pGraphics.DrawLine(ScreenStartPoint, ScreenEndPoint);
					pGraphics.DrawPath(oPath);
					// Only the closed endings listed here are filled with FillColor; open endings
					// are only stroked.
					switch(eEndLine)
					{
						case AnnotationLine.LineEndEnum.Square:
						case AnnotationLine.LineEndEnum.Circle:
						case AnnotationLine.LineEndEnum.Diamond:
						case AnnotationLine.LineEndEnum.ClosedArrow:
						case AnnotationLine.LineEndEnum.RClosedArrow:
							pGraphics.FillColor = FillColor;
							pGraphics.FillPath(oPath);
							break;
					}
					oPath.Dispose();
					break;
			}
			
			MagnifierPoint = ScreenEndPoint;
		}
		
		protected override Annotation CreateNewAnnotation(IDocumentCanvas pCanvas)
		{
            AnnotationLine oAnn;
			switch(m_eLineType)
			{
				case AnnotationLine.LineTypeEnum.LeaderLine:
					oAnn = pCanvas.DocumentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.LeaderLine) as AnnotationLine;
					break;
				case AnnotationLine.LineTypeEnum.Arrow:
					oAnn = pCanvas.DocumentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.Arrow) as AnnotationLine;
					break;
				case AnnotationLine.LineTypeEnum.Line:
				default:
					oAnn = pCanvas.DocumentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.Line) as AnnotationLine;
					break;
			}
			// Copying the template data carries the user's chosen style into the new annotation on
			// the active page.
			if (Redline.Core.TempAnnotation is AnnotationLine)
				oAnn.SetData(Redline.Core.TempAnnotation.GetData(false), false, false);
				
			// The points are set after SetData, so the dragged positions are the ones the
			// annotation keeps.
			oAnn.SetLinePoints(StartPoint, EndPoint, false);

			return oAnn;
		}
		
        public void BuildTempAnnotation()
        {
            // An existing line template is left as it is, so style changes made to it survive
            // between uses. A new one gets a red stroke and width 1. Arrows also get a closed head
            // with a red interior, and leader lines get a caption with left-justified red text.
            if (!(Redline.Core.TempAnnotation is AnnotationLine))
            {
                AnnotationLine oAnn;
                switch (m_eLineType)
                {
                    case AnnotationLine.LineTypeEnum.LeaderLine:
                        oAnn = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.LeaderLine) as AnnotationLine;
                        oAnn.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, AnnotationMarkup.JustificationEnu.Left);
                        oAnn.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, BBColor.Red);
                        oAnn.Caption = true;
                        oAnn.BorderWidth = 1;
                        break;

                    case AnnotationLine.LineTypeEnum.Arrow:
                        oAnn = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Arrow) as AnnotationLine;
                        oAnn.BorderWidth = 1;
                        oAnn.InteriorColor = BBColor.Red;
                        oAnn.EndLine = AnnotationLine.LineEndEnum.ClosedArrow;
                        break;

                    case AnnotationLine.LineTypeEnum.Line:
                    default:
                        oAnn = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Line) as AnnotationLine;
                        oAnn.BorderWidth = 1;
                        break;
                }
                oAnn.Color = BBColor.Red;
                oAnn.SetSubject();

                Redline.Core.TempAnnotation = oAnn;
                // The template is rebuilt after all of its properties are set, so it reflects
                // these defaults.
                Redline.Core.TempAnnotation.Rebuild();
            }
        }
		        
        private BBPointF ScreenStartPoint { get => DocumentCanvas.PDFToScreen(StartPoint); }
        private BBPointF ScreenEndPoint { get => DocumentCanvas.PDFToScreen(EndPoint); }
		
        private BBPointF StartPoint { get => TouchPoint; }
        /// <summary>
        /// Without a pan, a tap yields a fixed diagonal in PDF coordinates; for example, a tap at
        /// (50, 80) ends at (150, 180).
        /// </summary>
        private BBPointF EndPoint { get => m_oDidPan ? PanPoint : new BBPointF(TouchPoint.X + 100, TouchPoint.Y + 100); }

        protected override void CompleteCreation(Annotation pAnn)
        {
            AnnotationLine oLine = pAnn as AnnotationLine;
            // For a leader line, the annotation is rebuilt and made active, and then its caption
            // editor opens. If there is no canvas, it stops after the rebuild.
            if (m_eLineType == AnnotationLine.LineTypeEnum.LeaderLine)
            {
                pAnn.Rebuild();

                if (DocumentCanvas == null)
                    return;

                DocumentCanvas.DocumentContext.ActiveAnnotation = pAnn;
                EditRichText(oLine);
            }
            else
                base.CompleteCreation(pAnn);
        }

        private void EditRichText(AnnotationLine pAnn)
        {
            IInputManager oManager = AApplicationBase.Core.InputManagerInterface;
            oManager.CurrentInputAnnotation = pAnn;
            // The input manager switches to the caption-editing interaction targeting this
            // annotation. After editing, control returns to this tool in sticky mode, or to
            // "PanZoom" otherwise.
            oManager.SetCurrentInteraction("EditLeaderLineText");

            AEditRichText oInteraction = oManager.CurrentInteraction as AEditRichText;

            if (AApplicationBase.Core.InputManagerInterface.StickyInteractionMode)
                oInteraction.SetReturnInteractionMode(Key);
            else
                oInteraction.SetReturnInteractionMode("PanZoom");

            oInteraction.ShowEditor(pAnn);
        }

        public AnnotationLine.LineTypeEnum LineType { get => m_eLineType; }

        public override bool AllowAnnotationSelection => false;

		protected override BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint, out PDFVectorDataSnapAngle pSnapAngle)
		{
			// Constrained (shift) points are delegated to the base helper, which also reports the
			// snap angle used.
			return GetBaseShiftPoint(pPoint, pStartPoint, out pSnapAngle);
		}
		
		public override bool CanBeSticky => true;
		
		public override bool SupportSnapToGrid => true;

		public override bool SupportSnapToContent => true;
		
		public override void Reset()
        {
			// The magnifier view is cleared before the base state is reset, so no stale magnifier
			// remains after the tool resets.
			ClearMagnifierView();
			base.Reset();
		}
    }
}
