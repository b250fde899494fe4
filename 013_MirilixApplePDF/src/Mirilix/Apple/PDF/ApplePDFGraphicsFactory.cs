using CoreGraphics;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Apple.PDF
{
    /// <summary>
    /// Makes the engine's graphics, bitmaps and fonts over CoreGraphics.
    /// </summary>
    public class ApplePDFGraphicsFactory : IPDFGraphicsFactory
    {
        public static ApplePDFGraphicsFactory Instance { get; } = new ApplePDFGraphicsFactory();

        public APDFGraphics CreatePDFGraphics()
        {
            return new APDFGraphics(this, APDFGraphicsType.Quartz2D);
        }

        /// <summary>
        /// With no context given, the graphics draw into the current one (a view's, while it draws).
        /// </summary>
        public APDFGraphics CreatePDFGraphics(object pContext, APDFGraphicsType pType)
        {
            return new APDFGraphics(this, pType) { RawGraphics = pContext ?? AppKit.NSGraphicsContext.CurrentContext?.CGContext };
        }

        /// <summary>
        /// A blank bitmap of that pixel size.
        /// </summary>
        public ADrawImage CreatePDFBitmap(int pWidth, int pHeight, PDFPixelFormat pFormat, float pScale)
        {
            return new DrawImageNormal(this, new CGImage(pWidth, pHeight), false);
        }

        public Mirilix.Fonts.AFont CreateFont(string pFamily, float pSize)
        {
            return new PDFFont(pFamily, pSize);
        }

        /// <summary>
        /// A CoreGraphics bitmap surface of that pixel size.
        /// </summary>
        public IRenderSurface CreateRenderSurface(int pWidth, int pHeight)
        {
            return new PDFGraphicsApple.DrawImage.BitmapSurfaceCG(pWidth, pHeight);
        }
    }
}
