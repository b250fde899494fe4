/*
 * Lays out and paints the columns of the tool chest's details view, where each column after the
 * first shows one text value taken from an annotation. SetSizes has to run before any drawing,
 * because Start and Width stay zero until it assigns them; it sizes column 0 from the item size
 * and shares the remaining width among the other columns. DrawHeader paints a column's title and
 * its divider line, and Draw paints one row's cell using whatever text a subclass returns from
 * GetText.
 */
using System;
using System.Collections.Generic;

using Mirilix.Apple.PDF;
using Mirilix.Apple.Resources;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;
using PDFGraphicsTypes = Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace PlatformCommon.ToolChest
{
    public class ToolChestColumn
    {
        /// <summary>
        /// Height of the title rectangle that DrawHeader uses.
        /// </summary>
        public const int HEADER_HEIGHT = 18;
        public const int ITEM_SPACING = 4;

        /// <summary>
        /// Index supplied by the caller, not the column's place in a list; only index 0 skips the
        /// divider line in DrawHeader.
        /// </summary>
        private int m_iIndex;
        private string m_sTitle;
        /// <summary>
        /// Left edge and width in drawing units, both zero until SetSize or SetSizes assigns them.
        /// </summary>
        private float m_iStart;
        private float m_iWidth;
        private int m_iMinWidth;
        private int m_iFontSize;
        
        public ToolChestColumn(int pIndex, string pTitle, int pMinWidth, bool pSizeable, int pFontSize)
        {
            m_iIndex = pIndex;
            m_sTitle = pTitle;
            m_iMinWidth = pMinWidth;
            m_iWidth = 0;
            m_iStart = 0;
            m_iFontSize = pFontSize;
        }

        public static void SetSizes(List<ToolChestColumn> pColumns, float pTotalWidth, float pItemSize)
        {
            if (pColumns != null && pColumns.Count > 0)
            {
                // Column 0 always gets the item size plus 16 units, e.g. 60 for a 44-unit item,
                // whatever the total width.
                pColumns[0].SetSize(0, (pItemSize + 16));
                // With exactly two columns, the second one takes all of the remaining width and
                // its minimum width is ignored.
                if (pColumns.Count == 2)
                {
                    pColumns[1].SetSize(pColumns[0].Start + pColumns[0].Width, pTotalWidth - pColumns[0].Width);
                }
                else
                {
                    // The space left after column 0 is reduced by each later column's minimum
                    // width and by any gap from the previous layout between it and its neighbour;
                    // on a first layout all starts are zero, so those gaps are zero.
                    float iWidthAdjust = pTotalWidth - pColumns[0].Width;
                    for (int i = 1; i < pColumns.Count; i++)
                    {
                        iWidthAdjust -= (Math.Max(0f, pColumns[i].Start - pColumns[i - 1].Start - pColumns[i - 1].Width) + pColumns[i].MinWidth);
                    }
                    // The leftover is shared equally: with a total of 300, column 0 at 60 and
                    // minimum widths of 80 and 100, 60 is left over, each column gets 30 more, and
                    // they span 60..170 and 170..300.
                    float iExtra = iWidthAdjust / (pColumns.Count - 1);
                    // When the minimum widths don't fit, each column keeps its minimum width and
                    // the row runs past the total width.
                    if (iExtra < 0)
                    {
                        iExtra = 0;
                    }
                    // Columns are laid edge to edge, each starting where the previous one ends, so
                    // they must be sized in order.
                    for (int i = 1; i < pColumns.Count; i++)
                    {
                        pColumns[i].SetSize(pColumns[i - 1].Start + pColumns[i - 1].Width, pColumns[i].MinWidth + iExtra);
                    }
                }
            }
        }

        public void SetSize(float pStart, float pWidth)
        {
            m_iStart = pStart;
            m_iWidth = pWidth;
        }

        public void DrawHeader(APDFGraphics pGraphics, float pBottom)
        {
            // The title is inset 10 units from the column's left edge, the same inset that Draw
            // uses for cells, and 5 units from the top.
            BBPointF oHeaderOrigin = new BBPointF(m_iStart + 10, 5);

            pGraphics.FillColor = BBColor.Black;

            BBRectangleF iTextRect = new BBRectangleF(oHeaderOrigin, new BBSizeF(m_iWidth, HEADER_HEIGHT));
            
            AApplicationBase.Core.DrawString(pGraphics, m_sTitle, Mirilix.PDF.Adapter.Adapters.PlatformAdapter.GraphicsAdapter.GetBoldSystemFontOfSize(m_iFontSize), iTextRect, BBColor.Black);

            PDFGraphicsTypes.IPDFPen oPen = pGraphics.CreatePen(BBColor.Black);

            // Every column except index 0 gets a vertical divider along its left edge, running
            // from the header top down to pBottom.
            if (m_iIndex != 0)
            {
                pGraphics.DrawLine(oPen, new BBPointF(m_iStart, 5), new BBPointF(m_iStart, pBottom));
            }
        }

        public void Draw(APDFGraphics pGraphics,BBRectangleF pItemBox,AnnotationMarkup pAnnotation)
        {
            // The base GetText returns an empty string, so a plain ToolChestColumn draws nothing
            // and subclasses supply the text.
            string sText = GetText(pAnnotation);

            if (!string.IsNullOrEmpty(sText))
            {
                pGraphics.FillColor = BBColor.Black;
                
                // Only the row's Y and Height are used; the horizontal position comes from the
                // column's own Start, so pItemBox.X has no effect.
                float fBaseLine = pItemBox.Y;
                
                BBPointF oMiddle = new BBPointF(m_iStart + 10, fBaseLine);
                
                // The width is reduced by 15 units: the 10-unit left inset plus a 5-unit right
                // margin.
                AApplicationBase.Core.DrawString(pGraphics, sText, Mirilix.PDF.Adapter.Adapters.PlatformAdapter.GraphicsAdapter.GetSystemFontOfSize(m_iFontSize), new BBRectangleF(oMiddle, new BBSizeF(m_iWidth - 15, pItemBox.Height)), BBColor.Black);
            }
        }

        public virtual string GetText(AnnotationMarkup pAnnotation)
        {
            return string.Empty;
        }

        public int Index
        {
            get { return m_iIndex; }
        }

        public float Start
        {
            get { return m_iStart; }
        }

        public float Width
        {
            get { return m_iWidth; }
        }

        public int MinWidth
        {
            get { return m_iMinWidth; }
        }
    }
}
