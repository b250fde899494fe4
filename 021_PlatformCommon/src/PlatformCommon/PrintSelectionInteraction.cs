using System;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.View;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Cursors;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
namespace PlatformCommon
{
    /// <summary>
    /// A markup interaction for printing
    /// </summary>
    public class PrintSelectionInteraction : SelectRectangleBase
    {
        /// <summary>
        /// Tha pen dash pattern
        /// </summary>
        private readonly float[] _penDashPattern;

        /// <summary>
        /// This cursor is owned by the RSDK so this instance should not dispose it.
        /// </summary>
        private ICursor _selectCursor;

        /// <summary>
        /// Stores the action to be performed on the selected reg
        /// </summary>
        private Action<BBRectangleF, uint> _printOperation;

        /// <summary>
        /// Creates a new markup interaction
        /// </summary>
        public PrintSelectionInteraction(String pKey,
                                         Action<BBRectangleF, uint> pPrintOperation)
            : base(pKey)
        {
            _printOperation = pPrintOperation;
            // The cursor belongs to the RSDK and must not be disposed here.
            _selectCursor = this.GetCursor(CursorEnum.Crosshair);
            //Create the dash pattern
            _penDashPattern = new float[] { 1, 1 };
        }

        /// <summary>
        /// Returns the cursor to use
        /// </summary>
        public override ICursor Cursor
        {
            get
            {
                return _selectCursor;
            }
        }

        /// <summary>
        /// Whether the annotations can be selected
        /// </summary>
        public override Boolean AllowAnnotationSelection
        {
            get
            {
                // Markups cannot be selected, so a drag always draws the print area instead of
                // picking an annotation.
                return false;
            }
        }

        public override Boolean MouseWheelZoom
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Creates the dashed selection pen
        /// </summary>
        /// <returns></returns>
        protected override IPDFPen CreatePen()
        {
            var pen = new Mirilix.Apple.PDF.PDFPenCG(BBColor.Blue, 1f);
            pen.DashPattern = _penDashPattern;
            return pen;
        }

        /// <summary>
        /// Completes creation of the markup
        /// Passes the selected rectangle and the active page to the print operation.
        /// </summary>
        /// <param name="pAnn"></param>
        protected override void CompleteCreation(Annotation pAnn)
        {
            // The print action runs only after an actual drag (m_oDidPan) on a valid active page.
            // A plain click starts no print.
            if (DocumentCanvas?.DocumentContext != null && DocumentCanvas.DocumentContext.ActivePageIndex >= 0 &&
                m_oDidPan)
            {
                // The rectangle is in PDF coordinates. The page index is cast to uint, which the
                // >= 0 check above keeps from wrapping.
                _printOperation(GetBoundingRectangle(), (uint)DocumentCanvas.DocumentContext.ActivePageIndex);
            }
            // Base completion still runs whether or not the print action ran.
            base.CompleteCreation(pAnn);
        }

        /// <summary>
        /// Paint's the markup
        /// </summary>
        /// <param name="pGraphics"></param>
        protected override void PaintMarkup(APDFGraphics pGraphics)
        {            
            BBRectangleF screenRect = DocumentCanvas.PDFToScreen(GetBoundingRectangle());
            // Nothing is drawn until the mouse has dragged.
            if (m_oDidPan){
                pGraphics.DrawRectangle(this.Pen, screenRect);
            }
        }
    }

}
