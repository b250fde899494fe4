/*
 * Lets the user draw a polygon or rectangle inside an existing measure-area annotation on the
 * active page and adds that shape to the annotation as a cutout. While no shape is started,
 * MouseMove hit-tests the pointer against eligible areas and switches the cursor between denied
 * and crosshair, and Paint fills the hovered area with gray. Once BeginGettingLine finds an area,
 * _inProgress is set and clicks outside every area are dropped. CompleteCreation converts the
 * drawn points into the annotation's own space inside a batch and appends them as a cutout.
 * Transformed point lists are cached per annotation until Reset clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Apple.PDF;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Application.EventsCore;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using Mirilix.Framework.View.Input;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Measurement;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Util;

namespace PlatformCommon
{
    public class MeasureAreaCutout : SelectPolyOrRectangleBase, IDisposable
    {
        /// <summary>
        /// Replaced whenever the subscribed document-context switch event fires; a null value makes
        /// BeginGettingLine refuse to start a shape.
        /// </summary>
        IDocumentContext                                                        _docContext;
        IBatchAnnotationManager                                                 _batchAnnotationManager;
        private IPreferences                                                    _preferences;
        private DocumentContextSwitch                                           _docContextSwitchEvent;
        private BBEventToken                                                    _docContextSwitchEventToken;
        
        // avoid extracting the points more than once per draw
        private Dictionary<AnnotationMeasureArea, List<List<PolyPointItem>>>    _areaPointsCache;

        // since the pointer can stray outside the area when drawing, keep track
        // of whether we've found the area yet
        private Boolean                                                         _inProgress;

        ICursor                                                                 _cursor;

        public MeasureAreaCutout(String pKey, IDocumentContext pDocumentContext, IBatchAnnotationManager pBatchAnnotationManager, IPreferences pPreferences, DocumentContextSwitch pDocContextSwitchEvent) : base(pKey)
        {
            _docContext                             = pDocumentContext;
            _batchAnnotationManager                 = pBatchAnnotationManager;
            _preferences                            = pPreferences;
            _docContextSwitchEvent                  = pDocContextSwitchEvent;
            HoveredArea                             = null;
            _areaPointsCache                        = new Dictionary<AnnotationMeasureArea, List<List<PolyPointItem>>>();
            _inProgress                             = false;
            _cursor                                 = GetCursor(CursorEnum.Denied);

            Reset();

            // The null-conditional leaves the token null when no switch event is supplied, which
            // UnhookEvents treats as nothing to unsubscribe.
            _docContextSwitchEventToken             = _docContextSwitchEvent?.Subscribe(HandlerDocumentContextSwitch);
        }

        #region Dispose Pattern

        public void Dispose()
        {
            UnhookEvents();
        }

        /// <summary>
        /// Runs at most once per subscription: the token is cleared after unsubscribing, so a
        /// second Dispose returns early.
        /// </summary>
        private void UnhookEvents()
        {
            if (_docContextSwitchEventToken == null)
            {
                return;
            }

            _docContextSwitchEvent?.Unsubscribe(_docContextSwitchEventToken);
            _docContextSwitchEventToken = null;
        }

        #endregion

        /// <summary>
        /// Set the new Document Context, whenever there is a new Document Context.
        /// </summary>
        /// <param name="pEventArgs"></param>
        private void HandlerDocumentContextSwitch(DocumentContextSwitchEventArgs pEventArgs)
        {
            // The as cast yields null when the new context does not implement IDocumentContext,
            // and DocumentCanvas then returns null as well.
            _docContext = pEventArgs.DocumentContext as IDocumentContext;
        }

        public AnnotationMeasureArea    HoveredArea         {get; private set;}
        public override bool            AllowAnnotationSelection    { get { return false; } }
        public override bool            SupportSnapToContent        { get { return true; } }
        public override bool            SupportSnapToGrid           { get { return true; } }
        protected override bool         AllowCrossTouching          { get { return true; } }
        public override bool            DrawViewportsInDrawBuffer   { get { return Measure.HIGHLIGHT_VIEWPORTS; } }

        public override ICursor Cursor
        {
            get { return _cursor; }
        }

        public override IDocumentCanvas DocumentCanvas
        {
            get
            {
                return _docContext?.DocumentCanvas as IDocumentCanvas;
            }
        }

        /// <summary>
        /// Gives the hovered area's transformed outline and cutouts from the cache, or null when
        /// nothing is hovered.
        /// </summary>
        protected override List<List<PolyPointItem>> AlternateCrossTestShapes
        {
            get { return HoveredArea != null ? _areaPointsCache[HoveredArea] : null; }
        }

        #region Mouse Event Handling

        /// <summary>
        /// Also drops the point cache, so lists are rebuilt from the annotations on the next lookup
        /// and include any cutout added since.
        /// </summary>
        public override void Reset()
        {
            _inProgress             = false;
            HoveredArea             = null;
            _areaPointsCache.Clear();
            _cursor                 = GetCursor(CursorEnum.Denied);
            base.Reset ();
        }

        public override void MouseMove(BBMouseEventArgs e, Annotation pAnnotation)
        {
            // Hit-testing happens only before a shape is started; once drawing begins, HoveredArea
            // stays fixed even if the pointer leaves it.
            if (_inProgress == false)
            {
                BBPointF pdfPoint       = DocumentCanvas.ScreenToPDF(e.Location);
                _cursor                 = GetCursor(CursorEnum.Denied);

                AnnotationMeasureArea oldHoveredArea    = HoveredArea;

                // Try to find the area at the mouse point and set the cursor accordingly.
                HoveredArea             = FindArea(DocumentCanvas, pdfPoint);

                if (HoveredArea != null)
                {
                    _cursor             = GetCursor(CursorEnum.Crosshair);
                }

                // Refresh the document canvas only if we are over a different hovered area.
                if (HoveredArea != oldHoveredArea)
                {
                    // Repainting only on a change keeps plain pointer motion within one area, or
                    // outside all areas, from redrawing the canvas on every move.
                    DocumentCanvas.RefreshFromInteraction();
                }
            }

            base.MouseMove(e, pAnnotation);
        }

        public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            // While a shape is in progress, a press counts only if it lands inside some measure
            // area, not necessarily the one being cut.
            if (_inProgress)
            {
                // ignore the point if it is not inside an area
                BBPointF point  = DocumentCanvas.ScreenToPDF(e.Location);

                if (FindArea(DocumentCanvas, point) == null)
                {
                    return;
                }
            }

            // ignore the first mouse down if it's an invalid target area
            if (HoveredArea == null) 
            { 
                // Before drawing starts, a press with no hovered area is dropped, so no shape can
                // begin outside an area.
                return; 
            }

            base.MouseDownLeft(e, pAnnotation);
        }

        public override void MouseUpLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            // Mirrors MouseDownLeft: during drawing, releases outside every area are not passed
            // on.
            if (_inProgress)
            {
                // ignore the point if it is not inside an area
                BBPointF point  = DocumentCanvas.ScreenToPDF(e.Location);

                if (FindArea(DocumentCanvas, point) == null)
                {
                    return;
                }
            }

            base.MouseUpLeft(e, pAnnotation);
        }

        #endregion
        
        #region Finding Hovered Area

        /// <summary>
        /// Walks the active page's annotations from last to first and returns the first measure
        /// area whose outline contains the point and whose cutouts do not; with no active page or
        /// no hit it returns null.
        /// </summary>
        public AnnotationMeasureArea FindArea(IDocumentCanvas pDocumentCanvas, BBPointF pPDFPoint)
        {
            Page page = _docContext.ActivePage;

            if (page != null)
            {
                PageAnnotations annotations = page.Annotations;

                for (int index = annotations.Count - 1 ; index >= 0 ; index--)
                {
                    AnnotationMeasureArea area  = annotations[index] as AnnotationMeasureArea;

                    // Locked, hidden and NoView areas can never receive a cutout.
                    if (area == null || area.Locked || area.Hidden || area.NoView)
                    {
                        continue;
                    }

                    bool dimmed = area.Filtered;
                    // Filtered areas are skipped only when MarkupDimFraction is zero or less; with
                    // a dim fraction of 0.3 a filtered area stays pickable.
                    if (dimmed && _preferences.MarkupDimFraction <= 0)
                    {
                        continue;
                    }

                    var areaAndCutoutPoints = GetAnnotationAreaPoints(area);

                    if (CheckPDFPointInValidArea(areaAndCutoutPoints, pPDFPoint))
                    {
                        return area;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Expects the outer outline at index 0 and cutouts after it, the order
        /// GetAnnotationAreaPoints builds; a point inside the outline but also inside any cutout is
        /// rejected, so a hole cannot receive a nested cutout.
        /// </summary>
        public bool CheckPDFPointInValidArea(List<List<PolyPointItem>> pAnnotationAreaAndCutouts, BBPointF pPDFPoint)
        {
            var list = pAnnotationAreaAndCutouts[0];
            var containsArea = GraphicUtil.Contains(list, pPDFPoint);
            if (!containsArea)
            {
                return false;
            }

            // Check that point is not inside of a cutout of the area.
            for (int i = 1; i < pAnnotationAreaAndCutouts.Count; i++)
            {
                if (GraphicUtil.Contains(pAnnotationAreaAndCutouts[i], pPDFPoint))
                {
                    return false;
                }
            }
            return true;
        }

        public List<List<PolyPointItem>> GetAnnotationAreaPoints(AnnotationMeasureArea pAnnArea)
        {
            // Built lazily on first lookup and reused until Reset, so repeated hit tests during
            // mouse moves do not redo the matrix transform.
            List<List<PolyPointItem>> areaPoints;
            // If it's not cached, create and add to the cache
            if (!_areaPointsCache.TryGetValue(pAnnArea, out areaPoints))
            {
                areaPoints = new List<List<PolyPointItem>>();
                // The outline goes first, then each cutout in stored order, giving
                // CheckPDFPointInValidArea its outer list at index 0.
                TransformAndAddPoints(pAnnArea, pAnnArea.Points, areaPoints);

                if (pAnnArea.Cutouts != null)
                {
                    foreach (var cutout in pAnnArea.Cutouts)
                    {
                        TransformAndAddPoints(pAnnArea, cutout, areaPoints);
                    }
                }

                _areaPointsCache[pAnnArea] = areaPoints;
            }

            return areaPoints;
        }

        /// <summary>
        /// Applies ThroughTheAAMatrix through ProcessPoints to a clone of each point rather than to
        /// the item itself, and appends the transformed points as one new list.
        /// </summary>
        public void TransformAndAddPoints(AnnotationMeasureArea pAnnArea, List<PolyPointItem> pPointsListToTransform, List<List<PolyPointItem>> pAnnotationAreaPointLists)
        {
            List<PolyPointItem> transformedPointsList = new List<PolyPointItem>();

            foreach (var pPoint in pPointsListToTransform)
            {
                var point = pPoint.Clone();
                point.ProcessPoints(pPoint2 => pAnnArea.ThroughTheAAMatrix(pPoint2));

                transformedPointsList.Add(point);
            }

            pAnnotationAreaPointLists.Add(transformedPointsList);
        }

        #endregion

        #region Overridden Framework Event Handlers

        /// <summary>
        /// Starting a shape needs a document context and an area under the starting point; on
        /// success HoveredArea is pinned and _inProgress set, which stops MouseMove from
        /// re-hit-testing.
        /// </summary>
        protected override bool BeginGettingLine(BBPointF pPoint)
        {
            if (_docContext == null)
            {
                return false;
            }

            HoveredArea     = FindArea(DocumentCanvas, pPoint);

            // if no area hovered, don't bother trying to draw
            if (HoveredArea == null)
            {
                return false;
            }

            _inProgress     = true;

            return true;
        }

        /// <summary>
        /// Runs the edit as one batch labelled with the cutout string, and End sits in finally so
        /// the batch is closed even if an edit step throws.
        /// </summary>
        protected override void CompleteCreation(List<PolyPointItem> pPDFPoints)
        {
            if (HoveredArea != null && _batchAnnotationManager != null)
            {
                try
                {
                    _batchAnnotationManager.Begin(HoveredArea.Document, Resources.StrCutout);
                    HoveredArea.Edit();
                    // Passes the drawn points through BackThroughTheAAMatrix, the counterpart of
                    // the ThroughTheAAMatrix step applied when the lists were cached, before they
                    // are stored.
                    HoveredArea.BackThroughTheAAMatrix (pPDFPoints);
                    HoveredArea.CreateCutouts();
                    HoveredArea.Cutouts.Add(pPDFPoints);
                    HoveredArea.ReformatMeasure (false);
                    HoveredArea.Rebuild ();
                }
                finally
                {
                    _batchAnnotationManager.End(HoveredArea.Document);
                }
            }

            // Reset clears HoveredArea and the cache, so the area is saved first and restored
            // afterwards to keep it highlighted, while its point lists are rebuilt with the new
            // cutout on the next lookup.
            AnnotationMeasureArea annToSelect     = HoveredArea;

            OldPDFVerts.Clear();
            PDFVerts.Clear();
            Reset();
            
            HoveredArea = annToSelect;
        }

        /// <summary>
        /// Adds the hovered area's outline and each cutout as separate closed figures to one path,
        /// fills it with 50% gray, then calls the base Paint.
        /// </summary>
        public override void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            if (HoveredArea != null)
            {
                List<List<PolyPointItem>> annotationAreaPoints = GetAnnotationAreaPoints(HoveredArea);
                IPDFGraphicsPath path                   = pGraphics.CreateGraphicsPath();

                if (annotationAreaPoints != null)
                {
                    for (int iAreaPointsList = 0; iAreaPointsList < annotationAreaPoints.Count; iAreaPointsList++)
                    {
                        List<PolyPointItem> polyPoints = annotationAreaPoints[iAreaPointsList];

                        if (annotationAreaPoints.Count > 0)
                        {
                            for (int iPoint = 0 ; iPoint < polyPoints.Count ; ++iPoint)
                            {
                                PolyPointItem pptPoint  = polyPoints[iPoint];
                                // The modulo wraps the last point back to the first: with four
                                // points, index 3 pairs with index 0, closing the ring.
                                PolyPointItem pptNext   = polyPoints[(iPoint + 1) % polyPoints.Count];

                                Boolean hasNextControl  = pptPoint.HasControlPointNext;
                                Boolean hasPrevControl  = pptNext.HasControlPointPrev;

                                BBPointF point1 = pDocumentCanvas.PDFToScreen(pptPoint.Point);
                                BBPointF point2 = pDocumentCanvas.PDFToScreen(pptNext.Point);
                                BBPointF point3 = hasNextControl ? pDocumentCanvas.PDFToScreen(pptPoint.ControlPointNext) : point1;
                                BBPointF point4 = hasPrevControl ? pDocumentCanvas.PDFToScreen(pptNext.ControlPointPrev) : point2;

                                // A segment becomes a Bezier when either end has a handle on that
                                // side; a missing handle falls back to its own endpoint, so if
                                // only the start has one, point4 equals point2.
                                if (hasNextControl || hasPrevControl)
                                {
                                    path.AddBezier(point1, point3, point4, point2);
                                }
                                else
                                {
                                    path.AddLine(point1, point2);
                                }
                            }

                            path.CloseFigure();
                        }
                    }

                    // All figures are filled together using the nonzero winding rule.
                    path.FillMode = PDFFillMode.Winding;
                    pGraphics.FillPath(pGraphics.CreateBrush(PDFColors.Gray50), path);
                    path.Dispose();
                }
            }

            base.Paint(pDocumentCanvas, pGraphics);
        }

        #endregion
    }
}
