using Mirilix.Core.Application;
using Mirilix.Core.Graphics;
using Mirilix.DIContainer;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Annotations.Common;
using Mirilix.PDF.Annotations.SnapData;
using Mirilix.PDF.Measurement.Vector;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Util;
using Mirilix.Studio.Client.SDK;
using Mirilix.Types.Core.Enums;
using System;
using System.Collections.Generic;
using Mirilix.Core.Framework.DocumentView;
using ValviDor.Model.Core.Interfaces;
using Mirilix.Framework;
using Mirilix.Framework.Views;

namespace PlatformCommon
{
    /// <summary>
    /// Used to facilitate the displaying, converting and snapping of standard measurement units.
    /// </summary>
    public class UnitsManager : IAppUnitConverter, IGridSnapper
    {
        /// <summary>
        /// Each multiplier turns points into a unit: value in points times the multiplier gives the
        /// unit. For example, 144 pt * IN_MULT = 2 in, 72 pt * CM_MULT = 2.54 cm, 72 pt * MM_MULT =
        /// 25.4 mm and 24 pt * PC_MULT = 2 pc.
        /// </summary>
        public const float PT_MULT = 1.0f;
        public const float PC_MULT = 1.0f / 12.0f;
        public const float IN_MULT = 1.0f / 72.0f;
        public const float CM_MULT = 0.035277776f;
        public const float MM_MULT = 0.35277778f;

        /// <summary>
        /// This is the last successful content snap. DrawSnapContentWidget draws it, and
        /// GetSnapRectanglePDF reads the flag. At most one of the content and markup flags is true
        /// after a snap attempt.
        /// </summary>
        private bool m_bLastSnapContent;
        private BBPointF m_oLastSnapContentPDFPoint;
        private bool m_bLastSnapContentEndPoint;

        /// <summary>
        /// This is the last successful markup snap and its assist points, which are drawn as dashed
        /// guide lines to the snapped point.
        /// </summary>
        private bool m_bLastSnapAnnot;
        private BBPointF m_oLastSnapAnnotPDFPoint;
        private List<BBPointF> m_oLastSnapAnnotAssists;

        /// <summary>
        /// These extra points are passed to markup snapping until they are replaced or cleared. A
        /// null value means there are none.
        /// </summary>
        private List<PolyPointItem> m_oAdditionalSnapPoints;

        /// <summary>
        /// Constructor.  Initializes this manager for use in unit conversion and snapping.
        /// </summary>
        public UnitsManager()
        {
            m_bLastSnapContent = false;
            m_oLastSnapContentPDFPoint = BBPointF.Empty;
            m_bLastSnapContentEndPoint = false;

            m_bLastSnapAnnot = false;
            m_oLastSnapAnnotPDFPoint = BBPointF.Empty;
            m_oLastSnapAnnotAssists = null;
            m_oAdditionalSnapPoints = null;
        }

        #region IAppUnitConverter Implementation

        /// <summary>
        /// The current application units
        /// </summary>
        public UnitsEnu ApplicationUnits => APreferences.Keg.ApplicationUnits;

        /// <summary>
        /// A localized string describing the current application measurement units.
        /// </summary>
        public string ApplicationUnitsName => APreferences.UnitsEnuToString(ApplicationUnits);

        /// <summary>
        /// Returns a string describing the measurement unit type.
        /// </summary>
        /// <param name="pType">The unit flag type</param>
        /// <returns>A localized string describing the unit type.</returns>
        public string GetApplicationUnitName(UnitsEnu pType)
        {
            return APreferences.UnitsEnuToString(pType);
        }

        /// <summary>
        /// Converts a point unit to the current application units.
        /// </summary>
        /// <param name="pPoints">The point value to convert</param>
        /// <returns>The converted points to application units type.</returns>
        public float ConvertPointsToUnits(float pPoints)
        {
            return pPoints * GetUnitMultiplier(APreferences.Keg.ApplicationUnits);
        }

        /// <summary>
        /// Converts a point unit to the type of measurement specified by the caller.
        /// </summary>
        /// <param name="pUnits">The units to convert to</param>
        /// <param name="pPoints">The point value to convert</param>
        /// <returns>The converted points.</returns>
        public float ConvertPointsToUnits(UnitsEnu pUnits, float pPoints)
        {
            return pPoints * GetUnitMultiplier(pUnits);
        }

