using System;
using AppKit;

namespace ElriLio.UIControls
{
    /// <summary>
    /// Fixed colours that screens name directly rather than through the theme.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Near black, 3 of 255 on each channel, the same as the application's own MUTED_BLACK.
        /// </summary>
        public static readonly NSColor MUTED_BLACK = NSColor.FromDeviceRgba((nfloat)3 / (nfloat)255d, (nfloat)3 / (nfloat)255d, (nfloat)3 / (nfloat)255d, 1f);
    }
}
