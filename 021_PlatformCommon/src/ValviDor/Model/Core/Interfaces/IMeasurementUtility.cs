using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics.Rendering;

namespace ValviDor.Model.Core.Interfaces
{
    /// <summary>
    /// Measures page geometry (PDF points) in the units of the measurement in force: lengths and
    /// areas scaled by its measure, angles in degrees.
    /// </summary>
    public interface IMeasurementUtility
    {
        float GetLength(BBPointF pPoint1, BBPointF pPoint2);

        float GetLength(BBPointF pStart, BBPointF pControl1, BBPointF pControl2, BBPointF pEnd);

        float GetLength(PDFPolyPointList pPoints, bool pClosed);

        float GetRectanglePerimeter(BBPointF pCorner1, BBPointF pCorner2);

        float GetArea(BBPointF pCorner1, BBPointF pCorner2);

        float GetArea(PDFPolyPointList pPoints);

        float GetAngle(BBPointF pStart, BBPointF pEnd);

        float GetAngle(BBPointF pFrom, BBPointF pVertex, BBPointF pTo);
    }
}
