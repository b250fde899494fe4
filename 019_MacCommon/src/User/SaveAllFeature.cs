/*
 * Saves every document the core holds through a PDFSaver. The saver is built from the save/open
 * utilities, the registration check wrapped as a handler, and the preferred document save mode.
 * The feature is enabled while any document is dirty and its security flags allow saving.
 */
using System;
using System.Reactive.Linq;
using Mirilix.MacCommon.Properties;
using Mirilix.Core.Application;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.PDF;
using static Mirilix.PDF.APreferences;
using Mirilix.Apple.Resources;
using static Mirilix.Framework.Redline;
using Mirilix.PDF.Framework.User;

namespace Mac.Common.User
{
    public class SaveAllFeature : Feature
    {
        public SaveAllFeature() :
            base("Document.SaveAll", ResourcesMac.SaveAll, Resources.StrSaveAllFeature, null, FeatureToolbarType.Disabled)
        {
        }

        /// <PDFCanvas Docs="Save all documents in the document manager using the save performed by the save feature" />
        protected override void FeatureHandler(object sender, EventArgs e)
        {
            ISaveOpenUtilities oSaveOpenUtil = UtilitiesFactory.Worker.GetSaveOpenUtilities();
            // The registration check is handed to the saver as a delegate rather than called here.
            HandlerRetBool oHandler = new HandlerRetBool(Mac.Common.Application.AApplicationMac.Core.ShowRegistration);
            PDFSaver oSaver = new PDFSaver(oSaveOpenUtil, oHandler, Keg.DocumentSaveMode);
            oSaver.SaveAll(Core.Documents);
        }

        /// <PDFCanvas Docs="Gets whether the feature is enabled" />
        public override bool Enabled
        {
            get
            {
                foreach (Document pDocument in Core.Documents)
                {
                    if (pDocument.IsDirty && pDocument.DocSecurityFlags.CanSave)
                        return true;
                }

                // No document, or none both dirty and saveable, leaves the feature disabled.
                return false;
            }
        }
    }
}
