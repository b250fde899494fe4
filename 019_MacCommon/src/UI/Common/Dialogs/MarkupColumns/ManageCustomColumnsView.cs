using System;
using AppKit;
using Foundation;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
    /// <summary>
    /// The registered name must match the class referenced by the ManageCustomColumnsView XIB.
    /// </summary>
    [Register("ManageCustomColumnsView")]
    public class ManageCustomColumnsView : NSView
    {
        #region Constructors

        // Called when created from unmanaged code
        public ManageCustomColumnsView(IntPtr handle) : base(handle)
        {
            // Both native and XIB construction paths run Initialize, so shared setup belongs
            // there.
            Initialize();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public ManageCustomColumnsView(NSCoder coder) : base(coder)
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
