/*
 * Wraps SmoothCurveMath for on-screen drawing. Drag points are passed to it, and the three points
 * of each finished segment go to RefreshRect; DrawRemainingTouches flushes the tail between
 * AddDrawingLayer and RefreshLayer. DrawPath strokes the accumulated path with round caps and
 * joins, in Color and at Width scaled by the active document's zoom. The layer and refresh methods
 * are empty hooks for subclasses, and strokes are started through the SmoothCurveMath property
 * because this class has no AddPoint of its own.
 */
using System;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using CoreGraphics;
using System.Collections.Generic;
using Platform.Common;

namespace PlatformCommon
{
    public class DrawSmoothCurve
    {
        private SmoothCurveMath m_oSmoothCurveMath;
        public DrawSmoothCurve()
        {
            m_oSmoothCurveMath = new SmoothCurveMath();
        }

        private void SetupContextToDraw(CGContext pContext)
        {
            pContext.SetLineCap(CGLineCap.Round);
            pContext.SetLineJoin(CGLineJoin.Round);
            pContext.SetStrokeColor(Color.ToCGColor());
            // Width is in PDF units and is scaled to screen; for example, width 2 at scale 1.5
            // strokes 3.
            pContext.SetLineWidth((nfloat)(Width * AApplicationBase.Core.ActiveDocumentContext.Scale));
        }

        public void DrawPath(CGContext pContext)
        {
            if (SmoothCurveMath.PathToDraw != null)
            {
                SetupContextToDraw(pContext);
                pContext.AddPath(SmoothCurveMath.PathToDraw);
                pContext.DrawPath(CGPathDrawingMode.Stroke);
            }
        }

        public void AddPointDrag(BBPointF pPDFPoint, BBPointF pPoint)
        {
            var path = m_oSmoothCurveMath.AddPointDrag(pPDFPoint, pPoint);
            // A non-empty result holds exactly three points: start, control and end.
            if (path.Count != 0)
            {
                RefreshRect(path[0], path[1], path[2]);
            }
        }

        public void InitPenAttributes(BBColor pColor, float pWidth)
        {
            Color = pColor;
            Width = pWidth;
        }

        /// <summary>
        /// The tail segment is added between the two layer hooks so that a subclass can prepare a
        /// layer and then refresh it.
        /// </summary>
        public void DrawRemainingTouches()
        {
            AddDrawingLayer();
            m_oSmoothCurveMath.DrawRemainingTouches();
            RefreshLayer();
        }

        public void Paint(APDFGraphics pGraphics)
        {
            DrawPath(pGraphics.RawGraphics as CGContext);
        }

        public virtual void AddDrawingLayer()
        {
        }

        public virtual void RefreshLayer()
        {
        }

        public virtual void RefreshRect(BBPointF p1, BBPointF p2, BBPointF p3)
        {
        }

        public virtual void RemoveDrawingLayer()
        {
        }

        public List<List<BBPointF>> Points => m_oSmoothCurveMath.Points;

        public SmoothCurveMath SmoothCurveMath => m_oSmoothCurveMath;

        public BBColor Color { get; set; }

        public float Width { get; set; }

        /// <summary>
        /// Requires a started stroke, because PathToDraw stays null until SmoothCurveMath.AddPoint
        /// runs.
        /// </summary>
        public BBRectangleF BoundingRect
        {
            get { return m_oSmoothCurveMath.PathToDraw.BoundingBox.ToBBRectF(); }
        }
    }
}
