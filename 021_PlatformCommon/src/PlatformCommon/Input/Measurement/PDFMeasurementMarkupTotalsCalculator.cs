using System.Collections.Generic;
using Mirilix.PDF.Annotations;
using ValviDor.Model.Core;

namespace PlatformCommon.Input.Measurement
{
    /// <summary>
    /// Adds up the measurements of the selected markups, each kind in the units of its markup's
    /// measure: the totals are the sums, the current values those of the last markup selected, and
    /// kinds no selected markup has are zero. An area markup counts as an area, and a volume markup
    /// also as a volume.
    /// </summary>
    public class PDFMeasurementMarkupTotalsCalculator
    {
        private readonly MeasurementTotalsModel m_oSums = new MeasurementTotalsModel();
        private readonly MeasurementTotalsModel m_oLast = new MeasurementTotalsModel();

        public PDFMeasurementMarkupTotalsCalculator(List<AnnotationMarkup> pSelectedMeasurements)
        {
            foreach (AnnotationMarkup oMarkup in pSelectedMeasurements)
            {
                Add(oMarkup);
            }
        }

        private void Add(AnnotationMarkup pMarkup)
        {
            // The polylength is the perimeter kind that is not closed into an area, so it is asked first.
            if (pMarkup is AnnotationMeasurePolylength)
            {
                float f = (float)((AnnotationMeasurePolylength)pMarkup).GetPerimeterScaled();
                m_oSums.TotalPolylength += f;
                m_oLast.CurrentPolylength = f;
            }
            else if (pMarkup is AnnotationMeasurePerimeter)
            {
                float f = (float)((AnnotationMeasurePerimeter)pMarkup).GetPerimeterScaled();
                m_oSums.TotalPerimeter += f;
                m_oLast.CurrentPerimeter = f;
            }
            else if (pMarkup is AnnotationMeasureArea)
            {
                float f = (float)((AnnotationMeasureArea)pMarkup).GetAreaScaled();
                m_oSums.TotalArea += f;
                m_oLast.CurrentArea = f;
                if (((AnnotationMeasureArea)pMarkup).MeasureIntent == PolygonMeasureIntentEnum.Volume)
                {
                    f = (float)((AnnotationMeasureArea)pMarkup).GetVolumeScaled();
                    m_oSums.TotalVolume += f;
                    m_oLast.CurrentVolume = f;
                }
            }
            else if (pMarkup is AnnotationMeasureRadius)
            {
                float f = (float)((AnnotationMeasureRadius)pMarkup).GetRadiusScaled();
                m_oSums.TotalRadius += f;
                m_oLast.CurrentRadius = f;
            }
            else if (pMarkup is AnnotationMeasureAngle)
            {
                float f = ((AnnotationMeasureAngle)pMarkup).Angle;
                m_oSums.TotalAngle += f;
                m_oLast.CurrentAngle = f;
            }
            else if (pMarkup is AnnotationMeasureCount)
            {
                int i = ((AnnotationMeasureCount)pMarkup).Count;
                m_oSums.TotalCount += i;
                m_oLast.CurrentCount = i;
            }
            else if (pMarkup is AnnotationLine)
            {
                float f = (float)((AnnotationLine)pMarkup).GetLengthScaled();
                m_oSums.TotalLength += f;
                m_oLast.CurrentLength = f;
            }
        }

        /// <summary>
        /// Writes the sums and the last values into the totals the panel shows. The selected
        /// measurements context holds nothing of its own to update.
        /// </summary>
        public void CommitToTotalsModelAndSelectedMeasurementsContext(MeasurementTotalsModel pTotals, ISelectedMeasurementsContext pContext)
        {
            if (pTotals == null)
            {
                return;
            }
            pTotals.CurrentLength = m_oLast.CurrentLength;
            pTotals.TotalLength = m_oSums.TotalLength;
            pTotals.CurrentPolylength = m_oLast.CurrentPolylength;
            pTotals.TotalPolylength = m_oSums.TotalPolylength;
            pTotals.CurrentPerimeter = m_oLast.CurrentPerimeter;
            pTotals.TotalPerimeter = m_oSums.TotalPerimeter;
            pTotals.CurrentArea = m_oLast.CurrentArea;
            pTotals.TotalArea = m_oSums.TotalArea;
            pTotals.CurrentVolume = m_oLast.CurrentVolume;
            pTotals.TotalVolume = m_oSums.TotalVolume;
            pTotals.CurrentRadius = m_oLast.CurrentRadius;
            pTotals.TotalRadius = m_oSums.TotalRadius;
            pTotals.CurrentAngle = m_oLast.CurrentAngle;
            pTotals.TotalAngle = m_oSums.TotalAngle;
            pTotals.CurrentCount = m_oLast.CurrentCount;
            pTotals.TotalCount = m_oSums.TotalCount;
        }
    }
}
