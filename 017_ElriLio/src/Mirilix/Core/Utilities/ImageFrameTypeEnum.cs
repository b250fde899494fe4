using System;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// The kind of frame counted in a multi-frame image.
    /// </summary>
    public enum ImageFrameTypeEnum
    {
    }
}
