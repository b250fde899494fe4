/*
 * Draws a PDF page. Three shorthand DrawPage overloads fill in defaults and call the full
 * overload, which passes everything straight to Page.Draw. Each shorthand overload passes
 * pDrawPage as true, so the page content is always drawn along with any annotations.
 */
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;

namespace Mac.Common
{
    public class MacPageRenderer : IPageRenderer
    {
        public bool DrawPage(APDFGraphics g, Page pPage, BBRectangleF pRect, int pProgressID, float pScale, float pBaseScale, bool pDrawAnnotations, bool pDimPage)
        {
            DrawParams pParams = DrawParams.Page(pDimPage, false, false);
            // Rotation is fixed at 0. Popup override and text selection are off, and only dimming
            // comes from the caller.
            return DrawPage(g, pPage, pRect, pProgressID, 0, pScale, pBaseScale, true, pDrawAnnotations, false, false, pParams);
        }

        public bool DrawPage(APDFGraphics g, Page pPage, BBRectangleF pRect, int pProgressID, int pRotation, float pScale, float pBaseScale, bool pDrawAnnotations, bool pDimPage)
        {
            DrawParams pParams = DrawParams.Page(pDimPage, false, false);
            // Same as the overload above, but it forwards the caller's rotation instead of 0.
            return DrawPage(g, pPage, pRect, pProgressID, pRotation, pScale, pBaseScale, true, pDrawAnnotations, false, false, pParams);
        }

        public bool DrawPage(APDFGraphics g, Page pPage, BBRectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale, bool pDrawAnnotations, bool pOverrideDrawPopups, bool pDrawTextSelection)
        {
            DrawParams pParams = DrawParams.Page(false, false, false);
            // These draw params never dim the page. The popup-override and text-selection flags
            // come from the caller.
            return DrawPage(g, pPage, pRectangle, pProgressID, pDocRotation, pScale, pBaseScale, true, pDrawAnnotations, pOverrideDrawPopups, pDrawTextSelection, pParams);
        }

        public bool DrawPage(APDFGraphics g, Page pPage, BBRectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale, bool pDrawPage, bool pDrawAnnotations, bool pOverrideDrawPopups, bool pDrawTextSelection, DrawParams pDrawParams)
        {
            // The renderer keeps no state of its own, so the page object does all the drawing.
            return pPage.Draw(g, pRectangle, pProgressID, pDocRotation, pScale, pBaseScale, pDrawPage, pDrawAnnotations, pOverrideDrawPopups, pDrawTextSelection, pDrawParams);
        }
    }
}
