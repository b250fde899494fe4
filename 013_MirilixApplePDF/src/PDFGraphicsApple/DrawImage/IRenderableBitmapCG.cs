using System;
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.PDF.PDFTypes.Extended;
using CoreGraphics;

namespace Mirilix.Apple.PDF.PDFGraphicsApple.DrawImage
{
    /// <summary>
    /// This is a source of image data whose total size is known in advance and which can be decoded
    /// one row at a time into a buffer the caller supplies.
    /// </summary>
    public interface IImageDataProvider
    {
        long SizeInBytes { get; }
        void DecodeRow(byte[] pBuffer);
    }
    /// <inheritdoc />
    /// <summary>
    /// Interface used for drawing bitmaps for CoreGraphics. The idea is that all objects on the Java side that implements IRenderableBitmap
    /// now needs to implement IRenderableBitmapCG if in the analysis there was any bitmap drawing.
    /// </summary>
    public interface IRenderableBitmapCG : IRenderableBitmap
    {
        /// <summary>
        /// This overload draws to the bitmap's own draw points, which already carry any
        /// translation, rotation or scaling.
        /// </summary>
        void Draw(CGContext pGraphics, Action pProgressUpdate = null, System.Threading.CancellationToken? pCancel = null);
        /// <summary>
        /// This overload fits the image into pRect. Some implementers, such as the striped bitmap,
        /// throw NotSupportedException here.
        /// </summary>
        void Draw(CGContext pGraphics, BBRectangleF pRect, Action pProgressUpdate = null, System.Threading.CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.None);
    }

    /// <inheritdoc />
    /// <summary>
    /// Interface used for drawing and also provides a callback that can include an action that takes the CGImage.
    /// The goal here is to remove the strewning nature of CGImage (because it must be disposed) through out the program
    /// and instead pass callbacks that take the image in as an argument.
    /// </summary>
    public interface IRenderableBitmapUnstripedCG : IRenderableBitmapCG
    {
        /// <summary>
        /// This is a callback method that will invoke the action with the cgImage.
        /// Must use LFDisposable on the cgImage. Takes in an action because many things are done with the cgImage.
        /// Specifically, drawing it. This could potentially be the kludge where the cgImage is a composite from
        /// the ImageMask stuff.
        /// </summary>
        /// <param name="pAction">Action to be taken on the cgImage.</param>
        void PerformActionWithImage(Action<CGImage> pAction);
    }
}
