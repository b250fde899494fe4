using System;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// The pixel layout of an image.
    /// </summary>
    public enum ImagePixelFormat
    {
        BlackWhite,
        GrayScaled,
        RGB,
        ARGB
    }
}
