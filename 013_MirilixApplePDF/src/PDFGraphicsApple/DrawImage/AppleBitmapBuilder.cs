/*
 * Turns decoded PDF image samples into Core Graphics bitmaps that the renderer can draw. GetImage
 * picks a path from the colour space: indexed tables become a CG indexed space, Separation and
 * DeviceN are converted to RGB, 1-bit gray goes through BuildMonoImage, and the rest read straight
 * from the stream. Every path ends in BuildBitmap, which pulls rows one at a time from an
 * IImageDataProvider into a byte buffer and wraps it in a CGImage. Large images are split into
 * disk-cacheable stripes or saved to disk. Colour, image and soft masks are applied in order, and
 * each result is baked into a fresh RGBA image.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Common;
using Mirilix.Core.Graphics;

using Mirilix.Core.Utilities.IO;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.ColorSpace;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.PDF.PDFTypes.Filters;
using CoreGraphics;

namespace Mirilix.Apple.PDF.PDFGraphicsApple.DrawImage
{
    /// <summary>
    /// Builds renderable bitmaps using provided image data.
    /// </summary>
    public class AppleBitmapBuilder : IRenderableBitmapBuilder
    {
        /// <summary>
        /// Factory handed to the image cache as part of the key when soft masks are looked up or
        /// stored.
        /// </summary>
        private readonly IPDFGraphicsFactory _graphicsFactory;

        /// <summary>
        /// Read by BuildBitmap to allow striping; BuildMonoImage clears it for image masks, and it
        /// stays cleared for any later build on this instance.
        /// </summary>
        private bool _allowStriping;

        /// <summary>
        /// Only ApplySMask uses this cache; nested builders made for image masks pass null here.
        /// </summary>
        private readonly IImageCache _imageCache;
        /// <summary>
        /// Gives each cached image a tag number and a file source per (tag, stripe index) for
        /// CachingBitmapCG.
        /// </summary>
        private readonly ILargeBitmapDiskCache _diskCache;
        /// <summary>
        /// When present, its LargeImageAdded result decides whether a large image or stripe is kept
        /// in memory (true) or moved to the disk cache (false); when null, nothing is cached to
        /// disk.
        /// </summary>
        private readonly ILargeImageTracker _largeImageTracker;

        private readonly ILargeImageDrawer _largeImageDrawer;

        /// <summary>
        /// The result of the last build, exposed through Bitmap; it stays null until a Build or
        /// GetImage call finishes.
        /// </summary>
        private IRenderableBitmapCG _drawImage;

        /// <summary>
        /// Gets the IRenderableBitmap provided by this AppleBitmapBuilder
        /// </summary>
        public IRenderableBitmap Bitmap => _drawImage;

        public AppleBitmapBuilder(IImageCache imageCache, ILargeBitmapDiskCache pCache, ILargeImageTracker pTracker, ILargeImageDrawer pLID, bool pAllowStriping)
        {
            _graphicsFactory = ApplePDFGraphicsFactory.Instance;

            _imageCache = imageCache;
            _diskCache = pCache;
            _allowStriping = pAllowStriping;
            _largeImageTracker = pTracker;
            _largeImageDrawer = pLID;
        }

        /// <summary>
        /// Convert a float array to an nfloat array
        /// </summary>
        /// <param name="pFloats"></param>
        /// <returns></returns>
        public static nfloat[] ConvertToNFloats(float[] pFloats)
        {
            // A null decode array passes through as null, so CGImage gets no decode array and uses
            // its default mapping.
            if (pFloats != null)
            {
                return Array.ConvertAll(pFloats, new Converter<float, nfloat>((float f) => { return (nfloat)f; }));
            }

            return null;
        }

        /// <summary>
        /// Builds the bitmap for the bitmap builder. Builds a striped bitmap if it's large enough
        /// </summary>
        /// <param name="pDataProvider">The iamge data provider to build a bitmap with </param>
        /// <param name="pWidth"></param>
        /// <param name="pHeight"></param>
        /// <param name="pBitsPerComponent"></param>
        /// <param name="pColorspace"></param>
        /// <param name="pDecode"></param>
        /// <param name="pInterpolate"></param>
        /// <param name="pIsImageMask"></param>
        /// <param name="pMaskData"></param>
        /// <param name="pIncludeAlpha"></param>
        unsafe private void BuildBitmap(IImageDataProvider pDataProvider, int pWidth, int pHeight, int pBitsPerComponent, CGColorSpace pColorspace, float[] pDecode,
                                         bool pInterpolate, bool pIsImageMask, MaskData pMaskData, bool pIncludeAlpha)
        {
            // The provider's decoded size chooses between the striped, disk-cached and plain
            // in-memory results below.
            long bytesInImage = pDataProvider.SizeInBytes;

            nfloat[] decode = ConvertToNFloats(pDecode);

            // Bits per pixel start as components times bits per component; an alpha channel adds
            // one component unless the space is indexed, where each sample is a single table
            // index.
            int bitsPerPixel = pBitsPerComponent * (int)pColorspace.Components;
            var bitmapFlags = CGBitmapFlags.None;

            if (pIncludeAlpha)
            {
                // Alpha rows carry a trailing premultiplied alpha byte, which matches the extra
                // component the RGB converter writes when a colour mask was present.
                bitmapFlags = CGBitmapFlags.PremultipliedLast;
                if (pColorspace.Model != CGColorSpaceModel.Indexed)
                {
                    bitsPerPixel = pBitsPerComponent * (int)(pColorspace.Components + 1);
                }
            }

            // Row bytes are rounded up to whole bytes: 1 bit per pixel at width 10 gives 10/8 = 1
            // plus 1 for the remainder, so 2 bytes; 32 bits at width 10 gives 40. The checked
            // multiply throws on overflow rather than giving a wrong size.
            int bytesPerRow = checked(bitsPerPixel * pWidth / 8);
            bytesPerRow += (bitsPerPixel * pWidth % 8 == 0 ? 0 : 1);
            // One reused scratch row; every DecodeRow call fills it before it is copied into the
            // image buffer.
            var row = new byte[bytesPerRow];

            //Provide a disk cache
            if (_allowStriping && !pMaskData.HasMask && bytesInImage > 12500000)
            {
                // Striping runs only when it is allowed, there is no mask and the decoded size is
                // over 12,500,000 bytes; every stripe shares this tag and is told apart by index.
                int bitmapTag = _diskCache.IncrementCount();
                int index = 0;

                // The stripe layout comes from the full width, height and byte size, and every
                // stripe is drawn at the full image width.
                var stripes = StripedBitmap<IRenderableBitmapCG>.GetBitmapStripes(pWidth, pHeight, (int)bytesInImage);
                StripedBitmapCG stripedBitmapCG = new StripedBitmapCG(stripes, pWidth, pHeight);

                // Stripes must be filled in order, because DecodeRow reads the stream one row
                // after another and there is no seeking back.
                foreach (var stripe in stripes)
                {
                    var data = new byte[checked(bytesPerRow * stripe.Height)];

                    DrawImageNormal stripeBitmapCG;

                    fixed (byte* dataPtr = data)
                    {
                        // Copies stripe.Height rows of the provider into this stripe's own buffer,
                        // one row after the other.
                        for (int stripeRow = 0; stripeRow < stripe.Height; stripeRow++)
                        {
                            //For each row
                            pDataProvider.DecodeRow(row);

                            //write the data to the bitmap
                            var rowOffsetIndex = bytesPerRow * stripeRow;

                            for (int stripeColumn = 0; stripeColumn < bytesPerRow; stripeColumn++)
                            {
                                dataPtr[rowOffsetIndex + stripeColumn] = row[stripeColumn];
                            }
                        }
                    }

                    // Each stripe becomes its own CGImage with the shared row layout and colour
                    // space, and only its own height.
                    stripeBitmapCG = new DrawImageNormal(CreateImage(pWidth, stripe.Height, pBitsPerComponent, bitsPerPixel, bytesPerRow,
                                                                                           pColorspace, bitmapFlags, new CGDataProvider(data, 0, data.Length),
                                                                                           decode, pInterpolate, pIsImageMask), false);
                    // Places the stripe where it belongs within the whole image.
                    stripeBitmapCG.ResetPoints(stripe.DrawPoints);

                    // The tracker is charged an equal share of the total per stripe (long
                    // division, then cast to float); when it declines the stripe, the stripe is
                    // wrapped for the disk cache at this tag and index and saved right away.
                    if (_largeImageTracker != null && !_largeImageTracker.LargeImageAdded((float)(bytesInImage / stripes.Count)))
                    {
                        stripe.Bitmap = new CachingBitmapCG(stripeBitmapCG, _diskCache.GetFileSource(bitmapTag, index, false), false);
                    }
                    else
                    {
                        stripe.Bitmap = stripeBitmapCG;
                    }

                    var destroy = false;

                    if (stripe.Bitmap is CachingBitmapCG cs)
                    {
                        cs.Save(destroy);
                    }

                    index++;
                }

                // The striped wrapper is the result; its stripes were filled through the stripe
                // objects in the loop.
                _drawImage = stripedBitmapCG;
            }
            else
            {
                // The unstriped path holds the whole image in one buffer of bytesPerRow × height,
                // with rows in stream order.
                var row1 = new byte[checked(bytesPerRow * pHeight)];

                fixed (byte* dataPtr = row1)
                {
                    for (int scanline = 0; scanline < pHeight; scanline++)
                    {
                        //For each scanline
                        pDataProvider.DecodeRow(row);

                        //write the data to the bitmap
                        var rowOffsetIndex = bytesPerRow * scanline;

                        for (int bytesInRow = 0; bytesInRow < bytesPerRow; bytesInRow++)
                        {
                            dataPtr[rowOffsetIndex + bytesInRow] = row[bytesInRow];
                        }
                    }
                }

                // The buffer becomes the CGImage's backing data; masks are then applied, and each
                // one may replace bitmapCG with a baked copy.
                var dataProvider = new CGDataProvider(row1, 0, row1.Length);
                DrawImageNormal bitmapCG = new DrawImageNormal(CreateImage(pWidth, pHeight, pBitsPerComponent, bitsPerPixel, bytesPerRow,
                                                                                   pColorspace, bitmapFlags, dataProvider, decode, pInterpolate, pIsImageMask), false);

                //Mask UI bitmaps with images
                ApplyMasks(ref bitmapCG, pMaskData);

                // bake to cachingBitmapCG if image is greater than 4MB
                if (bytesInImage > 4000000 && (_largeImageTracker?.LargeImageAdded(bytesInImage) == false))
                {
                    // Reached for images over 4,000,000 bytes only when the tracker exists and
                    // returns false; a missing tracker makes the comparison null, so the image
                    // stays in memory.
                    int imageTag = _diskCache.IncrementCount();

                    var cachingBitmap = new CachingBitmapCG(bitmapCG, _diskCache.GetFileSource(imageTag, 0, false), false);

                    cachingBitmap.Save(false);

                    _drawImage = cachingBitmap;
                }
                else
                {
                    _drawImage = bitmapCG;
                }
            }
        }

        /// <summary>
        /// Context creation for the graphics for a bitmap
        /// </summary>
        /// <param name="pWidth"></param>
        /// <param name="pHeight"></param>
        /// <param name="pBitsPerComponent"></param>
        /// <param name="pBitsPerPixel"></param>
        /// <param name="pBytesPerRow"></param>
        /// <param name="pColorSpace"></param>
        /// <param name="pBitmapFlags"></param>
        /// <param name="pImageData"></param>
        /// <param name="pDecode"></param>
        /// <param name="pInterpolate"></param>
        /// <param name="pIsImageMask"></param>
        /// <returns></returns>
        private CGImage CreateImage(int pWidth, int pHeight, int pBitsPerComponent, int pBitsPerPixel, int pBytesPerRow, CGColorSpace pColorSpace,
                                         CGBitmapFlags pBitmapFlags, CGDataProvider pImageData, nfloat[] pDecode, bool pInterpolate, bool pIsImageMask)
        {
            // Image masks ignore the colour space and bitmap flags, and use the stencil form of
            // CGImage.
            if (pIsImageMask)
            {
                return CGImage.CreateMask(pWidth, pHeight, pBitsPerComponent, pBitsPerPixel, pBytesPerRow, pImageData, pDecode, pInterpolate);
            }

            return new CGImage(pWidth, pHeight, pBitsPerComponent, pBitsPerPixel, pBytesPerRow, pColorSpace, pBitmapFlags, pImageData, pDecode, pInterpolate, CGColorRenderingIntent.Default);
        }

        /// <summary>
        /// Builds a Monochrome image 
        /// </summary>
        /// <param name="pStream"></param>
        /// <param name="pMaskData"></param>
        /// <param name="pInverted"></param>
        /// <param name="pWidth"></param>
        /// <param name="pHeight"></param>
        /// <param name="pInterpolate"></param>
        /// <param name="pImageMask"></param>
        public void BuildMonoImage(Stream pStream, MaskData pMaskData, bool pInverted, int pWidth, int pHeight, bool pInterpolate, bool pImageMask)
        {
            // Image masks never stripe, and this also turns striping off for any later build on
            // this builder.
            _allowStriping &= !pImageMask;
            //if we are flipping the image then flip the mask data as well
            if (pInverted && pMaskData.ColorMask != null)
            {
                // The stream bits are inverted below, so a colour mask of [0,0] or [1,1] is
                // flipped to keep it on the same source pixels; other ranges are left alone.
                if (pMaskData.ColorMask[0] == 0 && pMaskData.ColorMask[1] == 0)
                {
                    pMaskData.ColorMask[0] = 1;
                    pMaskData.ColorMask[1] = 1;
                }
                else if (pMaskData.ColorMask[0] == 1 && pMaskData.ColorMask[1] == 1)
                {
                    pMaskData.ColorMask[0] = 0;
                    pMaskData.ColorMask[1] = 0;
                }
            }

            // One bit per pixel and one component in device gray; the provider does the inversion
            // as it reads rows.
            BuildBitmap(new DirectImageDataProvider(pStream, pWidth, pHeight, 1, 1, pInverted), pWidth, pHeight, 1,
                        CGColorSpace.CreateDeviceGray(), null, pInterpolate, pImageMask, pMaskData, false);
        }

        /// <summary>
        /// Applies all masks (color, image, and soft) to an image
        /// </summary>
        /// <param name="pdfBmp"></param>
        /// <param name="pMaskData"></param>
        private void ApplyMasks(ref DrawImageNormal pdfBmp, MaskData pMaskData)
        {
            // Masks run in a fixed order (colour, image, soft), and after each one the bitmap is
            // baked, so the next mask works on the baked result.
            if (pMaskData.ColorMask != null)
            {
                ApplyMaskColors(pdfBmp, pMaskData.ColorMask);

                //bake it in early so we don't have to redo it next time
                BakeInMaskTransparencyToImage(ref pdfBmp);
            }
            if (pMaskData.ImageMask != null)
            {
                ApplyImageMask(pdfBmp, pMaskData.ImageMask);

                BakeInMaskTransparencyToImage(ref pdfBmp);
            }
            if (pMaskData.SMask != null)
            {
                // A missing matte colour falls back to white.
                ApplySMask (ref pdfBmp, pMaskData.SMask, pMaskData.MatteColor.GetValueOrDefault(BBColor.White));

                BakeInMaskTransparencyToImage(ref pdfBmp);
            }
        }

        /// <summary>
        /// Creates an image buffer that composites the image and alpha channel together, to prevent iters
        /// reading/upsampling the file on every draw. 
        /// </summary>
        /// <param name="pdfBmp"></param>
        private void BakeInMaskTransparencyToImage(ref DrawImageNormal pdfBmp)
        {
            // The bake target is always 8-bit premultiplied RGBA, whatever the source format was.
            var stride = PDFBitmap.StrideSize(pdfBmp.Width, PDFPixelFormat.Format32bppPArgb);
            using (var compositedColorSpace = CGColorSpace.CreateDeviceRGB())
            using (var compositedImageBuffer = new CGBitmapContext(null, pdfBmp.Width, pdfBmp.Height, 8, stride, compositedColorSpace, CGBitmapFlags.PremultipliedLast))
            {
                // Composite the color channel with the alpha channel
                compositedImageBuffer.DrawImage(new CGRect(0, 0, pdfBmp.Width, pdfBmp.Height), pdfBmp.RawImage);

                // Serialize the composited color+alpha image on the context.
                var compositedImage = new DrawImageNormal(compositedImageBuffer.ToImage(), false);

                // The old image is disposed before the caller's reference is swapped for the
                // composited one, so the caller must not keep a copy of the old reference.
                pdfBmp.Dispose();

                //let our caller know about the new image
                pdfBmp = compositedImage;
            }
        }

        /// <summary>
        /// Applied colorMask to a pdfBmp in place
        /// </summary>
        /// <param name="pdfBmp"></param>
        /// <param name="maskArray"></param>
        public void ApplyMaskColors(DrawImageNormal pdfBmp, int[] maskArray)
        {
            // A null bitmap is skipped without error.
            if (pdfBmp != null)
            {
                pdfBmp.ApplyMaskColors(maskArray);
            }
        }

        /// <summary>
        /// Builds the image mask on a bitmap and then applies it in place
        /// </summary>
        /// <param name="pdfBmp"></param>
        /// <param name="maskSource"></param>
        public void ApplyImageMask(DrawImageNormal pdfBmp, IBitmapSource maskSource)
        {
            // The mask is built by a separate builder with no image cache and striping off, so the
            // result arrives whole and is never cached.
            var mask = new AppleBitmapBuilder(null, _diskCache, _largeImageTracker, null, false);
            maskSource.GetImage(mask);
            // The mask is applied only when the built result is an unstriped CG bitmap; any other
            // result leaves the image unmasked.
            if (mask.Bitmap is IRenderableBitmapUnstripedCG maskImage)
            {
                maskImage.PerformActionWithImage(pdfBmp.ApplyImageMask);
            }
        }

        /// <summary>
        /// Builds the smask on a bitmap and then applies it in place
        /// </summary>
        /// <param name="pdfBmp"></param>
        /// <param name="sMaskSource"></param>
        /// <param name="matteColor"></param>
        public void ApplySMask(ref DrawImageNormal pdfBmp, IBitmapSource sMaskSource, BBColor matteColor)
        {
            // Soft masks are cached by document and stream pointer, so an SMask shared by several
            // images is decoded once.
            var maskImage = _imageCache.GetCachedBitmap(sMaskSource.Document, sMaskSource.StreamPtr, _graphicsFactory) as IRenderableBitmapUnstripedCG;

            if (maskImage == null)
            {
                // On a miss the mask is built by a nested builder that shares this cache, and the
                // result is stored even when the cast gives null.
                var mask = new AppleBitmapBuilder(_imageCache, _diskCache, _largeImageTracker, null, false);
                sMaskSource.GetImage(mask);
                maskImage = mask.Bitmap as IRenderableBitmapUnstripedCG;
                _imageCache.SetCachedBitmap(sMaskSource.Document, sMaskSource.StreamPtr, _graphicsFactory, maskImage);
            }

            // A null mask is skipped, so the image is drawn without a soft mask.
            if (maskImage != null)
            {
                maskImage.PerformActionWithImage(pdfBmp.ApplySMask);
            }
        }

        /// <summary>
        /// Gets an image and builds it using the provided data.
        /// </summary>
        /// <param name="imageStream"></param>
        /// <param name="colorspace"></param>
        /// <param name="interpolator"></param>
        /// <param name="maskData"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="interpolate"></param>
        /// <param name="imageMask"></param>
        unsafe public void GetImage(Stream imageStream, AColorSpace colorspace, ComponentInterpolator interpolator, MaskData maskData, int width, int height, bool interpolate, bool imageMask)
        {
            if (colorspace is Indexed)
            {
                var indexed = colorspace as Indexed;

                float[] decode = interpolator.DecodeArray;

                // A two-entry decode array that starts at 1 or 255 and ends at 0 means inverted
                // indices; the lookup table of the colour space object is reversed in place.
                if ((decode != null) && (decode.Length == 2))
                {
                    float min = decode[0];
                    float max = decode[1];
                    if ((min == 1.0f) || (min == 255.0f))
                    {
                        if (max == 0.0f)
                        {
                            indexed.RevserseLookupTable();
                        }
                    }
                }

                // From here the base colour space replaces the indexed one, and the table is used
                // to build the CG indexed space.
                var lutData = indexed.LookupTable;

                colorspace = indexed.AlternateColorSpace;
                if (colorspace is Separation || colorspace is DeviceN)
                {
                    //Convert the colorspace to something that we know how to render

                    IColorConverter converter = colorspace.GetConverter(interpolator, new MaskData(), false);

                    // One table entry per base-space component group; a 256-byte table for a
                    // 1-component Separation gives 256 entries and a 768-byte RGB table.
                    int entries = lutData.Length / colorspace.ComponentCount;

                    byte[] newLookup = new byte[entries * 3];


                    using (var substream = new BBMemoryStream(lutData))
                    {
                        //The new components
                        ComponentStreamDecoder decoder = new ComponentStreamDecoder(substream, converter, entries);

                        //Decode the stream
                        fixed (byte* dataPtr = newLookup)
                        {
                            // Runs the whole table through the converter as one row of entries
                            // pixels, so every entry becomes three bytes.
                            decoder.Decode(dataPtr, entries, 1, entries);
                        }
                    }

                    // Convert the resulting index array from RGB to BGR format for the bitmap data
                    for (int i = 0; i < newLookup.Length; i += 3)
                    {
                        // Swaps bytes 0 and 2 of each three-byte entry.
                        byte temp = newLookup[i];
                        newLookup[i] = newLookup[i + 2];
                        newLookup[i + 2] = temp;
                    }

                    lutData = newLookup;

                    // The converted table is RGB, so the base space becomes device RGB, matching
                    // the three bytes per entry.
                    colorspace = new AppleDeviceRGB();
                }

                // The interpolator is rebuilt for the base space with its default decode array,
                // keeping the original bits per component.
                interpolator = new ComponentInterpolator(colorspace.DEFAULT_DECODE_ARRAY,
                                                              interpolator.BitsPerComponent,
                                                              colorspace.ComponentCount,
                                                              colorspace.CanBeSimple);

                CGColorSpace colorSpace = (colorspace as IAppleColorSpace).GetCGColorSpace();
                // CreateIndexed takes the highest valid index, not the count: a 768-byte RGB table
                // gives 256 − 1 = 255, and larger tables are capped at 255.
                var lookupCount = lutData.Length / colorspace.ComponentCount - 1;
                if (lookupCount > 255)
                {
                    lookupCount = 255;
                }
                var indexedSpace = CGColorSpace.CreateIndexed(colorSpace, lookupCount, lutData);
                // The index decode array spans the full sample range, for example [0, 15] at 4
                // bits, so samples map straight to table indices.
                var dec = new float[2];
                dec[0] = 0;
                dec[1] = (float)(Math.Pow(2, interpolator.BitsPerComponent) - 1); 
                // Index samples are read as one component per pixel with no inversion; an inverted
                // decode was handled by reversing the table.
                BuildBitmap(new DirectImageDataProvider(imageStream, width, height, interpolator.BitsPerComponent, 1, false),
                                width, height, interpolator.BitsPerComponent, indexedSpace, dec, interpolate, imageMask, maskData, false);
            }
            else if (colorspace is Separation || colorspace is DeviceN)
            {
                // The converter is built with the mask data before the colour mask is cleared, so
                // it still sees that mask.
                var converter = colorspace.GetConverter(interpolator, maskData, false);

                // The colour mask is removed so ApplyMasks does not apply it again; whether one
                // was present decides if the rows carry alpha.
                bool hadMask = (maskData.ColorMask != null);
                maskData.ColorMask = null;

                // Converted output is always 8 bits per component in device RGB, with an alpha
                // byte when hadMask is true.
                BuildBitmap(new RGBDataProvider(imageStream, converter, width, height),
                            width, height, 8, CGColorSpace.CreateDeviceRGB(), null, interpolate, imageMask, maskData, hadMask);
            }
            else if (colorspace is DeviceGray && interpolator.BitsPerComponent == 1)
            {
                // If a zero sample interpolates to a non-zero byte, the decode maps 0 to white, so
                // the 1-bit data is read inverted.
                bool unsetBits = AColorSpace.NormalizedComponentToByte(interpolator.Interpolate(0, 0)) != 0;

                BuildMonoImage(imageStream, maskData, unsetBits, width, height, interpolate, imageMask);
            }
            else
            {
                var aColorSpace = colorspace as IAppleColorSpace;

                // Other spaces pass their samples through unchanged, and CGImage applies the
                // decode array from the interpolator.
                BuildBitmap(new DirectImageDataProvider(imageStream, width, height, interpolator.BitsPerComponent,
                                                             colorspace.ComponentCount), width, height,
                            interpolator.BitsPerComponent, aColorSpace.GetCGColorSpace(), interpolator.DecodeArray,
                            interpolate, imageMask, maskData, false);
            }
        }
    }
}
