/*
 * Markup list header cell that draws its title, sort arrow and a status icon near the right edge,
 * plus the filter image when filtering is on. With filtering, the text area loses 40 points and
 * the icon's frame loses 20, which moves the icon left to leave room for the filter image. Nothing
 * is drawn without a column.
 */
using System;
using AppKit;
using Mirilix.MacCommon.Properties;
using CoreGraphics;
using Foundation;
using PlatformCommon;
namespace Mac.Common
{
    public class StatusHeaderCell : HeaderCell
    {
        public StatusHeaderCell(string pTitle, AMarkupColumn pColumn) : base(pTitle, pColumn) { }

        public StatusHeaderCell(IntPtr pParent) : base(pParent) { }

        protected override void DrawHeaderContents(MarkupFilterInfo filterInfo, CGRect cellFrame)
        {
            CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;

            if (Column != null)
            {
                if (filterInfo.FilteringEnabled)
                {
                    var txtRect = new CGRect(cellFrame.X, cellFrame.Y, cellFrame.Width - 20 - 20, cellFrame.Height);
                    var imgRect = new CGRect(cellFrame.X, cellFrame.Y, cellFrame.Width - 20, cellFrame.Height);
                    DrawText(context, txtRect);
                    DrawSortArrow(context, txtRect);
                    DrawStatusImage(context, imgRect);
                    DrawFilterImage(context, cellFrame);
                }
                else
                {
                    var txtRect = new CGRect(cellFrame.X, cellFrame.Y, cellFrame.Width - 20, cellFrame.Height);
                    DrawText(context, txtRect);
                    DrawSortArrow(context, txtRect);
                    DrawStatusImage(context, cellFrame);
                }
            }
        }

        private void DrawStatusImage(CGContext pContext, CGRect pCellFrame)
        {
            pContext.SaveState();
            // RestoreState undoes this flip so later drawing is unaffected.
            pContext.ScaleCTM(1, -1);
            pContext.TranslateCTM(0, -pCellFrame.Height);
            CGImage image = ImageUtilities.GetImage(new ThemedIcon(ResourcesMac.MarkupListStatusIconDark, ResourcesMac.MarkupListStatusIconLight).GetImagePath()).CGImage;
            // The icon's left edge is the right edge minus (height - 4) minus 2. For a frame at X
            // 0, 100 wide and 24 high, the 20 by 20 icon starts at 78.
            nfloat right = pCellFrame.Width + pCellFrame.X;
            nfloat halfHeight = pCellFrame.Height - 4;
            pContext.DrawImage(new CGRect(right - halfHeight - 2, pCellFrame.Y, 20, 20), image);
            pContext.RestoreState();
        }
    }
}
