/*
 * Plain AppKit view registered with the Objective-C runtime for the measurement totals table. Both
 * the native-handle and nib-decoding constructors run an empty Initialize step.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Interfaces;
using Xamarin.Forms.Mac;

namespace Mac.Common
{
    [Register("MeasurementTotalsTableView")]
    public class MeasurementTotalsTableView : NSView
    {
        public MeasurementTotalsTableView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public MeasurementTotalsTableView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }
    }
}
