/*
 * Registers a Cocoa view under the native name CreateOfflinePINView so nib loading can create it.
 * Both native-side constructors call an empty Initialize hook.
 */
using System;
using Foundation;

namespace Mac.Common.UI.Common.Dialogs.Studio
{
    [Register("CreateOfflinePINView")]
    public class CreateOfflinePINView : AppKit.NSView
    {
        #region Constructors

        public CreateOfflinePINView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public CreateOfflinePINView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        #endregion
    }
}