        /// <summary>
        /// Converts a measurement unit to a point value of the same measurement. 
        /// </summary>
        /// <param name="pUnits">The point value to convert</param>
        /// <returns>The converted value in points.</returns>
        public float ConvertUnitsToPoints(float pUnits)
        {
            // Dividing by the multiplier reverses ConvertPointsToUnits, for example 2 in / IN_MULT
            // = 144 pt. Every multiplier is nonzero, so the division is always defined.
            return pUnits / GetUnitMultiplier(APreferences.Keg.ApplicationUnits);
        }

        /// <summary>
        /// Converts a measurement unit to a point value of the same measurement. 
        /// </summary>
        /// <param name="pUnits">The unit of measurement being converted from</param>
        /// <param name="pValue">The current unit of measurement</param>
        /// <returns>The converted value in points.</returns>
        public float ConvertUnitsToPoints(UnitsEnu pUnits, float pValue)
        {
            return pValue / GetUnitMultiplier(pUnits);
        }

        /// <summary>
        /// Gets a multiplier that facilitates the translation of a base unit value to the current measurement flags.
        /// For example, you will have a value of X points, since a point is our basic measurement.  Then perform
        /// the following calculation:
        ///      X * GetUnitMultiplier() = Y, where Y is a value of X in your measurement in our preferences
        /// </summary>
        /// <returns>The unit multiplier.</returns>
        public float GetUnitMultiplier()
        {
            return GetUnitMultiplier(APreferences.Keg.ApplicationUnits);
        }

        /// <summary>
        /// Gets a multiplier that facilitates the translation of a base unit value to the current measurement flags.
        /// For example, you will have a value of X points, since a point is our basic measurement.  Then perform
        /// the following calculation:
        ///      X * GetUnitMultiplier(..) = Y, where Y is a value of X in your measurement unit specified by the user
        /// </summary>
        /// <param name="pUnits">The units used to get the multiplier.</param>
        /// <returns>The unit multiplier.</returns>
        public float GetUnitMultiplier(UnitsEnu pUnits)
        {
            // Inch is also the fallback for any unit not listed, so an unknown unit converts as
            // inches.
            switch (pUnits)
            {
                case UnitsEnu.Inch:
                default:
                    return IN_MULT;
                case UnitsEnu.Centimeter:
                    return CM_MULT;
                case UnitsEnu.Millimeter:
                    return MM_MULT;
                case UnitsEnu.Point:
                    return PT_MULT;
                case UnitsEnu.PicaInch:
                    return PC_MULT;
            }
        }

        #endregion

        #region Reset

        /// <summary>
        /// Resets the snapping mechanism in this unit manager.
        /// </summary>
        /// <param name="pDocumentCanvas">The document to reset the snaps for.</param>
        public void Reset(IDocumentCanvas pDocumentCanvas)
        {
            // State is cleared only when a snap is recorded, so calling this with nothing to clear
            // does no work.
            if (m_bLastSnapContent || m_bLastSnapAnnot)
            {
                m_bLastSnapContent = false;
                m_oLastSnapContentPDFPoint = BBPointF.Empty;
                m_bLastSnapContentEndPoint = false;

                m_bLastSnapAnnot = false;
                m_oLastSnapAnnotPDFPoint = BBPointF.Empty;
                m_oLastSnapAnnotAssists = null;
                m_oAdditionalSnapPoints = null;
            }
        }

