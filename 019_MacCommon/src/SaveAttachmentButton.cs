/*
 * "Save As..." button. On mouse-down it takes the document context's active annotation and, if
 * that is a file attachment, lets the user pick a destination and extracts the embedded file
 * there.
 */
using System;
using AppKit;
using Mirilix.Core.Framework.DocumentView;

namespace Mac.Common
{
	public class SaveAttachmentButton : NSButton
	{
		#region Private Constants
		private const string m_sTitleSaveAs = "Save As...";
	    #endregion

	    #region Private Variables
		private IDocumentContextCore m_oDocumentContext;
	    #endregion

	    #region Constructor
		public SaveAttachmentButton (IDocumentContextCore pDocumentContext)
		{
			m_oDocumentContext = pDocumentContext;

		    this.Title = m_sTitleSaveAs;
            this.TranslatesAutoresizingMaskIntoConstraints = false;
			this.BezelStyle = NSBezelStyle.Rounded;
		}
		#endregion

		#region protected methods
        public override void MouseDown(NSEvent pEvent)
        {
            base.MouseDown(pEvent);

			var annotation = m_oDocumentContext.ActiveAnnotation;

			var fileAttachmentAnnotation = annotation as Mirilix.PDF.Annotations.AnnotationFileAttachment;
			// Any other annotation type, or no annotation, ends the click without showing a panel.
			if (fileAttachmentAnnotation == null)
				return;

			Mirilix.PDF.FileAttachment fileAttachment = fileAttachmentAnnotation.FileAttachment;

			var oSavePanel = MacUIControls.BBSavePanel.SavePanel;
			oSavePanel.ExtensionHidden = false;
			// Prefills the panel with the attachment's own file name and keeps the extension
			// visible.
			oSavePanel.NameFieldStringValue = fileAttachment.FileName;

			if (NSApplication.SharedApplication.ModalWindow == null)
			{

				nint nModal = oSavePanel.RunModal();

				if (oSavePanel.Url != null)
				{
					// A response of 1 is the OK response, so extraction happens only when the user
					// confirmed and the panel has a URL.
					if (nModal == 1)
					{
						fileAttachment.ExtractFileTo(oSavePanel.Url.Path);
					}


				}
			}
			else
			{
				// Runs the same steps as the branch above, used when another modal window is
				// already open.
				nint nModal = oSavePanel.RunModal();

				if (oSavePanel.Url != null)
				{
					if (nModal == 1)
					{
						fileAttachment.ExtractFileTo(oSavePanel.Url.Path);
					}
				}
			}
        }
        #endregion
    }
}
