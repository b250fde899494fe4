/*
 * NSImageRep subclass that renders SVG data with SkiaSharp. It exposes to Objective-C the
 * initializer and class methods AppKit asks of image reps: creation from data, a data check, and
 * the accepted types. The SVG is parsed once in the constructor and rasterised anew at screen
 * resolution on each draw.
 */
using System.Xml;
using AppKit;
using Mirilix.Core.Image;
using Foundation;
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using SkiaSharp.Views.Mac;

namespace Mac.Common
{
    [Register(nameof(SvgImageRep)), Preserve(AllMembers = true)]
    public class SvgImageRep : NSImageRep
    {
        private readonly SKSvg _image;

        [Export("initWithData:")]
        public SvgImageRep(NSData data)
        {
            _image = new SKSvg();
            _image.Load(data.AsStream());

            // Size is the SVG canvas size, which AppKit treats as points.
            Size = _image.CanvasSize.ToSize();
        }

        [Export("imageRepWithData:")]
        public static NSImageRep ImageRepWithData(NSData data) => new SvgImageRep(data);

        [Export("canInitWithData:")]
        public static bool CanInitWithData(NSData data)
        {
            // Reads to the first element and accepts only one named svg; malformed or non-XML data
            // throws and yields false.
            try
            {
                using (var svgReader = XmlReader.Create(data.AsStream()))
                {
                    svgReader.MoveToContent();
                    return svgReader.Name == "svg";
                }
            }
            catch
            {
                return false;
            }
        }

        private static readonly string[] _types = new[] { "public.svg" };
        private static readonly string[] _fileTypes = new[] { "svg" };

        [Export("imageUnfilteredFileTypes")]
        public static string[] ImageUnfilteredFileTypes => _fileTypes;

        [Export("imageUnfilteredTypes")]
        public static string[] ImageUnfilteredTypes => _types;

        private float GetDpiScale() => (float)NSScreen.MainScreen.BackingScaleFactor;

        public override bool DrawInRect(CoreGraphics.CGRect rect)
        {
            using (CoreGraphics.CGContext g = NSGraphicsContext.CurrentContext.CGContext)
            {
                float scale = GetDpiScale();
                // Pixel size is the rect scaled by the main screen's backing factor and truncated:
                // a 16x16 rect on a factor-2 screen renders at 32x32.
                var size = new SKSizeI((int)(rect.Width * scale), (int)(rect.Height * scale));
                using (SKImage image = _image.ToSKImage(size))
                    g.DrawImage(rect, image.ToCGImage());
            }

            return true;
        }
    }
}
