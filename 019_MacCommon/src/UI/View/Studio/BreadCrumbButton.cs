/*
 * Draws a breadcrumb segment: a filled and stroked arrow-shaped outline, an optional icon, and the
 * text, using colours and text supplied through the IStyle given to the ACustomButton base.
 * IntrinsicContentSize and DrawRect use the same 30-point extra width for the icon, so measured
 * size and drawn layout stay in step. The drawing methods read HeadWidth and TailWidth, so
 * changing either changes both the outline and the text position.
 */
using System;
using CoreGraphics;
using AppKit;
using ElriLio.UIControls;

namespace Mac.Common.UI.View.Studio
{
    public class BreadcrumbButton : ACustomButton
    {
        protected const int INITIAL_OFFSET = 12;
        protected const int IMAGE_OFFSET = 18;
        public const float CornerRadius = 3;
        public const float Thickness = 1;
        public const float Padding = 5;

        public float HeadWidth { get; set; } = 8;
        public float TailWidth { get; set; } = 8;

        public BreadcrumbButton(IStyle style) : base(style)
        {

        }

        public override CGSize IntrinsicContentSize
        {
            get
            {
                var textSize = Text.Size;
                // For 50-point text with the default 8 + 8 widths this is 76; with an icon it
                // becomes 106. The height is just the text height.
                var width = textSize.Width + HeadWidth + TailWidth + 10;
                if (Icon != null) width += 30;
                return new CGSize(width, textSize.Height);
            }
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            var context = NSGraphicsContext.CurrentContext.CGContext;
            // The outline is built from the rect passed in, and the line width equals Thickness.
            var path = CreatePath(dirtyRect);
            context.AddPath(path);
            context.SetFillColor(BackgroundColor.CGColor);
            context.SetStrokeColor(ForegroundColor.CGColor);
            context.SetLineWidth(Thickness);
            context.DrawPath(CGPathDrawingMode.FillStroke);

            // The 18-point icon sits 12 points from the left and is vertically centred: for a
            // 30-point-high rect, y = (30 - 18) / 2 = 6.
            Icon?.Draw(new CGRect(INITIAL_OFFSET, (int)((dirtyRect.Height - IMAGE_OFFSET) / 2), IMAGE_OFFSET, IMAGE_OFFSET));
            var textSize = Text.Size;
            // With the default tail of 8 and a padding of 5, the text starts 13 points from the
            // left edge, or 43 points when an icon is present.
            float textDestinationX = (float)(dirtyRect.GetMinX() + TailWidth + Padding);
            if (Icon != null) textDestinationX += 30;
            var textRect = new CGRect(new CGPoint(textDestinationX, dirtyRect.GetMidY() - textSize.Height / 2), textSize);
            Text.DrawInRect(textRect);
        }

        /// <summary>
        /// Returns null when the rect is too small: a 17-point width gives 17 - 8 - 8 - 2 = -1.
        /// Points are inset by half the line width so the stroke stays inside the rect.
        /// </summary>
        private CGPath CreatePath(CGRect size)
        {
            float headWidth = HeadWidth;
            float tailWidth = TailWidth;
            float cornerRadius = CornerRadius;
            float lineWidth = Thickness;
            nfloat adjustedWidth = size.Width - headWidth - tailWidth - 2 * lineWidth;
            nfloat adjustedHeight = (size.Height) - 2 * lineWidth;
            if (adjustedWidth < 0 || adjustedHeight < 0)
            {
                return null;
            }
            float x = lineWidth / 2;
            float y = lineWidth / 2;
            nfloat maxX = size.Width - lineWidth / 2;
            nfloat maxY = size.Height - lineWidth / 2;
            CGPath path = new CGPath();
            // The right side forms a point: the outline goes from the head's base up to a tip at
            // maxX, at half of maxY, and back.
            path.MoveToPoint(maxX - headWidth, y);
            path.AddLineToPoint(maxX, maxY / 2);
            path.AddLineToPoint(maxX - headWidth, maxY);
            if (tailWidth != 0)
            {
                // A non-zero tail cuts a notch into the left side, so segments can nest into each
                // other.
                path.AddLineToPoint(x, maxY);
                path.AddLineToPoint(x + tailWidth, maxY / 2);
                path.AddLineToPoint(x, y);
            }
            else
            {
                // With no tail, the left side is drawn with two corners rounded by CornerRadius,
                // from a quarter arc at each corner.
                path.AddLineToPoint(x + cornerRadius, maxY);

                path.AddArc(x + cornerRadius, maxY - cornerRadius, cornerRadius, (float)Math.PI / 2, (float)Math.PI, false);
                path.AddLineToPoint(x, y + cornerRadius);
                path.AddArc(x + cornerRadius, y + cornerRadius, cornerRadius, (float)Math.PI, (float)(3 * Math.PI / 2), false);
            }
            path.CloseSubpath();

            return path;
        }
    }

}
