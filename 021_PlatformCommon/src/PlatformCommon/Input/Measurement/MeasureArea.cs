/*
 * Measures a polygon's area, or its volume using a scaled depth, while the polygon is being drawn.
 * Results are reported through the set-measurement interactor. While the user drags, perimeter,
 * area and volume come from the rectangle spanned by the down point and the pan point, and the
 * live value is painted beside it. When the polygon is finished, the closing edge and the final
 * text are painted, and the current values are set and then added to the running totals. The
 * volume flag fixed at construction decides which intent, subject and text are used throughout.
 */
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using ValviDor.Model.Core.Interfaces;
using ValviDor.Model.PDF.Core;
using ValviDor.Model.PDF.Core.Models;
using Mirilix.Apple.PDF;
using Mirilix.Core.Application;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Utilities;
using Mirilix.Framework.Views;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.Fonts.TextGeneration;
using Mirilix.PDF.Geometry;
using Mirilix.PDF.Measurement;
using Mirilix.PDF.Measurement.Calibration;
using Mirilix.PDF.Measurement.Scale;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Util;
using Mirilix.Types.Core.Clipper;

namespace PlatformCommon.Input.Measurement
{
    public class MeasureArea : MeasureSegmentsInteraction, IAddAnnotation
    {
        /// <summary>
        /// pVolume switches the interaction into volume mode for totals, painting and annotation
        /// setup; it cannot change after construction.
        /// </summary>
        public MeasureArea(string pKey, bool pVolume, PDFMeasurementContext pMeasurementContext, ISetMeasurementInteractor pSetMeasurementsInteractor)
            : base(pKey, pMeasurementContext, pSetMeasurementsInteractor)
        {
            m_oSetMeasurementsInteractor = pSetMeasurementsInteractor;
            m_bVolume = pVolume;
        }

        public override void OnDocumentContextSwitch(IDocumentContextCore pDocumentContext)
        {
            // With annotation creation off, switching documents makes the input manager fall back
            // to the default interaction.
            if (!AApplicationBase.Core.MeasurementManager.MakeAnnotation)
            {
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
            }
        }

        public override void OnDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
        {
            // Same rule as a document switch: a page change without annotation creation returns to
            // the default interaction.
            if (!AApplicationBase.Core.MeasurementManager.MakeAnnotation)
            {
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
            }
        }

        protected override AnnotationTypeEnu AnnotationType
        {
            get
            {
                return AnnotationTypeEnu.AnnotationMeasureArea;
            }
        }

        /// <summary>
        /// Each Set call gets its own new PDFPolyPointList built from PDFVerts. The current values
        /// are set before the AddCurrentTo calls run, so each total takes the values just computed
        /// for this polygon.
        /// </summary>
        protected override void AddFinalMeasuresToMeasurementTotals()
        {
            m_oSetMeasurementsInteractor.SetArea(new PDFPolyPointList(PDFVerts));
            if (m_bVolume)
            {
                // Volume uses the same vertices plus the depth that the measurement manager scales
                // from the source measure.
                m_oSetMeasurementsInteractor.SetVolume(new PDFPolyPointList(PDFVerts), MeasurementManager.CalculateDepthScaled(m_oSourceMeasure));
            }
            m_oSetMeasurementsInteractor.SetPerimeter(new PDFPolyPointList(PDFVerts), true);

            m_oSetMeasurementsInteractor.AddCurrentToTotalArea();
            if (m_bVolume)
            {
                m_oSetMeasurementsInteractor.AddCurrentToTotalVolume();
            }
            m_oSetMeasurementsInteractor.AddCurrentToTotalPerimeter();
        }

        /// <summary>
        /// Expects an AnnotationMeasureArea; any other type gives null from the as-cast before
        /// MeasureIntent is assigned.
        /// </summary>
        protected override void SetUpMeasurement(Annotation pAnnotation)
        {
            var ann = pAnnotation as AnnotationMeasureArea;
            ann.MeasureIntent = m_bVolume ? PolygonMeasureIntentEnum.Volume : PolygonMeasureIntentEnum.Area;
            ann.ReformatMeasure(false);
        }

