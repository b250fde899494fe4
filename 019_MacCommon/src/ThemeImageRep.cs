/*
 * Image rep that draws a named SVG from an IImages source, looking the name up again on every draw
 * so a different image returned by the source is picked up. The rasterised CGImage is cached and
 * rebuilt only when the SVG instance or pixel size changes, or no cached image exists.
 */
using System;
using AppKit;
using Mirilix.Core.Image;
using SelleTro.Mac;
using CoreGraphics;
using Foundation;
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using SkiaSharp.Views.Mac;

namespace Mac.Common
{
    [Register(nameof(ThemeImageRep)), Preserve(AllMembers = true)]
    public class ThemeImageRep : NSImageRep
    {
        private readonly string _name;
        private readonly IImages<SKSvg> _source;

        private SKSvg _cachedImage;
        private SKSizeI _cachedSize;
        private CGImage _cachedCGImage;

        public ThemeImageRep(string name, IImages<SKSvg> source)
        {
            _name = name ?? throw new ArgumentNullException(nameof(name));
            _source = source ?? throw new ArgumentNullException(nameof(source));
            _cachedImage = source.GetImage(_name);
            // Size is set only when the name resolves at construction; otherwise it keeps the
            // image rep's default.
            if (_cachedImage != null)
                Size = _cachedImage.CanvasSize.ToSize();
        }

        private float GetDpiScale() => (float)NSScreen.MainScreen.BackingScaleFactor;

        public override bool DrawInRect(CGRect rect)
        {
            var image = _source?.GetImage(_name);
            float scale = GetDpiScale();
            // A 20x10 rect at backing factor 2 gives a 40x20 bitmap, which becomes the cache key
            // with the image instance.
            var size = new SKSizeI((int)(rect.Width * scale), (int)(rect.Height * scale));

            if (!ReferenceEquals(_cachedImage, image) || _cachedSize != size || _cachedCGImage == null)
            {
                _cachedImage = image;
                _cachedSize = size;
                using (SKImage skImage = image?.ToSKImage(size))
                    _cachedCGImage = skImage?.ToCGImage();
            }

            // Returns false, drawing nothing, when the source has no image for the name.
            if (_cachedImage == null)
                return false;

            using (CGContext g = NSGraphicsContext.CurrentContext.CGContext)
                g.DrawImage(rect, _cachedCGImage);

            return true;
        }
    }
}
