/*
 * Measures a straight-line distance between two points, with an optional horizontal or vertical
 * lock. The interaction runs as a three-state machine: a press records a snapped start point. A
 * release without movement moves to Tapped, and movement moves to Panned, which updates length and
 * angle live. A release in Tapped or Panned completes the measurement. Returning to None adds the
 * current length to the running total, and when annotation creation is on, a line annotation is
 * added to the active page. Painting, the magnifier and auto-pan all follow the current state.
 */
using Mirilix.Apple.PDF;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.Framework.View.Input;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.Dependencies.Attributes;
using Mirilix.PDF.Measurement;
using Mirilix.PDF.Measurement.Scale;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.PDF.Security;
using Mirilix.PDF.Types;
using Mirilix.PDF.Types.Graphics;
using Mirilix.PDF.Util;
using Mirilix.PDF.Measurement.Vector;
using Mirilix.PDF.Fonts.TextGeneration;
using Mirilix.Core.Utilities;
using Mirilix.Core.Application;
using Mirilix.Framework.Views;
using Mirilix.PDF.Geometry;
using ValviDor.Model.Core.Interfaces;
using ValviDor.Model.PDF.Core;
using ValviDor.Model.PDF.Core.Models;
using Redline = Mirilix.Framework.Redline;

namespace PlatformCommon.Input.Measurement
{
    public class MeasureLength : AInteractionBase, IAddAnnotation
    {
        public MeasureLength(string pKey, PDFMeasurementContext pMeasurementContext, ISetMeasurementInteractor pSetMeasurementsInteractor)
            : base(pKey)
        {
            m_oMeasurementContext = pMeasurementContext;
            m_oSetMeasurementsInteractor = pSetMeasurementsInteractor;
            CurrentInteractionState = InteractionState.None;
        }

        /// <summary>
        /// None means no start point is pending, Tapped means a start point was placed by a press
        /// and release without movement, and Panned means the end point is following the pointer.
        /// </summary>
        protected enum InteractionState
        {
            None,
            Tapped,
            Panned
        }

        /// <summary>
        /// Fires on every change into None except the one from Reset, which sets the state field
        /// directly. The current length is then added to the total after a finished measurement.
        /// </summary>
        protected virtual void OnInteractionStateChanged()
        {
            // The total receives the length that InputUp set through UpdateMeasurementTotals just
            // before switching the state back to None.
            if (CurrentInteractionState == InteractionState.None)
                m_oSetMeasurementsInteractor.AddCurrentToTotalLength();
        }

        #region properties

        #region drawing

        public override bool ShouldDrawMagnifier
        {
            get
            {
                // The magnifier shows only while dragging and only once the end point maps to a
                // non-empty screen point.
                return CurrentInteractionState == InteractionState.Panned && !ScreenEndPoint.IsEmpty;
            }
        }


        public override void OnDocumentContextSwitch(IDocumentContextCore pDocumentContext)
        {
            if (MeasurementManager.MakeAnnotation == false)
            {
                // When no annotation is being made, a document switch ends the measurement. The
                // points are then reset to the origin rather than to Empty, and EndPoint still
                // goes through its snapping setter.
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();

                // give your pointers a fresh start
                StartPoint = new BBPointF(0, 0);
                EndPoint = new BBPointF(0, 0);
            }
        }

        public override void OnDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
        {
            if (MeasurementManager.MakeAnnotation == false)
            {
                // Mirrors the document-switch handling for page changes.
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();

                // give your pointers a fresh start
                StartPoint = new BBPointF(0, 0);
                EndPoint = new BBPointF(0, 0);
            }
        }

        public override Mirilix.Framework.View.Input.ICursor Cursor
        {
            get
            {
                return GetCursor(CursorEnum.Measure);
            }
        }

        protected override IPDFPen CreatePen()
        {
            // Blue, one unit wide, with a dash pattern of one unit drawn and one unit skipped.
            IPDFPen pen = new PDFPenCG(BBColor.Blue, 1);
            pen.DashPattern = new float[] { 1, 1 };

            return pen;
        }
        #endregion drawing

        /// <summary>
        /// component of the interaction to handle spatial lock permissions.  Accepts a flags enum of permission categories.
        /// return true if all requirements are completed, otherwise false (consuming the interaction) if security does not allow behavior.
        /// </summary>
        /// <param name="pDocSecurityFlags"></param>
        /// <returns></returns>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Always returns true, so no security flag stops this interaction.
            return true;
        }

