/*
 * Empty view registered under its own name so a nib can create it; both native constructors go
 * through an Initialize hook that does nothing.
 */
using System;
using AppKit;
using Foundation;

namespace Mac.Common
{
    [Register("CaptionOptionsView")]
    public class CaptionOptionsView : NSView
    {
        public CaptionOptionsView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public CaptionOptionsView(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        
        private void Initialize()
        {
        }
    }
}
