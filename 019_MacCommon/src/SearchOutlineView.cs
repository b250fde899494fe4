using AppKit;
using Foundation;
using Mac.Common.Application;

namespace Mac.Common
{
    public class SearchOutlineView : NSOutlineView
    {
        #region Constructors
        public SearchOutlineView()
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Indicates that we always want the proposed first responder. The default behavior is to only want the control when the mouse is over the control.
        /// </summary>
        /// <param name="responder">Not used.</param>
        /// <param name="theEvent">Not used.</param>
        [Export("validateProposedFirstResponder:forEvent:")]
        public bool ValidateProposedFirstResponder(NSResponder responder, NSEvent theEvent)
        {
            return true;
        }

        /// <summary>
        /// Triggers the SelectAll shortcut when the SearchOutlineView is the first responder.
        /// </summary>
        /// <param name="sender">Not used.</param>
        [Export("selectAll:")]
        public void SelectAll(NSObject sender)
        {
            // Sends Select All to the shared feature instead of selecting rows in the outline.
            AApplicationMac.Core.FeatureManager["SelectAll"].Execute(null, System.EventArgs.Empty);
        }

        #endregion
    }
}
