/*
 * Saves the active document to a temporary file and opens that file with the application
 * registered for the mailto scheme. The handler runs only when there is an active document context
 * and the registration check returns true. Nothing happens if the temporary save fails.
 */
using System;
using Mirilix.MacCommon.Properties;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.PDF;
using Mirilix.PDF.Framework.User;
using Mirilix.PDF.Util;
using Mac.Common.Application;
using MacUIControl.Interop;

namespace Mac.Common.User
{
    public class EmailDocumentFeature : Feature
    {
        public EmailDocumentFeature() :
            base("Document.Email", ResourcesMac.Email, Resources.StrEmailFeature, null, FeatureToolbarType.Disabled)
        {
        }

        /// <PDFCanvas Docs="Save to a temp file and launch your email client to send the temp file" />
        protected override void FeatureHandler(object sender, EventArgs e)
        {
            if (AApplicationMac.Core.ActiveDocumentContext == null)
                return;

            if (!AApplicationMac.Core.ShowRegistration())
                return;
            
            Document pDocument = AApplicationMac.Core.ActiveDocumentContext.Document;
            string strBaseName = pDocument.LocalFileName;
            // The temporary path is derived from the document's local file name.
            string strTempPath = PDFUtil.GetTempFile(strBaseName);

			if (pDocument.SaveAsTempFile(strTempPath, Document.SaveTypeEnum.SaveTypeSave))
            {
                try
                {
					// Any exception from the lookup or the open is reported and swallowed, so the
					// feature fails quietly apart from the report.
					var strDefaultMailClient = LaunchServices.GetDefaultApplicationName("mailto://");
					NSWorkspace.SharedWorkspace.OpenFile(strTempPath, strDefaultMailClient);
				}
                catch (Exception pException)
                {
                    PDFUtil.Report.Err(pException);
                }
            }
        }

        public override bool Enabled
        {
            get
            {
                return AApplicationMac.Core.ActiveDocumentContext != null;
            }
        }
    }
}
