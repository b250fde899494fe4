/*
 * Adds hyperlink annotations on the Mac, either over a given rectangle or over the current text
 * selection, by opening the modal hyperlink action dialog and acting in its completion callback.
 * Each callback opens an annotation batch named Add Hyperlink and creates and fills the hyperlink
 * when an action came back. It then ends the batch, or cancels it when the action is null, and
 * does so even if an exception escapes. Both entry points return at once when there is no active
 * document context.
 */
using System.Collections.Generic;
using Mirilix.Core.Framework;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Fonts.TextData;
using Mirilix.PDF.Util;
using Mac.Common.Application;
using PlatformCommon;

namespace Mac.Common {
    public class AddLinkPolicyMac :IAddLinkPolicy{
        #region Constructor
        public AddLinkPolicyMac(){
        }
        #endregion Constructor

        #region Methods
        public void LaunchActionDialog (Document pDoc, HandlerAAction pCompletion){
            LaunchActionDialog(pDoc, pCompletion, null);
        }

        /// <summary>
        /// Runs the dialog modally with pAction to edit, or null for a new action, and passes
        /// pCompletion to it.
        /// </summary>
        public void LaunchActionDialog (Document pDoc, HandlerAAction pCompletion, AAction pAction){
          
            HyperlinkEditActionDialog dialog = new HyperlinkEditActionDialog(pDoc, pAction, pCompletion);
            dialog.RunModal();

        }

        public void CreateHyperlinkFromBounds(BBRectangleF pBounds) {
            var dc = AApplicationMac.Core.ActiveDocumentContext;

            if (dc == null)
                return;

            // The page is captured before the dialog opens, so the link goes on the page that was
            // active when the command started.
            Page page = dc.ActivePage;

            LaunchActionDialog(dc.Document, new HandlerAAction((AAction pAction) => {
                Mirilix.Framework.Redline.Core.BatchAnnotationManager.Begin(dc.Document, "Add Hyperlink");
                try {
                    if (pAction != null) {
                        AnnotationHyperlink link = page.Annotations.Add(AnnotationTypeEnu.Hyperlink) as AnnotationHyperlink;

                        // Styling comes from the AddLink default annotation when one exists;
                        // otherwise the link only gets a zero border width.
                        var defaultAnnotation = AApplicationMac.Core.DefaultsManager.GetDefaultAnnotation("AddLink") as Mirilix.PDF.Annotations.AnnotationHyperlink;

                        if (defaultAnnotation != null) {
                            link.SetData(defaultAnnotation.GetData(false), false, false);
                        } else {
                            link.BorderWidth = 0;
                        }

                        link.RectangleF = pBounds;
                        link.ActionClick = pAction;

                        link.Rebuild();
                    }
                }
                finally {
                    // Ending the batch only when an action exists, and cancelling it otherwise,
                    // means a null action leaves no batch behind.
                    if (pAction != null){
                        Mirilix.Framework.Redline.Core.BatchAnnotationManager.End(dc.Document);
                    }
                    else{
                        Mirilix.Framework.Redline.Core.BatchAnnotationManager.Cancel(dc.Document);
                    }
                }
            }));
        }

        public void GetHyperlinkFromSelectedText() {
            var dc = AApplicationMac.Core.ActiveDocumentContext;

            if (dc == null)
                return;

            Page page = dc.ActivePage;
            PDFTextData pdfTextData = page.TextData;
            // Clear the existing selection
            pdfTextData.ClearTextSelectedFlag();

            List<PDFTextSelectionMetric> metrics = pdfTextData.GetSelectedTextMetrics();
            // With no selected text metrics, nothing happens and no dialog opens.
            if (metrics.Count > 0) {
                // find the selection area then create the link
                BBRectangleF linkRect = BBRectangleF.Empty;
                bool doQuadPoints = true;
                // A single metric decides through DoQuadPoints whether quad points are used. With
                // several metrics they are always used, and the link rectangle is the bounding box
                // of all their bounds.
                if (metrics.Count == 1) {
                    PDFTextSelectionMetric metric = metrics[0];
                    doQuadPoints = metric.DoQuadPoints(page);
                    linkRect = metric.Bounds;
                }
                else {
                    List<BBRectangleF> rects = new List<BBRectangleF>();
                    foreach (PDFTextSelectionMetric metric in metrics) {
                        rects.Add(metric.Bounds);
                    }

                    linkRect = GraphicUtil.FindBoundingBoxRectangles(rects);
                }

                if (doQuadPoints) {
                    // When quad points are used, the link rectangle is inflated by 4 horizontally
                    // and 4 vertically.
                    linkRect.Inflate(4f, 4f);
                }
                
                Page activePage = dc.ActivePage;

                LaunchActionDialog(dc.Document, new HandlerAAction((AAction pAction) => {
                    Mirilix.Framework.Redline.Core.BatchAnnotationManager.Begin(dc.Document, "Add Hyperlink");
                    try {
                        if (pAction != null) {
                            AnnotationHyperlink link = activePage.Annotations.Add(AnnotationTypeEnu.Hyperlink) as AnnotationHyperlink;

                            var defaultAnnotation = AApplicationMac.Core.DefaultsManager.GetDefaultAnnotation("AddLink") as Mirilix.PDF.Annotations.AnnotationHyperlink;

                            if (defaultAnnotation != null) {
                                link.SetData(defaultAnnotation.GetData(false), false, false);
                            } else {
                                link.BorderWidth = 0;
                            }

                            link.RectangleF = linkRect;
                            
                            // Adds one quad point per selection metric, built from its start, end,
                            // ascent and descent.
                            if (doQuadPoints) {
                                foreach (PDFTextSelectionMetric metric in metrics){
                                    link.AddQuadPoint(metric.StartPoint, metric.EndPoint, metric.Ascent, metric.Descent);
                                }
                            }

                            link.ActionClick = pAction;

                            link.Rebuild();
                        }
                    }
                    finally {
                        if (pAction != null){
                            Mirilix.Framework.Redline.Core.BatchAnnotationManager.End(dc.Document);
                        }
                        else{
                            Mirilix.Framework.Redline.Core.BatchAnnotationManager.Cancel(dc.Document);
                        }
                    }

                    // Deselect text
                    AApplicationMac.Core.InputManager.CurrentInteraction.DeselectAllText(false, true);
					// Runs whether or not a link was made. When the current interaction is
					// SelectText, its stored selection start is cleared as well.
					if (AApplicationMac.Core.InputManager.CurrentInteraction as SelectText is SelectText selectText) {
						selectText.SelectionStartNodeClear();
					}
                }));
            }
        }
        #endregion Methods
    }
}