        public void DrawSnapContentWidget(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            // The content marker is a 10x10 square around the snap point, shifted one pixel right
            // and down. When the snap hit an end point the square is filled, and a white inner
            // outline keeps it visible on dark content.
            if (m_bLastSnapContent)
            {
                BBPoint pt = BBPoint.Round(pDocumentCanvas.PDFToScreen(m_oLastSnapContentPDFPoint));
                pt.X += 1;
                pt.Y += 1;
                BBRectangle rect = new BBRectangle(pt.X - 5, pt.Y - 5, 10, 10);
                BBRectangle inner = rect;
                inner.Inflate(-1, -1);
                // draw the outline with a white outline and color infill
                pGraphics.DrawRectangle(new Mirilix.Apple.PDF.PDFPenCG(BBColor.White, 1), inner);
                if (m_bLastSnapContentEndPoint)
                {
                    pGraphics.FillRectangle(pGraphics.CreateBrush(GraphicUtil.SELECT_COLOR), rect);
                }
                var drawPen = new Mirilix.Apple.PDF.PDFPenCG(APreferences.Keg.SnapColor, 1);
                pGraphics.DrawLine(drawPen, new BBPointF(rect.Left - 1, rect.Top), new BBPointF(rect.Right, rect.Top));
                pGraphics.DrawLine(drawPen, new BBPointF(rect.Right, rect.Top), new BBPointF(rect.Right, rect.Bottom));
                pGraphics.DrawLine(drawPen, new BBPointF(rect.Right, rect.Bottom), new BBPointF(rect.Left, rect.Bottom));
                pGraphics.DrawLine(drawPen, new BBPointF(rect.Left, rect.Bottom), new BBPointF(rect.Left, rect.Top));

                // The four short arms stop a few pixels short of the centre, so the exact snap
                // point stays uncovered.
                pGraphics.DrawLine(drawPen, new BBPointF(pt.X, pt.Y - 5), new BBPointF(pt.X, pt.Y - 2));
                pGraphics.DrawLine(drawPen, new BBPointF(pt.X + 1, pt.Y), new BBPointF(pt.X + 5, pt.Y));
                pGraphics.DrawLine(drawPen, new BBPointF(pt.X, pt.Y + 1), new BBPointF(pt.X, pt.Y + 5));
                pGraphics.DrawLine(drawPen, new BBPointF(pt.X - 2, pt.Y), new BBPointF(pt.X - 5, pt.Y));
                drawPen.Dispose();
            }

            if (m_bLastSnapAnnot)
            {
                BBPoint pt = BBPoint.Round(pDocumentCanvas.PDFToScreen(m_oLastSnapAnnotPDFPoint));

                var drawPen = new Mirilix.Apple.PDF.PDFPenCG(APreferences.Keg.SnapColor, 1);
                drawPen.DashPattern = new float[] { 3, 2 };
                // A dashed line is drawn from the snap point to each assist point, converted to
                // screen and rounded to whole pixels like the snap point.
                foreach (BBPointF pt2 in m_oLastSnapAnnotAssists)
                {
                    BBPoint pt3 = BBPoint.Round(pDocumentCanvas.PDFToScreen(pt2));
                    pGraphics.DrawLine(drawPen, pt, pt3);
                }
                drawPen.Dispose();
            }
        }

        #endregion

        private bool SnapToContentOrMarkup => SnapToContent || SnapToMarkup;

        private bool SnapToContent
        {
            get
            {
                if (APreferences.Keg.SnapToContent)
                    return true;
                return false;
            }
        }

        private bool SnapToMarkup
        {
            get
            {
                if (APreferences.Keg.SnapToMarkup)
                    return true;
                // With the preference off, the current interaction can still force markup snapping
                // on.
                return AApplicationBase.Core.InputManagerInterface.CurrentInteraction.SnapToMarkupOverride;
            }
        }

        private SnapTypeEnum SnapType => AApplicationBase.Core.InputManagerInterface.CurrentInteraction.SnapToMarkupType;

        public void SetAdditionalSnapPoints(List<PolyPointItem> pPoints)
        {
            m_oAdditionalSnapPoints = pPoints;
        }

        public void ClearAdditionalSnapPoints()
        {
            m_oAdditionalSnapPoints = null;
        }

        #region IGridSnapper

        public float GridSpacingInPoints
        {
            get
            {
                // Only inch, centimetre and millimetre have their own case. Every other unit treats
                // GridSpacing as inches. Centimetres use 72 / 2.54 pt per cm, so a spacing of 0.5
                // gives about 14.17 pt.
                switch (APreferences.Keg.ApplicationUnits)
                {
                    case UnitsEnu.Inch:
                    default:
                        return APreferences.Keg.GridSpacing * 72f;
                    case UnitsEnu.Centimeter:
                        return APreferences.Keg.GridSpacing * 28.346457f;
                    case UnitsEnu.Millimeter:
                        return APreferences.Keg.GridSpacing / MM_MULT;
                }
            }
        }

