/*
 * Renders hatch pattern previews. BuildPreviewTextureBrush draws each element of the pattern onto
 * a tile-sized render surface with a pen of the given colour and wraps the surface in a brush.
 * GenerateImage fills a bitmap of the requested size with that brush and returns it as an image.
 */
using System;
using Mirilix.Apple.PDF;
using Mirilix.Apple.PDF.PDFGraphicsApple.DrawImage;
using Mirilix.Core.Graphics;
using ElriLio.PDF.Adapter;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.ColorSpace.Patterns.Hatch;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mac.Common
{
    public class HatchPatternRenderer : IHatchPatternRenderer, IDisposable
    {
        private readonly IPDFGraphicsFactory _gfxFactory;
        private readonly HatchPattern _hatchPattern;

        public HatchPatternRenderer(IPDFGraphicsFactory pGraphicsFactory, HatchPattern pHatchPattern)
        {
            _gfxFactory = pGraphicsFactory;
            _hatchPattern = pHatchPattern;
        }

        public IPDFBrush BuildPreviewTextureBrush(BBColor color)
        {
            // The tile is HatchPoints times the pattern scale on each axis, truncated to int. For
            // example, 10 points with ScaleX 1.5 and ScaleY 2 give a 15 by 20 surface.
            float defActiveWorldSize = _hatchPattern.HatchPoints;
            int width = (int)(defActiveWorldSize * _hatchPattern.ScaleX);
            int height = (int)(defActiveWorldSize * _hatchPattern.ScaleY);

            IRenderSurface surface = _gfxFactory.CreateRenderSurface(width, height);

            APDFGraphics gfx = _gfxFactory.CreatePDFGraphics(surface, APDFGraphicsType.AntiAliased);
            gfx.SmoothingMode = PDFSmoothingMode.HighQuality;
            using (IPDFPen pen = gfx.CreatePen(color, _hatchPattern.LineWidth))
            {
                foreach (HatchPattern.HatchElement element in _hatchPattern)
                {
                    // Elements receive the unrounded tile size, while the surface was created with
                    // the truncated one.
                    element.Draw(gfx, pen, defActiveWorldSize * _hatchPattern.ScaleX, defActiveWorldSize * _hatchPattern.ScaleY);
                }
            }

            return gfx.CreateBrush(surface, _hatchPattern.ScaleX, _hatchPattern.ScaleY);
        }

        /// <summary>
        /// Builds a fresh brush on every call; the renderer caches nothing.
        /// </summary>
        public IBBImage GenerateImage(BBColor color, int width, int height)
        {
            IPDFBrush brush = BuildPreviewTextureBrush(color);

            using (BitmapSurfaceCG bitmap = new BitmapSurfaceCG(width, height))
            {
                APDFGraphics gfx = new PDFGraphicsCG(bitmap, APDFGraphicsType.AntiAliased);
                gfx.FillRectangle(brush, 0, 0, width, height);
                return new BBImageMac(new AppKit.NSImage((gfx.RawGraphics as CoreGraphics.CGBitmapContext).ToImage(), new CoreGraphics.CGSize(width, height)));
            }
        }

        #region IDisposable

        public void Dispose()
        {
            // Nothing to dispose
        }

        #endregion //IDisposable
    }

}
