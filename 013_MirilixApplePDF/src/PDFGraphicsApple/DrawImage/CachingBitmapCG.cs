using System;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.IO;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.PDF.PDFTypes.Extended;
using Mirilix.PDF.Util;
using CoreGraphics;
using ImageIO;

namespace Mirilix.Apple.PDF.PDFGraphicsApple.DrawImage
{
    /// <summary>
    /// The idea behind caching the bitmap is that the logic is the same regardless of what the underlying native drawing class is
    /// So CachingBitmap encapsulates all the logic to page the bitmap onto disk and will page off if it is ever rotated or transformed
    /// Each new bitmap must simply implement a DefaultLoadFunc so that the bitmap can be recreated when neccessary
    /// </summary>
    public class CachingBitmapCG : CachingBitmap<DrawImageNormal>, IRenderableBitmapUnstripedCG
    {
        /// <inheritdoc />
        public void PerformActionWithImage(Action<CGImage> pAction)
        {
            // Any exception from loading the bitmap or from pAction is reported and swallowed
            // here, so callers never see a failure and cannot tell whether pAction ran.
            try
            {
                //using is critical - the call to GetUncachedBitmap returns a "reference" to the UI image so there's the
                //call to dispose which is really a return
                using (var vDisposable = GetUncachedBitmap(true))
                {
                    // The CGImage is only valid inside this using block; pAction must not keep it,
                    // because the handle is returned once the block exits.
                    pAction(vDisposable.Bitmap.Image);
                }
            }
            catch (Exception vException)
            {
                PDFUtil.Report.Err(vException);
            }
        }

        public CachingBitmapCG(DrawImageNormal bitmap, AFileSource cachingFileSource, bool preventSaveAndDispose = false)
        {
            // The save callback runs whenever the cache pages the bitmap to disk, and it
            // overwrites the file each time because it opens with Create and no sharing.
            _cache = new DiskCachedRenderable<DrawImageNormal>(bitmap, cachingFileSource, preventSaveAndDispose, (bmp, source) =>
            {
                using (var vSaveStream = source.OpenFile(BBFileMode.Create, BBFileAccess.Write, BBFileShare.None))
                {
                    // Images with an indexed colour space are saved as JPEG and all others as PNG.
                    // A colour space that is null counts as not indexed, so those images are saved
                    // as PNG.
                    PDFImageFormat vFormat = bmp.Image.ColorSpace?.Model == CGColorSpaceModel.Indexed ? PDFImageFormat.JPEG : PDFImageFormat.PNG;
                    bmp.Save(vSaveStream, vFormat);
                }
            });
            // Size, interpolation and position are copied now while the bitmap is in memory, so
            // they stay readable after the bitmap has been paged out.
            Width = bitmap.Width;
            Height = bitmap.Height;
            _byteSize = bitmap.GetByteSize();
            Interpolate = bitmap.Interpolate;
            // These draw points are later passed to DefaultLoadFunc, so a reloaded image is drawn
            // in the same place as the original.
            InitializePosition(bitmap.DrawPoints);
        }

        /// <summary>
        /// Copies go through the base class, which works out how the cache is shared between them.
        /// </summary>
        public CachingBitmapCG(CachingBitmapCG clone)
            : base (clone)
        { }

        /// <summary>
        /// Default load if there is nothing in the cache and it cannot be loaded from the cache
        /// </summary>
        /// <param name="fileSource"> the file source to retrieve data from </param>
        /// <param name="drawPoints"> the draw points to initialize the drawPoints where the image will be drawn </param>
        protected override DrawImageNormal DefaultLoadFunc(AFileSource fileSource, BBPointF[] drawPoints)
        {
            //create a new drawImage from the source and initialize the drawPoints
            DrawImageNormal vImage = DrawImageNormal.FromFileSource(fileSource);
            // An image read back from the file has no placement of its own, so the saved draw
            // points must be applied before it is returned.
            vImage.ResetPoints(drawPoints);
            return vImage;
        }

        public override IPDFGraphicsFactory PDFGraphicsFactory => ApplePDFGraphicsFactory.Instance;

        public override IRenderableBitmap Clone()
        {
            return new CachingBitmapCG(this);
        }

        /// <summary>
        /// Default Drawing routine to draw the internal bitmap
        /// </summary>
        /// <param name="pGraphics"> the AGraphics surface for drawing </param>
        /// <param name="pRect"> the rect to draw the image inside </param>
        /// <param name="pProgressUpdate"> a callback to do progress updating </param>
        /// <param name="pCancel"> this is used to cancel a draw operation mid way through </param>
        /// <param name="pSnapMode"> indicates how to align the image on device pixels of the target surface and whether to smooth or sharpen the image </param>
        public void Draw(CGContext pGraphics, BBRectangleF pRect, Action pProgressUpdate = null, System.Threading.CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.None)
        {
            // The bitmap may have been paged out. It is reloaded for the duration of the draw and
            // released when the using block ends.
            using (var vDisposable = GetUncachedBitmap(true))
            {
                DrawImageNormal vImage = vDisposable.Bitmap;

                // If the bitmap could not be loaded, nothing is drawn and no error is raised.
                if (vImage == null)
                    return;

                vImage.Draw(pGraphics, pRect, pProgressUpdate, pCancel, pSnapMode);
            }
        }

        /// <summary>
        /// Default Drawing routine to draw the internal bitmap to the translated/rotated/scaled drawPoints
        /// </summary>
        /// <param name="pGraphics"> the AGraphics surface for drawing </param>
        /// <param name="pProgressUpdate"> a callback to do progress updating </param>
        /// <param name="pCancel"> this is used to cancel a draw operation mid way through </param>
        public void Draw(CGContext pGraphics, Action pProgressUpdate = null, System.Threading.CancellationToken? pCancel = null)
        {
            using (var vDisposable = GetUncachedBitmap(true))
            {
                DrawImageNormal vImage = vDisposable.Bitmap;

                if (vImage == null)
                    return;

                vImage.Draw(pGraphics, pProgressUpdate, pCancel);
            }
        }
    }
}
