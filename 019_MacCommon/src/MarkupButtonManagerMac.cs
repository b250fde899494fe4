/*
 * Paints macOS markup buttons by filling each button's outline with a dark color derived by
 * DarkDark from DarkGray, then letting the shared Apple painting draw the button. The constructor
 * passes the buttons, size and padding straight to the base class.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using PlatformCommon;
using PlatformCommon.HeaderFooter;
using System.Collections.Generic;

namespace Mac.Common
{
    /// <summary>
    /// Mac implementation of the Markup Button Manager
    /// </summary>
    public class MarkupButtonManagerMac : MarkupButtonManagerApple
    {
        public MarkupButtonManagerMac(List<AMarkupButton> pButtons, int pButtonSize, int pButtonPadding) : base(pButtons, pButtonSize, pButtonPadding)
        {
        }

        protected override void PaintButton(AMarkupButton pButton, BBRectangleF pButtonOutline, APDFGraphics pGraphics)
        {
            pGraphics.FillColor = BBColor.DarkDark(BBColor.DarkGray);
            pGraphics.FillRectangle(pButtonOutline);

            // The fill is painted before the base call so the base drawing lands on top of it.
            base.PaintButton(pButton, pButtonOutline, pGraphics);
        }
    }
}
