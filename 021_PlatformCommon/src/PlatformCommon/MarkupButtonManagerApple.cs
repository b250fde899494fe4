/*
 * Supplies the painting step for markup buttons: the base manager receives the button list, size
 * and padding, and this override hands each button's drawing to the button itself.
 */
using System.Collections.Generic;
using Mirilix.Core.Application;
using Mirilix.Core.Framework;
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics.Rendering;


namespace PlatformCommon
{
    public class MarkupButtonManagerApple : AMarkupButtonManager
    {
        public MarkupButtonManagerApple(List<AMarkupButton> pButtons, int pButtonSize, int pButtonPadding) : base(pButtons, pButtonSize, pButtonPadding)
        {
            
        }

        protected override void PaintButton(AMarkupButton pButton, BBRectangleF pButtonOutline, APDFGraphics pGraphics)
        {
            pButton.Paint(pGraphics, pButtonOutline);
        }
    }
}
