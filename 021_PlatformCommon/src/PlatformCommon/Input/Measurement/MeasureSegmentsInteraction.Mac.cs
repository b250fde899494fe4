using System;
using System.Collections.Generic;
using Mirilix.Apple.PDF;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Measurement;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.PDF.Util;
using ValviDor.Model.Core.Interfaces;
using ValviDor.Model.PDF.Core;
using ValviDor.Model.PDF.Core.Models;
using Mirilix.Core.Framework;
using Mirilix.Framework;
#if WIN
using PDFVertWrapper = Mirilix.RevuModel.PDF.Core.PolyPointItem;
using Mirilix.RevuModel.PDF.Core;
using Mirilix.RevuAD.PDF;
#elif IOS
using Mirilix.Core.PDF;
using MonoTouch.Foundation;
#elif MAC
using Mirilix.Core.PDF;
#endif

namespace PlatformCommon.Input.Measurement
{
    /// <summary>
    /// This class handles the user interaction while segmenting an annotation. This used to be split into three
    /// separate classes before, this should more adequetely handle the three cases: Area, Perimeter, and Distance.
    /// </summary>
    public abstract class MeasureSegmentsInteraction : SelectPolyOrRectangleBase
    {
        #region Data
        #region private
        // perimeter stuff
        private BBPointF m_oScreenPanPoint;
        #endregion

        #region protected
        /// <summary>
        /// Contains information about what type of measurement we are doing and we should take that in consideration
        /// on how to create a measurement object
        /// </summary>
        protected PDFMeasurementContext m_oMeasurementContext = null;
        protected ISetMeasurementInteractor m_oSetMeasurementsInteractor = null;
        #endregion
        #endregion

        #region abstract
        protected abstract AnnotationTypeEnu AnnotationType { get; }

        /// <summary>
        /// Subclass implements this to specify the derived annotation's properties that
        /// are in addition to the base annotation.
        /// </summary>
        protected abstract void SetUpMeasurement(Annotation pAnnotation);

        protected abstract void AddFinalMeasuresToMeasurementTotals();

        /// <summary>
        /// Paint the area or perimeter while the user is dragging the mouse out
        /// </summary>
        protected abstract void PaintRectanglePanMode(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics);

        /// <summary>
        /// Paint the area or perimeter after the interaction is complete
        /// </summary>
        protected abstract void PaintMeasureFinished(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics);
        protected abstract void PaintText(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics);
        #endregion

        #region Constructor / Setup
        protected MeasureSegmentsInteraction(string pKey, PDFMeasurementContext pMeasurementContext, ISetMeasurementInteractor pSetMeasurementsInteractor)
            : base(pKey)
        {
            m_oMeasurementContext = pMeasurementContext;
            m_oSetMeasurementsInteractor = pSetMeasurementsInteractor;
            Reset();
            m_oScreenPanPoint = BBPointF.Empty;
        }

        protected Measure m_oSourceMeasure
        {
            get { return m_oMeasurementContext.CurrentMeasure; }
        }

        protected void CreateAnnotation(List<PolyPointItem> pPDFPoints)
        {
            Annotation pItem = CreateAnnotationInternal(pPDFPoints);
            SetUpMeasurement(pItem);
            pItem.Rebuild();

            Init();
        }

        private Annotation CreateAnnotationInternal(List<PolyPointItem> pPDFPoints)
        {
            IDocumentCanvas canvasLocal = DocumentCanvas;
            AnnotationPolyBase pItemLocal = canvasLocal.DocumentContext.ActivePage.Annotations.Add(AnnotationType) as AnnotationPolyBase;

            if (Redline.Core.TempAnnotation is AnnotationPolyBase) // likely didn't have a chance to get processed yet due to this happening fast
            {
                pItemLocal.SetData(Redline.Core.TempAnnotation.GetData(false), false, false);
            }

            // Set the Subject and Contents to a readable string
            pItemLocal.Points = pPDFPoints;
            pItemLocal.Measure = m_oSourceMeasure;
            AApplicationBase.Core.MeasurementManager.SetMeasurementSubjectAndLabel(pItemLocal);
            if (BBMath.Equals(pItemLocal.Depth, 0f))
            {
                pItemLocal.Depth = MeasurementManager.Depth;
                MeasureUnit depthUnit = MeasurementManager.DepthUnit;
                pItemLocal.DepthUnit = pItemLocal.Measure.CreateNumberFormatChain(depthUnit.FirstMeasureUnit.Conversion, depthUnit.FirstMeasureUnit.Unit, 100);
            }


            if (!AApplicationBase.Core.InputManagerInterface.StickyInteractionMode)
            {
                canvasLocal.DocumentContext.ActiveAnnotation = pItemLocal;
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
            }

            return pItemLocal;
        }
        #endregion


        #region overridden property / method

        public override ICursor Cursor
        {
            get { return GetCursor(CursorEnum.Measure); }
        }

        protected override void CompleteCreation(List<PolyPointItem> pPDFPoints)
        {
            AddFinalMeasuresToMeasurementTotals();

            if (AApplicationBase.Core.MeasurementManager.MakeAnnotation)
            {
                CreateAnnotation(pPDFPoints);
            }

            Reset();
            DocumentCanvas.Refresh();
            DocumentCanvas.EnableScrolling();
        }

        protected override void VertAdded(PolyPointItem pPDFPoint)
        {
            base.VertAdded(pPDFPoint);

            UpdatePerimeter(false);
        }

