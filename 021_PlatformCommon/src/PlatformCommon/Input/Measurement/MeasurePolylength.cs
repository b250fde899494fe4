/*
 * Implements interactive polylength measurement: the user clicks a chain of vertices, stored as a
 * perimeter measurement annotation that may stay open and cross itself. While the pointer moves,
 * it draws live segment and running lengths and feeds the vertices to the measurement interactor
 * so the totals stay current. On completion it adds the final length to the running total. A
 * rectangle pan mode instead labels the sides and perimeter of the dragged box.
 * BuildTempAnnotation supplies a captioned temporary perimeter annotation for the properties view.
 */
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Util;
using ValviDor.Model.Core;
using ValviDor.Model.Core.Interfaces;
using ValviDor.Model.PDF.Core;
using ValviDor.Model.PDF.Core.Models;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFTypes.Extended;

namespace PlatformCommon.Input.Measurement
{
  public class MeasurePolylength : MeasureSegmentsInteraction, IAddAnnotation
  {
    /// <summary>
    /// Constructor that initializes the polylength measurement instance
    /// </summary>
    /// <param name="pKey"></param>
    /// <param name="pMeasurementContext"></param>
    /// <param name="pSetMeasurementsInteractor"></param>
    public MeasurePolylength(string pKey, PDFMeasurementContext pMeasurementContext, ISetMeasurementInteractor pSetMeasurementsInteractor)
      : base(pKey, pMeasurementContext, pSetMeasurementsInteractor)
    {
      // Kept in this field for the overrides below, which report every length change through it.
      m_oSetMeasurementsInteractor = pSetMeasurementsInteractor;
    }
    protected override bool AllowUnclosed { get { return true; } }
    protected override bool AllowSelfIntersection { get { return true; } }
    /// <summary>
    /// Polylengths reuse the perimeter annotation type, which is why SetUpMeasurement casts to
    /// AnnotationMeasurePerimeter.
    /// </summary>
    protected override AnnotationTypeEnu AnnotationType { get { return AnnotationTypeEnu.MeasurePerimeter; } }

    protected override void SetUpMeasurement(Annotation pAnnotation)
    {
      AnnotationMeasurePerimeter s = pAnnotation as AnnotationMeasurePerimeter;
      // Writes the formatted scaled perimeter into the annotation's Contents before the measure is
      // reformatted.
      s.Contents = s.Measure.FormatDistanceScaled(s.GetPerimeterScaled());
      s.ReformatMeasure(false);
    }

    protected override void AddFinalMeasuresToMeasurementTotals()
    {
      // Sets the finished vertex list as the current polylength first, so the total then gains the
      // final shape.
      m_oSetMeasurementsInteractor.SetPolylength(new PDFPolyPointList(PDFVerts), false);
      m_oSetMeasurementsInteractor.AddCurrentToTotalPolylength();
    }

