/*
 * Rasterises an SVG's recorded picture into an image of a chosen pixel size.
 */
using SkiaSharp;
using SkiaSharp.Extended.Svg;

namespace Mirilix.Core.Image
{
    public static class SKSvgExtensions
    {
        /// <summary>
        /// Renders the SVG's picture scaled to fill the given pixel size.
        /// </summary>
        public static SKImage ToSKImage(this SKSvg svg, SKSizeI size)
        {
            if (svg?.Picture == null || size.Width <= 0 || size.Height <= 0)
                return null;

            // The width and height are scaled separately, so the aspect ratio is not kept. A
            // 100×50 canvas drawn at 200×200 gives scaleX 2 and scaleY 4, and a zero canvas side
            // falls back to a scale of 1.
            float scaleX = svg.CanvasSize.Width > 0 ? size.Width / svg.CanvasSize.Width : 1;
            float scaleY = svg.CanvasSize.Height > 0 ? size.Height / svg.CanvasSize.Height : 1;
            SKMatrix matrix = SKMatrix.CreateScale(scaleX, scaleY);
            return SKImage.FromPicture(svg.Picture, size, matrix);
        }
    }
}
