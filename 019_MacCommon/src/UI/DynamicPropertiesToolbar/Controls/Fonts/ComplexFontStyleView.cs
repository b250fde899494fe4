/*
 * Plain NSView subclass registered under an Objective-C name so nibs can create it; both native
 * constructors route through Initialize, which currently performs no setup.
 */
using System;

using AppKit;

using CoreGraphics;

using Foundation;


using ObjCRuntime;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Fonts
{
    [Register("ComplexFontStyleView")]
    public class ComplexFontStyleView : NSView
    {
        public ComplexFontStyleView(IntPtr handle)
            : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ComplexFontStyleView(NSCoder coder)
            : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {

        }
    }
}
