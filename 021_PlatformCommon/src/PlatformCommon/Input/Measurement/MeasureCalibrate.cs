/*
 * Lets the user draw a two-point calibration line on a PDF page and hands its end points to a
 * platform policy. Mouse and touch events feed three shared handlers, InputDown, DragOrPan and
 * InputUp. These move a small state machine from None through Tapped or Panned to
 * FinishedCalibration. Points are stored in PDF coordinates and converted to screen coordinates
 * only for painting and refresh bounds. The end point is snapped, and optionally
 * angle-constrained, each time it is read. Init shows the platform's calibrate popup, Reset
 * dismisses it and returns to None, and a finished gesture passes StartPoint and EndPoint to
 * FinishAddingCalibration.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View.Input;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.Measurement;
using Mirilix.PDF.Measurement.Vector;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.PDF.Security;
using Mirilix.PDF.Util;
using static Mirilix.Framework.Redline;

namespace PlatformCommon.Input.Measurement
{
	public class MeasureCalibrate: AInteractionBase, IAddAnnotation
	{
      /// <summary>
      /// A gesture finishes in one of two ways. Press, drag and release goes None, Panned,
      /// FinishedCalibration. Tap, then tap again goes None, Tapped, FinishedCalibration, and
      /// hovering between the taps switches the state to Panned.
      /// </summary>
      private enum InteractionStateEnu
      {
        None,
        Tapped,                    // Touched, but not yet moved.
        Panned,                    // Dragging/Panning.
        FinishedCalibration,       // Calibration has been added.
      }

      private InteractionStateEnu m_eState;
      private IMeasureCalibratePolicy m_oPolicy;
      /// <summary>
      /// Set on every press and cleared when a release is handled; a release in None becomes Tapped
      /// only if a press came first.
      /// </summary>
      private bool _clicked;

	  public MeasureCalibrate(String pKey)
		  : base(pKey)
	  {
        m_eState = InteractionStateEnu.None;
	  }

      public override ICursor Cursor
      {
        get { return GetCursor(CursorEnum.Crosshair); }
      }

      /// <summary>
      /// Panned covers both dragging and hovering after a first tap, so the magnifier follows the
      /// end point in both cases.
      /// </summary>
      public override bool ShouldDrawMagnifier
      {
        get { return m_eState == InteractionStateEnu.Panned; }
      }

      public IMeasureCalibratePolicy PlatformPolicy
      {
        get
        {
          // Created on first read and reused after that; Init is the first reader here, so the
          // popup and the final callback go to the same policy object.
          if (m_oPolicy == null)
          {
            m_oPolicy = AApplicationBase.Core.InputManagerInterface.CreateMeasureCalibratePolicy();
          }

          return m_oPolicy;
        }
      }

      protected override IPDFPen CreatePen()
      {
        // A dashed blue pen, width 2, used for the dimension lines in Paint; its colour also fills
        // the start dot in the Tapped state.
        return new PDFPenCG(BBColor.BB_BLUE10, 2f) { DashPattern = new float[] { 1f, 1f } };
      }

      /// <summary>
      /// Snapped on press, then overwritten with the raw PDF point on release; EndPoint reads it
      /// whenever the state is not Panned.
      /// </summary>
      private BBPointF TouchPoint { get; set; }

      /// <summary>
      /// The raw, unsnapped PDF point of the latest drag or release; snapping is applied later when
      /// EndPoint reads it.
      /// </summary>
      private BBPointF PanPoint { get; set; }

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

      /// <summary>
      /// Set only by a press while in None, so later presses extend from the same origin until
      /// Reset.
      /// </summary>
      private BBPointF StartPoint { get; [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly",
   Justification = "Too Much Reuse.")]
        set; }

      private BBPointF EndPoint 
      { 
        get
        {
          // While Panned the end follows the drag or hover point; otherwise it is the last touch
          // point.
          var end = m_eState == InteractionStateEnu.Panned ? PanPoint : TouchPoint;
            var start = StartPoint;

            BBPointF output;

            // With shift in effect, the end is first constrained to a snap angle from the start,
            // then adjusted by the platform, then snapped along that angle.
            if (this.SHIFTDown)
            {
              PDFVectorDataSnapAngle angle;
              var shiftPoint = this.GetShiftPoint(end, start, out angle);
              shiftPoint = this.GetPlatformShiftPoint(start, end, shiftPoint);
              output = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(DocumentCanvas, shiftPoint, angle, true, true, false);
            }
            else
            {
              output = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(DocumentCanvas, end, true, true, false);
            }

            return output;
        }
      }

      protected override bool SHIFTDown
      {
        // XOR inverts shift when orthogonal snapping is on. Shift up with ortho on gives true;
        // shift down with ortho on gives false; shift down with ortho off gives true.
        get { return base.SHIFTDown ^ this.MeasurementManager.SnapOrthogonal; }
      }

      public override void Init()
      {
        base.Init();
        PlatformPolicy.PresentCalibratePopup();
      }

      public override void Reset()
      {
        m_eState = InteractionStateEnu.None;
        PlatformPolicy.DismissCalibratePopup();
        base.Reset();
      }

      /// <summary>
      /// Returns true for any security flags.
      /// </summary>
      public override Boolean ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
      {
        return true;
      }

      public override Boolean AllowAnnotationSelection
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

      public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
      {
        InputDown(e, pAnnotation);
      }

      private void InputDown(BBMouseEventArgs e, Annotation pAnnotation)
      {
        // Screen location is converted to PDF space and snapped before it is stored.
        TouchPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(this.DocumentCanvas, this.DocumentCanvas.ScreenToPDF((BBPointF)e.Location), true, true, false);

        _clicked = true;
        // Only the first press of a gesture fixes the start; a second press after a tap keeps the
        // earlier start.
        if (m_eState == InteractionStateEnu.None)
        {
          StartPoint = TouchPoint;
          PanPoint = TouchPoint;
        }

      }

      public override void TouchesEnded(BBMouseEventArgs e, Annotation pAnnotation)
      {
        InputUp(e, pAnnotation);
      }

      public override void MouseUpLeft(BBMouseEventArgs e, Annotation pAnnotation)
      {
        InputUp(e, pAnnotation);
      }

      /// <summary>
      /// Both points take the raw release location; EndPoint snaps it again when AddedCalibration
      /// reads it.
      /// </summary>
      private void InputUp(BBMouseEventArgs e, Annotation pAnnotation)
      {
        PanPoint = this.DocumentCanvas.ScreenToPDF((BBPointF)e.Location);

        TouchPoint = this.DocumentCanvas.ScreenToPDF((BBPointF)e.Location);

        // Any state other than None finishes the calibration here, so a release after a drag or
        // after a prior tap completes it.
        if (m_eState != InteractionStateEnu.None)
        {
          m_eState = InteractionStateEnu.FinishedCalibration;
          AddedCalibration();
          _clicked = false;
        }
        else if (_clicked)
        {
          m_eState = InteractionStateEnu.Tapped;
          _clicked = false;
        }

        // The canvas is redrawn in the new state before the magnifier is cleared.
        DocumentCanvas.Refresh();
        ClearMagnifierView();

      }



      public override void HandlePan(BBMouseEventArgs e, BBPointF pTranslation, Annotation pAnn)
      {
        DragOrPan(e, pAnn);
      }

      public override void MouseDragged(BBMouseEventArgs e, Annotation pAnnotation)
      {
        DragOrPan(e, pAnnotation);
      }

      public override void MouseMove(BBMouseEventArgs e, Annotation pAnnotation)
      {
        // Hover moves the end point only between the first release and the finish; in None or
        // FinishedCalibration plain moves leave the line alone.
        if (m_eState != InteractionStateEnu.None && m_eState != InteractionStateEnu.FinishedCalibration)
        {
          DragOrPan(e, pAnnotation);
        }

        base.MouseMove(e, pAnnotation);
      }

      private void DragOrPan(BBMouseEventArgs e, Annotation pAnnotation)
      {
        var nextPoint = (BBPointF)e.Location;

        if (m_eState == InteractionStateEnu.Panned)
        {
          nextPoint = ScreenEndPoint;
        }

        // Any drag or qualifying move puts the tool in Panned, even directly from None on a
        // press-drag.
        m_eState = InteractionStateEnu.Panned;
        PanPoint = this.DocumentCanvas.ScreenToPDF((BBPointF)e.Location);

        RefreshRectangle();
      }

      /// <summary>
      /// Uses the raw PanPoint rather than the snapped end, so the box spans start to pointer.
      /// </summary>
      public override BBRectangleF GetScreenRefreshRectangle()
      {
        return GetBoundingBox(ScreenStartPoint, DocumentCanvas.PDFToScreen(PanPoint));
      }

      public override void Paint(Mirilix.Framework.Views.IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
      {
        // SupportSnapToContent is true in this class, so the snap content widget is drawn on every
        // paint unless a subclass overrides it.
        if (this.SupportSnapToContent || this.SupportSnapToMarkup)
        {
          AApplicationBase.Core.UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);
        }

        if (m_eState == InteractionStateEnu.Panned || m_eState == InteractionStateEnu.FinishedCalibration)
        {
          // The main line is drawn 30 units shorter at each end, leaving room for the end ticks
          // and dots.
          var p1 = GraphicUtil.GetLineIndent(ScreenStartPoint, ScreenEndPoint, 30f);
          var p2 = GraphicUtil.GetLineIndent(ScreenEndPoint, ScreenStartPoint, 30f);

          // Each end gets a tick perpendicular to the line, reaching 40 units to either side of
          // the end point.
          var lineStart1 = GraphicUtil.GetNormalFromLine(ScreenStartPoint, ScreenEndPoint, -1f, -40f);
          var lineEnd1 = GraphicUtil.GetNormalFromLine(ScreenStartPoint, ScreenEndPoint, -1f, 40f);

          var lineStart2 = GraphicUtil.GetNormalFromLine(ScreenEndPoint, ScreenStartPoint, -1f, 40f);
          var lineEnd2 = GraphicUtil.GetNormalFromLine(ScreenEndPoint, ScreenStartPoint, -1f, -40f);

          // The ticks shift one pixel outward, away from the other end. For example, if start.X <
          // end.X, the start ticks move −1 in X and the end ticks move +1.
          var xOffset = ScreenStartPoint.X < ScreenEndPoint.X ? -1 : 1;
          var yOffset = ScreenStartPoint.Y < ScreenEndPoint.Y ? -1 : 1;

          pGraphics.DrawLine(Pen, p1, p2);
          pGraphics.DrawLine(Pen, new BBPointF(lineEnd1.X + xOffset, lineEnd1.Y + yOffset), new BBPointF(lineStart1.X + xOffset, lineStart1.Y + yOffset));
          pGraphics.DrawLine(Pen, new BBPointF(lineStart2.X - xOffset, lineStart2.Y - yOffset), new BBPointF(lineEnd2.X - xOffset, lineEnd2.Y - yOffset));

          pGraphics.FillOpacity = 127;
          pGraphics.FillColor = BBColor.BB_BLUE10;
          // The dot is a 10×10 box centred on the point; a start at (100,50) gives the rectangle
          // (95,45,10,10).
          pGraphics.FillEllipse(new BBRectangleF(ScreenStartPoint.X - 5, ScreenStartPoint.Y - 5, 10f, 10f));
          pGraphics.FillEllipse(new BBRectangleF(ScreenEndPoint.X - 5, ScreenEndPoint.Y - 5, 10f, 10f));
          // The magnifier is kept on the snapped screen end point each time it is painted.
          MagnifierPoint = ScreenEndPoint;
        }
        else if (m_eState == InteractionStateEnu.Tapped)
        {
          pGraphics.FillColor = Pen.Color;
          pGraphics.FillEllipse(new BBRectangleF(ScreenStartPoint.X - 5, ScreenStartPoint.Y - 5, 10f, 10f));
        }
      }

      protected virtual bool OverridesMeasureTabUpdating
      {
        get { return false; }
      }

      private MeasurementManager MeasurementManager
      {
        get { return AApplicationBase.Core.MeasurementManager; }
      }

      protected void AddedCalibration()
      {
        var start = StartPoint;
        // EndPoint is read after InputUp has updated the raw points, so the callback gets the
        // snapped, shift-adjusted end at the moment of release.
        var end = EndPoint;

        PlatformPolicy.FinishAddingCalibration(start, end);
      }

      public override bool RemoveDrawingView
      {
        get { return false; }
      }

      public virtual void BuildTempAnnotation()
      {
        // A new line is built only when the current temp annotation is not already a line; an
        // existing line is left as it is.
        if (!(Mirilix.Framework.Redline.Core.TempAnnotation is AnnotationLine))
        {
          var line = Mirilix.Framework.Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Line) as AnnotationLine;
          line.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.VAlign, Annotation.JustificationEnu.Center);
          line.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontColor, BBColor.Red);
          line.Caption = true;
          line.BorderWidth = 1.0f;
          line.Color = BBColor.Red;
          line.Subject = AnnotationLine.MEASURE_LENGTH;
          Mirilix.Framework.Redline.Core.TempAnnotation = line;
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
  }
}
