/*
 * Markup list column header cell that draws an expand or collapse image at its left, then the
 * title and sort arrow, plus the filter image when filtering is on. Expanded selects the image and
 * starts true, so a new header shows the collapse image. Nothing is drawn when the cell has no
 * column.
 */
using System;
using AppKit;
using Mirilix.MacCommon.Properties;
using CoreGraphics;
using Foundation;
using PlatformCommon;

namespace Mac.Common
{
    public class ExpandCollapseHeaderCell : HeaderCell
    {
        private bool _expanded = true;

        public const int EXPAND_COLLAPSE_BUTTON_WIDTH = 16;
        public const int BUTTON_PADDING = 4;

        public ExpandCollapseHeaderCell(string pTitle, AMarkupColumn pColumn) : base(pTitle, pColumn) { }
        public ExpandCollapseHeaderCell(IntPtr pParent) : base(pParent) { }

        protected override void DrawHeaderContents(MarkupFilterInfo filterInfo, CGRect cellFrame)
        {
            CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;

            if (Column != null)
            {
                DrawExpandCollapseImage(context, cellFrame);
                
                if (filterInfo.FilteringEnabled)
                {
                    // With filtering on, the text starts 20 points in (16 + 4) and is narrowed by
                    // 36. For a 120-point cell at X 0 it spans 20 to 104, leaving space at the
                    // right for the filter image.
                    var txtRect = new CGRect(cellFrame.X + EXPAND_COLLAPSE_BUTTON_WIDTH + BUTTON_PADDING, cellFrame.Y, cellFrame.Width - 20 - EXPAND_COLLAPSE_BUTTON_WIDTH, cellFrame.Height);
                    DrawText(context, txtRect);
                    DrawSortArrow(context, txtRect);
                    DrawFilterImage(context, cellFrame);
                }
                else
                {
                    var txtRect = new CGRect(cellFrame.X + EXPAND_COLLAPSE_BUTTON_WIDTH + BUTTON_PADDING, cellFrame.Y, cellFrame.Width, cellFrame.Height);
                    DrawText(context, txtRect);
                    DrawSortArrow(context, cellFrame);
                }
            }
        }

        public bool Expanded
        {
            get { return _expanded; }
            set { _expanded = value; }
        }

        private void DrawExpandCollapseImage(CGContext pContext, CGRect pCellFrame)
        {
            pContext.SaveState();
            // Flips the vertical axis about the cell height for this image only. SaveState and
            // RestoreState keep the flip from affecting the text and arrows drawn afterwards.
            pContext.ScaleCTM(1, -1);
            pContext.TranslateCTM(0, -pCellFrame.Height);
            CGImage image;
            if (Expanded)
            {
                image = ImageUtilities.GetImage(new ThemedIcon(ResourcesMac.MarkupListCollapseDark, ResourcesMac.MarkupListCollapseLight).GetImagePath()).CGImage;
            }
            else
            {
                image = ImageUtilities.GetImage(new ThemedIcon(ResourcesMac.MarkupListExpandDark, ResourcesMac.MarkupListExpandLight).GetImagePath()).CGImage;
            }
            pContext.DrawImage(new CGRect(pCellFrame.X + BUTTON_PADDING, pCellFrame.Y + BUTTON_PADDING, EXPAND_COLLAPSE_BUTTON_WIDTH, EXPAND_COLLAPSE_BUTTON_WIDTH), image);
            pContext.RestoreState();
        }
    }
}
