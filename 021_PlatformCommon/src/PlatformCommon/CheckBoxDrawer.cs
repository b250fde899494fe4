using System;
using System.Drawing;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.GraphicsState;

using Mirilix.PDF.PDFGraphics.Rendering;

using Mirilix.PDF;

using Mirilix.PDF.Rendering;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using AppKit;
using CoreGraphics;
#if IOS

using UIKit;
using UIImage = Mirilix.Apple.Resources.ImageResource;
using Mirilix.Apple.Resources;
using Mirilix.Core.Graphics;
using Mirilix.Apple.PDF;
using Mirilix.PDF.PDFGraphicsHelpers;
using Mirilix.Core.Utilities.Graphics;
using CoreGraphics;
using CoreImage;
using Quartz;
using System;
using PlatformCommon;

using NSColor = Mirilix.Core.Graphics.BBColor;
using ColorSpace = CoreGraphics.CGColorSpace;
using Image = Mirilix.Apple.Resources.ImageResource;
using Mirilix.PDF.Columns;

#endif

namespace PlatformCommon
{
    public class CheckBoxDrawer
    {
        public const int CHECKBOX_SIZE = 12;

        public CheckBoxDrawer()
        {
        }

        public void DrawCheckBox(APDFGraphics pGraphics, bool pIsChecked, BBRectangleF pRect,
            IBBImage pCheckedImage)
        {
            BBRectangleF aFinalRect = new BBRectangleF(pRect.X, pRect.Y, CHECKBOX_SIZE, CHECKBOX_SIZE);
            this.DrawButton(pGraphics, pIsChecked, aFinalRect, pCheckedImage, pRect);
        }

        private void DrawButton(APDFGraphics pGraphics, bool pIsChecked, BBRectangleF pRect,
            IBBImage pCheckedImage, BBRectangleF pOriginalRect)
        {
            pGraphics.PushGS(GSCloneEnum.FillColor | GSCloneEnum.StrokeColor);
            var roundedRect = GetRoundedRectangle(pRect, 2.0f);
            pGraphics.StrokeWidth = 1f;
            pGraphics.StrokeColor = BBColor.Black;
            var path = new PDFGraphicsPathCG(roundedRect);
            pGraphics.DrawPath(path);
            pGraphics.ClipPathIntersect(path);

            var aColorSpace = CGColorSpace.CreateDeviceRGB();    
           var aGradient = new CGGradient(aColorSpace, new nfloat[] {
                0.26274509803921568f, 0.26274509803921568f, 0.26274509803921568f, 1.0f,
                0.22352941176470589f, 0.22352941176470589f, 0.22352941176470589f, 1.0f}, 
                new nfloat[] { 0, 1 });
            (pGraphics.RawGraphics as CGContext).DrawLinearGradient(aGradient,
                pRect.Location.ToPointF(),
                new CGPoint(pRect.X, pRect.Height + pRect.X), CGGradientDrawingOptions.DrawsAfterEndLocation);
            
            pGraphics.PopGS();
            if (pIsChecked)
            {
                // Draw it

                pGraphics.PushGS(GSCloneEnum.FillColor | GSCloneEnum.StrokeColor);

                pGraphics.ScaleTransform(1, -1);
                pGraphics.TranslateTransform(0, -pOriginalRect.Height);
                var aImage = pCheckedImage.ToADrawImage(pGraphics.PDFGraphicsFactory);
                pGraphics.DrawImage(aImage,
                    new BBRectangleF(pRect.X + (pRect.Width - aImage.Width) / 2,
                        pOriginalRect.Height - pRect.Y - pRect.Height + (pRect.Height - aImage.Height) / 2,
                         aImage.Width,
                        aImage.Height), true);

                pGraphics.PopGS();
            }
        }

        private CGPath GetRoundedRectangle(BBRectangleF pRect, float pRadius)
        {

            var aInsetRect = pRect.ToRect().Inset(pRadius, pRadius);
            CGPath aPath = new CGPath();

            // Path across the top
            aPath.MoveToPoint(aInsetRect.X, pRect.Top);
            // The top right corner
            aPath.AddLineToPoint(aInsetRect.Right, pRect.Top);
            aPath.AddArcToPoint(pRect.Right, pRect.Top, pRect.Right, aInsetRect.Top, pRadius);

            // Path down the right
            aPath.AddLineToPoint(pRect.Right, aInsetRect.Bottom);
            // The bottom right corner
            aPath.AddArcToPoint(pRect.Right, pRect.Bottom, aInsetRect.Right, pRect.Bottom, pRadius);

            // Path across the bottom
            aPath.AddLineToPoint(aInsetRect.X, pRect.Bottom);
            // The bottom left corner
            aPath.AddArcToPoint(pRect.Left, pRect.Bottom, pRect.Left, aInsetRect.Bottom, pRadius);

            // Path up the left
            aPath.AddLineToPoint(pRect.Left, aInsetRect.Top);
            // Top left corner
            aPath.AddArcToPoint(pRect.Left, pRect.Top, aInsetRect.X, pRect.Top, pRadius);

            // Finish with close
            aPath.CloseSubpath();
            return aPath;
        }
    }
}