    protected override void PaintRectanglePanMode(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
    {
      // Width uses only X and height only Y, each scaled by the source measure; e.g. a 3 by 4 drag
      // gives a perimeter of 2·3 + 2·4 = 14.
      float width = GraphicUtil.LineLengthScaled(InputDownPoint.X, 0, PanPoint.X, 0, m_oSourceMeasure);
      float height = GraphicUtil.LineLengthScaled(0, InputDownPoint.Y, 0, PanPoint.Y, m_oSourceMeasure);
      float perimeter = 2f * width + 2f * height;

      // A drag with no extent in either direction draws no labels.
      if (perimeter > 0f)
      {
       BBPointF p1 = DocumentCanvas.PDFToScreen(InputDownPoint);
       BBPointF p2 = DocumentCanvas.PDFToScreen(PanPoint);
       BBRectangleF rect = PDFRectangle.GetRectangle(p1, p2);

        // The top edge shows the width and the perimeter; the other three edges show their own
        // side lengths.
        MeasurementManager.DrawDistanceAndPerimeterText(pGraphics, rect.TopLeft, rect.TopRight, m_oSourceMeasure, width, perimeter);
        MeasurementManager.DrawDistanceText(pGraphics, rect.BottomLeft, rect.BottomRight, m_oSourceMeasure, width);
        MeasurementManager.DrawDistanceText(pGraphics, rect.TopLeft, rect.BottomLeft, m_oSourceMeasure, height);
        MeasurementManager.DrawDistanceText(pGraphics, rect.TopRight, rect.BottomRight, m_oSourceMeasure, height);
      }
    }

    protected override void PaintMeasureFinished(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
    {
      // Labels the last segment with the total scaled length of the chain; this needs at least two
      // vertices, since it reads the second-to-last one.
      int bottomToLeft = PDFVerts.Count;
      MeasurementManager.DrawDistanceText(pGraphics, GetScreenVert(bottomToLeft - 1),
        GetScreenVert(bottomToLeft - 2), m_oSourceMeasure, GraphicUtil.GetLengthScaled(PDFVerts, false, m_oSourceMeasure));
    }

    protected override void PaintText(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
    {
      int bottomToLeft = PDFVerts.Count;
      if (bottomToLeft > 0)
      {
        List<PolyPointItem> l_oPDFVerts = new List<PolyPointItem>();
        foreach (PolyPointItem l_oPDFVert in PDFVerts)
        {
          l_oPDFVerts.Add(l_oPDFVert);
        }

        BBPointF screenPanPoint = pDocumentCanvas.PDFToScreen(PanPoint);
        // The pan point is added as a provisional vertex, so both the live segment and the total
        // include the point not yet clicked.
        l_oPDFVerts.Add(new PolyPointItem(PanPoint));

        List<PolyPointItem> lineVerts = new List<PolyPointItem>();
        // These are the last real vertex and the pan point; with one vertex the list already holds
        // two items, so the indexes stay valid. E.g. vertices (0,0) and (3,0) with pan point (3,4)
        // give a segment of 4 and a total of 7 before scaling.
        lineVerts.Add(l_oPDFVerts[l_oPDFVerts.Count - 2]);
        lineVerts.Add(l_oPDFVerts[l_oPDFVerts.Count - 1]);
        
        // Draw the distance for the current mode of measure
        MeasurementManager.DrawDistanceAndPerimeterText(pGraphics, GetScreenVert(bottomToLeft - 1), screenPanPoint, m_oSourceMeasure,
          GraphicUtil.GetLengthScaled(lineVerts, false, m_oSourceMeasure), GraphicUtil.GetLengthScaled(l_oPDFVerts, false, m_oSourceMeasure));
      }
    }

    public override void MouseDragged(Mirilix.PDF.Dependencies.BBMouseEventArgs e, Annotation pAnnotation)
    {
      // The base handles the drag first; the totals are then rebuilt from the drag's start and
      // current points.
      base.MouseDragged(e, pAnnotation);

      // Reset the Polylength total as it will built it back up with each drag call
      MeasurementManager.MeasurementTotalsModel.CurrentLength = 0;

      // Start the Polyline dragging off the start point of the drag
      this.m_oSetMeasurementsInteractor.SetPolylength(InputDownPoint, PanPoint);
    }

    protected override void UpdateMeasureTotalsForMouseMoved()
    {
      // Runs before the base update, passing the pan point along with the committed vertices.
      m_oSetMeasurementsInteractor.RecalcPolylength(PanPoint, new PDFPolyPointList(PDFVerts));
      base.UpdateMeasureTotalsForMouseMoved();
    }

    protected override void UpdatePerimeter(bool pClose)
    {
      // pClose is passed through unchanged; AllowUnclosed lets the chain stay open.
      m_oSetMeasurementsInteractor.UpdatePolylength(pClose, new PDFPolyPointList(PDFVerts));
    }

    // Temp Annotation Model
    public bool ShowTempAnnotationInProperties { get { return true; } }
    public void BuildTempAnnotation()
    {
      // An existing temporary perimeter annotation is kept, so repeated calls add no more.
      if (!(Mirilix.Framework.Redline.Core.TempAnnotation is AnnotationMeasurePerimeter))
      {
        // Create new temp measurement annotation
        AnnotationMeasurePerimeter pTemp = Mirilix.Framework.Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.MeasurePerimeter, null) as AnnotationMeasurePerimeter;
        // Assigned even when the cast produced null.
        Mirilix.Framework.Redline.Core.TempAnnotation = pTemp;
        if (pTemp != null)
        {
          // The caption is turned on and the annotation rebuilt only for a new, non-null
          // annotation.
          pTemp.Caption = true;
          Mirilix.Framework.Redline.Core.TempAnnotation.Rebuild();
        }
      }
    }
  }
}
