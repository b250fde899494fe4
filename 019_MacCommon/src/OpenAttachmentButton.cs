/*
 * Rounded "Open" button. After the normal button handling of a mouse-down, it asks the popover it
 * was given to open the attachment's document.
 */
using AppKit;

namespace Mac.Common
{
	public class OpenAttachmentButton : NSButton
	{
		#region Private Constants
		private const string m_sTitleOpen = "Open";
	    #endregion

	    #region Private Variables
		AttachmentPopover m_oPopover;
	    #endregion

	    #region Constructor
		public OpenAttachmentButton (AttachmentPopover pPopover)
		{
			m_oPopover = pPopover;

		    this.Title = m_sTitleOpen;
            this.TranslatesAutoresizingMaskIntoConstraints = false;
			this.BezelStyle = NSBezelStyle.Rounded;
		}
		#endregion

		#region protected methods
        public override void MouseDown(NSEvent pEvent)
        {
            base.MouseDown(pEvent);
            // OpenDocument is called on every mouse-down, separately from any Activated handler.
            m_oPopover.OpenDocument();
        }
        #endregion
    }
}
