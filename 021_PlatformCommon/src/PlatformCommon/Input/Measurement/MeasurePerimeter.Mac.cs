using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Measurement;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Util;
using ValviDor.Model.PDF.Core;
using ValviDor.Model.PDF.Core.Models;
using PlatformCommon;
using System.Collections.Generic;
using Mirilix.Core.Framework.DocumentView;
using ValviDor.Model.Core.Interfaces;
#if WIN
using PDFVertWrapper = Mirilix.RevuModel.PDF.Core.PolyPointItem;
#elif IOS
#elif MAC
using Mirilix.Core.Framework;
using Mirilix.Framework;
using PdfPolyPointList = System.Collections.Generic.List<Mirilix.PDF.Annotations.PolyPointItem>;
#endif

namespace PlatformCommon.Input.Measurement
{
    public class MeasurePerimeter : MeasureSegmentsInteraction, IAddAnnotation
    {
        public MeasurePerimeter(string pKey, PDFMeasurementContext pMeasurementContext, ISetMeasurementInteractor pSetMeasurementsInteractor)
            : base(pKey, pMeasurementContext, pSetMeasurementsInteractor)
        {
            m_oSetMeasurementsInteractor = pSetMeasurementsInteractor;
        }

        protected override bool AllowUnclosed
        {
            get { return true; }
        }

        protected override bool AllowSelfIntersection
        {
            get { return true; }
        }

        protected override AnnotationTypeEnu AnnotationType
        {
            get { return AnnotationTypeEnu.MeasurePerimeter; }
        }

        protected override void SetUpMeasurement(Annotation pAnnotation)
        {
            var itemMeas = pAnnotation as AnnotationMeasurePerimeter;
            itemMeas.Contents = itemMeas.Measure.FormatDistanceScaled(itemMeas.GetPerimeterScaled());
            itemMeas.ReformatMeasure(false);
        }

        protected override void AddFinalMeasuresToMeasurementTotals()
        {
            m_oSetMeasurementsInteractor.SetPerimeter(new PDFPolyPointList(PDFVerts), false);
            m_oSetMeasurementsInteractor.AddCurrentToTotalPerimeter();
        }

        public override void OnDocumentContextSwitch(IDocumentContextCore pDocumentContext)
        {
            if (!AApplicationBase.Core.MeasurementManager.MakeAnnotation)
            {
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
            }
        }

        public override void OnDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
        {
            if (!AApplicationBase.Core.MeasurementManager.MakeAnnotation)
            {
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
            }
        }

        #region paint

        /// <summary>
        /// Paints the perimeter when the pan hasn't happened yet
        /// </summary>
        protected override void PaintRectanglePanMode(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            // Pan hasn't happened yet, but we can still provide feedback on the mouse down point
            float dX = GraphicUtil.LineLengthScaled(InputDownPoint.X, 0, PanPoint.X, 0, m_oSourceMeasure);
            float dY = GraphicUtil.LineLengthScaled(0, InputDownPoint.Y, 0, PanPoint.Y, m_oSourceMeasure);
            float dPerimeter = 2 * dX + 2 * dY;

            BBPointF screenInputDownPoint = DocumentCanvas.PDFToScreen(InputDownPoint);
            BBPointF screenPanPoint = DocumentCanvas.PDFToScreen(PanPoint);
            if (dPerimeter > 0)
            {
                MeasurementManager.DrawPerimeterText(pGraphics, screenInputDownPoint, screenPanPoint,
                    m_oSourceMeasure, dPerimeter);
            }
        }

        /// <summary>
        /// Paint the perimeter after the interaction is complete.
        /// </summary>
        protected override void PaintMeasureFinished(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            int count = PDFVerts.Count;
            MeasurementManager.DrawDistanceText(pGraphics, GetScreenVert(count - 1), GetScreenVert(count - 2), m_oSourceMeasure,
                GraphicUtil.GetLengthScaled(PDFVerts, false, m_oSourceMeasure));
        }

        /// <summary>
        /// Paint the perimeter as we are creating a polygon.
        /// </summary>
        protected override void PaintText(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            int count = PDFVerts.Count;

            if (count > 0)
            {
                PdfPolyPointList points = new PdfPolyPointList();

                foreach (PolyPointItem perimePoint in PDFVerts)
                {
                    points.Add(perimePoint);
                }

                //Find where the mouse is currently at so we can start measure from the last vert to the mouse to see the
                //current perimeter we are at.
                BBPointF lastPoint = pDocumentCanvas.PDFToScreen(PanPoint);
                points.Add(new PolyPointItem(PanPoint));
                MeasurementManager.DrawDistanceText(pGraphics, GetScreenVert(count - 1), lastPoint, m_oSourceMeasure, GraphicUtil.GetLengthScaled(points, false, m_oSourceMeasure));
            }
        }

        #endregion

        #region gesture handling

        /// <summary>
        /// Updates the measurement totals while the mouse is dragged.
        /// </summary>
        public override void MouseDragged(BBMouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseDragged(e, pAnnotation);
            UpdateMeasureTotalsForMouseDragged();
        }

        /// <summary>
        /// Update the measurement totals for the current polyline (perimeter) while dragging the mouse
        /// </summary>
        protected virtual void UpdateMeasureTotalsForMouseDragged()
        {
            // Reset the current perimeter
            int vertCount = PDFVerts.Count;
            MeasurementManager.MeasurementTotalsModel.CurrentLength = 0;

            m_oSetMeasurementsInteractor.SetPerimeter(InputDownPoint, PanPoint);
        }

        #endregion

        #region interaction helper methods

        /// <summary>
        /// Gets the total perimeter
        /// </summary>
        public float CurrentPerimeter
        {
            get
            {
                float currentPerimeter = 0f;
                for (int i = 0; i < (PDFVerts.Count - 1); i++)
                {
                    currentPerimeter += GraphicUtil.LineLengthScaled(PDFVerts[i].Point, PDFVerts[i + 1].Point, m_oSourceMeasure);
                }
                return currentPerimeter;
            }
        }

        #endregion

        public void BuildTempAnnotation()
        {
            if (!(Redline.Core.TempAnnotation is AnnotationMeasurePerimeter))
            {
                var area = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.MeasurePerimeter) as AnnotationMeasurePerimeter;
                Redline.Core.TempAnnotation = area;

                if (area != null)
                {
                    area.Caption = true;

                    Redline.Core.TempAnnotation.Rebuild();
                }
            }
        }
    }
}
