/*
 * Lets the user pick a polygon on a PDF page, or an open polyline when a subclass allows it,
 * either by clicking vertices one at a time or by dragging out a rectangle in one press. Mouse and
 * touch events feed InputDown, MoveOrDrag/SetPanPoint and InputUp, which build PDFVerts in PDF
 * coordinates, while PanPoint follows the cursor so the rubber-band segment or rectangle can be
 * painted. Clicked points are checked against the shape's own edges, unless self-intersection is
 * allowed, and against optional alternate shapes from subclasses; a point that fails is dropped
 * without notice. The shape closes by clicking near the first vertex, by double-click or by key,
 * and FinishSelection passes the vertices to CompleteCreation. Undone vertices move to OldPDFVerts
 * so redo can restore them in reverse order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Annotations;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Types.Core.Enums;
using Mirilix.PDF.Util;
using Mirilix.PDF.Security;
using Mirilix.Core.Framework;
using Mirilix.Apple.PDF;
using Mirilix.Framework.Views;
using Redline = Mirilix.Framework.Redline;

namespace PlatformCommon
{
    /// <summary>
    /// Subclasses shape the behaviour through the virtual hooks (BeginGettingLine, VertAdded,
    /// PanPointSet, CompleteCreation) and the policy properties (AllowSelfIntersection,
    /// AllowUnclosed, AlternateCrossTestShapes, AllowCrossTouching).
    /// </summary>
    public class SelectPolyOrRectangleBase : AInteractionBase
    {
        #region Constructor & Destructor
        /// <summary>
        /// Both vertex lists are created here so that every later Count check and Clear works on a
        /// list and never on null.
        /// </summary>
        public SelectPolyOrRectangleBase(string pKey) : base(pKey)
        {
            PDFVerts = new List<PolyPointItem>();
            OldPDFVerts = new List<PolyPointItem>();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Vertices in PDF page coordinates, in click order; the first one is the target for
        /// closing, and for unclosed shapes a copy of it is appended when the shape closes.
        /// </summary>
        public List<PolyPointItem> PDFVerts { get; protected set; }

        /// <summary>
        /// Works as a stack of undone vertices: the last element is the next one redo restores. It
        /// is cleared when a new selection starts after a finished one, and on Init or on Reset
        /// before finishing.
        /// </summary>
        public List<PolyPointItem> OldPDFVerts { get; protected set; }

        /// <summary>
        /// Snapped PDF point of the latest press; it anchors the dragged rectangle and decides
        /// whether a release counts as a click or as a drag.
        /// </summary>
        protected BBPointF InputDownPoint { get; set; }

        /// <summary>
        /// PDF point of the live cursor after the shift constraint and snapping; when that point
        /// would make the shape cross itself, it stays at the last vertex instead.
        /// </summary>
        protected BBPointF PanPoint { get; private set; }

        /// <summary>
        /// Returning true turns off FilterLastPoint, so new segments may cross earlier edges.
        /// </summary>
        protected virtual Boolean AllowSelfIntersection
        {
            get { return false; }
        }

        /// <summary>
        /// When true the shape is an open polyline: closing needs only two vertices, and the
        /// rectangle and click-close paths append a repeat of the first vertex.
        /// </summary>
        protected virtual Boolean AllowUnclosed
        {
            get { return false; }
        }

        /// <summary>
        /// Set only by FinishSelection once all crossing checks pass; while it is true, Reset keeps
        /// the vertices and the next press starts a fresh shape.
        /// </summary>
        public Boolean SelectionFinished { get; protected set; }

        /// <summary>
        /// Null means there are no outside shapes to test against; each inner list is one shape,
        /// flattened before the crossing tests and used as given by the containment test.
        /// </summary>
        protected virtual List<List<PolyPointItem>> AlternateCrossTestShapes
        {
            get { return null; }
        }

        #region DocRestrictedProperties

        /// <summary>
        /// Returns true whatever the security flags are, so document restrictions never block this
        /// interaction.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return true;
        }

        /// <summary>
        /// The magnifier appears only while a press or rubber band is active and the
        /// magnifier-on-markup preference is on.
        /// </summary>
        public override bool ShouldDrawMagnifier
        {
            get
            {
                return this.Panning && ApplePreferences.Keg.MagnifierViewOnMarkup;
            }
        }

        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// Unlike Reset, this also clears a finished selection, so the interaction starts with no
        /// vertices.
        /// </summary>
        public override void Init()
        {
            base.Init();
            PDFVerts.Clear();
            OldPDFVerts.Clear();
            this.SelectionFinished = false;
        }

        /// <summary>
        /// A finished selection is kept so its completed vertices survive; only an unfinished one
        /// is thrown away.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            if (!this.SelectionFinished)
            {
                this.OldPDFVerts.Clear();
                this.PDFVerts.Clear();
            }
        }

        /// <summary>
        /// The vertices belong to the page they were drawn on, so an unfinished shape is dropped
        /// when the document changes.
        /// </summary>
        public override void OnDocumentContextSwitch(IDocumentContextCore pDocumentContext)
        {
            this.Reset();
        }

        /// <summary>
        /// Same as the document switch: an unfinished shape is dropped when the page changes.
        /// </summary>
        public override void OnDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
        {
            this.Reset();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Called on every press with the snapped PDF down point; this class ignores the return
        /// value.
        /// </summary>
        protected virtual Boolean BeginGettingLine(BBPointF pPoint)
        {
            return true;
        }
        #endregion

        #region Private Methods
        #region Pointer Input

        /// <summary>
        /// A press after a finished selection clears both lists first, so a new shape starts from
        /// nothing instead of adding to the completed one.
        /// </summary>
        private void InputDown(BBMouseEventArgs e, Annotation pAnnotation)
        {
            if(this.SelectionFinished)
            {
                this.OldPDFVerts.Clear();
                this.SelectionFinished = false;
                PDFVerts.Clear();
            }
            Panning = true;

            // The screen location is snapped to content or markup when those are supported, then
            // converted to PDF, so the down point matches what later releases snap to.
            this.InputDownPoint = this.DocumentCanvas.ScreenToPDF(AApplicationBase.Core.UnitsManager.GetSnapPointScreen(this.DocumentCanvas, (BBPointF)e.Location, this.SupportSnapToContent, this.SupportSnapToMarkup, false));
            // Starting the pan point at the press location lets the rubber band or rectangle begin
            // right under the pointer.
            this.SetPanPoint((BBPointF)e.Location);
            this.BeginGettingLine(this.InputDownPoint);
        }

        /// <summary>
        /// Releases from a second click (Clicks of 2 or more) are ignored because DoubleTapClose
        /// already handled that gesture on the down event. Otherwise the release is constrained,
        /// snapped, and either completes a dragged rectangle or adds one vertex.
        /// </summary>
        private void InputUp(BBMouseEventArgs e, Annotation pAnnotation)
        {
            if (e.Clicks < 2)
            {
                Panning = false;
                BBPointF locationPoint = (BBPointF)e.Location;
                // GetShiftPoint works in PDF space relative to the last vertex, so the point is
                // converted to PDF and back to screen before snapping.
                if (this.SHIFTDown && this.PDFVerts.Count > 0)
                {
                    locationPoint = this.DocumentCanvas.PDFToScreen(this.GetShiftPoint(this.DocumentCanvas.ScreenToPDF(locationPoint), this.LastPDFVert));
                }

                BBPointF finalPoint = this.DocumentCanvas.ScreenToPDF(AApplicationBase.Core.UnitsManager.GetSnapPointScreen(this.DocumentCanvas, locationPoint, this.SupportSnapToContent, this.SupportSnapToMarkup, false));

                // When the release ends a drag with no vertices yet, the rectangle path uses it
                // up; returning true there stops the same release from also adding a vertex.
                if (this.DidFinishRectangle(finalPoint) == false)
                {
                    bool lineCrosses = false;
                    if (this.PDFVerts.Count > 0)
                    {
                        // A segment from the last vertex that cuts an alternate shape is refused
                        // here; FilterLastPoint inside AddPolyPoint then tests it against the
                        // shape's own edges.
                        lineCrosses = this.SegmentCrossesAlternates(this.LastPDFVert, finalPoint);
                    }

                    if (!lineCrosses)
                    {
                        AddPolyPoint(finalPoint);
                    }
                }
                this.DocumentCanvas.Refresh();
                AApplicationBase.Core.RefreshDisplay();
            }
        }

        /// <summary>
        /// A point near the first vertex closes the shape. Any other point is added unless it is
        /// within the click buffer of the last vertex or its segment would cross earlier edges.
        /// </summary>
        private void AddPolyPoint(BBPointF pPDFPoint)
        {   
            if (this.ShouldClosePoly(pPDFPoint))
            {
                // For an open polyline the closing click appends a copy of the first vertex, so
                // the line ends where it began, before FinishSelection runs its checks.
                if (this.AllowUnclosed)
                {
                    PolyPointItem newFirstPoint = new PolyPointItem(this.PDFVerts[0].Point);
                    this.PDFVerts.Add(newFirstPoint);
                    this.VertAdded(newFirstPoint);
                }
                this.FinishSelection();
            }
            else
            {
                // Guards against stacking a vertex on the last one: with a buffer of 5 and a last
                // vertex at screen (100,100), a click at (103,98) is within 5 on both axes and is
                // ignored.
                bool locationMarked = this.PDFVerts.Count > 0 && PointsWithinClickBuffer(this.LastScreenVert, this.DocumentCanvas.PDFToScreen(pPDFPoint));

                if (!locationMarked && !this.FilterLastPoint(pPDFPoint))
                {
                    PolyPointItem addedItem = new PolyPointItem(pPDFPoint);
                    this.PDFVerts.Add(new PolyPointItem(pPDFPoint));
                    this.VertAdded(addedItem);
                }
            }
        }

        /// <summary>
        /// Hook run after each vertex is appended by a click or a closing click; vertices made by a
        /// rectangle drag do not trigger it.
        /// </summary>
        protected virtual void VertAdded(PolyPointItem pPDFPoint)
        {

        }

        /// <summary>
        /// The test runs in screen space so the closing tolerance stays the same at any zoom; it
        /// needs at least one vertex to compare with.
        /// </summary>
        private Boolean ShouldClosePoly(BBPointF pPDFPoint)
        {
            BBPointF pointForComparison = this.DocumentCanvas.PDFToScreen(pPDFPoint);
            return this.PDFVerts.Count > 0 && this.PointsWithinClickBuffer(pointForComparison, this.FirstScreenVert);
        }

        /// <summary>
        /// Runs only while there are no vertices and the release is a drag. The four corners
        /// replace PDFVerts; if FilterRectangle refuses the rectangle (between the down point and
        /// the current PanPoint), Reset throws them away. True is returned in both cases.
        /// </summary>
        private Boolean DidFinishRectangle(BBPointF pPDFEndPoint)
        {
            if (this.PDFVerts.Count < 1 && DidDragPoint(pPDFEndPoint))
            {
                this.GetPointsFromRect(pPDFEndPoint);

                if (!this.FilterRectangle())
                {
                    this.FinishSelection();
                }
                else
                {
                    Reset();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both points go to screen space; a difference that reaches the buffer on either axis
        /// counts as a drag. With a buffer of 5, down (10,10) and up (10,40) differ by 30 in Y, so
        /// it is a drag.
        /// </summary>
        Boolean DidDragPoint(BBPointF pPDFEndPoint)
        {
            BBPointF endPoint = this.DocumentCanvas.PDFToScreen(pPDFEndPoint);
            BBPointF downPoint = this.DocumentCanvas.PDFToScreen(this.InputDownPoint);

            return !this.PointsWithinClickBuffer(endPoint, downPoint);
        }

        /// <summary>
        /// Uses strict less-than on each axis separately, so the tolerance area is a square around
        /// the point, not a circle.
        /// </summary>
        private Boolean PointsWithinClickBuffer(BBPointF p1, BBPointF p2)
        {
            return Math.Abs(p1.X - p2.X) < Redline.Core.Container.ClickBuffer && Math.Abs(p1.Y - p2.Y) < Redline.Core.Container.ClickBuffer;
        }

        /// <summary>
        /// Hook that receives the live PDFVerts list once a selection passes all checks; it is not
        /// given a copy.
        /// </summary>
        protected virtual void CompleteCreation(List<PolyPointItem> pPDFPoints)
        {

        }

        /// <summary>
        /// The closing edge from the last vertex back to the first must not cross the shape's own
        /// edges or any alternate, and the whole shape must not contain an alternate; otherwise
        /// nothing changes and editing goes on. Every caller makes sure there is at least one
        /// vertex.
        /// </summary>
        private void FinishSelection()
        {
            if (!this.FilterLastPoint(this.PDFVerts[0].Point) && !this.SegmentCrossesAlternates(LastPDFVert, this.PDFVerts[0].Point) && !this.ContainsAlternates(this.PDFVerts))
            {
                this.SelectionFinished = true;
                this.CompleteCreation(this.PDFVerts);
            }
        }
        #endregion

        #region Pan Gesture
        /// <summary>
        /// Builds the four corners from the min/max of the down point and end point, so the drag
        /// direction does not matter. Example: down (50,200) and end (150,80) give x 50..150 and y
        /// 80..200, and at rotation 0 the order is (50,200),(50,80),(150,80),(150,200).
        /// </summary>
        private void GetPointsFromRect(BBPointF pPDFEndPoint)
        {
            // With shift held the end point is constrained relative to the down point before the
            // corners are worked out.
            if (this.SHIFTDown)
            {
                pPDFEndPoint = this.GetShiftPoint(pPDFEndPoint, this.InputDownPoint);
            }
            Single x_start = Math.Min(this.InputDownPoint.X, pPDFEndPoint.X);
            Single y_start = Math.Min(this.InputDownPoint.Y, pPDFEndPoint.Y);
            Single x_end = Math.Max(this.InputDownPoint.X, pPDFEndPoint.X);
            Single y_end = Math.Max(this.InputDownPoint.Y, pPDFEndPoint.Y);
            int rotate = AApplicationBase.Core.ActiveDocumentContext.ActivePage.Rotate;


            this.PDFVerts.Clear();
            // The start corner and the winding are picked from the page rotation. In C#, -90 % 360
            // is -90, so a negative rotation or any value not listed takes the default order.
            switch (rotate % 360)
            {
                case 0:
                default:
                    this.PDFVerts.Add(new PolyPointItem(new BBPointF(x_start, y_end)));
                    this.PDFVerts.Add(new PolyPointItem(new BBPointF(x_start, y_start)));
                    this.PDFVerts.Add(new PolyPointItem(new BBPointF(x_end, y_start)));
                    this.PDFVerts.Add(new PolyPointItem(new BBPointF(x_end, y_end)));
                    // Open polylines repeat the first corner as a fifth point so the outline ends
                    // where it began.
                    if (this.AllowUnclosed)
                    {
                        this.PDFVerts.Add(new PolyPointItem(new BBPointF(x_start, y_end)));
                    }
                    break;
                case 90:
                    this.PDFVerts.Add(new PolyPointItem(new BBPointF(x_start, y_start)));
                    this.PDFVerts.Add(new PolyPointItem(new BBPointF(x_end, y_start)));
                    this.PDFVerts.Add(new PolyPointItem(new BBPointF(x_end, y_end)));
                    this.PDFVerts.Add(new PolyPointItem(new BBPointF(x_start, y_end)));
                    if (this.AllowUnclosed)
                    {
                        this.PDFVerts.Add(new PolyPointItem(new BBPointF(x_start, y_start)));
                    }
                    break;
                case 180:
                    this.PDFVerts.Add(new PolyPointItem(new BBPointF(x_end, y_start)));
                    this.PDFVerts.Add(new PolyPointItem(new BBPointF(x_end, y_end)));
                    this.PDFVerts.Add(new PolyPointItem(new BBPointF(x_start, y_end)));
                    this.PDFVerts.Add(new PolyPointItem(new BBPointF(x_start, y_start)));
                    if (this.AllowUnclosed)
                    {
                        this.PDFVerts.Add(new PolyPointItem(new BBPointF(x_end, y_start)));
                    }
                    break;
                case 270:
                    this.PDFVerts.Add(new PolyPointItem(new BBPointF(x_end, y_end)));
                    this.PDFVerts.Add(new PolyPointItem(new BBPointF(x_start, y_end)));
                    this.PDFVerts.Add(new PolyPointItem(new BBPointF(x_start, y_start)));
                    this.PDFVerts.Add(new PolyPointItem(new BBPointF(x_end, y_start)));
                    if (this.AllowUnclosed)
                    {
                        this.PDFVerts.Add(new PolyPointItem(new BBPointF(x_end, y_end)));
                    }
                    break;

            }
        }
        #endregion

        /// <summary>
        /// Both dragging and panning update the cursor point and repaint just the region the
        /// preview can have touched.
        /// </summary>
        private void MoveOrDrag(BBMouseEventArgs e, Annotation pAnnotation)
        {
            this.SetPanPoint((BBPointF)e.Location);

            this.DocumentCanvas.RefreshFromInteraction(this.GetScreenBoundingRect());

        }

        /// <summary>
        /// Collects the pan point, down point and every vertex in PDF space, and pads the box by 40
        /// PDF units for strokes and markers. The union with the previous InvalidRect also repaints
        /// where the old preview was drawn, and the new box is stored for the next call.
        /// </summary>
        private BBRectangleF GetScreenBoundingRect()
        {
            var points = new List<BBPointF>();
            points.Add(this.PanPoint);
            points.Add(this.InputDownPoint);
            foreach (PolyPointItem point in this.PDFVerts)
            {
                points.Add(point.Point);
            }

            var boundingRect = GetBoundingBox(points);
            boundingRect.Inflate(40, 40);

            var toInvalidate = boundingRect;
            if (this.InvalidRect.IsEmpty == false)
            {
                toInvalidate = BBRectangleF.Union(this.InvalidRect, boundingRect);
            }
            this.InvalidRect = boundingRect;

            return this.DocumentCanvas.PDFToScreen(toInvalidate);
        }

        /// <summary>
        /// With shift held, the point is constrained relative to the last vertex or, with no
        /// vertices, relative to the down point during a drag. It is then snapped. If the segment
        /// to it would cross the shape's own edges, the pan point stays on the last vertex, so the
        /// preview never shows a segment that would be refused.
        /// </summary>
        private void SetPanPoint(BBPointF pScreenPoint)
        {
            if (this.SHIFTDown)
            {
                if (this.PDFVerts.Count > 0)
                {
                    pScreenPoint = this.DocumentCanvas.PDFToScreen(this.GetShiftPoint(this.DocumentCanvas.ScreenToPDF(pScreenPoint), this.LastPDFVert));
                }
                else if (this.Panning)
                {
                    pScreenPoint = this.DocumentCanvas.PDFToScreen(this.GetShiftPoint(this.DocumentCanvas.ScreenToPDF(pScreenPoint), this.InputDownPoint));
                }
            }

            BBPointF pdf = this.DocumentCanvas.ScreenToPDF(AApplicationBase.Core.UnitsManager.GetSnapPointScreen(this.DocumentCanvas, pScreenPoint, this.SupportSnapToContent, this.SupportSnapToMarkup, false));

            if (this.FilterLastPoint(pdf) == false)
            {
                this.PanPoint = pdf;
            }
            else if (this.PDFVerts.Count > 0)
            {
                this.PanPoint = this.PDFVerts[this.PDFVerts.Count - 1].Point;
            }
            else
            {
                this.PanPoint = this.InputDownPoint;
            }
            // The hook receives the screen point after the shift constraint but before snapping.
            this.PanPointSet(pScreenPoint);
        }

        protected virtual void PanPointSet(BBPointF pScreenPoint)
        {

        }

        /// <summary>
        /// Closing needs at least three vertices for a closed polygon, or two for an open polyline;
        /// for example, two vertices can be closed only when AllowUnclosed is true.
        /// </summary>
        private Boolean AllowClickClose
        {
            get
            {
                int vertCount = this.PDFVerts.Count;
                return (this.AllowUnclosed && vertCount > 1) || (vertCount > 2);
            }
        }

        /// <summary>
        /// Closes the shape if the segment toward the snapped tap point would not cross earlier
        /// edges; the tap point itself is never added. With no vertices the tap just resets, and
        /// with too few vertices nothing happens.
        /// </summary>
        private void DoubleTapClose(BBPointF pPoint)
        {
            if (this.AllowClickClose)
            {
                BBPointF pdfPoint = this.DocumentCanvas.ScreenToPDF(AApplicationBase.Core.UnitsManager.GetSnapPointScreen(this.DocumentCanvas, pPoint, this.SupportSnapToContent, this.SupportSnapToMarkup, false));
                if (!this.FilterLastPoint(pdfPoint))
                {
                    this.FinishSelection();
                }
            }
            else if (this.PDFVerts.Count == 0)
            {
                this.Reset();
            }
        }
        #endregion

        #region Gesture and MouseEvents Methods

        /// <summary>
        /// The first click starts a point or a drag, and the second click of a double-click tries
        /// to close the shape; higher click counts are ignored.
        /// </summary>
        public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            if (e.Clicks == 1)
            {
                this.InputDown(e, pAnnotation);
            }
            else if (e.Clicks == 2)
            {
                this.DoubleTapClose((BBPointF)e.Location);
            }
        }

        public override void MouseUpLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            this.InputUp(e, pAnnotation);
        }

        public override void MouseDragged(BBMouseEventArgs e, Annotation pAnnotation)
        {
            this.MoveOrDrag(e, pAnnotation);
        }

        /// <summary>
        /// Hover only drives the preview once a shape is started or a press is active; setting
        /// Panning here keeps the rubber band drawn between clicks when no button is held.
        /// </summary>
        public override void MouseMove(BBMouseEventArgs e, Annotation pAnnotation)
        {
            if (this.PDFVerts.Count > 0 || this.Panning)
            {
                this.Panning = true;
                this.SetPanPoint((BBPointF)e.Location);
                this.DocumentCanvas.RefreshFromInteraction(this.GetScreenBoundingRect());
            }
            else
            {
                base.MouseMove(e, pAnnotation);
            }
        }

        /// <summary>
        /// Touch input follows the mouse path; double taps arrive separately through
        /// HandleDoubleTap.
        /// </summary>
        public override void TouchesBegan(BBMouseEventArgs e, Annotation pAnnotation)
        {
            this.InputDown(e, pAnnotation);
        }

        public override void TouchesEnded(BBMouseEventArgs e, Annotation pAnnotation)
        {
            // The magnifier is cleared before the release is handled, so it does not stay on
            // screen after the finger lifts.
            this.ClearMagnifierView();
            this.InputUp(e, pAnnotation);

        }

        public override void HandlePan(BBMouseEventArgs e, BBPointF pTranslation, Annotation pAnn)
        {
            this.MoveOrDrag(e, pAnn);
        }

        public override void HandleDoubleTap(BBPointF pPoint, Annotation pAnnotation)
        {
            this.DoubleTapClose(pPoint);
        }
        /// <summary>
        /// Long presses are ignored on purpose so they do not interfere with building the shape.
        /// </summary>
        public override void HandlePressGesture(BBPointF pPoint)
        {

        }
        #endregion

        #region Paint
        /// <summary>
        /// Draws the snap widget when snapping is on. While a drag is open with no vertices, the
        /// rectangle is drawn only when FilterRectangle accepts it; otherwise vertex markers (only
        /// while unfinished) and segments are drawn.
        /// </summary>
        public override void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {

            if(this.SupportSnapToContent || this.SupportSnapToMarkup)
            {
                AApplicationBase.Core.UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);
            }

            // MagnifierPoint is cleared first so that only the drawing helper that runs this frame
            // sets it.
            this.MagnifierPoint = Mirilix.Core.Graphics.BBPointF.Empty;
            
            pGraphics.StrokeColor = this.Pen.Color;
            pGraphics.StrokeDashPattern = this.Pen.DashPattern;

            if (this.Panning && this.PDFVerts.Count < 1)
            {
                if (!this.FilterRectangle()) 
                  this.DrawRectangle(pGraphics);
            }
            else
            {
                if (!SelectionFinished)
                    this.DrawCircles(pDocumentCanvas, pGraphics);
                this.DrawSegments(pDocumentCanvas, pGraphics);
            }
        }

        /// <summary>
        /// Joins each vertex to the next in screen space, then draws the rubber band from the last
        /// drawn point to PanPoint.
        /// </summary>
        private void DrawSegments(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            int pointCount = this.PDFVerts.Count;

            BBPointF lastPoint = pDocumentCanvas.PDFToScreen(this.PanPoint);

            this.MagnifierPoint = lastPoint;

            // With a single vertex the loop body never runs, so the rubber band start is set to
            // that vertex here; with no vertices it stays at PanPoint.
            if(pointCount == 1)
            {
                lastPoint = pDocumentCanvas.PDFToScreen(this.PDFVerts[0].Point);
            }

            for (int i = 0; i < pointCount - 1; i++)
            {
                PolyPointItem item = this.PDFVerts[i];
                PolyPointItem next = this.PDFVerts[i + 1];
                BBPointF point = pDocumentCanvas.PDFToScreen(item.Point);
                BBPointF nextPoint = pDocumentCanvas.PDFToScreen(next.Point);
                pGraphics.DrawLine(point, nextPoint);
                lastPoint = nextPoint;
            }

            if (!SelectionFinished && Panning)
            {
                // The preview segment is converted back to PDF to test it against the alternate
                // shapes, and it is hidden when it would cross one, matching what InputUp would
                // refuse.
                bool crosses = this.SegmentCrossesAlternates(pDocumentCanvas.ScreenToPDF(lastPoint), this.PanPoint);
                if (!crosses)
                {
                    pGraphics.DrawLine(lastPoint, pDocumentCanvas.PDFToScreen(this.PanPoint));
                }
            }
        }

        /// <summary>
        /// Draws a marker at each vertex with the interaction pen.
        /// </summary>
        private void DrawCircles(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            foreach (PolyPointItem item in this.PDFVerts)
            {
                BBPointF point = pDocumentCanvas.PDFToScreen(item.Point);
                this.DrawCircle(pGraphics, point, this.Pen);
            }
        }

        /// <summary>
        /// Draws the rectangle as four lines in screen space from the down point to the pan point,
        /// which works whichever way the drag goes; the magnifier follows the moving corner.
        /// </summary>
        private void DrawRectangle(APDFGraphics pGraphics)
        {
            BBPointF screenStart = this.DocumentCanvas.PDFToScreen(this.InputDownPoint);
            BBPointF screenEnd = this.DocumentCanvas.PDFToScreen(this.PanPoint);

            float left = screenStart.X;
            float top = screenStart.Y;
            float right = screenEnd.X;
            float bottom = screenEnd.Y;
            pGraphics.DrawLine(left, top, left, bottom); //left
            pGraphics.DrawLine(left, bottom, right, bottom); //bottom
            pGraphics.DrawLine(right, bottom, right, top); //right
            pGraphics.DrawLine(right, top, left, top); //top
            this.MagnifierPoint = screenEnd;
        }

        /// <summary>
        /// Builds the axis-aligned rectangle from InputDownPoint and PanPoint as four edges plus a
        /// polygon, and returns true (refuse) if an edge crosses an alternate shape or the
        /// rectangle contains one. No self-crossing check is needed because a rectangle cannot
        /// cross itself.
        /// </summary>
        protected virtual Boolean FilterRectangle()
        {
            BBPointF start = this.InputDownPoint;
            BBPointF end = this.PanPoint;

            List<List<BBPointF>> points = new List<List<BBPointF>>();
            List<PolyPointItem> poly = new List<PolyPointItem>();
            BBPointF corner1 = start;
            BBPointF corner2 = new BBPointF(start.X, end.Y);
            BBPointF corner3 = end;
            BBPointF corner4 = new BBPointF(end.X, start.Y);
            points.Add(new List<BBPointF>() { corner1, corner2 });
            points.Add(new List<BBPointF>() { corner2, corner3 });
            points.Add(new List<BBPointF>() { corner3, corner4 });
            points.Add(new List<BBPointF>() { corner4, corner1 });

            poly.Add(new PolyPointItem(corner1));
            poly.Add(new PolyPointItem(corner2));
            poly.Add(new PolyPointItem(corner3));
            poly.Add(new PolyPointItem(corner4));

            return this.LinesCrossAlternates(points) || this.ContainsAlternates(poly);
        }
        #endregion

        #region Syss

        /// <summary>
        /// While vertices remain, undo removes the last one; once the list is empty this returns
        /// false so the application's normal undo takes over.
        /// </summary>
        public override Boolean InterceptUndo()
        {
            if (this.UndoLastPoint())
            {
                //But, keep exhausting AI undo's before moving onto the operations performed in this (sub-class)interaction
                return true;
            }
            return false;
        }

        /// <summary>
        /// Redo is blocked once the selection is finished, so undone vertices cannot be brought
        /// back onto a completed shape.
        /// </summary>
        public override Boolean InterceptRedo()
        {
            if (!this.SelectionFinished && this.RedoLastPoint())
            {
                //But, keep exhausting AI undo's before moving onto the operations performed in this (sub-class)interaction
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends undo and redo through InterceptUndo and InterceptRedo first.
        /// </summary>
        public override Boolean InterceptsUndoRedo
        {
            get { return true; }
        }

        /// <summary>
        /// Default lets the surrounding undo logic decide once no vertices are left.
        /// </summary>
        public override UndoRedoRetVal CanUndo
        {
            get { return this.PDFVerts.Count > 0 ? UndoRedoRetVal.Yes : UndoRedoRetVal.Default; }
        }

        /// <summary>
        /// Returns No only while the shape is unfinished and nothing was undone; in every other
        /// case, including any finished selection, it returns Yes.
        /// </summary>
        public override UndoRedoRetVal CanRedo
        {
            get { return (!this.SelectionFinished && this.OldPDFVerts.Count <= 0) ? UndoRedoRetVal.No : UndoRedoRetVal.Yes; }
        }

        /// <summary>
        /// Moves the last vertex onto OldPDFVerts and moves the pan point to the new last vertex.
        /// When the list becomes empty the preview stops, because Panning is cleared.
        /// </summary>
        public virtual Boolean UndoLastPoint()
        {
            if (this.PDFVerts.Count > 0)
            {
                this.OldPDFVerts.Add(this.PDFVerts[this.PDFVerts.Count - 1]);
                this.PDFVerts.RemoveAt(this.PDFVerts.Count - 1);
                if (this.PDFVerts.Count > 0)
                {
                    this.SetPanPoint(this.LastScreenVert);
                }
                else
                {
                    this.SetPanPoint(this.InputDownPoint);
                    this.Panning = false;
                }
                this.DocumentCanvas.Refresh();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Works as a stack, so repeated undos and redos keep the order: A,B,C undone twice leaves
        /// A with Old [C,B]; one redo gives A,B with Old [C], and the next gives A,B,C.
        /// </summary>
        protected virtual Boolean RedoLastPoint()
        {
            if (this.OldPDFVerts.Count > 0)
            {
                this.PDFVerts.Add(this.OldPDFVerts[this.OldPDFVerts.Count - 1]);
                this.OldPDFVerts.RemoveAt(this.OldPDFVerts.Count - 1);
                if (this.OldPDFVerts.Count > 0)
                {
                    this.SetPanPoint(this.LastScreenVert);
                }
                else
                {
                    this.SetPanPoint(this.InputDownPoint);
                }
                this.DocumentCanvas.Refresh();
                return true;
            }
            return false;
        }
        #endregion

        #region Crosses Alternates Checkers
        /// <summary>
        /// Gives subclasses the measurement manager's flag for whether an annotation should be
        /// made.
        /// </summary>
        protected Boolean MakeAnnotation
        {
            get { return AApplicationBase.Core.MeasurementManager.MakeAnnotation; }
        }

        /// <summary>
        /// When true, LinesCross ignores an intersection that lies exactly on an endpoint of either
        /// segment, so shapes may touch without counting as crossing.
        /// </summary>
        protected virtual Boolean AllowCrossTouching
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when the segment from the last vertex to the candidate point would cross
        /// the shape's existing edges. The current path is flattened into line segments first, and
        /// crossings exactly at the last or first vertex are ignored, so the new segment can start
        /// at the last vertex and close onto the first.
        /// </summary>
        protected Boolean FilterLastPoint(BBPointF pPDFEndPoint)
        {
            if (this.AllowSelfIntersection)
            {
                return false;
            }
            int count = this.PDFVerts.Count;
            if (count == 0)
                return false;

            List<BBPointF> points = GraphicUtil.FlattenCurve(this.PDFVerts, CurveToleranceQuality.BestPerformance, false);
            PolyPointItem last = this.PDFVerts[count - 1];

            BBPointF first = this.PDFVerts[0].Point;

            List<BBPointF> newLine = new List<BBPointF>();
            BBPointF lastVert = last.Point;


            // If the last vertex has an outgoing control point, the new segment is a curve, so it
            // is flattened from that vertex through the control point, with the end point used as
            // both the second control and the end.
            if (last.HasControlPointNext)
            {

                newLine = GraphicUtil.FlattenCurve(last.Point, last.ControlPointNext, pPDFEndPoint, pPDFEndPoint, CurveToleranceQuality.BestPerformance, true);
            }
            else
            {
                newLine.Add(last.Point);
                newLine.Add(pPDFEndPoint);
            }

            bool crosses = this.LinesCross(points, newLine, lastVert, first);


            if (crosses)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tests each alternate shape against the given points with GraphicUtil.Contains at zero
        /// tolerance and stops at the first hit; with no alternates the result is false.
        /// </summary>
        protected Boolean ContainsAlternates(List<PolyPointItem> pSelectedPoints)
        {
            var alternates = this.AlternateCrossTestShapes;
            if (alternates != null)
            {
                foreach (var alternateList in alternates)
                {
                    Boolean result = GraphicUtil.Contains(alternateList, pSelectedPoints, 0.0f, 0.0f);

                    if (result)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Wraps one segment as a two-point line so the multi-line check can be reused.
        /// </summary>
        protected Boolean SegmentCrossesAlternates(BBPointF pLastPDFPoint, BBPointF pPDFEndPoint)
        {
            var lines = new List<List<BBPointF>>() { new List<BBPointF>() { pLastPDFPoint, pPDFEndPoint } };

            return this.LinesCrossAlternates(lines);
        }

        /// <summary>
        /// Flattens each alternate shape and tests every given line against it, passing the
        /// alternate's last and first points so that crossings exactly at them are not counted.
        /// </summary>
        protected Boolean LinesCrossAlternates(List<List<BBPointF>> pLinesToCheck)
        {
            var alternates = this.AlternateCrossTestShapes;
            if (alternates != null)
            {
                foreach (var alternateList in alternates)
                {
                    var alternatePoints = GraphicUtil.FlattenCurve(alternateList, CurveToleranceQuality.BestPerformance, true);
                    foreach (var lines in pLinesToCheck)
                    {
                        bool crosses = this.LinesCross(alternatePoints, lines, alternatePoints.Last(), alternatePoints.First());
                        if (crosses)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tests every segment of pPoints against every segment of pTestLine; 5 points against 2
        /// means 4 tests. Lists with fewer than two points make no tests and return false. Hits at
        /// pLastVert or pFirstVert are skipped, endpoint hits are skipped when touching is allowed,
        /// and any other hit returns true.
        /// </summary>
        protected Boolean LinesCross(List<BBPointF> pPoints, List<BBPointF> pTestLine, BBPointF pLastVert, BBPointF pFirstVert)
        {
            bool allowTouch = this.AllowCrossTouching;
            BBPointF intersection = new BBPointF();

            for (int i = 0; i < pPoints.Count - 1; i++)
            {

                for (int j = 0; j < pTestLine.Count - 1; j++)
                {

                    bool crosses = GraphicUtil.LinesCross(pPoints[i], pPoints[i + 1],
                                                       pTestLine[j], pTestLine[j + 1], ref intersection);

                    if (crosses)
                    {
                        //ignores inter section point if it is at either the first or last verticies
                        if (GraphicUtil.ComparePoints(intersection, pLastVert) ||
                            GraphicUtil.ComparePoints(intersection, pFirstVert))
                        {
                            continue;
                        }

                        if (allowTouch)
                        {
                            if (GraphicUtil.ComparePoints(intersection, pTestLine[j]) ||
                                GraphicUtil.ComparePoints(intersection, pTestLine[j + 1]))
                            {
                                continue;
                            }

                            if (GraphicUtil.ComparePoints(intersection, pPoints[i]) ||
                                GraphicUtil.ComparePoints(intersection, pPoints[i + 1]))
                            {
                                continue;
                            }
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Needs at least one vertex; on an empty list the index is -1 and the list indexer throws.
        /// </summary>
        protected BBPointF LastPDFVert
        {
            get { return this.PDFVerts[this.PDFVerts.Count - 1].Point; }
        }

        /// <summary>
        /// Converts the last vertex to screen space with the canvas's current zoom and scroll.
        /// </summary>
        protected BBPointF LastScreenVert
        {
            get { return this.DocumentCanvas.PDFToScreen(this.LastPDFVert); }
        }

        /// <summary>
        /// Needs at least one vertex, like LastPDFVert.
        /// </summary>
        protected BBPointF FirstPDFVert
        {
            get { return this.PDFVerts[0].Point; }
        }

        protected BBPointF FirstScreenVert
        {
            get { return this.DocumentCanvas.PDFToScreen(this.FirstPDFVert); }
        }

        /// <summary>
        /// The index is checked only by the list indexer.
        /// </summary>
        protected BBPointF GetScreenVert(int index)
        {
            return this.DocumentCanvas.PDFToScreen(this.PDFVerts[index].Point);
        }
        #endregion

        #region Overrides and Keys

        /// <summary>
        /// Before any vertex exists, for example while a rectangle is being dragged, the base
        /// interaction decides the auto-pan type.
        /// </summary>
        public override AutoPanTypeEnu AutoPan
        {
            get
            {
                if (PDFVerts.Count > 0)
                {
                    // For the polyline tool, return autopan type of MouseMove, to make autopan
                    // happen if drag gets held to the edges of the document canvas
                    return AutoPanTypeEnu.MouseMove;
                }

                return base.AutoPan;
            }
        }

        /// <summary>
        /// Returns true when the key is handled so it goes no further.
        /// </summary>
        public override Boolean KeyDown(Int32 pKeyCode)
        {
            switch (pKeyCode)
            {
                // Closes the shape only when enough vertices exist, but the key counts as handled
                // either way.
                case 36:
                    {//Enter Key
                        if (AllowClickClose)
                            this.FinishSelection();
                        return true;
                    }
                // Handled only while an unfinished shape has vertices. Open polylines with more
                // than two vertices append a clone of the first vertex and finish; closed shapes
                // finish if they have enough vertices. With no vertices or a finished shape the
                // key is passed on.
                case 8:
                    {//Delete key
                        if (!SelectionFinished && PDFVerts.Count > 0)
                        {
                            if (AllowUnclosed)
                            {
                                if (PDFVerts.Count > 2)
                                {
                                    PolyPointItem item = this.PDFVerts[0].Clone(); 
                                    this.PDFVerts.Add(item); //the first point is actually the last point for polylines
                                    this.FinishSelection();
                                }
                            }
                            else if(AllowClickClose)
                            {
                                FinishSelection();
                            }
                            return true;
                        }
                        return false;
                    }
                // Undoes the last vertex whatever the state, and always counts as handled, even
                // when no vertex was left to remove.
                case 51:
                    {//Z Key
                        this.UndoLastPoint();
                        return true;
                    }
            }
            return false;
        }

        #endregion
    }
}
