using System;
using System.IO;
using System.Linq;
using Mirilix.PDF.Dependencies;

using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using CoreGraphics;
using System.Drawing;
using Mirilix.Core.Application;

namespace Mirilix.Apple.PDF.PDFGraphicsApple.DrawImage
{
    /// <summary>
    /// Provides a surface to draw into for rendering operations
    /// </summary>
    public class BitmapSurfaceCG : IRenderSurface
    {
        private CGBitmapContext _bitmapContext;

        private int _width;
        private int _height;
        private int _stride;
        private PDFPixelFormat _format;

        /// <summary>
        /// Gets the PDFGraphicsFactory for this object
        /// </summary>
        public IPDFGraphicsFactory PDFGraphicsFactory { get; }

        /// <summary>
        /// Creates a new instance of BitmapSurfaceCG
        /// </summary>
        /// <param name="width">Width of the image</param>
        /// <param name="height">Height of the image</param>
        public BitmapSurfaceCG(int width, int height) : this(width, height, 1) { }

        private IntPtr _allocData = IntPtr.Zero;

        /// <summary>
        /// Creates a new instance of BitmapSurfaceCG with a scaled inital size
        /// </summary>
        /// <param name="width">Width of the image that gets generated</param>
        /// <param name="height">Height of the image that gets generated</param>
        /// <param name="scale">Scale of the image that gets generated</param>
        public BitmapSurfaceCG(int width, int height, int scale)
        {
            PDFGraphicsFactory = ApplePDFGraphicsFactory.Instance;

            _format = PDFPixelFormat.Format32bppPArgb;

            _width = width;
            _height = height;
            _stride = PDFBitmap.StrideSize(_width * scale, _format);

            int bitsPerComponent = _format.GetBitsPerComponent();
            var colorSpace = CGColorSpace.CreateDeviceRGB();
            var bitmapInfo = CGBitmapFlags.PremultipliedLast;

            _bitmapContext = new CGBitmapContext(null, _width * scale, _height * scale, bitsPerComponent, _stride, colorSpace, bitmapInfo);
            _bitmapContext.ScaleCTM (scale, scale);
        }

        /// <summary>
        /// Creates a new instance of BitmapSurfaceCG
        /// </summary>
        /// <param name="width">Width of the image that gets generated</param>
        /// <param name="height">Height of the image that gets generated</param>
        /// <param name="data">The raw image data</param>
        public BitmapSurfaceCG(int width, int height, byte[] data)
        {
            PDFGraphicsFactory = ApplePDFGraphicsFactory.Instance;

            _format = PDFPixelFormat.Format32bppPArgb;

            _width = width;
            _height = height;
            _stride = PDFBitmap.StrideSize(_width, _format);

            int bitsPerComponent = _format.GetBitsPerComponent();
            var colorSpace = CGColorSpace.CreateDeviceRGB();
            var bitmapInfo = CGBitmapFlags.PremultipliedLast;

            _bitmapContext = new CGBitmapContext(data, _width, _height, bitsPerComponent, _stride, colorSpace, bitmapInfo);
        }

        /// <summary>
        /// Creates a new instance of BitmapSurfaceCG
        /// </summary>
        /// <param name="width">Width of the image that gets generated</param>
        /// <param name="height">Height of the image that gets generated</param>
        /// <param name="data"></param>
        public BitmapSurfaceCG(int width, int height, IntPtr data)
        {
            PDFGraphicsFactory = ApplePDFGraphicsFactory.Instance;

            _format = PDFPixelFormat.Format32bppPArgb;

            _width = width;
            _height = height;
            _stride = PDFBitmap.StrideSize(_width, _format);

            int bitsPerComponent = _format.GetBitsPerComponent();
            var colorSpace = CGColorSpace.CreateDeviceRGB();
            var bitmapInfo = CGBitmapFlags.PremultipliedLast;

            _bitmapContext = new CGBitmapContext(data, _width, _height, bitsPerComponent, _stride, colorSpace, bitmapInfo);
        }

        /// <summary>
        /// Creates a new instance of BitmapSurfaceCG
        /// </summary>
        /// <param name="bitmap">The bitmap to wrap the context around</param>
        public BitmapSurfaceCG(CGBitmapContext bitmap)
        {
            PDFGraphicsFactory = ApplePDFGraphicsFactory.Instance;

            _format = PDFPixelFormat.Format32bppPArgb;

            _width = (int)bitmap.Width;
            _height = (int)bitmap.Height;
            _stride = PDFBitmap.StrideSize(_width, _format);

            _bitmapContext = bitmap;
        }

        /// <summary>
        /// Get the underlying bitmap context
        /// </summary>
        public CGBitmapContext BitmapContext { get { return _bitmapContext; } }

        /// <summary>
        /// Get the width of the image
        /// </summary>
        public int Width { get { return _width; } }

        /// <summary>
        /// Get the height of the image
        /// </summary>
        public int Height { get { return _height; } }

