/*
 * Menu item that draws its title in white, 10 points from the left and offset vertically by half
 * the space the measured text leaves in the cell.
 */
using Foundation;
using Mirilix.Core.Graphics;

using AppKit;
using CoreGraphics;
using Mirilix.Apple.PDF;

namespace Mac.Common.GUI.Menus
{
    public class NormalMenuItem : AMenuItem
    {
        public NormalMenuItem(string pTitle, NSImage pIcon, NSKey pKey, string pFeatureKey = "")
            : base(pTitle, pIcon, pKey, pFeatureKey)
        {

        }

        public override void Draw(CGContext pContext,
                                  BBRectangleF pRect)
        {
            NSString title = new NSString(this.Title);

            CGSize size = MacUIControls.TextRenderingUtilities.MeasureText(this.Title);
            NSDictionary attributes = NSDictionary.FromObjectAndKey(NSColor.White, NSStringAttributeKey.ForegroundColor);

            // For a 22-point cell and 14-point text, y is pRect.Top - (22 - 14) / 2 = Top - 4; x
            // is fixed at 10 whatever pRect.X is.
            title.DrawString(new CGRect(10, pRect.Top - (pRect.Height - size.Height) / 2, pRect.Width, pRect.Height), attributes);
        }
    }
}
