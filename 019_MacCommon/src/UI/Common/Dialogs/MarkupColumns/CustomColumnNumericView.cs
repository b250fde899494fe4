/*
 * A registered AppKit view whose two native constructors both call an Initialize method with an
 * empty body, so it adds no behavior to NSView.
 */
using System;
using Foundation;
using AppKit;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
    [Register("CustomColumnNumericView")]
    public class CustomColumnNumericView : NSView
    {
        public CustomColumnNumericView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        [Export("initWithCoder:")]
        public CustomColumnNumericView(NSCoder coder) : base(coder)
        {
            Initialize();
        }
    }
}
