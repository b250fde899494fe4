/*
 * Publishes a copy of the active document through PDFSaver, passing true as the second argument to
 * PublishAs, where the uncompressed variant passes false. The saver receives the platform save and
 * open utilities, the registration prompt as a callback and the preferred document save mode. It
 * does nothing when no document is active. The command is enabled only when a document context
 * exists and its flags allow both saving and saving as remote.
 */
using System;
using Foundation;
using Mirilix.PDF.Framework.User;
using Mirilix.Framework.Views;
using Mirilix.PDF.Security;
using Mirilix.PDF.Markups;
using Mirilix.PDF;
using Mirilix.PDF.Annotations.Measurement;
using Mirilix.PDF.Annotations;
using AppKit;
using Mirilix.PDF.Scripts;
using Mirilix.PDF.SessionData;
using ValviDor.Model.Core;
using Mirilix.PDF.JavaScript;
using Mirilix.Core.Framework;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations.Grouping;
using Mirilix.Core.Utilities;
using Mirilix.PDF.DocumentRestrictions;
using Mirilix.PDF.Access.Security;
using Mirilix.PDF.Texts;
using PlatMac = Mac.Common.Application.AApplicationMac;
using ResMac = Mirilix.MacCommon.Properties.ResourcesMac;

namespace Mac.Common.User
{
    public class PublishAsCompressed : Feature
    {
        public PublishAsCompressed() : base("Document.PublishCompressed", string.Empty, Mirilix.Apple.Resources.Resources.StrPublishCompressed)
        {
        }


        #region Feature Overrides

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            if (PlatMac.Core.ActiveDocument != null)
            {
                var utils = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetSaveOpenUtilities();
                // Wraps ShowRegistration as a delegate so the saver can call it and use its bool
                // result.
                var f = new Mirilix.PDF.HandlerRetBool(PlatMac.Core.ShowRegistration);
                var saver = new Mirilix.Core.Application.PDFSaver(utils, f, Mirilix.PDF.APreferences.Keg.DocumentSaveMode);
                saver.PublishAs(PlatMac.Core.ActiveDocument, true);
            }
        }

        public override bool Enabled
        {
            get
            {
                var docContext = PlatMac.Core.ActiveDocumentContext;

                // The null check comes first, so Document is never read from a missing context.
                return docContext != null &&
                docContext.Document.DocSecurityFlags.CanSave &&
                docContext.Document.DocSecurityFlags.CanSaveAsRemote;
            }
            set
            {
                // Setting still reaches the base, but the getter ignores the stored value and
                // always recomputes it from the context and flags.
                base.Enabled = value;
            }
        }

        #endregion

    }
}