        protected MeasurementManager MeasurementManager
        {
            get { return AApplicationBase.Core.MeasurementManager; }
        }

        protected PDFMeasurementContext m_oMeasurementContext;
        protected ISetMeasurementInteractor m_oSetMeasurementsInteractor;

        /// <summary>
        /// Read from the measurement context on every access, so it follows the context's current
        /// measure and can be null.
        /// </summary>
        protected Measure m_oSourceMeasure
        {
            get { return m_oMeasurementContext.CurrentMeasure; }
        }
        #endregion properties

        #region touch handling

        private BBPointF TouchPoint { get; set; }
        private BBPointF PanPoint { get; set; }

        /// <summary>
        /// Screen positions are recomputed from the PDF points on each access, so they stay correct
        /// after zoom or scroll.
        /// </summary>
        private BBPointF ScreenStartPoint
        {
            get
            {
                return DocumentCanvas.PDFToScreen(StartPoint);
            }
        }

        private BBPointF ScreenEndPoint
        {
            get
            {
                return DocumentCanvas.PDFToScreen(EndPoint);
            }
        }

        private BBPointF StartPoint { get; set; }

        private BBPointF m_oEndPoint;

        /// <summary>
        /// Every assignment is snapped. Under the orthogonal lock, the value is first constrained
        /// relative to StartPoint, which yields a snap angle; it is then adjusted for the platform
        /// and snapped with that angle. Otherwise it is snapped freely, so the stored end can
        /// differ from the value assigned.
        /// </summary>
        private BBPointF EndPoint
        {
            get
            {
                return m_oEndPoint;
            }
            set
            {
                // If the shift key is down or the orthogonal measurement mode is on, lock the measurement to a horizontal or vertical line.
                if (SHIFTDown)
                {
                    PDFVectorDataSnapAngle snapAngle;
                    BBPointF pdfPoint = GetShiftPoint(value, StartPoint, out snapAngle);

                    BBPointF platformPDFpoint = GetPlatformShiftPoint(StartPoint, value, pdfPoint);

                    m_oEndPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(DocumentCanvas, platformPDFpoint, snapAngle, true, true, false);
                }
                else
                {
                    m_oEndPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(DocumentCanvas, value, true, true, false);
                }
            }
        }

        protected override bool SHIFTDown
        {
            get
            {
                // XOR of the shift key and the orthogonal setting: shift with the orthogonal
                // setting off locks the line, shift with it on frees it, and no shift follows the
                // setting.
                return base.SHIFTDown ^ MeasurementManager.SnapOrthogonal;
            }
        }

        #endregion touch handling

        public override void Reset()
        {
            ClearMagnifierView();
            StartPoint = BBPointF.Empty;
            EndPoint = BBPointF.Empty;
            // The field is set directly rather than through CurrentInteractionState, so a reset
            // does not add the current length to the total.
            m_eState = InteractionState.None;

            base.Reset();
        }

        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        public override bool DrawViewportsInDrawBuffer
        {
            get { return Measure.HIGHLIGHT_VIEWPORTS; }
        }

        public override void TouchesBegan(BBMouseEventArgs e, Annotation pAnnotation)
        {
            InputDown(e, pAnnotation);
        }
        public override void MouseDownLeft(BBMouseEventArgs e, Mirilix.PDF.Annotations.Annotation pAnnotation)
        {
            InputDown(e, pAnnotation);
        }
        /// <summary>
        /// The pressed point is snapped in PDF space. Only in None does the press start a new
        /// measurement, with start, end and pan points all set to it. In Tapped, the start point is
        /// kept so the next release completes the line.
        /// </summary>
        private void InputDown(BBMouseEventArgs e, Mirilix.PDF.Annotations.Annotation pAnnotation)
        {
            TouchPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(DocumentCanvas, DocumentCanvas.ScreenToPDF((BBPointF)e.Location), true, true, false);

            if (CurrentInteractionState == InteractionState.None)
            {
                EndPoint = TouchPoint;
                StartPoint = TouchPoint;
                PanPoint = TouchPoint;
                // The measurement manager is given the active page and the press point.
                MeasurementManager.GetMeasure(DocumentCanvas.DocumentContext.ActivePage, TouchPoint);
            }
        }



