using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics.Rendering;

namespace ValviDor.Model.Core.Interfaces
{
    /// <summary>
    /// What the measuring tools report while a measurement is taken. Set…, Update… and Recalc…
    /// put the value of the measurement now being taken into the totals model (points are PDF
    /// points, measured with the measure in force); AddCurrentToTotal… adds it to its running
    /// total when the measurement is finished.
    /// </summary>
    public interface ISetMeasurementInteractor
    {
        void SetLength(BBPointF pStart, BBPointF pEnd);

        /// <summary>
        /// The length of one cubic Bezier segment.
        /// </summary>
        void SetLength(BBPointF pStart, BBPointF pControl1, BBPointF pControl2, BBPointF pEnd);

        void SetPolylength(BBPointF pStart, BBPointF pEnd);

        void SetPolylength(PDFPolyPointList pPoints, bool pClosed);

        void UpdatePolylength(bool pClosed, PDFPolyPointList pPoints);

        /// <summary>
        /// The polylength of the points placed so far and the live segment to pCursor.
        /// </summary>
        void RecalcPolylength(BBPointF pCursor, PDFPolyPointList pPoints);

        /// <summary>
        /// The perimeter of the rectangle with corners pCorner1 and pCorner2.
        /// </summary>
        void SetPerimeter(BBPointF pCorner1, BBPointF pCorner2);

        void SetPerimeter(PDFPolyPointList pPoints, bool pClosed);

        void UpdatePerimeter(bool pClosed, PDFPolyPointList pPoints);

        /// <summary>
        /// The perimeter of the points placed so far and the live segment to pCursor.
        /// </summary>
        void RecalcPerimeter(BBPointF pCursor, PDFPolyPointList pPoints);

        /// <summary>
        /// The area of the rectangle with corners pCorner1 and pCorner2.
        /// </summary>
        void SetArea(BBPointF pCorner1, BBPointF pCorner2);

        void SetArea(PDFPolyPointList pPoints);

        /// <summary>
        /// The rectangle's area times the depth, which is already in the measure's units.
        /// </summary>
        void SetVolume(BBPointF pCorner1, BBPointF pCorner2, float pDepth);

        void SetVolume(PDFPolyPointList pPoints, float pDepth);

        /// <summary>
        /// A radius already scaled by the measure.
        /// </summary>
        void SetRadius(float pRadius);

        /// <summary>
        /// An angle in degrees.
        /// </summary>
        void SetAngle(float pDegrees);

        /// <summary>
        /// The direction of the line from pStart to pEnd, in degrees counterclockwise from +X.
        /// </summary>
        void SetAngle(BBPointF pStart, BBPointF pEnd);

        /// <summary>
        /// The angle at pVertex between its arms to pFrom and pTo.
        /// </summary>
        void SetAngle(BBPointF pFrom, BBPointF pVertex, BBPointF pTo);

        /// <summary>
        /// The markers counted now, those of a resumed count included.
        /// </summary>
        void SetCount(int pCount);

        void AddCurrentToTotalLength();

        void AddCurrentToTotalPolylength();

        void AddCurrentToTotalPerimeter();

        void AddCurrentToTotalArea();

        void AddCurrentToTotalVolume();

        void AddCurrentToTotalRadius();

        void AddCurrentToTotalAngle();

        /// <summary>
        /// Brings the total count up to date with the current count; pAlreadyCounted markers of
        /// the current count belong to a resumed count and are in the total already.
        /// </summary>
        void AddCurrentToTotalCount(int pAlreadyCounted);

        /// <summary>
        /// Takes the last marker off the current count and the total.
        /// </summary>
        void UndoAddToTotalCount();
    }
}