        #endregion

        /// <summary>
        /// Content is tried first and wins over markup. The raw point is used for content, and the
        /// grid-snapped point is also given to markup snapping. On failure the stored snap state is
        /// left untouched, so callers must clear it themselves.
        /// </summary>
        private bool TrySnapContentOrMarkup(Page pPage, bool pAllowSnapToContent, bool pAllowSnapToMarkup, BBPointF pPoint, BBPointF pGridPoint, PDFVectorDataSnapAngle pSnapAngle, int pDocRotation, float pScale, float pBaseScale)
        {
            bool snapContent = SnapToContent && pAllowSnapToContent;
            bool snapMarkup = SnapToMarkup && pAllowSnapToMarkup;
            // Source-only markup snapping is passed into the content snap as well, so the content
            // snap also honours it.
            bool pSnapToSourceOnly = snapMarkup && SnapType == SnapTypeEnum.SourceOnly;

            BBPointF pt;
            bool endPoint;
            if (pPage.TrySnapContent(pPoint, pSnapAngle, snapContent, pSnapToSourceOnly, pDocRotation, pScale, pBaseScale, out pt, out endPoint))
            {
                m_bLastSnapAnnot = false;
                m_bLastSnapContent = true;
                m_oLastSnapContentPDFPoint = pt;
                m_bLastSnapContentEndPoint = endPoint;
                return true;
            }

            if (snapMarkup)
            {
                List<BBPointF> assists;
                bool assistsClipped;
                if (pPage.TrySnapAnnotation(SnapType, pSnapAngle, m_oAdditionalSnapPoints, pPoint, pGridPoint, pScale, out pt, out assists, out assistsClipped))
                {
                    m_bLastSnapContent = false;
                    m_bLastSnapAnnot = true;
                    m_oLastSnapAnnotPDFPoint = pt;
                    m_oLastSnapAnnotAssists = assists;
                    return true;
                }
            }

            return false;
        }

        public BBPointF GetSnapPointPDF(IDocumentCanvas pDocumentCanvas, BBPointF pPoint)
        {
            return GetSnapPointPDF(pDocumentCanvas, pPoint, false, false, false);
        }

        /// <summary>
        /// Gets the snap point PDF location.
        /// </summary>
        /// <param name="pDocumentCanvas">The active document.</param>
        /// <param name="pPoint">The target location.</param>
        /// <param name="pAllowSnapContent">Allow the point to snap to document content (true/false)?</param>
        /// <param name="pAllowSnapToMarkup">Allow the point to snap to existing annotations?</param>
        /// <param name="pInvalidate">Force the location to be invalidated (true/false)?</param>
        /// <returns><see cref="BBPointF"/> containing the snap location.</returns>
        public BBPointF GetSnapPointPDF(IDocumentCanvas pDocumentCanvas, BBPointF pPoint, bool pAllowSnapContent, bool pAllowSnapToMarkup, bool pInvalidate)
        {
            return GetSnapPointPDF(pDocumentCanvas, pPoint, PDFVectorDataSnapAngle.Free, pAllowSnapContent, pAllowSnapToMarkup, pInvalidate);
        }

