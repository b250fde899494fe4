/*
 * Publishes a copy of the active document after running the flatten feature, through PDFSaver with
 * false as the flag argument and an extra path handler. The saver calls FeatureSelectRelay with a
 * document and a file path, and the relay opens the document flatten feature and reports whether
 * any pages were chosen. It does nothing when no document is active. The command is enabled only
 * when a document context exists and its flags allow editing and saving as remote.
 */
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Framework.User;
using Mirilix.PDF.Utilities;
using ValviDor.Model.Core;
using Foundation;
using Mac.Common.Controls;
using MacUIControls;
using PlatformCommon;
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using MacPlat = Mac.Common.Application.AApplicationMac;
using ResMac = Mirilix.MacCommon.Properties.ResourcesMac;

namespace Mac.Common.User
{
    public class PublishAsFlattenedFeature : Feature
    {
        public PublishAsFlattenedFeature() : base ("Document.FlattenAs", ResMac.Flatten, Resources.StrFeatureFlattenAs)
        {
        }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            if (MacPlat.Core.ActiveDocument != null)
            {
                var utils = UtilitiesFactory.Worker.GetSaveOpenUtilities();
                var registration = new HandlerRetBool(MacPlat.Core.ShowRegistration);
                // The static relay is wrapped as the saver's hook that takes a document and a path
                // and returns a bool.
                var initialPathHandler = new HandlerDocumentStringRetBool(FeatureSelectRelay);

                var saver = new PDFSaver(utils, registration, APreferences.Keg.DocumentSaveMode);
                saver.PublishAs(MacPlat.Core.ActiveDocument, false, initialPathHandler);
            }
        }

        private static bool FeatureSelectRelay(Mirilix.PDF.Document document, string filePath)
        {
            var feature = new DocumentFlattenFeature();
            // PagesToExtract decides the result: a null list makes ?.Count null, and null compared
            // with 0 is false, so a null list and an empty list both return false.
            feature.FeatureSelector();
            // The flatten ran only when its dialog's OK gave it pages, so a cancelled dialog
            // writes no copy.
            return feature.ViewModel.PagesToExtract?.Count > 0;
        }

        public override bool Enabled
        {
            get
            {
                var docContext = MacPlat.Core.ActiveDocumentContext;

                // This command requires CanEdit, where the compressed and uncompressed publish
                // commands require CanSave.
                return docContext != null &&
                docContext.Document.DocSecurityFlags.CanEdit &&
                docContext.Document.DocSecurityFlags.CanSaveAsRemote;
            }
            set
            {
                // The getter ignores the value stored here and recomputes it each time.
                base.Enabled = value;
            }
        }
    }
}