        /// <summary>
        /// since we have to draw the drop line into the InactiveBuffer as we finish a polygon,
        /// it's confusing if we don't call this on panning
        /// </summary>
        /// <param name="pDocumentCanvas"></param>
        /// <param name="pGraphics"></param>
        protected override void PaintRectanglePanMode(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            // Area of the rectangle whose corners are the down point and the pan point, scaled by
            // the source measure; a drag that ends where it started gives 0, so no text is drawn.
            var l = GraphicUtil.GetAreaScaled(InputDownPoint, PanPoint, m_oSourceMeasure);
            var point = DocumentCanvas.PDFToScreen(InputDownPoint);
            var panPoint = DocumentCanvas.PDFToScreen(PanPoint);
            if (l > 0)
            {
                if (m_bVolume)
                    MeasurementManager.DrawVolumeText(pGraphics, point, panPoint, m_oSourceMeasure, l);
                else MeasurementManager.DrawAreaText(pGraphics, point, panPoint, m_oSourceMeasure, l);
            }
        }

        protected override void PaintMeasureFinished(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            // Draws the closing edge from the last vertex back to the first, so the outline
            // appears as a closed polygon.
            pGraphics.DrawLine(LastScreenVert, FirstScreenVert);

            var screenCoords = new List<BBPointF>();
            // Vertices are projected to screen only to place the text; the area itself is computed
            // from the PDF-space vertices.
            foreach (var i in PDFVerts)
                screenCoords.Add(pDocumentCanvas.PDFToScreen(i.Point));

            if (m_bVolume)
                MeasurementManager.DrawVolumeText(pGraphics, screenCoords, m_oSourceMeasure, GraphicUtil.GetAreaScaled(PDFVerts, m_oSourceMeasure));
            else MeasurementManager.DrawAreaText(pGraphics, screenCoords, m_oSourceMeasure, GraphicUtil.GetAreaScaled(PDFVerts, m_oSourceMeasure));
        }

        /// <summary>
        /// Left empty, so this interaction paints no text at this step; area or volume text comes
        /// from the pan and finish painting.
        /// </summary>
        protected override void PaintText(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
        }

        /// <summary>
        /// Build a placeholder annotation for drawing
        /// </summary>
        public void BuildTempAnnotation()
        {
            // Builds the placeholder only when the current temp annotation is not an area
            // annotation, so repeated calls reuse the existing one.
            if ((Mirilix.Framework.Redline.Core.TempAnnotation as AnnotationMeasureArea) == null)
            {
                var ann = Mirilix.Framework.Redline.Core.TempPage.Annotations.Add(AnnotationType) as AnnotationMeasureArea;
                var listOfPoints = new List<BBPointF>();
                foreach (var ii in PDFVerts)
                    listOfPoints.Add(ii.Point);
                if (m_bVolume)
                {
                    ann.MeasureIntent = PolygonMeasureIntentEnum.Volume;
                    ann.Subject = AnnotationPolygon.MEASUREMENT_VOLUME;
                }
                else
                {
                    ann.MeasureIntent = PolygonMeasureIntentEnum.Area;
                    ann.Subject = AnnotationPolygon.MEASUREMENT_AREA;
                }
                ann.Caption = true;
                // The measurement type is set after MeasureIntent, so the intent chosen above is
                // already in place.
                ann.SetAreaOrVolumeMeasurementType();
                ann.Rebuild();

                Mirilix.Framework.Redline.Core.TempAnnotation = ann;

                if(ann != null)
                    Mirilix.Framework.Redline.Core.TempAnnotation.Rebuild();
            }
        }

        /// <summary>
        /// The base drag handling runs first, and then the totals are overwritten with the values
        /// for the dragged rectangle.
        /// </summary>
        public override void MouseDragged(BBMouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseDragged(e, pAnnotation);
            UpdateMeasureTotalsForMouseDragged();
        }

        #region helpers

        private void UpdateMeasureTotalsForMouseDragged()
        {
            var n = PDFVerts.Count;
            // The current length is cleared, so during a drag only area, perimeter and volume show
            // current values.
            MeasurementManager.MeasurementTotalsModel.CurrentLength = 0;

            //update the dropped prefix, since the owning class won't include the panned stuff
            m_oSetMeasurementsInteractor.SetPerimeter(InputDownPoint, PanPoint);
            m_oSetMeasurementsInteractor.SetArea(InputDownPoint, PanPoint);
            if (m_bVolume)
            {
                m_oSetMeasurementsInteractor.SetVolume(InputDownPoint, PanPoint, MeasurementManager.CalculateDepthScaled(m_oSourceMeasure));
            }
        }

        #endregion

        #region properties
        public bool IsVolume
        {
            get
            {
                return m_bVolume;
            }
        }
        #endregion

        private bool m_bVolume;
    }
}