        public override void TouchesEnded(BBMouseEventArgs e, Annotation pAnnotation)
        {
            InputUp(e, pAnnotation);
        }
        public override void MouseUpLeft(BBMouseEventArgs e, Mirilix.PDF.Annotations.Annotation pAnnotation)
        {
            InputUp(e, pAnnotation);
        }
        /// <summary>
        /// Example: press and release without moving gives None to Tapped. A second press leaves
        /// the start untouched, and its release finishes (Tapped to None), adds to the total, and
        /// creates a line if annotation creation is on.
        /// </summary>
        private void InputUp(BBMouseEventArgs e, Mirilix.PDF.Annotations.Annotation pAnnotation)
        {
            PanPoint = DocumentCanvas.ScreenToPDF((BBPointF)e.Location);
            EndPoint = DocumentCanvas.ScreenToPDF((BBPointF)e.Location);
            var oState = CurrentInteractionState;

            if (oState == InteractionState.Panned
                || oState == InteractionState.Tapped)
            {
                // allow multiple panning drags in SAD mode
                UpdateMeasurementTotals();
                // Totals are updated before the switch to None, because that switch adds the
                // current length to the total.
                CurrentInteractionState = InteractionState.None;

                if (MeasurementManager.MakeAnnotation)
                    CreateLine(StartPoint, EndPoint);
            }

            else if (oState == InteractionState.None)
                CurrentInteractionState = InteractionState.Tapped;

            DocumentCanvas.Refresh();
            ClearMagnifierView();
        }
        #region mouse control
        public override void HandlePan(BBMouseEventArgs e, BBPointF pTranslation, Annotation pAnn)
        {
            DragOrMove(e, pAnn);
        }

        public override void MouseDragged(BBMouseEventArgs e, Annotation pAnnotation)
        {
            DragOrMove(e, pAnnotation);
        }

        public override void MouseMove(BBMouseEventArgs e, Annotation pAnnotation)
        {
            // Hover only moves the end point once a start exists, so after a tap, moving the mouse
            // switches the state to Panned.
            if (CurrentInteractionState != InteractionState.None)
            {
                DragOrMove(e, pAnnotation);
            }

            base.MouseMove(e, pAnnotation);
        }

        private void DragOrMove(BBMouseEventArgs e, Annotation pAnn)
        {
            var n = (BBPointF)e.Location;
            if (CurrentInteractionState == InteractionState.Panned)
            {
                n = ScreenEndPoint;
            }

            // Setting Panned again while already panning fires no change handler, and since Panned
            // is not None, no total is added during a drag.
            CurrentInteractionState = InteractionState.Panned;

            PanPoint = DocumentCanvas.ScreenToPDF((BBPointF)e.Location);
            EndPoint = DocumentCanvas.ScreenToPDF((BBPointF)e.Location); 

            // Length and angle are updated on every movement, so the displayed values follow the
            // pointer live.
            UpdateMeasurementTotals();

            RefreshRectangle();
        }

        private void UpdateMeasurementTotals()
        {
            m_oSetMeasurementsInteractor.SetLength(StartPoint, EndPoint);
            m_oSetMeasurementsInteractor.SetAngle(StartPoint, EndPoint);
        }

        /// <summary>
        /// The redraw area is the bounding box of the start and end points in screen coordinates.
        /// </summary>
        public override BBRectangleF GetScreenRefreshRectangle()
        {
            var pointList = new BBPointF[]
            {
                ScreenStartPoint,
                DocumentCanvas.PDFToScreen(EndPoint)
            };

            return GetBoundingBox(pointList);
        }
        #endregion

        #region painting

