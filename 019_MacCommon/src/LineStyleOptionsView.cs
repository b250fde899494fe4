/*
 * Placeholder view registered for nib loading; it adds no behavior, and its Initialize hook,
 * called by both native constructors, is empty.
 */
using System;
using AppKit;
using Foundation;

namespace Mac.Common
{
    [Register("LineStyleOptionsView")]
    public class LineStyleOptionsView : NSView
    {
        public LineStyleOptionsView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public LineStyleOptionsView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }
    }
}
