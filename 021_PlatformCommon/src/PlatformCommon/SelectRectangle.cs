/*
 * Rectangle-drag selection tool for the document canvas. While the user drags, PaintMarkup draws a
 * dashed outline of the rectangle. When the drag completes, CompleteCreation selects every visible
 * markup annotation on the active page that overlaps the rectangle. If anything was selected, it
 * hands control back to the default interaction; otherwise it resets so another drag can start.
 */
using System.Collections.Generic;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.DIContainer;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace PlatformCommon
{
	public class SelectRectangle : SelectRectangleBase
	{		
		public SelectRectangle(string pKey) : base(pKey){ }
		
        #region Interaction Members

        public override ICursor Cursor { get { return GetCursor(CursorEnum.Default); } }

        public override void Init()
		{
			// Turns off canvas scrolling for as long as this tool is active, so that a drag draws
			// the selection rectangle instead of moving the view.
			DocumentCanvas.DisableScrolling();
		}

        #endregion

        #region Annotation creation Members

        protected override void CompleteCreation(Annotation pAnn)
		{
			if (DocumentCanvas == null)
				return;

			// On a hit, the default interaction takes over and the canvas is redrawn to show the
			// new selection; on a miss, Reset keeps this tool in place for another attempt.
			if (FindSelectedAnnotations())
			{
				AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
				DocumentCanvas.Refresh();
			}
			else
				Reset();
		}

	    private bool FindSelectedAnnotations()
	    {
            IDocumentContextCore dctx = DocumentCanvas.DocumentContext;
            Page activePage = dctx.ActivePage;

	        if (activePage == null)
	            return false;

            List<Annotation> resultAnnots = new List<Annotation>();
	        BBRectangleF boundingRect = GetBoundingRectangle();

			// Remote annotations count as well as local ones, and hidden items and anything that
			// is not AnnotationMarkup are skipped. The test is intersection, not containment, so a
			// markup the rectangle only grazes is still picked up.
			foreach (Annotation ann in activePage.Annotations.AnnotationsWithRemote)
            {
                AnnotationMarkup annotMarkup = ann as AnnotationMarkup;

                if (annotMarkup != null && !ann.Hidden)
                {
                    BBRectangleF annRect = dctx.GetAnnotationRect(annotMarkup);

                    if (boundingRect.IntersectsWith(annRect))
                    {
                        resultAnnots.Add(annotMarkup);
                    }
                }
            }

        	// SelectAnnotations runs even when the list is empty; only the count decides the
        	// return value.
        	dctx.SelectAnnotations(resultAnnots);
            return resultAnnots.Count > 0;
        }

        #endregion

        protected override void PaintMarkup(APDFGraphics pGraphics)
        {
            BBColor boundBorderColor = BBColor.BB_BLUE10;
            IPDFPen boundBorderPen = pGraphics.CreatePen(boundBorderColor, 1);
            // The outline is dashed with 5 units drawn and 8 skipped. The bounding rectangle is
            // held in PDF space and converted to screen space before drawing.
            boundBorderPen.DashPattern = new[] { 5f, 8f };
            pGraphics.DrawRectangle(boundBorderPen, DocumentCanvas.PDFToScreen(GetBoundingRectangle()));
        }

        protected override bool HasTapInteraction { get { return false;} }
        protected override bool ShouldTriggerMouseUpAction { get { return true; } }
	}
}