        /// <summary>
        /// Gets the snap point PDF location.
        /// </summary>
        /// <param name="pDocumentCanvas">The active document.</param>
        /// <param name="pPoint">The target location.</param>
        /// <param name="pSnapAngle">What snap angle should be applied.</param>
        /// <param name="pAllowSnapContent">Allow the point to snap to document content (true/false)?</param>
        /// <param name="pAllowSnapToMarkup">Allow the point to snap to existing annotations?</param>
        /// <param name="pInvalidate">Force the location to be invalidated (true/false)?</param>
        /// <returns><see cref="BBPointF"/> containing the snap location.</returns>
        public BBPointF GetSnapPointPDF(IDocumentCanvas pDocumentCanvas, BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, bool pAllowSnapContent, bool pAllowSnapToMarkup, bool pInvalidate)
        {
            try
            {
                IDocumentContext oDocInfo = AApplicationBase.Core.ActiveDocumentContext;
                // Holding Ctrl turns every kind of snapping off and returns the point unchanged.
                if (oDocInfo == null || AApplicationBase.Core.InputManagerInterface.CTRLDown)
                    return pPoint;

                Page oPage = oDocInfo.ActivePage;
                var modifiedPoint = pPoint;
                if (APreferences.Keg.SnapToGrid)
                {
                    float spacing = GridSpacingInPoints;
                    BBRectangleF crop = oPage.CropBox;
                    float fLeft, fTop, offX, offY;
                    // This offset makes grid lines line up with the far page edge for the
                    // rotation. For example, at 0 degrees with height 792 and spacing 72: 792 - 11
                    // * 72 - 72 = -72, so the lines fall on whole spacings measured from the top
                    // edge.
                    switch (oPage.Rotate % 360)
                    {
                        case 0:
                            float h1 = oPage.Height;
                            offX = 0;
                            offY = h1 - (int)(h1 / spacing) * spacing - spacing;
                            break;
                        case 90:
                            offX = 0;
                            offY = 0;
                            break;
                        case 180:
                            float w = oPage.Width;
                            offX = w - (int)(w / spacing) * spacing - spacing;
                            offY = 0;
                            break;
                        case 270:
                            float w1 = oPage.Width;
                            float h = oPage.Height;
                            offX = w1 - (int)(w1 / spacing) * spacing - spacing;
                            offY = h - (int)(h / spacing) * spacing - spacing;
                            break;
                        default:
                            offX = 0;
                            offY = 0;
                            break;
                    }
                    // Adding half a spacing and truncating rounds to the nearest line. Because the
                    // cast truncates toward zero, points more than half a spacing before the crop
                    // origin round toward the origin instead.
                    fLeft = (int)((pPoint.X - crop.X - offX + spacing / 2) / spacing) * spacing + offX + crop.X;
                    fTop = (int)((pPoint.Y - crop.Y - offY + spacing / 2) / spacing) * spacing + offY + crop.Y;
                    modifiedPoint = new BBPointF(fLeft, fTop);
                }

                //Determine proper snap, use the snapped point in annotations and smart guides
                if ((pAllowSnapContent || pAllowSnapToMarkup) && SnapToContentOrMarkup)
                {
                    if (TrySnapContentOrMarkup(oPage, pAllowSnapContent, pAllowSnapToMarkup, pPoint,
                        modifiedPoint /*snap grid point*/, pSnapAngle, oDocInfo.Rotation,
                        oDocInfo.Scale * Redline.BaseScaleX, Redline.BaseScaleX))
                    {
                        if (m_bLastSnapContent)
                            return m_oLastSnapContentPDFPoint;
                        else
                            return m_oLastSnapAnnotPDFPoint;
                    }
                }

                // Clear the flags so the marker and GetSnapRectanglePDF do not act on a snap from
                // an earlier call.
                m_bLastSnapContent = false;
                m_bLastSnapAnnot = false;
                return modifiedPoint;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Snaps a rectangle on the current document context.
        /// </summary>
        /// <param name="pRectangle">The rectangle to snap (base unit).</param>
        /// <returns>A snapped rectangle.</returns>
        public BBRectangleF GetSnapRectanglePDF(IDocumentCanvas pDocumentCanvas, BBRectangleF pRectangle)
        {
            return GetSnapRectanglePDF(pDocumentCanvas, pRectangle, false, false, false);
        }

        /// <summary>
        /// Snaps a rectangle on the current document context.
        /// </summary>
        /// <param name="pDocumentCanvas">The active document.</param>
        /// <param name="pRectangle">The rectangle to snap (base unit).</param>
        /// <param name="pAllowSnapContent">Allow the rectangle to snap to document content (true/false)?</param>
        /// <param name="pAllowSnapToMarkup">Allow the rectangle to snap to existing annotations?</param>
        /// <param name="pInvalidate">Force the location to be invalidated (true/false)?</param>
        /// <returns>A snapped rectangle.</returns>
        public BBRectangleF GetSnapRectanglePDF(IDocumentCanvas pDocumentCanvas, BBRectangleF pRectangle, bool pAllowSnapContent, bool pAllowSnapToMarkup, bool pInvalidate)
        {
            IDocumentContext oDocInfo = AApplicationBase.Core.ActiveDocumentContext;
            if (oDocInfo == null || AApplicationBase.Core.InputManagerInterface.CTRLDown)
                return pRectangle;

            // Each corner is snapped on its own. The check below sees only the flags left by the
            // second call.
            BBPointF pt1 = GetSnapPointPDF(pDocumentCanvas, pRectangle.Location, pAllowSnapContent, pAllowSnapToMarkup, pInvalidate);
            BBPointF pt2 = GetSnapPointPDF(pDocumentCanvas, new BBPointF(pRectangle.X + pRectangle.Width, pRectangle.Y + pRectangle.Height), pAllowSnapContent, pAllowSnapToMarkup, pInvalidate);
            if (!APreferences.Keg.SnapToGrid && !m_bLastSnapContent && !m_bLastSnapAnnot)
                return pRectangle;

            // Snapping can move the corners past each other, so the result is rebuilt from the
            // smaller coordinates and absolute sizes.
            float fLeft = Math.Min(pt1.X, pt2.X);
            float fTop = Math.Min(pt1.Y, pt2.Y);
            return new BBRectangleF(fLeft, fTop, Math.Abs(pt1.X - pt2.X), Math.Abs(pt1.Y - pt2.Y));
        }

        /// <summary>
        /// Gets the snap point screen.
        /// </summary>
        /// <param name="pPoint">The point.</param>
        /// <returns></returns>
        public BBPointF GetSnapPointScreen(IDocumentCanvas pDocumentCanvas, BBPointF pPoint)
        {
            return GetSnapPointScreen(pDocumentCanvas, pPoint, false, false, false);
        }

        /// <summary>
        /// Gets the snap point screen.
        /// </summary>
        /// <param name="pDocumentCanvas">The active document.</param>
        /// <param name="pPoint">The point.</param>
        /// <param name="pAllowSnapContent">Allow the point to snap to document content (true/false)?</param>
        /// <param name="pAllowSnapToMarkup">Allow the point to snap to existing annotations?</param>
        /// <param name="pInvalidate">Force the location to be invalidated (true/false)?</param>
        /// <returns>A value for the snap point.</returns>
        public BBPointF GetSnapPointScreen(IDocumentCanvas pDocumentCanvas, BBPointF pPoint, bool pAllowSnapContent, bool pAllowSnapToMarkup, bool pInvalidate = false)
        {
            try
            {
                IDocumentContext oDocInfo = AApplicationBase.Core.ActiveDocumentContext;
                if (oDocInfo == null || AApplicationBase.Core.InputManagerInterface.CTRLDown)
                    return pPoint;

                var modifiedPoint = pPoint;
                if (APreferences.Keg.SnapToGrid)
                {
                    // Grid spacing here is in screen pixels. For example, a 612 pt wide page with
                    // a 72 pt grid drawn 1224 px wide gives 8.5 lines, a 144 px spacing and a
                    // remainder of 1224 - 8 * 144 = 72 px.
                    float fWidth = oDocInfo.GetScaledWidth();
                    float fHeight = oDocInfo.GetScaledHeight();
                    float offsetX = oDocInfo.ScreenOffset.X;
                    float offsetY = oDocInfo.ScreenOffset.Y;
                    float rightEnd = offsetX + fWidth;
                    float bottomEnd = offsetY + fHeight;
                    float oneInchWidth;
                    float oneInchHeight;
                    switch (oDocInfo.Rotation % 360)
                    {
                        case 90:
                        case 270:
                            oneInchWidth = oDocInfo.ActivePage.Height;
                            oneInchHeight = oDocInfo.ActivePage.Width;
                            break;
                        default:
                            oneInchWidth = oDocInfo.ActivePage.Width;
                            oneInchHeight = oDocInfo.ActivePage.Height;
                            break;
                    }

                    // At 90 and 270 degrees the page width and height swap on screen.
                    float numOneInchLinesX = oneInchWidth / GridSpacingInPoints;
                    float numOneInchLinesY = oneInchHeight / GridSpacingInPoints;

                    float spacingX = fWidth / (oneInchWidth / GridSpacingInPoints);
                    float offsetXremainder = fWidth - ((int)numOneInchLinesX * spacingX);

                    // The horizontal spacing is used for both axes.
                    float offsetYremainder = fHeight - ((int)numOneInchLinesY * spacingX);

                    // For rotated pages, the grid origin moves by the leftover part-cell so lines
                    // start from the matching page corner.
                    switch (oDocInfo.Rotation % 360)
                    {
                        case 90:
                            offsetX += offsetXremainder;
                            break;
                        case 180:
                            offsetX += offsetXremainder;
                            offsetY += offsetYremainder;
                            break;
                        case 270:
                            offsetY += offsetYremainder;
                            break;
                    }

                    int intX, intY;

                    // Points before the origin subtract half a spacing instead of adding it, so
                    // truncation still rounds to the nearest line on that side.
                    if (pPoint.X > offsetX)
                        intX = (int)((int)((pPoint.X - offsetX + spacingX / 2) / spacingX) * spacingX + offsetX);
                    else
                        intX = (int)((int)((pPoint.X - offsetX + -spacingX / 2) / spacingX) * spacingX + offsetX);

                    if (pPoint.Y > offsetY)
                        intY = (int)((int)((pPoint.Y - offsetY + spacingX / 2) / spacingX) * spacingX + offsetY);
                    else
                        intY = (int)((int)((pPoint.Y - offsetY + -spacingX / 2) / spacingX) * spacingX + offsetY);

                    // The screen result is always whole pixels.
                    modifiedPoint = new BBPoint(intX, intY);
                }

                //Determine proper snap, use the snapped point in annotations and smart guides
                if ((pAllowSnapContent || pAllowSnapToMarkup) && SnapToContentOrMarkup)
                {
                    Page oPage = oDocInfo.ActivePage;
                    // Snapping to content or markup works in PDF space, so both the raw point and
                    // the grid point are converted there and the hit is converted back to the
                    // screen.
                    if (TrySnapContentOrMarkup(oPage, pAllowSnapContent, pAllowSnapToMarkup, pDocumentCanvas.ScreenToPDF(pPoint),
                        pDocumentCanvas.ScreenToPDF(modifiedPoint) /*snap grid point*/, PDFVectorDataSnapAngle.Free,
                        oDocInfo.Rotation, oDocInfo.Scale * Redline.BaseScaleX, Redline.BaseScaleX))
                    {
                        if (m_bLastSnapContent)
                            return pDocumentCanvas.PDFToScreen(m_oLastSnapContentPDFPoint);
                        else
                            return pDocumentCanvas.PDFToScreen(m_oLastSnapAnnotPDFPoint);
                    }
                }

                m_bLastSnapContent = false;
                m_bLastSnapAnnot = false;
                return modifiedPoint;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Gets the page coordinates in base units.
        /// </summary>
        /// <param name="pPage">The page.</param>
        /// <returns>The page coordinates in the base unit system (CM for metric, inches for imperial).</returns>
        public BBRectangleF GetPDFToUnits(Page pPage, BBRectangleF pRectangle)
        {
            // Only inch and centimetre are converted. Any other unit leaves the multiplier at 1,
            // so values stay in points.
            float mult = 1;
            switch (APreferences.Keg.ApplicationUnits)
            {
                case UnitsEnu.Inch:
                    mult = IN_MULT;
                    break;
                case UnitsEnu.Centimeter:
                    mult = CM_MULT;
                    break;
            }
            float fLeft = pRectangle.X * mult;
            // Y is measured down from the top of the page. For example, Y = 100 on a 792 pt page
            // in inches gives (792 - 100) / 72, about 9.61.
            float fTop = (pPage.Height - pRectangle.Y) * mult;
            float fWidth = pRectangle.Width * mult;
            float fHeight = pRectangle.Height * mult;
            return new BBRectangleF(fLeft, fTop, fWidth, fHeight);
        }

        public BBPointF GetGridSnapPointPDF(IDocumentCanvasCore pDocumentCanvas, BBPointF pPt)
        {
            // If the canvas is not an IDocumentCanvas, null is passed on. The PDF snapping path
            // shown never uses the canvas.
            return GetSnapPointPDF(pDocumentCanvas as IDocumentCanvas, pPt);
        }
    }
}
