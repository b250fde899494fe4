namespace Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes
{
    using Mirilix.Core.Utilities.IO;

    /// <summary>
    /// Files on disk for bitmaps too large to keep in memory, one per image stripe.
    /// </summary>
    public interface ILargeBitmapDiskCache
    {
        /// <summary>
        /// A new image index, distinct for every call.
        /// </summary>
        int IncrementCount();

        /// <summary>
        /// The file that holds one stripe of one image.
        /// </summary>
        AFileSource GetFileSource(int pImageIndex, int pStripeIndex, bool pIsIndexed);
    }
}
