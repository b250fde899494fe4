/*
 * Reuses the rectangle-drag tracking of SelectRectangleBase to zoom the view instead of making a
 * markup. A release near the press point zooms about that point by a fixed factor, or a drag zooms
 * to the dragged rectangle through CompleteCreation. Holding CTRL makes a click zoom out and swaps
 * the cursor to match.
 */
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Measurement.Vector;
using Mirilix.Framework.Views;
using Mirilix.Framework.View.Input;
using Mirilix.Apple.PDF;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Framework.DocumentView;
using Redline = Mirilix.Framework.Redline;

namespace PlatformCommon
{
	/// <summary>
    /// This class implements the ZoomIn and ZoomOut function.
    /// </summary>
    /// <seealso cref="SelectRectangleBase" />
    public class ZoomRectangle : SelectRectangleBase
	{
		/// <summary>
		/// 1.333333 × 0.75 ≈ 1, so a click-zoom in followed by a click-zoom out returns to about
		/// the starting scale.
		/// </summary>
		public const float ZOOM_IN_SCALE = 1.333333f;
		public const float ZOOM_OUT_SCALE = 0.75f;
		private ICursor m_oZoomInCursor;
		private ICursor m_oZoomOutCursor;
		private ICursor m_oCurrent;

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoomRectangle"/> class.
        /// </summary>
        /// <param name="pKey">IModalInteraction key</param>
        public ZoomRectangle(string pKey)
			: base(pKey)
		{
			m_oZoomInCursor = GetCursor(CursorEnum.ZoomIn);
			m_oZoomOutCursor = GetCursor(CursorEnum.ZoomOut);
			m_oCurrent = m_oZoomInCursor;
		}

		public override void MouseUpLeft(BBMouseEventArgs e, Annotation pAnnotation)
		{
			BBPointF screenPoint = DocumentCanvas.PDFToScreen(TouchPoint);
			// TouchPoint is held in PDF space, so it is converted to screen space before being
			// compared with the event location; both axes must be within ClickBuffer to count as a
			// click.
			if (System.Math.Abs(screenPoint.X - e.X) < Redline.Core.Container.ClickBuffer && System.Math.Abs(screenPoint.Y - e.Y) < Redline.Core.Container.ClickBuffer)
			{
				// Ends rectangle tracking so later moves are not handled as drags.
				m_bGettingRectangle = false;

				float scale = CTRLDown ? ZOOM_OUT_SCALE : ZOOM_IN_SCALE;
				DocumentCanvas.DocumentContext.ZoomToPoint(new BBPointF(e.X, e.Y), scale);
				DocumentCanvas.RefreshFromInteraction();
			}
			else
			{
				base.MouseUpLeft(e, pAnnotation);
			}
		}

		public override ICursor Cursor
		{
			get
			{
				return m_oCurrent;
			}
		}

		protected internal override void OnCTRLChange()
		{
			if (CTRLDown)
			{
				m_oCurrent = m_oZoomOutCursor;
			}
			else
			{
				m_oCurrent = m_oZoomInCursor;
			}
			// Pushes the new cursor to the canvas at once, so it does not wait for the next Cursor
			// read.
			DocumentCanvas.SetDocumentCursor(m_oCurrent);
		}

		/// <summary>
		/// Allow annotations.GetSelection() result.
		/// </summary>
		public override bool AllowAnnotationSelection
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Replaces the base completion: no annotation is rebuilt or activated, and the default
		/// interaction is not restored; only a real drag zooms.
		/// </summary>
		protected override void CompleteCreation(Annotation pAnn)
		{
			if (m_oDidPan)
			{
				BBRectangleF pBox = DocumentCanvas.PDFToScreen(GetBoundingRectangle());
				DocumentCanvas.DocumentContext.ZoomToRectangle(pBox);
				DocumentCanvas.RefreshFromInteraction();
			}
		}

		protected override IPDFPen CreatePen()
		{
			IPDFPen pPen = new PDFPenCG(BBColor.Blue, 1);
			// Dash pattern of one unit on, one unit off gives a dotted outline.
			pPen.DashPattern = new float[] { 1, 1 };
			return pPen;
		}

		protected override void PaintMarkup(APDFGraphics pGraphics)
		{
			BBRectangleF pBox = DocumentCanvas.PDFToScreen(GetBoundingRectangle());
			if (m_oDidPan)
			{
				pGraphics.DrawRectangle(Pen, pBox);
			}
		}

		public override bool MouseWheelZoom
		{
			get
			{
				return true;
			}
		}
	}
}
