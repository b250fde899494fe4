/*
 * Wraps a CGImage as an engine bitmap that is made from a CGImage or read back from a file source.
 * It is placed by three draw points that TransformPoints moves, drawn into a CGContext onto those
 * points or into a rectangle, and written to a stream as PNG or JPEG. The Apply methods only store
 * masks on the object. Dispose releases the CGImage, after which both Draw methods return without
 * drawing.
 */
using System;
using System.IO;
using System.Threading;
using CoreGraphics;
using ImageIO;
using Mirilix.Apple.PDF.PDFGraphicsApple.DrawImage;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.IO;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.PDF.PDFGraphics.Rendering
{
    /// <summary>
    /// An image held as a CGImage, placed by its draw points (top-left, top-right and bottom-left corners).
    /// </summary>
    public class DrawImageNormal : ADrawImage, IRenderableBitmapUnstripedCG
    {
        private CGImage _image;

        /// <summary>
        /// A null image gives a 0 by 0 bitmap. ResetPoints runs last because its default points
        /// read the Width and Height that the base constructor set.
        /// </summary>
        public DrawImageNormal(IPDFGraphicsFactory pFactory, CGImage pImage, bool pInterpolate = false)
            : base((int)(pImage?.Width ?? 0), (int)(pImage?.Height ?? 0), PDFPixelFormat.Format32bppPArgb)
        {
            PDFGraphicsFactory = pFactory;
            _image = pImage;
            Interpolate = pInterpolate;
            ResetPoints(null);
        }

        /// <summary>
        /// The factory comes from PDFFactory.Worker at construction and is null when there is no
        /// worker.
        /// </summary>
        public DrawImageNormal(CGImage pImage, bool pInterpolate)
            : this(PDFFactory.Worker?.GetActiveGraphicsFactory(), pImage, pInterpolate)
        { }

        /// <summary>
        /// Reads an image that Save wrote to the file source.
        /// </summary>
        public static DrawImageNormal FromFileSource(AFileSource pFileSource)
        {
            using (var vStream = pFileSource.OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.Read))
            using (var vSource = CGImageSource.FromData(global::Foundation.NSData.FromStream(vStream)))
            {
                // Only the first image in the data is read. When no image source can be made, the
                // bitmap has no image and a 0 by 0 size.
                return new DrawImageNormal(vSource?.CreateImage(0, null), false);
            }
        }

        public IPDFGraphicsFactory PDFGraphicsFactory { get; }
        public new CGImage Image => _image;
        public CGImage RawImage => _image;
        public override object NativeImage => _image;

        public BBPointF[] DrawPoints { get; set; }

        /// <summary>
        /// Places the image at the points given, or at its own pixel box when none are.
        /// </summary>
        public void ResetPoints(BBPointF[] pPoints)
        {
            // The given array is copied, so later changes to the caller's array do not move the
            // image. Example: a 200 by 100 image gets (0,0), (200,0) and (0,100).
            DrawPoints = pPoints != null ? (BBPointF[])pPoints.Clone()
                : new[] { new BBPointF(0, 0), new BBPointF(Width, 0), new BBPointF(0, Height) };
        }

        public void TransformPoints(float[] pMatrixElements)
        {
            // An array with fewer than six elements throws IndexOutOfRangeException. The points
            // are transformed in a copy and then swapped in, so an array read earlier from
            // DrawPoints keeps the old positions.
            var vMatrix = new BBMatrix(pMatrixElements[0], pMatrixElements[1], pMatrixElements[2], pMatrixElements[3], pMatrixElements[4], pMatrixElements[5]);
            var vPoints = (BBPointF[])DrawPoints.Clone();
            vMatrix.TransformPoints(vPoints);
            DrawPoints = vPoints;
        }

        public IRenderableBitmap Clone()
        {
            // The clone gets its own copy of the draw points but wraps the same CGImage object.
            return new DrawImageNormal(PDFGraphicsFactory, _image, Interpolate) { DrawPoints = (BBPointF[])DrawPoints.Clone() };
        }

        /// <summary>
        /// Bytes the pixels take at four bytes a pixel.
        /// </summary>
        public long GetByteSize()
        {
            // The cast to long comes before the multiply, so large sizes do not overflow int:
            // 50,000 by 50,000 pixels is 10,000,000,000 bytes. A 200 by 100 image is 80,000 bytes.
            return (long)Width * Height * 4;
        }

        public PDFBitmap GetPDFBitmap()
        {
            return new PDFBitmap(Width, Height, PixelFormat);
        }

        public void PerformActionWithImage(Action<CGImage> pAction)
        {
            pAction(_image);
        }

        // The masks are kept with the image and given to whoever draws it.
        public int[] MaskColors { get; private set; }
        public CGImage ImageMask { get; private set; }
        public CGImage SoftMask { get; private set; }

        public void ApplyMaskColors(int[] pMaskArray)
        {
            MaskColors = pMaskArray;
        }

        public void ApplyImageMask(CGImage pMask)
        {
            ImageMask = pMask;
        }

        public void ApplySMask(CGImage pMask)
        {
            SoftMask = pMask;
        }

        /// <summary>
        /// Draws the image to its draw points: the unit square is mapped onto the parallelogram they span.
        /// </summary>
        public void Draw(CGContext pGraphics, Action pProgressUpdate = null, CancellationToken? pCancel = null)
        {
            if (_image == null || pCancel?.IsCancellationRequested == true)
                return;

            BBPointF vOrigin = DrawPoints[0];
            // Saving and restoring the state keeps the added transform out of whatever the context
            // draws next.
            pGraphics.SaveState();
            // The transform sends (1,0) to DrawPoints[1] and (0,1) to DrawPoints[2], measured from
            // the origin. With the default points of a 200 by 100 image it is (200, 0, 0, 100, 0,
            // 0), so the unit rectangle fills 200 by 100.
            pGraphics.ConcatCTM(new CGAffineTransform(DrawPoints[1].X - vOrigin.X, DrawPoints[1].Y - vOrigin.Y,
                                                      DrawPoints[2].X - vOrigin.X, DrawPoints[2].Y - vOrigin.Y, vOrigin.X, vOrigin.Y));
            pGraphics.DrawImage(new CGRect(0, 0, 1, 1), _image);
            pGraphics.RestoreState();
            pProgressUpdate?.Invoke();
        }

        public void Draw(CGContext pGraphics, BBRectangleF pRect, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.None)
        {
            if (_image == null || pCancel?.IsCancellationRequested == true)
                return;

            // Here the image fills pRect, and the draw points play no part.
            pGraphics.DrawImage(new CGRect(pRect.X, pRect.Y, pRect.Width, pRect.Height), _image);
            pProgressUpdate?.Invoke();
        }

        /// <summary>
        /// Writes the image to the stream as PNG or JPEG.
        /// </summary>
        public void Save(Stream pStream, PDFImageFormat pFormat)
        {
            // Both JPEG enum values give JPEG, and every other format is written as PNG.
            string vType = pFormat == PDFImageFormat.JPEG || pFormat == PDFImageFormat.Jpeg ? "public.jpeg" : "public.png";
            var vData = new global::Foundation.NSMutableData();
            using (var vDestination = CGImageDestination.Create(vData, vType, 1, null))
            {
                vDestination.AddImage(_image, null);
                // Close finishes encoding into vData, so it must run before the bytes are read
                // out.
                vDestination.Close();
            }
            byte[] vBytes = vData.ToArray();
            pStream.Write(vBytes, 0, vBytes.Length);
        }

        public override void Dispose()
        {
            _image?.Dispose();
            _image = null;
        }
    }
}
