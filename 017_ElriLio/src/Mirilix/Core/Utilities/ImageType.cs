using System;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// The file format of an image.
    /// </summary>
    public enum ImageType
    {
        Unknown,
        Bmp,
        Gif,
        Jpg,
        Jpg2K,
        Png,
        Tif
    }
}
