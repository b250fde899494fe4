/*
 * Declares the NSView subclass that nibs know as CreateStampView. Both constructors, one for an
 * existing native handle and one for nib decoding, call Initialize, which is empty.
 */
using System;
using AppKit;
using Mirilix.Apple.Resources;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Interfaces;
using Foundation;
using Xamarin.Forms.Mac;

namespace Mac.Common
{
    [Register("CreateStampView")]
    public class CreateStampView : NSView
    {
        #region Constructors

        public CreateStampView(IntPtr handle) : base (handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public CreateStampView(NSCoder coder) : base(coder) { Initialize(); }

        private void Initialize()
        {
        }

        #endregion
    }
}
