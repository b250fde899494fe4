/*
 * Shows the active document's file in Finder. The command is visible only for documents that have
 * no DMS document and whose remote document is not a StudioRemoteDocument.
 */
using System;
using Mirilix.Apple.Resources;
using Mac.Common.Application;
using Foundation;
using AppKit;
using Mirilix.PDF.Framework.User;
using Mirilix.Framework.Views;
using Mirilix.PDF.Remote;

namespace Mac.Common.User
{
    public class ShowInFinderFeature : Feature
    {
        public ShowInFinderFeature()
            : base("ShowInFinder", string.Empty, Resources.StrFeatureShowInFinder, null, FeatureToolbarType.None)
        {
        }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            var activeDocument = AApplicationMac.Core.ActiveDocumentContext;
            // FromFilename makes a file URL from the local path, and ActivateFileViewer opens
            // Finder with that file selected.
            var pUrl = NSUrl.FromFilename(activeDocument.Document.FileName);
            NSWorkspace.SharedWorkspace.ActivateFileViewer(new NSUrl[] { pUrl });
        }

        public override bool Visible
        {
            get
            {
                var activeDocument = AApplicationMac.Core.ActiveDocumentContext;
                
                // Both conditions must hold, so a DMS-backed document or a studio remote document
                // hides the command.
                return activeDocument.Document.DMSDocument == null &&
                    !(activeDocument.Document.RemoteDocument is StudioRemoteDocument);
            }

            set { base.Visible = value; }
        }
    }
}
