/*
 * An AppKit view registered with the Objective-C runtime as BookmarkPropertiesView so a nib or
 * storyboard can create it. Both native constructors call an Initialize that does nothing.
 */
using System;
using ValviDor.ViewModel.Core;
using ElriLio.UIControls;
using Foundation;
using AppKit;
using ValviDor.ViewModel.Core.Interfaces;
using Xamarin.Forms.Mac;

namespace Mac.Common
{
    [Register("BookmarkPropertiesView")]
    public class BookmarkPropertiesView : NSView
    {
        #region Constructors

        public BookmarkPropertiesView(IntPtr handle)
            : base(handle)
        {
            this.Initialize();
        }

        [Export("initWithCoder:")]

        public BookmarkPropertiesView(NSCoder coder)
            : base(coder)
        {
            this.Initialize();
        }

        /// <summary>
        /// Both constructors run this, so setup placed here applies however the view is created.
        /// </summary>
        void Initialize()
        {
        }

        #endregion
    }
}
