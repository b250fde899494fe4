/*
 * Saves the active document to a location the user chooses through a PDFSaver. The saver uses the
 * same utilities, registration handler and save mode as the other save features. Enabled combines
 * the document's save permissions with its dirty, temporary-location and remote-save states.
 */
using System;
using Mirilix.MacCommon.Properties;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.PDF;
using static Mirilix.PDF.APreferences;
using Mirilix.PDF.Security;
using Mirilix.PDF.Framework.User;
using Mac.Common.Application;

namespace Mac.Common.User
{
    public class SaveAsFeature : Feature
    {
        public SaveAsFeature() :
            base("Document.SaveAs", ResourcesMac.SaveAs, Resources.StrSaveAsFeature, null, FeatureToolbarType.Disabled)
        {
        }

        /// <PDFCanvas Docs="Save the active document to a user specified location"/>
        protected override void FeatureHandler(object sender, EventArgs e)
        {
            ISaveOpenUtilities oSaveOpenUtil = UtilitiesFactory.Worker.GetSaveOpenUtilities();
            HandlerRetBool oHandler = new HandlerRetBool(AApplicationMac.Core.ShowRegistration);
            PDFSaver oSaver = new PDFSaver(oSaveOpenUtil, oHandler, Keg.DocumentSaveMode);
            // The remaining arguments are passed as null to SaveAs.
            oSaver.SaveAs(AApplicationMac.Core.ActiveDocument, null, null, null);
        }

        public override bool Enabled
        {
            get
            {
                var oDocument = AApplicationMac.Core.ActiveDocument;
                
                var flags = oDocument?.DocSecurityFlags;
                bool bResult = oDocument != null && (!oDocument.IsDirty && oDocument.IsTempLocation);
                bool bRemoteSave = oDocument != null && (oDocument.IsDirty || oDocument.IsTempLocation)
                                                     && (oDocument.RemoteDocument == null || oDocument.RemoteDocument.SupportsSaveDocument);

                // With no document, flags is null and the result is false. A clean document
                // outside a temporary location has bRemoteSave false, so only CanSaveAsRemote
                // decides. A dirty local document has bRemoteSave true and bResult false, so it
                // also needs CanSave and IsSaveable.
                return flags != null && ((flags.CanSave && oDocument.IsSaveable) || (!bRemoteSave || bResult))  && flags.CanSaveAsRemote;
            }
        }
    }
}