        /// <summary>
        /// Gets the size of the image
        /// </summary>
        public BBSize Size { get { return new BBSize(_width, _height); } }

        /// <summary>
        /// Get the stride fo the image(distance in memory between rows, very occasionally bigger than Width * (BitsPerPixel/8))
        /// </summary>
        public int Stride { get { return _stride; } }

        /// <summary>
        /// Get the PDFPixelFormat of the image (Indexed/Alpha/Bit Depth)
        /// </summary>
        public PDFPixelFormat PDFPixelFormat { get { return _format; } }

        /// <summary>
        /// Dispose of this object
        /// </summary>
        public void Dispose()
        {
            _bitmapContext?.Dispose();
            _bitmapContext = null;

            if (_allocData != IntPtr.Zero)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(_allocData);
                _allocData = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Get a copy of the image as a new IRenderSurface
        /// </summary>
        /// <returns>A clone of the IRenderSurface</returns>
        public IRenderSurface Clone()
        {
            var data = new byte[_stride * (int)_bitmapContext.Height];
            System.Runtime.InteropServices.Marshal.Copy(_bitmapContext.Data, data, 0, data.Length);
            return new BitmapSurfaceCG((int)_bitmapContext.Width, (int)_bitmapContext.Height, data);
        }

        /// <summary>
        /// Locks the image to get at the data bits directly in a byte array
        /// </summary>
        /// <returns></returns>
        public IntPtr LockBits()
        {
            return _bitmapContext.Data;
        }

        /// <summary>
        /// Unlocks the image after using byte array pointers to access the data bits
        /// </summary>
        public void UnlockBits()
        {
            //NoOp for cocoa
        }

        /// <summary>
        /// Gets a PDFGraphicsTypes.PDFBitmap from this surface
        /// </summary>
        /// <returns></returns>
        public PDFBitmap GetPDFBitmap()
        {
            return new DrawImageNormal(_bitmapContext.ToImage(), false).GetPDFBitmap();
        }

        /// <summary>
        /// Save this instance to a stream
        /// </summary>
        /// <param name="pStream"></param>
        /// <param name="pImageFormat"></param>
        public void Save(string pStream, PDFImageFormat pImageFormat)
        {
            FileStream fileStream = null;

            try
            {
                fileStream = new FileStream(pStream, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
                Save(fileStream, pImageFormat);
            }
            catch (Exception e)
            {
                Mirilix.PDF.Util.PDFUtil.Report.Err(e);
            }
            finally
            {
                fileStream?.Close();
            }
        }

        /// <summary>
        /// Save this instance with a given filename.
        /// </summary>
        /// <param name="pFileName"></param>
        public void Save(string pFileName)
        {
            string format = "public.png";

            switch (_format)
            {
                case PDFPixelFormat.Format1bppIndexed:
                case PDFPixelFormat.Format8bppIndexed: format = "public.tiff"; break;
            }
            var dest = ImageIO.CGImageDestination.Create(global::Foundation.NSUrl.FromFilename(pFileName), format, 1);
            try
            {
                global::Foundation.NSDictionary imageOptions = new global::Foundation.NSDictionary();
                using (var image = _bitmapContext.ToImage())
                {
                    dest.AddImage(image, imageOptions);
                }
            }
            finally
            {
                dest.Close();
            }
        }

        /// <summary>
        /// Save this instance to a stream
        /// </summary>
        /// <param name="pStream"></param>
        /// <param name="pImageFormat"></param>
        public void Save(Stream pStream, PDFImageFormat pImageFormat)
        {
            if (pStream is System.IO.FileStream && (pImageFormat == PDFImageFormat.PNG || pImageFormat == PDFImageFormat.PDFImageFormatPNG))
            {
                Save((pStream as System.IO.FileStream).Name);
            }
            else
            {
                // Get the codec based upon the image format
                string format = "public.png";

                switch (pImageFormat)
                {
                    case PDFImageFormat.Bmp: format = "com.microsoft.bmp"; break;
                    case PDFImageFormat.Gif: format = "com.compuserve.gif"; break;
                    case PDFImageFormat.JPEG:
                    case PDFImageFormat.Jpeg: format = "public.jpeg"; break;
                    case PDFImageFormat.Tiff: format = "public.tiff"; break;
                }

                var nsdata = global::Foundation.NSMutableData.Create();
                nsdata.SetData(global::Foundation.NSData.FromStream(pStream));
                var dest = ImageIO.CGImageDestination.Create(nsdata, format, 1, null);
                try
                {
                    global::Foundation.NSDictionary imageOptions = new global::Foundation.NSDictionary();
                    using (var image = _bitmapContext.ToImage())
                    {
                        dest.AddImage(image, imageOptions);
                    }
                }
                finally
                {
                    dest.Close();
                    var data = nsdata.ToArray();
                    pStream.Write(data, 0, data.Length);
                }
            }
        }

        bool IRenderSurface.GpuBacked => false;

        public void Flush() { }
    }
}
