/*
 * Lets the user measure a radius on a PDF page with mouse or touch. The first press fixes a center
 * point, dragging or moving sets a perimeter point, and the next release ends the measurement. A
 * three-value state field decides which input events act and what Paint draws. Both points are
 * kept in PDF coordinates and converted to screen coordinates only for drawing. Each drag pushes
 * the scaled center-to-perimeter length into the measurement interactor. On finish the value is
 * added to totals and, if the measurement manager says so, a radius annotation is created on the
 * active page before everything is reset.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Measurement;
using Mirilix.PDF.Util;
using Mirilix.PDF.PDFGraphics.Rendering;
using PDFGraphicsTypes = Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using ValviDor.Model.Core.Interfaces;
using ValviDor.Model.PDF.Core.Models;
using Mirilix.Apple.Resources;

namespace PlatformCommon.Input.Measurement
{
    public class MeasureRadius : AInteractionBase, IAddAnnotation
    {
        /// <summary>
        /// Drives the gesture: None until the first release or drag, Tapped after a release with no
        /// drag, Pan once any drag or tracked move arrives.
        /// </summary>
        private InteractionStateEnu m_eState;
        /// <summary>
        /// Both points are in PDF page coordinates, so they stay fixed to the page when the view
        /// zooms or scrolls; Reset puts them back to (0,0).
        /// </summary>
        private BBPointF m_oCenterPoint;
        private BBPointF m_oPerimeterPoint;
        protected PDFMeasurementContext m_oMeasurementContext;
        protected ISetMeasurementInteractor m_oSetMeasurementsInteractor;

        public MeasureRadius(string pKey, PDFMeasurementContext pPDFMeasurementContext, ISetMeasurementInteractor pSetMeasurementsInteractor)
            : base(pKey)
        {
            m_oMeasurementContext = pPDFMeasurementContext;
            m_oSetMeasurementsInteractor = pSetMeasurementsInteractor;
            m_eState = InteractionStateEnu.None;
        }

        /// <summary>
        /// Read from the context on every access, so a change of current measure there is picked up
        /// by the next length calculation and annotation.
        /// </summary>
        protected Measure m_oSourceMeasure => m_oMeasurementContext.CurrentMeasure;

        /// <summary>
        /// The magnifier shows only while the perimeter point is being dragged, and Paint keeps
        /// MagnifierPoint on that point in the same state.
        /// </summary>
        public override bool ShouldDrawMagnifier
        {
            get
            {
                return m_eState == InteractionStateEnu.Pan;
            }
        }

        public override void TouchesBegan(BBMouseEventArgs e, Annotation pAnnotation)
        {
            InputDown(e);
        }

        public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            InputDown(e);
        }

        /// <summary>
        /// Only the first press of a gesture sets the center; presses while Tapped or Pan are
        /// ignored, so the center stays put and the release that follows finishes the measurement.
        /// </summary>
        private void InputDown(BBMouseEventArgs e)
        {
            if (m_eState == InteractionStateEnu.None)
            {
                m_oCenterPoint = DocumentCanvas.ScreenToPDF(e.Location);
                // Starting the perimeter on the center gives a zero radius until the pointer
                // moves.
                m_oPerimeterPoint = m_oCenterPoint;

                AApplicationBase.Core.MeasurementManager.GetMeasure(DocumentCanvas.DocumentContext.ActivePage, m_oCenterPoint);
            }
        }

        public override void TouchesEnded(BBMouseEventArgs e, Annotation pAnnotation)
        {
            InputUp(e);
        }

        public override void MouseUpLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            InputUp(e);
        }

        /// <summary>
        /// Press then release moves from None to Tapped, a later move switches to Pan, and the next
        /// release finishes. Press, drag, release goes from None to Pan during the drag and
        /// finishes on that first release.
        /// </summary>
        private void InputUp(BBMouseEventArgs e)
        {
            if (m_eState == InteractionStateEnu.None)
            {
                m_eState = InteractionStateEnu.Tapped;
            }
            else if (m_eState == InteractionStateEnu.Tapped || m_eState == InteractionStateEnu.Pan)
            {
                FinishInteraction(e.Location);
            }

            DocumentCanvas.Refresh();
        }

        /// <summary>
        /// The extra annotation point reads only the center and the release position, so computing
        /// it before the perimeter update does not change it. The radius is recomputed from the
        /// release point before totals are added, so the total matches where the pointer ended.
        /// Reset comes last because the annotation still needs both points.
        /// </summary>
        private void FinishInteraction(BBPointF pPoint)
        {
            var lPoint = DocumentCanvas.ScreenToPDF(pPoint);

            var lNewPoint = GetNewPointSomeSmallAngleAlongCircle(lPoint);

            m_oPerimeterPoint = lPoint;
            UpdateMeasureTotals();
            AddFinalMeasuresToMeasurementTotals();
            
            if (MakeAnnotation)
            {
                CreateRadiusMeasurement(lNewPoint);
            }

            m_eState = InteractionStateEnu.None;
            ClearMagnifierView();
            Reset();
        }

        /// <summary>
        /// Overridable step run once per finished measurement, after the current radius was set
        /// from the release point; it also adds the current angle into its total.
        /// </summary>
        protected virtual void AddFinalMeasuresToMeasurementTotals()
        {
            m_oSetMeasurementsInteractor.AddCurrentToTotalRadius();
            m_oSetMeasurementsInteractor.AddCurrentToTotalAngle();
        }

        public override void HandlePan(BBMouseEventArgs e, BBPointF pTranslation, Annotation pAnn)
        {
            DragOrMove(e);
        }

        public override void MouseDragged(BBMouseEventArgs e, Annotation pAnnotation)
        {
            DragOrMove(e);
        }

        /// <summary>
        /// Plain mouse moves count only once the state has left None, that is after the first
        /// release or a drag; before that, hovering changes nothing.
        /// </summary>
        public override void MouseMove(BBMouseEventArgs e, Annotation pAnnotation)
        {
            if (m_eState != InteractionStateEnu.None)
            {
                DragOrMove(e);
            }
        }

        /// <summary>
        /// Any drag or tracked move switches to Pan, even from None, so a press-and-drag gesture
        /// finishes on its own release without a separate tap.
        /// </summary>
        private void DragOrMove(BBMouseEventArgs e)
        {
            m_eState = InteractionStateEnu.Pan;

            m_oPerimeterPoint = DocumentCanvas.ScreenToPDF(e.Location);

            DocumentCanvas.RefreshFromInteraction();
            UpdateMeasureTotals();
        }
        
        /// <summary>
        /// The length is scaled through the current measure by GraphicUtil.LineLengthScaled, not
        /// taken as a raw page distance.
        /// </summary>
        private void UpdateMeasureTotals()
        {
            var lValue = GraphicUtil.LineLengthScaled(m_oCenterPoint, m_oPerimeterPoint, m_oSourceMeasure);

            m_oSetMeasurementsInteractor.SetRadius(lValue);
        }

        /// <summary>
        /// Copies the temporary radius annotation's data onto the new one when such an annotation
        /// exists, then sets geometry, measure, subject and label before reformatting and
        /// rebuilding. Outside sticky mode the new annotation becomes active and input returns to
        /// the default interaction.
        /// </summary>
        private void CreateRadiusMeasurement(BBPointF newPoint)
        {
            var lAnnotation = DocumentCanvas.DocumentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.MeasureRadius) as AnnotationMeasureRadius;

            if (Mirilix.Framework.Redline.Core.TempAnnotation is AnnotationMeasureRadius)
            {
                lAnnotation.SetData(Mirilix.Framework.Redline.Core.TempAnnotation.GetData(false), false, false);
            }
                
            lAnnotation.SetRadius(m_oCenterPoint, m_oPerimeterPoint, newPoint);
            lAnnotation.Measure = m_oSourceMeasure;

            AApplicationBase.Core.MeasurementManager.SetMeasurementSubjectAndLabel(lAnnotation);

            lAnnotation.ReformatMeasure(false);

            lAnnotation.Rebuild();
          
            if (!AApplicationBase.Core.InputManagerInterface.StickyInteractionMode)
            {
                DocumentCanvas.DocumentContext.ActiveAnnotation = lAnnotation;
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
            }
        }
       
        /// <summary>
        /// Rotates the point about the center by 0.005 radians and keeps its distance. For example,
        /// center (0,0) and point (10,0) give angle 0, then -0.005, so the result is about (9.9999,
        /// -0.05).
        /// </summary>
        private BBPointF GetNewPointSomeSmallAngleAlongCircle(BBPointF point)
        {
            var currentAngle = Math.Atan2(point.Y - m_oCenterPoint.Y, point.X - m_oCenterPoint.X);
            currentAngle -= 0.005;

            var radius = GraphicUtil.LineLength(m_oCenterPoint, point);
            return new BBPointF(m_oCenterPoint.X + radius * (float)Math.Cos(currentAngle),
                                m_oCenterPoint.Y + radius * (float)Math.Sin(currentAngle));
        }

        /// <summary>
        /// In Pan this draws the radius line with its length text, and in Tapped it marks only the
        /// center. In None the line, text and full circle are drawn only when annotations are not
        /// being made.
        /// </summary>
        public override void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            if (m_eState == InteractionStateEnu.Pan)
            {
                DrawMeasurementLine(pGraphics);
                DrawMeasurementText(pGraphics);
                MagnifierPoint = ScreenPerimeterPoint;
            }
            else if (m_eState == InteractionStateEnu.Tapped)
            {
                DrawTapPoint(pGraphics);
            }
            else if (!MakeAnnotation)
            {
                DrawMeasurementLine(pGraphics);
                DrawMeasurementText(pGraphics);
                DrawCircle(pGraphics);
            }
        }

        private void DrawMeasurementLine(APDFGraphics pGraphics)
        {
            pGraphics.DrawLine(Pen, ScreenCenterPoint, ScreenPerimeterPoint);
        }

        private void DrawMeasurementText(APDFGraphics pGraphics)
        {
            var lValue = GraphicUtil.LineLengthScaled(m_oCenterPoint, m_oPerimeterPoint, m_oSourceMeasure);
            AApplicationBase.Core.MeasurementManager.DrawDistanceText(pGraphics, ScreenCenterPoint, ScreenPerimeterPoint, m_oSourceMeasure, lValue);
        }

        private void DrawCircle(APDFGraphics pGraphics)
        {
            // The radius is measured between screen points, so the circle matches the current
            // zoom. The bounding square spans center minus radius to center plus radius on both
            // axes.
            float lRadius = GraphicUtil.LineLength(ScreenCenterPoint, ScreenPerimeterPoint);
            pGraphics.DrawEllipse(Pen, new BBRectangleF(ScreenCenterPoint.X - lRadius, ScreenCenterPoint.Y - lRadius, 2 * lRadius, 2 * lRadius));
        }

        private void DrawTapPoint(APDFGraphics pGraphics)
        {
            DrawCircle(pGraphics, ScreenCenterPoint, Pen);
        }

        /// <summary>
        /// Read from the measurement manager on every access, so the setting can change between
        /// gestures and between paints.
        /// </summary>
        private static bool MakeAnnotation
        {
            get
            {
                return AApplicationBase.Core.MeasurementManager.MakeAnnotation;
            }
        }

        /// <summary>
        /// Returns to None and zeroes both points, then lets the base class clear its own state.
        /// </summary>
        public override void Reset()
        {
            m_eState = InteractionStateEnu.None;
            m_oCenterPoint = new BBPointF(0, 0);
            m_oPerimeterPoint = new BBPointF(0, 0);

            base.Reset();
        }

        public override bool ValidateSecurity(Mirilix.PDF.Security.DocSecurityFlags pDocSecurityFlags)
        {
            return true;
        }

        /// <summary>
        /// Creates the temporary radius annotation on the temporary page only when the current
        /// temporary annotation is not already one, turns its caption on and rebuilds it.
        /// CreateRadiusMeasurement copies its data into each new annotation.
        /// </summary>
        public void BuildTempAnnotation()
        {
            if (!(Mirilix.Framework.Redline.Core.TempAnnotation is AnnotationMeasureRadius))
            {
                var lNewAnnotation = Mirilix.Framework.Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.MeasureRadius) as AnnotationMeasureRadius;
                Mirilix.Framework.Redline.Core.TempAnnotation = lNewAnnotation;
                lNewAnnotation.Caption = true;
                Mirilix.Framework.Redline.Core.TempAnnotation.Rebuild();
            }
        }

        /// <summary>
        /// On a page change the tool hands input back to the default interaction.
        /// </summary>
        public override void OnDocumentContextPageSwitch(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
        }

        /// <summary>
        /// The pen is blue and 1 wide, with dash and gap lengths of 1, and is used for the line,
        /// the circle and the tap point.
        /// </summary>
        protected override PDFGraphicsTypes.IPDFPen CreatePen()
        {
            return new Mirilix.Apple.PDF.PDFPenCG(BBColor.BB_BLUE10, 1f)
            {
                DashPattern = new float[] { 1, 1 }
            };
        }

        public override Mirilix.Framework.View.Input.ICursor Cursor { get { return GetCursor(CursorEnum.Measure); } }

        private enum InteractionStateEnu 
        { 
            None, 
            Tapped, //meaning the user has clicked this tool and the mouse is not down.
            /// <summary>
            /// Set by any drag or tracked move; the magnifier and the live line appear only in this
            /// state.
            /// </summary>
            Pan 
        }

        /// <summary>
        /// Converted from PDF space on each read, so drawing follows the current view.
        /// </summary>
        private BBPointF ScreenCenterPoint
        {
            get { return DocumentCanvas.PDFToScreen(m_oCenterPoint); }
        }

        private BBPointF ScreenPerimeterPoint
        {
            get { return DocumentCanvas.PDFToScreen(m_oPerimeterPoint); }
        }

        public override bool CanBeSticky
        {
            get { return true; }
        }

        /// <summary>
        /// XOR of the real Shift key with the manager's SnapOrthogonal setting. With snapping on,
        /// holding Shift reads as false and releasing it reads as true, so Shift inverts the
        /// snapping.
        /// </summary>
        protected override bool SHIFTDown
        {
            get { return base.SHIFTDown ^ AApplicationBase.Core.MeasurementManager.SnapOrthogonal; }
        }

        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }
    }
}
