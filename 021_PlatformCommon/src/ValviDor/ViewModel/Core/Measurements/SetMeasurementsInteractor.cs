/*
 * Turns geometry reported by the measuring tools into numbers on the shared totals model. The Set,
 * Update and Recalc methods overwrite a Current value, either computed through the measurement
 * utility or taken as given. The AddCurrentToTotal methods add that Current value to its Total.
 * Nothing adds automatically, so a Total changes only when the matching Add method is called, and
 * calling it twice adds the value twice. Counts are handled apart, with m_iCountInTotal holding
 * how much of the current count is already in TotalCount.
 */
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;
using ValviDor.Model.Core;
using ValviDor.Model.Core.Interfaces;

namespace ValviDor.ViewModel.Core.Measurements
{
    /// <summary>
    /// Puts what the measuring tools report into the shared totals model, measured by the
    /// measurement utility.
    /// </summary>
    public class SetMeasurementsInteractor : ISetMeasurementInteractor
    {
        private readonly IMeasurementUtility m_oMeasurementUtility;
        private readonly MeasurementTotalsModel m_oTotals;

        /// <summary>
        /// The part of the current count that is in the total already, so that the count reported
        /// after each marker adds only the new markers.
        /// </summary>
        private int m_iCountInTotal;

        public SetMeasurementsInteractor(IMeasurementUtility pMeasurementUtility, MeasurementTotalsModel pMeasurementTotalsModel)
        {
            m_oMeasurementUtility = pMeasurementUtility;
            m_oTotals = pMeasurementTotalsModel;
        }

        public void SetLength(BBPointF pStart, BBPointF pEnd)
        {
            // Overwrites rather than accumulates; each reported position replaces the previous
            // current length.
            m_oTotals.CurrentLength = m_oMeasurementUtility.GetLength(pStart, pEnd);
        }

        public void SetLength(BBPointF pStart, BBPointF pControl1, BBPointF pControl2, BBPointF pEnd)
        {
            m_oTotals.CurrentLength = m_oMeasurementUtility.GetLength(pStart, pControl1, pControl2, pEnd);
        }

        public void SetPolylength(BBPointF pStart, BBPointF pEnd)
        {
            // A two-point polylength is measured with the same call as a straight length.
            m_oTotals.CurrentPolylength = m_oMeasurementUtility.GetLength(pStart, pEnd);
        }

        public void SetPolylength(PDFPolyPointList pPoints, bool pClosed)
        {
            m_oTotals.CurrentPolylength = m_oMeasurementUtility.GetLength(pPoints, pClosed);
        }

        public void UpdatePolylength(bool pClosed, PDFPolyPointList pPoints)
        {
            // The same as SetPolylength, with the arguments given in the other order.
            SetPolylength(pPoints, pClosed);
        }

        public void RecalcPolylength(BBPointF pCursor, PDFPolyPointList pPoints)
        {
            // Appends the cursor as the last point and always measures an open path, so the live
            // value includes the segment still being drawn.
            m_oTotals.CurrentPolylength = m_oMeasurementUtility.GetLength(WithCursor(pPoints, pCursor), false);
        }

        public void SetPerimeter(BBPointF pCorner1, BBPointF pCorner2)
        {
            m_oTotals.CurrentPerimeter = m_oMeasurementUtility.GetRectanglePerimeter(pCorner1, pCorner2);
        }

        public void SetPerimeter(PDFPolyPointList pPoints, bool pClosed)
        {
            // Uses the same GetLength call as polylength and passes pClosed straight through.
            m_oTotals.CurrentPerimeter = m_oMeasurementUtility.GetLength(pPoints, pClosed);
        }

        public void UpdatePerimeter(bool pClosed, PDFPolyPointList pPoints)
        {
            SetPerimeter(pPoints, pClosed);
        }

        public void RecalcPerimeter(BBPointF pCursor, PDFPolyPointList pPoints)
        {
            m_oTotals.CurrentPerimeter = m_oMeasurementUtility.GetLength(WithCursor(pPoints, pCursor), false);
        }

        public void SetArea(BBPointF pCorner1, BBPointF pCorner2)
        {
            m_oTotals.CurrentArea = m_oMeasurementUtility.GetArea(pCorner1, pCorner2);
        }

        public void SetArea(PDFPolyPointList pPoints)
        {
            m_oTotals.CurrentArea = m_oMeasurementUtility.GetArea(pPoints);
        }

