/*
 * Offers the Insert Pages command. It first asks for PDF files with an open panel that allows
 * several files at once, then builds an InsertPagesViewModel from the chosen paths and runs
 * InsertPagesDialog modally. The command is enabled only while there is an active document whose
 * security flags allow editing.
 */
using Mirilix.Apple.Resources;
using Mirilix.PDF.Framework.User;
using Mac.Common.User;
using MacUIControls;
using PlatformCommon;
using System;
using System.Collections.Generic;

namespace Mac.Common
{
    public class InsertPagesFeature : Feature
    {

        public InsertPagesFeature() : base("Document.InsertPages", Mirilix.MacCommon.Properties.ResourcesMac.DocumentInsertPages, Resources.StrFeatureInsertPages, pType: FeatureToolbarType.None)
        {
            Handler = InsertPages;
        }

        public override bool Enabled
        {
            get
            {
                var document = AApplicationBase.Core.ActiveDocumentContext;
                return document != null && document.Document.DocSecurityFlags.CanEdit;
            }
            set => base.Enabled = value;
        }

        public void InsertPages(object sender, EventArgs e)
        {
            var files = GetFilesToInsert();
            // If the panel is cancelled, the list is empty and the dialog still opens with no
            // files added.
            var ipDialog = new InsertPagesDialog(Resources.StrFeatureInsertPages, new InsertPagesViewModel(files));
            ipDialog.RunModal();
        }

        private List<string> GetFilesToInsert()
        {
            var filesToInsert = new List<string>();
            var openPanel = BBOpenPanel.OpenPanel;
            openPanel.AllowsMultipleSelection = true;
            openPanel.AllowedFileTypes = new[] { "pdf" };
            var result = openPanel.RunModal();

            // A result of 1 is the panel's OK response.
            if (result == 1 && openPanel.Urls != null)
            {
                foreach (var url in openPanel.Urls)
                {
                    filesToInsert.Add(url.Path);
                }
            }

            return filesToInsert;
        }
    }
}
