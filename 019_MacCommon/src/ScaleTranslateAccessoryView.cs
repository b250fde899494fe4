/*
 * Registers ScaleTranslateAccessoryView as an NSView subclass that nibs can instantiate. The
 * native-handle and coder constructors both go through Initialize, which has an empty body.
 */
using System;
using AppKit;
using ValviDor.ViewModel.Core;
using Foundation;

namespace Mac.Common
{
    [Register("ScaleTranslateAccessoryView")]
    public class ScaleTranslateAccessoryView : NSView
    {
        #region Constructors

        public ScaleTranslateAccessoryView(IntPtr handle) : base(handle)
        {
            Initialize();
        }
        
        [Export("initWithCoder:")]
        public ScaleTranslateAccessoryView(NSCoder coder): base (coder)
        {
            Initialize();
        }
        
        void Initialize() { }

        #endregion
    }
}