        public override void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            // The snap widget is drawn whenever snapping to content or markup is supported,
            // whatever the state.
            if(SupportSnapToContent || SupportSnapToMarkup)
                AApplicationBase.Core.UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);

            if (CurrentInteractionState == InteractionState.Panned)
            {
                DrawMeasurementLine(pGraphics);
                if (!ScreenStartPoint.IsEmpty && !ScreenEndPoint.IsEmpty)
                {
                    DrawMeasurementText(pGraphics);
                    // The magnifier is centred on the moving end point.
                    MagnifierPoint = ScreenEndPoint;
                }
            }
            else if (CurrentInteractionState == InteractionState.Tapped)
            {
                DrawTapPoint(pGraphics);
            }
            else if (!MakeAnnotation)
            {
                DrawMeasurementLine(pGraphics);
                DrawMeasurementText(pGraphics);
            }
        }

        private void DrawMeasurementLine(APDFGraphics pGraphics)
        {
            pGraphics.DrawLine(Pen, ScreenStartPoint, ScreenEndPoint);
        }

        private void DrawMeasurementText(APDFGraphics pGraphics)
        {
            var l = 0.0f;

            l = GraphicUtil.LineLengthScaled(StartPoint, EndPoint, m_oSourceMeasure);

            // Text is drawn only when a source measure exists.
            if (m_oSourceMeasure != null)
                MeasurementManager.DrawDistanceText(pGraphics, ScreenStartPoint, ScreenEndPoint, m_oSourceMeasure, l);
        }
        protected virtual bool OverridesMeasureTabUpdating
        {
            get
            {
                return false;
            }
        }

        private void DrawTapPoint(APDFGraphics pGraphics)
        {
            DrawCircle(pGraphics, ScreenStartPoint, Pen);
        }
        #endregion painting

        #region add annotation

        private bool MakeAnnotation
        {
            get
            {
                return MeasurementManager.MakeAnnotation;
            }
        }


        /// <summary>
        /// Adds a line annotation to the active page. If the temp annotation is a line, its data
        /// (the styling set in BuildTempAnnotation) is copied over first, and then the points,
        /// measure, measurement types, subject and label are applied.
        /// </summary>
        protected virtual void CreateLine(BBPointF a, BBPointF b)
        {
            var line = DocumentCanvas.DocumentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.AnnotationLine) as AnnotationLine;

            if (Redline.Core.TempAnnotation as AnnotationLine != null)
            {
                line.SetData(Redline.Core.TempAnnotation.GetData(false));
            }

            line.SetLinePoints(a, b);
            line.Measure = m_oSourceMeasure;
            line.UpdateMeasurementTypes();
            MeasurementManager.SetMeasurementSubjectAndLabel(line);
            line.MoveToBoundingBox(line.Rect, 0, 0, 1, 1, false);

            // Outside sticky mode, the new line becomes the active annotation and input falls back
            // to the default interaction; in sticky mode, the tool stays active for the next
            // measurement.
            if (!AApplicationBase.Core.InputManagerInterface.StickyInteractionMode)
            {
                DocumentCanvas.DocumentContext.ActiveAnnotation = line;
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
            }
        }


        #endregion


        /// <summary>
        /// Press gestures are ignored by this interaction.
        /// </summary>
        public override void HandlePressGesture(BBPointF pPoint)
        {

        }

        public override bool RemoveDrawingView
        {
            get { return false; }
        }

        /// <summary>
        /// Build a placeholder annotation for drawing
        /// </summary>
        public virtual void BuildTempAnnotation()
        {
            // Creates the placeholder only when the temp annotation is not already a line. It gets
            // a red, centred caption, a border width of 1 and the length-measure subject;
            // CreateLine later copies this data.
            if ((Redline.Core.TempAnnotation as AnnotationLine) == null)
            {
                var ann = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.AnnotationLine) as AnnotationLine;
                ann.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, Annotation.JustificationEnu.Center);

                ann.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Color, BBColor.Red);
                ann.Caption = true;
                ann.BorderWidth = 1;
                ann.Color = BBColor.Red;
                ann.Subject = AnnotationLine.MEASURE_LENGTH;
                Mirilix.Framework.Redline.Core.TempAnnotation = ann;
                Mirilix.Framework.Redline.Core.TempAnnotation.Rebuild();
            }
        }

        public override bool SupportSnapToContent
        {
            get
            {
                return true;
            }
        }

        public override bool CanBeSticky
        {
            get
            {
                return true;
            }
        }

        public override AutoPanTypeEnu AutoPan
        {
            get
            {
                // While dragging, auto-pan follows mouse movement; in every other state the base
                // behaviour applies.
                if (CurrentInteractionState == InteractionState.Panned)
                    return AutoPanTypeEnu.MouseMove;
                return base.AutoPan;
            }
        }

        private InteractionState m_eState;

        /// <summary>
        /// The handler fires only on a real change, so assigning None twice adds the length to the
        /// total only once.
        /// </summary>
        protected InteractionState CurrentInteractionState
        {
            get
            {
                return m_eState;
            }
            set
            {
                if (m_eState != value)
                {
                    m_eState = value;
                    OnInteractionStateChanged();
                }
            }
        }
    }
}
