using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Util;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Splits a polylength measurement into two at one of its inner vertices, or at a point on one
    /// of its segments, or into one measurement per segment. The original keeps the first part;
    /// each further part is a copy of it (its properties and measure) holding the rest of the
    /// points. A closed measurement, a locked or read-only one, or one with fewer than two
    /// segments is not split.
    /// </summary>
    public class PolylengthSplitter
    {
        private readonly IDocumentContext _context;
        private readonly float _baseScale;

        /// <summary>
        /// pBaseScale is the screen's base scale: the hit tolerance of a segment is the control
        /// point selection radius in screen points.
        /// </summary>
        public PolylengthSplitter(IDocumentContext pContext, float pBaseScale)
        {
            _context = pContext;
            _baseScale = pBaseScale;
        }

        public bool CanSplitAtControlPoint(AnnotationMeasurePerimeter pPolylength, ControlPoint pControlPoint)
        {
            return CanSplit(pPolylength) && pControlPoint != null && pControlPoint.Annotation == pPolylength
                && pControlPoint.Index > 0 && pControlPoint.Index < pPolylength.Points.Count - 1;
        }

        public bool CanSplitAtScreenPoint(AnnotationMeasurePerimeter pPolylength, BBPointF pScreenPoint)
        {
            return CanSplit(pPolylength) && FindSegment(pPolylength, pScreenPoint) >= 0;
        }

        public bool CanSplitAll(AnnotationMeasurePerimeter pPolylength)
        {
            return CanSplit(pPolylength);
        }

        public bool TrySplitAtControlPoint(AnnotationMeasurePerimeter pPolylength, ControlPoint pControlPoint)
        {
            if (!CanSplitAtControlPoint(pPolylength, pControlPoint))
            {
                return false;
            }
            var points = pPolylength.GetPoints();
            Split(pPolylength, new List<BBPointF[]> { points.Take(pControlPoint.Index + 1).ToArray(), points.Skip(pControlPoint.Index).ToArray() });
            return true;
        }

        /// <summary>
        /// The split point is the point of the segment nearest the screen point, so both parts end
        /// exactly on the line that was there.
        /// </summary>
        public bool TrySplitAtScreenPoint(AnnotationMeasurePerimeter pPolylength, BBPointF pScreenPoint)
        {
            int segment = CanSplit(pPolylength) ? FindSegment(pPolylength, pScreenPoint) : -1;
            if (segment < 0)
            {
                return false;
            }
            var points = pPolylength.GetPoints();
            var split = NearestOnSegment(_context.DocumentCanvas.ScreenToPDF(pScreenPoint), points[segment], points[segment + 1]);
            var first = points.Take(segment + 1).Concat(new[] { split }).ToArray();
            var second = new[] { split }.Concat(points.Skip(segment + 1)).ToArray();
            Split(pPolylength, new List<BBPointF[]> { first, second });
            return true;
        }

        public void SplitAll(AnnotationMeasurePerimeter pPolylength)
        {
            if (!CanSplitAll(pPolylength))
            {
                return;
            }
            var points = pPolylength.GetPoints();
            Split(pPolylength, Enumerable.Range(0, points.Length - 1).Select(i => new[] { points[i], points[i + 1] }).ToList());
        }

        private static bool CanSplit(AnnotationMeasurePerimeter pPolylength)
        {
            return pPolylength != null && !pPolylength.IsClosed && !pPolylength.Locked && !pPolylength.ReadOnly
                && pPolylength.Points.Count > 2;
        }

        /// <summary>
        /// The index of the first segment passing within the selection radius of the screen point,
        /// or -1.
        /// </summary>
        private int FindSegment(AnnotationMeasurePerimeter pPolylength, BBPointF pScreenPoint)
        {
            float tolerance = ControlPoint.CONTROL_POINT_SELECTION_RADIUS * (_baseScale > 0 ? _baseScale : 1);
            var points = pPolylength.GetPoints().Select(p => _context.DocumentCanvas.PDFToScreen(p)).ToArray();
            for (int i = 0; i < points.Length - 1; i++)
            {
                var nearest = NearestOnSegment(pScreenPoint, points[i], points[i + 1]);
                if (GraphicUtil.LineLength(nearest, pScreenPoint) <= tolerance)
                {
                    return i;
                }
            }
            return -1;
        }

        private static BBPointF NearestOnSegment(BBPointF pPoint, BBPointF pStart, BBPointF pEnd)
        {
            float dx = pEnd.X - pStart.X, dy = pEnd.Y - pStart.Y;
            float lengthSquared = dx * dx + dy * dy;
            if (lengthSquared == 0)
            {
                return pStart;
            }
            float t = Math.Max(0, Math.Min(1, ((pPoint.X - pStart.X) * dx + (pPoint.Y - pStart.Y) * dy) / lengthSquared));
            return new BBPointF(pStart.X + t * dx, pStart.Y + t * dy);
        }

        /// <summary>
        /// The original takes the first part; every other part goes to a copy made from the
        /// original's data on the same page, all in one transaction of the document.
        /// </summary>
        private static void Split(AnnotationMeasurePerimeter pPolylength, List<BBPointF[]> pParts)
        {
            Document document = pPolylength.Document;
            Page page = pPolylength.Page;
            string data = pPolylength.GetData(false);
            document.TransactionStart(Mirilix.Core.Localization.Properties.Resources.StrSplitPoly, DocTransRebuildEnum.Annots, null);
            try
            {
                foreach (var part in pParts.Skip(1))
                {
                    var copy = (AnnotationMeasurePerimeter)page.Annotations.Add(pPolylength.Type, data);
                    copy.Measure = pPolylength.Measure;
                    SetPoints(copy, part);
                }
                SetPoints(pPolylength, pParts[0]);
            }
            finally
            {
                document.TransactionEnd();
            }
        }

        private static void SetPoints(AnnotationMeasurePerimeter pPolylength, BBPointF[] pPoints)
        {
            pPolylength.Points = pPoints.Select(p => new PolyPointItem { Point = p }).ToList();
            pPolylength.Rebuild();
        }
    }
}
