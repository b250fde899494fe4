/*
 * A borderless NSTextField that draws a clear background with white text when built from a frame.
 */
using System;
using AppKit;
using CoreGraphics;

namespace Mac.Common
{
    public class TextCell : NSTextField
    {
        public TextCell(CGRect pFrame) : base(pFrame)
        {
            BackgroundColor = NSColor.Clear;
            this.DrawsBackground = true;
            this.Bordered = false;
            base.TextColor = NSColor.White;
        }

        /// <summary>
        /// Native-handle constructor; it applies none of the styling above.
        /// </summary>
        public TextCell(IntPtr pPtr) : base(pPtr)
        {
        }
    }
}
