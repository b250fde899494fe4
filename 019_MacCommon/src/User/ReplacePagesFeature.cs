using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.PDF;
using Mirilix.MacCommon.Properties;
using Mirilix.Apple.Resources;
using Mac.Common.Application;
using MacUIControls;
using PlatformCommon;
using static Mirilix.Framework.Redline;

namespace Mac.Common.User
{
    /// <summary>
    /// Replaces pages of the active document, from the active page on, with the pages of a PDF the
    /// user picks: as many as that file has, or as the document has left from the active page.
    /// A protected file is refused with a message. The replacement is one undoable step.
    /// </summary>
    public class ReplacePagesFeature : Feature
    {
        public ReplacePagesFeature() : base("Document.ReplacePages", ResourcesMac.DocumentReplacePages, Resources.StrFeatureReplacePages)
        {
        }

        public override bool Enabled
        {
            get
            {
                var context = AApplicationBase.Core.ActiveDocumentContext;
                return context != null && context.Document.DocSecurityFlags.CanEdit;
            }
            set => base.Enabled = value;
        }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            var context = AApplicationMac.Core.ActiveDocumentContext;
            string path = GetFileToReplaceWith();
            if (context == null || path == null)
                return;

            // The file is read in a collection of its own, which the program does not show.
            var background = new Documents(Core.Documents.GlobalPDFRes);
            background.OnPromptPassword += AApplicationMac.Core.HandleOnPromptPassword;
            Documents.DocumentOpenResultEnu result;
            Document source = background.Open(path, true, out result, false);
            if (source == null || result != Documents.DocumentOpenResultEnu.docOpenOK)
                return;

            try
            {
                if (source.DocSecurityFlags != null && !source.DocSecurityFlags.CanAssembleDocument)
                {
                    AApplicationMac.Core.ShowErrorAlert(Resources.StrError, string.Format(Resources.StrTheFileXIsProtectedCannotBeUsedByReplacePages, source.FileName));
                    return;
                }

                Document document = context.Document;
                int first = context.ActivePageIndex;
                int count = Math.Min(source.DocCatalog.Pages.Count, document.DocCatalog.Pages.Count - first);
                if (count <= 0)
                    return;

                document.TransactionStart(Resources.StrFeatureReplacePages, DocTransRebuildEnum.NORMAL);
                try
                {
                    // The new pages go in front of the ones they replace, which then follow them.
                    document.DocCatalog.Pages.Insert(first, source, Enumerable.Range(0, count).ToList());
                    for (int i = 0; i < count; i++)
                        document.DocCatalog.Pages.Delete(first + count);
                }
                finally
                {
                    document.TransactionEnd();
                }
                AApplicationMac.Core.PagesChanged(context, first, true);
            }
            finally
            {
                background.Close(source, false);
            }
        }

        private string GetFileToReplaceWith()
        {
            var openPanel = BBOpenPanel.OpenPanel;
            openPanel.AllowsMultipleSelection = false;
            openPanel.AllowedFileTypes = new[] { "pdf" };

            // 1 is the OK response of the open panel.
            if (openPanel.RunModal() == 1 && openPanel.Urls != null && openPanel.Urls.Length > 0)
                return openPanel.Urls[0].Path;

            return null;
        }
    }
}
