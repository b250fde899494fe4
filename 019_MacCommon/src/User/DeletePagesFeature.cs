/*
 * Deletes pages from the active document: the pages selected in the Thumbnails tab plus the active
 * page. Nothing is deleted if that would remove every page. The feature is enabled only when there
 * is an active context, the document's security flags allow assembling or editing, and the
 * document has more than one page.
 */
using System;
using System.Collections.Generic;
using PlatformCommon;
using Mirilix.PDF.Framework.User;
using Mirilix.MacCommon.Properties;
using Mac.Common.Docks.Thumbnails;
using Mirilix.PDF.Security;
using Mac.Common.Application;
using Mirilix.Apple.Resources;
using static Mirilix.Framework.Redline;

namespace Mac.Common.User
{
    public class DeletePagesFeature : Feature
    {
        public DeletePagesFeature() :
            base("Document.DeletePages", ResourcesMac.DocumentDeletePages, Resources.StrFeatureDeletePages, null, FeatureToolbarType.Disabled)
        { 
        }

        /// <PDFCanvas Docs="Delete the selected pages in the Thumbnails or the page that is currently active." />
        protected override void FeatureHandler(object sender, EventArgs e)
        {
            var oDocumentContext = AApplicationMac.Core.ActiveDocumentContext;
            if (oDocumentContext == null)
                return;

            var pThumbnailTab = Core.DockTabs["Thumbnails"] as ThumbnailTab;

            var oSelectedIndices = new List<int>();
            // With no thumbnails selected, the list starts empty and only the active page is
            // deleted.
            if (pThumbnailTab.ViewModel.SelectedThumbnailCount > 0)
                oSelectedIndices = pThumbnailTab.ViewModel.SelectedThumbnailIndices();

            // The active page is always included: with thumbnails 2 and 5 selected and page 0
            // active, pages 0, 2 and 5 are deleted.
            if (!oSelectedIndices.Contains(oDocumentContext.ActivePageIndex))
                oSelectedIndices.Add(oDocumentContext.ActivePageIndex);

            // At least one page must remain in the document.
            if (oSelectedIndices.Count >= oDocumentContext.Document.DocCatalog.Pages.Count)
                return;

            // Reached only when at least one page would remain. For example, a 4-page document
            // with 3 selected thumbnails and a different active page gives 4 indices, so nothing
            // is deleted.
            AApplicationMac.Core.DeletePages(oDocumentContext, oSelectedIndices);
        }

        /// <PDFCanvas Docs="Gets whether the feature is enabled" />
        public override bool Enabled
        {
            get
            {
                var oDocumentContext = AApplicationMac.Core.ActiveDocumentContext;

                return oDocumentContext != null && 
                       AApplicationMac.Core.ActiveAnnotationsStateProvider.DocSecurityFlags.CanAssembleOrEditDocument &&
                       oDocumentContext.Document.DocCatalog.Pages.Count > 1;
            }
        }
    }
}