        public override bool ShouldDrawMagnifier
        {
            get { return !m_oScreenPanPoint.IsEmpty; }
        }

        #region paint

        public override void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            base.Paint(pDocumentCanvas, pGraphics);

            // Write the appropriate measurement
            int count = PDFVerts.Count;
            if (Panning && count < 1)
            {
                PaintRectanglePanMode(pDocumentCanvas, pGraphics);
            }
            else if (SelectionFinished && count > 1)
            {
                PaintMeasureFinished(pDocumentCanvas, pGraphics);
            }
            else
            {
                PaintText(pDocumentCanvas, pGraphics);
            }
            MagnifierPoint = m_oScreenPanPoint;
        }

        protected override IPDFPen CreatePen()
        {
            IPDFPen pen = new PDFPenCG(BBColor.Blue, 1);
            pen.DashPattern = new[] { 1f, 1f };
            return pen;
        }
        #endregion

        public override void Reset()
        {
            m_oScreenPanPoint = BBPointF.Empty;

            base.Reset();
        }

        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        protected virtual bool InvertShift
        {
            get { return true; }
        }

        public override bool DrawViewportsInDrawBuffer
        {
            get { return Measure.HIGHLIGHT_VIEWPORTS; }
        }

        public override bool UndoLastPoint()
        {
            bool success = base.UndoLastPoint();

            UpdatePerimeter(false);

            return success;
        }

        protected virtual void UpdatePerimeter(bool pClose)
        {
            m_oSetMeasurementsInteractor.UpdatePerimeter(pClose, new PDFPolyPointList(PDFVerts));
        }

        protected override bool BeginGettingLine(BBPointF pPointF)
        {
            IDocumentCanvas canvasLocal = DocumentCanvas;

            // Set measure base to provide feedback while measuring
            MeasurementManager.GetMeasure(canvasLocal.DocumentContext.ActivePage, canvasLocal.ScreenToPDF(pPointF));

            if (PDFVerts.Count > 0)
            {
                BBRectangleF boundingBox = GraphicUtil.FindBoundingBoxPoints(PDFVerts);
                BBRectangleF boundingBoxScreenInflated = canvasLocal.PDFToScreen(boundingBox);
                boundingBoxScreenInflated.Inflate(2, 2);

                canvasLocal.Refresh();
            }
            return true;
        }

        protected override void PanPointSet(BBPointF pScreenPoint)
        {
            m_oScreenPanPoint = pScreenPoint;
        }

        public override void HandlePan(BBMouseEventArgs e, BBPointF pTranslation, Annotation pAnnotation)
        {
            BBPointF ptOldPanPoint = m_oScreenPanPoint;
            base.HandlePan(e, pTranslation, pAnnotation);
        }

        // touch data
        public override void TouchesEnded(BBMouseEventArgs e, Annotation pAnnotation)
        {
            m_oScreenPanPoint = BBPointF.Empty;
            ClearMagnifierView();
            base.TouchesEnded(e, pAnnotation);
        }

        public override void HandlePressGesture(BBPointF pPoint)
        {
        }

        public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            // Required (8/15/13) for setting the magnifying point first time around.
            base.MouseDownLeft(e, pAnnotation);

            MeasurementManager.GetMeasure(DocumentCanvas.DocumentContext.ActivePage, InputDownPoint);
        }

        #endregion

        #region gesture handling

        public override void MouseMove(BBMouseEventArgs e, Annotation pAnnotation)
        {
            if (!SelectionFinished)
            {
                UpdateMeasureTotalsForMouseMoved();
            }
            base.MouseMove(e, pAnnotation);
        }

        protected virtual void UpdateMeasureTotalsForMouseMoved()
        {
            int vertCount = PDFVerts.Count;
            BBPointF pdfPanPoint = PanPoint;
            m_oSetMeasurementsInteractor.RecalcPerimeter(pdfPanPoint, new PDFPolyPointList(PDFVerts));

            if (vertCount > 0)
            {
                PolyPointItem ppi = PDFVerts[vertCount - 1];
                if (!GraphicUtil.ComparePoints(ppi.Point, pdfPanPoint))
                {
                    // vertex not added yet
                    if (ppi.HasControlPointNext)
                        m_oSetMeasurementsInteractor.SetLength(ppi.Point, ppi.ControlPointNext, pdfPanPoint, pdfPanPoint);
                    else
                        m_oSetMeasurementsInteractor.SetLength(ppi.Point, pdfPanPoint);
                }

                if (vertCount == 1)
                {
                    // not enough verts
                    m_oSetMeasurementsInteractor.SetAngle(ppi.Point, pdfPanPoint);
                }
                else
                {
                    m_oSetMeasurementsInteractor.SetAngle(PDFVerts[vertCount - 2].Point, ppi.Point, pdfPanPoint);
                }
            }
        }
        #endregion

        #region interaction helper methods

        protected MeasurementManager MeasurementManager
        {
            get { return AApplicationBase.Core.MeasurementManager; }
        }

        #endregion

        #region properties
        public override bool SupportSnapToContent
        {
            get { return true; }
        }

        public override bool SupportSnapToGrid
        {
            get { return true; }
        }

        public override bool CanBeSticky
        {
            get { return true; }
        }
        #endregion

        #region settings
        protected override bool SHIFTDown
        {
            get { return base.SHIFTDown ^ MeasurementManager.SnapOrthogonal; }
        }
        #endregion
    }
}
