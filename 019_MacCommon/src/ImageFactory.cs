/*
 * Shared factory, created lazily on first read of Current, that wraps names from a themed SVG
 * source in NSImages.
 */
using System;
using AppKit;
using Mirilix.Core.Image;
using SkiaSharp;
using SkiaSharp.Extended.Svg;

namespace Mac.Common
{
    public class ImageFactory
    {
        private static readonly Lazy<ImageFactory> _current = new Lazy<ImageFactory>();
        public static ImageFactory Current => _current.Value;

        private readonly IImages<SKSvg> _source = new ThemeSKSvgImages();

        public NSImage Create(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            // CacheMode Never stops NSImage from keeping a rendered bitmap, so every draw goes
            // through ThemeImageRep and its current source lookup.
            var image = new NSImage {CacheMode = NSImageCacheMode.Never};
            image.AddRepresentation(new ThemeImageRep(name, _source));
            return image;
        }
    }
}