        public void SetVolume(BBPointF pCorner1, BBPointF pCorner2, float pDepth)
        {
            // Volume is area times depth, with the depth taken as given. If GetArea returns 6 and
            // the depth is 4, CurrentVolume is 24; a zero depth gives 0, which the totals panel
            // shows as empty.
            m_oTotals.CurrentVolume = m_oMeasurementUtility.GetArea(pCorner1, pCorner2) * pDepth;
        }

        public void SetVolume(PDFPolyPointList pPoints, float pDepth)
        {
            m_oTotals.CurrentVolume = m_oMeasurementUtility.GetArea(pPoints) * pDepth;
        }

        public void SetRadius(float pRadius)
        {
            // Radius and angle values given directly are stored without any conversion.
            m_oTotals.CurrentRadius = pRadius;
        }

        public void SetAngle(float pDegrees)
        {
            m_oTotals.CurrentAngle = pDegrees;
        }

        public void SetAngle(BBPointF pStart, BBPointF pEnd)
        {
            m_oTotals.CurrentAngle = m_oMeasurementUtility.GetAngle(pStart, pEnd);
        }

        public void SetAngle(BBPointF pFrom, BBPointF pVertex, BBPointF pTo)
        {
            m_oTotals.CurrentAngle = m_oMeasurementUtility.GetAngle(pFrom, pVertex, pTo);
        }

        public void SetCount(int pCount)
        {
            // A count lower than the one before starts a new count (an undo has lowered the
            // current count itself already).
            if (pCount < m_oTotals.CurrentCount)
                m_iCountInTotal = 0;
            // Stored even when equal; the model's Set then raises nothing.
            m_oTotals.CurrentCount = pCount;
        }

        public void AddCurrentToTotalLength()
        {
            // Adds the current value as it stands and leaves Current as it is, so a second call
            // with no new measurement adds it again.
            m_oTotals.TotalLength += m_oTotals.CurrentLength;
        }

        public void AddCurrentToTotalPolylength()
        {
            m_oTotals.TotalPolylength += m_oTotals.CurrentPolylength;
        }

        public void AddCurrentToTotalPerimeter()
        {
            m_oTotals.TotalPerimeter += m_oTotals.CurrentPerimeter;
        }

        public void AddCurrentToTotalArea()
        {
            m_oTotals.TotalArea += m_oTotals.CurrentArea;
        }

        public void AddCurrentToTotalVolume()
        {
            m_oTotals.TotalVolume += m_oTotals.CurrentVolume;
        }

        public void AddCurrentToTotalRadius()
        {
            m_oTotals.TotalRadius += m_oTotals.CurrentRadius;
        }

        public void AddCurrentToTotalAngle()
        {
            m_oTotals.TotalAngle += m_oTotals.CurrentAngle;
        }

        public void AddCurrentToTotalCount(int pAlreadyCounted)
        {
            // Only the part not yet in the total is added. With CurrentCount 5, pAlreadyCounted 2
            // and m_iCountInTotal 1, iNew is 3, TotalCount grows by 2 and m_iCountInTotal becomes
            // 3. A repeat call with nothing changed adds 0. If pAlreadyCounted exceeds
            // CurrentCount, iNew is negative and TotalCount falls.
            int iNew = m_oTotals.CurrentCount - pAlreadyCounted;
            m_oTotals.TotalCount += iNew - m_iCountInTotal;
            m_iCountInTotal = iNew;
        }

        public void UndoAddToTotalCount()
        {
            // At zero nothing happens, so CurrentCount never goes negative here.
            if (m_oTotals.CurrentCount <= 0)
                return;
            m_oTotals.CurrentCount--;
            // TotalCount drops only while part of the current count is recorded as in the total.
            // After a lower SetCount has reset m_iCountInTotal to 0, an undo lowers only
            // CurrentCount.
            if (m_iCountInTotal > 0)
            {
                m_iCountInTotal--;
                m_oTotals.TotalCount--;
            }
        }

        private static PDFPolyPointList WithCursor(PDFPolyPointList pPoints, BBPointF pCursor)
        {
            // Builds a new list, so the caller's point list is left unchanged. Null points give a
            // one-point list that holds only the cursor.
            List<PolyPointItem> oPoints = new List<PolyPointItem>();
            if (pPoints != null)
                oPoints.AddRange(pPoints);
            oPoints.Add(new PolyPointItem(pCursor));
            return new PDFPolyPointList(oPoints);
        }
    }
}
