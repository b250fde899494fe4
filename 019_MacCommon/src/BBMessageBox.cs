/*
 * Native view class for the message box, registered under the Objective-C name BBMessageBox so
 * nibs can create it. Both constructors, from a native handle and from nib decoding, run the empty
 * Initialize.
 */
using System;
using Foundation;
using AppKit;
using ElriLio.UIControls;
using Xamarin.Forms;
using CoreGraphics;
using ValviDor.ViewModel.Core;
using Xamarin.Forms.Mac;
using ValviDor.ViewModel.Core.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace Mac.Common
{
    [Register("BBMessageBox")]
    public class BBMessageBox : NSView
    {
        public BBMessageBox(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public BBMessageBox(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }
    }
}
