using System;
using AppKit;
using Foundation;
using Mirilix.Core.Localization.Properties;
using ElriLio.UIControls;
using Mirilix.Core.Application.ViewModels.Studio;
using ValviDor.ViewModel.Core.Interfaces;
using Xamarin.Forms.Mac;
namespace Mac.Common.UI.Common.Dialogs.Studio
{
    /// <summary>
    /// The Register name must match the class name used in the LoginOfflineView nib for the view to
    /// be instantiated from it.
    /// </summary>
    [Register("LoginOfflineView")]
    public class LoginOfflineView: NSView
    {
        #region Constructors

        // Called when created from unmanaged code
        public LoginOfflineView(IntPtr handle) : base(handle)
        {
            // Both native construction paths run the same initializer.
            Initialize();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public LoginOfflineView(NSCoder coder) : base(coder)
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
