/*
 * Declares an image description that the platform reads from a file. It gives physical size and
 * DPI next to pixel counts, image type and pixel format, and the file's stream. Frames can be
 * counted by type, chosen by index and added from streams, and the image can be written to a file
 * in a chosen type.
 */
using System;
using System.IO;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// An image file's size, resolution, format and frames, read by the platform.
    /// </summary>
    public interface IBBImageInfo
    {
        float Width { get; }

        float Height { get; }

        int PixelsHigh { get; }

        int PixelsWide { get; }

        float HorizontalDPI { get; }

        float VerticalDPI { get; }

        ImageType ImageType { get; }

        Stream FileStream { get; }

        ImagePixelFormat PixelFormat { get; }

        int GetFrameCount(ImageFrameTypeEnum pFrameType);

        void SelectActiveFrame(int pIndex);

        void SetDPI(float pHorizontalDPI, float pVerticalDPI);

        bool WriteToFile(string pFilePath, ImageType pImageType);

        void AddFrame(Stream pStream);
    }
}
