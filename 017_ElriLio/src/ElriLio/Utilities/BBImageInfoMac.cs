/*
 * Reads the point size, pixel size, resolution, pixel format and container type of an image, given
 * either a file path or a stream. AppKit's NSImage supplies sizes and frames, and an ImageIO
 * CGImageSource supplies the detected type. Both constructors load the same bytes into both
 * objects and then select frame 0, which also encodes that frame into an in-memory stream exposed
 * by FileStream. Selecting another frame replaces that stream, SetDPI changes the point size that
 * the DPI properties read, WriteToFile re-encodes every representation through a TIFF round trip,
 * and AddFrame appends a representation. Dispose closes only the frame stream.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using AppKit;
using Mirilix.Core.Utilities;
using CoreGraphics;
using Foundation;
using ImageIO;

namespace ElriLio.Utilities
{
    /// <summary>
    /// Retrieve basic image info from an image file.
    /// NOTE: Implementing IDisposable to allow using statements.
    /// </summary>
    public class BBImageInfoMac : IBBImageInfo, IDisposable
    {
        /// <summary>
        /// Provides the detected type identifier for the whole source, which ImageType maps and
        /// frame encoding then uses.
        /// </summary>
        private CGImageSource _imageSource;
        private NSImage _rawImage;

        /// <summary>
        /// Points per inch, used by SetDPI to turn a DPI into a point size; the DPI getters divide
        /// by the literal 72 instead.
        /// </summary>
        private const int SizeToDPIDivisor = 72;
        /// <summary>
        /// Holds the encoded bytes of the active frame and is rebuilt each time a frame is
        /// selected.
        /// </summary>
        private Stream _fileStream;
        private NSImageRep _activeImage;

        /// <summary>
        /// Maps ImageIO uniform type identifiers to ImageType for reading, and WriteToFile searches
        /// it in reverse for writing.
        /// </summary>
        public static readonly Dictionary<string, ImageType> UTI_IMAGETYPE_MAPPING = new Dictionary<string, ImageType>
                                              {
                                                  { "public.png", ImageType.Png },
                                                  { "public.jpeg", ImageType.Jpg },
                                                  { "public.jpeg-2000", ImageType.Jpg2K },
                                                  { "public.tiff", ImageType.Tif },
                                                  { "com.compuserve.gif", ImageType.Gif },
                                                  { "com.microsoft.bmp", ImageType.Bmp }
                                              };

        public BBImageInfoMac(string pFilePath)
        {
            var file = NSUrl.FromFilename(pFilePath);
            _imageSource = CGImageSource.FromUrl(file);
            _rawImage = new NSImage(pFilePath);
            // Fills _activeImage and _fileStream; any failure inside SelectActiveFrame is caught
            // there, leaving those fields unset.
            this.SelectActiveFrame(0);
        }

        public BBImageInfoMac(Stream pStream)
        {
            // Rewinds so the whole stream is read even if the caller has already read part of it.
            pStream.Position = 0;
            var fileData = NSData.FromStream(pStream);
            _rawImage = new NSImage(fileData);
            _imageSource = CGImageSource.FromData(fileData);
            this.SelectActiveFrame(0);
        }

        public void Dispose()
        {
            if (_fileStream != null)
            {
                _fileStream.Close();
                _fileStream.Dispose();
            }
        }

        public float Width
        {
            // Width and Height are in points, not pixels, and change when SetDPI runs.
            get { return (float)_rawImage.Size.Width; }
        }

        public float Height
        {
            get { return (float)_rawImage.Size.Height; }
        }

        public int PixelsHigh
        {
            // Pixel counts come from the active representation, so they can differ from frame to
            // frame.
            get { return (int)_activeImage.PixelsHigh; }
        }

        public int PixelsWide
        {
            get { return (int)_activeImage.PixelsWide; }
        }

        public float HorizontalDPI
        {
            get
            {
                // Gives pixels per inch of the point size at 72 points per inch; for example, 1200
                // pixels across 576 points gives 1200 / 8 = 150.
                return this.PixelsWide / (this.Width / 72F);
            }
        }

        public float VerticalDPI
        {
            get
            {
                return this.PixelsHigh / (this.Height / 72F);
            }
        }

        public ImageType ImageType
        {
            get
            {
                var fileType = _imageSource.TypeIdentifier;

                ImageType imageType = ImageType.Unknown;
                // When the identifier is not in the table, TryGetValue overwrites imageType with
                // the enum's default value.
                UTI_IMAGETYPE_MAPPING.TryGetValue(fileType, out imageType);

                return imageType;
            }
        }

        public Stream FileStream
        {
            get { return _fileStream; }
        }

        public ImagePixelFormat PixelFormat
        {
            get
            {
                // More than one colour component means a colour image, and the alpha info then
                // picks RGB or ARGB; with one component, 1 bit per pixel means black and white and
                // anything else means grayscale.
                if (_rawImage.CGImage.ColorSpace.Components > 1)
                {
                    return _rawImage.CGImage.AlphaInfo == CGImageAlphaInfo.None ? ImagePixelFormat.RGB : ImagePixelFormat.ARGB;
                }
                else
                {
                    return _rawImage.CGImage.BitsPerPixel == 1 ? ImagePixelFormat.BlackWhite : ImagePixelFormat.GrayScaled;
                }
            }
        }

        public int GetFrameCount(ImageFrameTypeEnum pFrameType)
        {
            // Counts every representation, whatever frame type is passed.
            return _rawImage.Representations().Length;
        }

        public void SelectActiveFrame(int pIndex)
        {
            try
            {
                if (_fileStream != null)
                {
                    _fileStream.Dispose();
                }

                // Any exception here, such as an index past the representation count, is caught
                // and ignored below.
                _activeImage = _rawImage.Representations()[pIndex];
                this.SetFileStreamForActiveImage();
            }
            catch (Exception)
            {
            }
        }

        void SetFileStreamForActiveImage()
        {
            if (_fileStream != null)
            {
                _fileStream.Dispose();
            }

            // Encodes the frame in the source's own format, or as PNG when ConvertImageType has no
            // case for the type.
            var bitmap = _activeImage as NSBitmapImageRep;
            var fileData = bitmap.RepresentationUsingTypeProperties(ConvertImageType(this.ImageType));
            _fileStream = fileData.AsStream();
        }

        static NSBitmapImageFileType ConvertImageType(ImageType pImageType)
        {
            switch (pImageType)
            {
                case ImageType.Bmp: return NSBitmapImageFileType.Bmp;
                case ImageType.Gif: return NSBitmapImageFileType.Gif;
                case ImageType.Jpg: return NSBitmapImageFileType.Jpeg;
                case ImageType.Jpg2K: return NSBitmapImageFileType.Jpeg2000;
                case ImageType.Tif: return NSBitmapImageFileType.Tiff;
                default: return NSBitmapImageFileType.Png;
            }
        }

        public void SetDPI(float pHorizontalDPI, float pVerticalDPI)
        {
            // Reverses the DPI getters as point size = 72 × pixels / DPI; for example, 1200 pixels
            // at 300 DPI gives 288 points.
            var width = SizeToDPIDivisor * this.PixelsWide / pHorizontalDPI;
            var height = SizeToDPIDivisor * this.PixelsHigh / pVerticalDPI;

            _rawImage.Size = new CGSize(width, height);
            // Every representation gets the same point size, so frames report the same DPI only
            // when their pixel counts match.
            foreach (var rep in _rawImage.Representations())
            {
                rep.Size = new CGSize(width, height);
            }
        }

        public bool WriteToFile(string pFilePath, ImageType pImageType)
        {
            // Serializes all representations into one TIFF and reads it back, so the source's
            // frame count matches the representation count.
            var image = CGImageSource.FromData(_rawImage.AsTiff());

            // Finds the first identifier mapped to the requested type; a type with no entry yields
            // a null key, and the method returns false.
            string fileType = UTI_IMAGETYPE_MAPPING.Where(mapping =>
                mapping.Value == pImageType).FirstOrDefault()
                .Key;
            if (string.IsNullOrEmpty(fileType))
            {
                return false;
            }

            // Sizes the destination for every frame; Close writes the file and returns whether
            // that succeeded.
            var type = CGImageDestination.Create(NSUrl.FromFilename(pFilePath), fileType, (int)image.ImageCount);
            for (int i=0; i<image.ImageCount; i++)
            {
                type.AddImage(image, i, null);
            }

            return type.Close();
        }

        public void AddFrame(Stream pStream)
        {
            // Rewinds before reading, as the stream constructor does.
            pStream.Position = 0;
            var image = NSImage.FromStream(pStream);

            // Converting through TIFF makes the added frame a bitmap representation that
            // SetFileStreamForActiveImage can encode.
            var frameImage = NSBitmapImageRep.ImageRepFromData(image.AsTiff()) as NSBitmapImageRep;
            _rawImage.AddRepresentation(frameImage);
        }
    }
}
