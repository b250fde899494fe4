/*
 * Imports one or more PDF files as stamps, chosen through a multi-select open panel.
 */
using Mirilix.Apple.Resources;
using Mirilix.PDF.Framework.User;
using MacUIControls;
using PlatformCommon;
using PlatformCommon.Stamp;
using System;
using System.Collections.Generic;

namespace Mac.Common.User
{
    public class ImportStampFeature : Feature
    {
        public ImportStampFeature() : base("ImportStamp", string.Empty, Resources.StrImportStamp) { }
        protected override void FeatureHandler(object sender, EventArgs e)
        {
            IBBOpenPanel xOpenPanel = BBOpenPanel.OpenPanel;
            xOpenPanel.AllowedFileTypes = new[] { "pdf" };
            xOpenPanel.AllowsMultipleSelection = true;
            nint xResult = xOpenPanel.RunModal();
            // Proceeds only when the panel is confirmed (result 1) and returns URLs; cancelling
            // imports nothing.
            if (xResult == 1 && xOpenPanel.Urls != null)
            {
                List<string> xPathsList = new List<string>();
                // Each selected URL's path is collected so StampUtil receives the whole selection
                // in one call.
                foreach (Foundation.NSUrl xPanelUrl in xOpenPanel.Urls)
                {
                    xPathsList.Add(xPanelUrl.Path);
                }
                StampUtil.ImportStamps(xPathsList);
            }
        }
    }
}
