using System;
using AppKit;
using Mirilix.Core.Localization.Properties;
using ValviDor.Model.Core.CustomColumns;
using Foundation;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
    /// <summary>
    /// The registered name must match the class name used in the CustomColumnChoiceView XIB.
    /// </summary>
    [Register("CustomColumnChoiceView")]
    public class CustomColumnChoiceView : NSView
    {
        #region Constructors

        // Called when created from unmanaged code
        public CustomColumnChoiceView(IntPtr handle) : base(handle)
        {
            // Both construction paths share Initialize, so setup added there applies to
            // XIB-decoded views as well.
            Initialize();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public CustomColumnChoiceView(NSCoder coder) : base(coder)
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
