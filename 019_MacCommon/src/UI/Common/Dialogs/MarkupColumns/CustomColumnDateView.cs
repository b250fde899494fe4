/*
 * An AppKit view class registered with the Objective-C runtime as CustomColumnDateView so a nib
 * can create it. Both constructors call an Initialize with an empty body.
 */
using System;
using AppKit;
using Mirilix.Core.Localization.Properties;
using ElriLio.UIControls;
using ValviDor.Model.Core.CustomColumns;
using static ValviDor.Model.Core.CustomColumns.CustomColumnDate;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.MarkupColumns.CustomColumns;
using Foundation;
using Mac.Common.Converters;
using PlatformCommon;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
    /// <summary>
    /// A nib uses this registered name to create the class, and CustomColumnDateViewController's
    /// View accessor casts to it.
    /// </summary>
    [Register("CustomColumnDateView")]
    public class CustomColumnDateView : NSView
    {
        #region Constructors

        // Called when created from unmanaged code
        public CustomColumnDateView(IntPtr handle) : base(handle)
        {
            Initialize();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public CustomColumnDateView(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        
        // Shared initialization code
        void Initialize()
        {
        }

        #endregion
    }
}
