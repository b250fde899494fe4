/*
 * Feeds image rows to the bitmap builder in the byte layout Core Graphics expects.
 * DirectImageDataProvider copies each line from the stream unchanged, or with every bit flipped
 * when asked to invert. RGBDataProvider runs each row through a colour converter to 8-bit RGB or
 * RGBA and swaps the first and third byte of each pixel. Both must be read top to bottom, one
 * DecodeRow call per row, since each call reads the next line from the stream.
 */
using Mirilix.PDF.PDFTypes.Filters;
using System.Drawing;
using System;
using System.Linq;
using System.IO;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Utilities.IO;
using Mirilix.PDF;
using Mirilix.PDF.PDFGraphics;
using Mirilix.Core.Application;
using Mirilix.PDF.PDFGraphics.ColorSpace;
using CoreGraphics;


namespace Mirilix.Apple.PDF.PDFGraphicsApple.DrawImage
{
    /// <summary>
    /// PDFUI image provider.
    /// </summary>
    public class DirectImageDataProvider : IImageDataProvider
    {
        private readonly Stream _stream;
        private readonly bool _invertData;
        private readonly long _sizeInBytes;

        /// <summary>
        /// Creates a new DataProvider that returns data directly from a stream
        /// </summary>
        /// <param name="pStream">The image stream to handle</param>
        /// <param name="pWidth">Width of the image in bytes</param>
        /// <param name="pHeight">Height of the image in bytes</param>
        /// <param name="pBitsPerComponent">Bits per component for the image</param>
        /// <param name="pComponentCount">Number of components to the image</param>
        /// <param name="pInvertData">True to invert the image during reconstruction</param>
        public DirectImageDataProvider(Stream pStream, int pWidth, int pHeight, int pBitsPerComponent, int pComponentCount, bool pInvertData = false)
        {
            _stream = pStream;
            _invertData = pInvertData;
            // Computed in long from the total bits, then truncated to bytes: 1000×1000 at 8 bits
            // and 3 components gives 3,000,000, and width 10 at 1 bit over 3 rows gives 30/8 = 3,
            // with no row padding counted.
            _sizeInBytes = (long)pWidth * pBitsPerComponent * pComponentCount * pHeight / 8;
        }

        /// <summary>
        /// Get the byte size of the decoded image
        /// </summary>
        public long SizeInBytes
        {
            get { return _sizeInBytes; }
        }

        /// <summary>
        /// DecodeRow - Fills pBuffer with decoded row pixel data.
        /// </summary>
        ///<param name="pBuffer">
        ///Filled with decoded pixel data
        ///This buffer has already been initialized
        ///to the correct size that we require
        ///for filling in pixels along the left edge.
        ///</param>
        public void DecodeRow(byte[] pBuffer)
        {
            // The caller's buffer length decides how many bytes one row uses; in BuildBitmap it is
            // the rounded-up bytesPerRow.
            AImageStream.ReadImageLine(_stream, pBuffer);
            //When we invert image mask filters then we need to invert the
            //bitstream (as this method returns the normal, unfiltered bitstream)
            if (_invertData)
            {
                // Flips every bit in the row, padding bits in the last byte included, so 1-bit
                // samples switch between 0 and 1.
                for (int i = 0; i < pBuffer.Length; i++)
                {
                    pBuffer[i] = (byte)~pBuffer[i];
                }
            }
        }
    }

    /// <summary>
    /// Image data provider for a Red Green Blue Image
    /// </summary>
    public class RGBDataProvider : IImageDataProvider
    {
        private readonly Stream _stream;

        private IColorConverter _converter;
        private ComponentStreamDecoder _decoder;

        int _width;
        int _height;
        int _outputComponentCount;

        /// <summary>
        /// Creates a new RGBDataProvider.
        /// </summary>
        /// <param name="pStream">The stream to extrach image data from</param>
        /// <param name="converter">The color converter to convert the colorspaces into appropriate colorspaces</param>
        /// <param name="width">Width of the image to draw</param>
        /// <param name="height">Height of the image to draw</param>
        public RGBDataProvider(Stream pStream, IColorConverter converter, int width, int height)
        {
            _stream = pStream;

            _converter = converter;
            // The decoder is set up for rows of width pixels and reads from the same stream.
            _decoder = new ComponentStreamDecoder(pStream, converter, width);

            _width = width;
            _height = height;

            // A 32-bit premultiplied output format means RGBA (4 bytes per pixel); any other
            // output is RGB (3 bytes).
            _outputComponentCount = (_converter.OutputFormat == PDFPixelFormat.Format32bppPArgb) ? 4 : 3;
        }

        /// <summary>
        /// Get the byte size of the decoded image
        /// </summary>
        public long SizeInBytes
        {
            // Width × height × bytes per pixel, with no padding: 100×100 RGB gives 30,000.
            get { return _width * _height * _outputComponentCount; }
        }

        /// <summary>
        /// Decode a row of the image into the provided buffer.
        /// </summary>
        /// <param name="pBuffer"></param>
        unsafe public void DecodeRow(byte[] pBuffer)
        {
            // Decodes exactly one row of _width pixels, with the row stride equal to _width ×
            // output components, which matches the bytesPerRow BuildBitmap gives for 8-bit
            // samples.
            fixed (byte* dataPtr = pBuffer)
            {
                //Decode The image. We don't need to insert pad bytes
                _decoder.Decode(dataPtr, _width, 1, _width * _outputComponentCount);

                //Convert the resulting bitmap from RGB to BGR format
                for (int i = 0; i < pBuffer.Length;)
                {
                    // Swaps bytes 0 and 2 of each pixel and steps by the pixel size, so an alpha
                    // byte at offset 3 stays where it is.
                    byte temp = pBuffer[i];
                    pBuffer[i] = pBuffer[i + 2];
                    pBuffer[i + 2] = temp;
                    i += _outputComponentCount;
                }
            }
        }
    }
}
