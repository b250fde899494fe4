/*
 * Menu feature that cuts the active page together with any selected thumbnails out of the active
 * document and puts them on the page clipboard. The page list comes from the Thumbnails dock tab's
 * view model. The feature is only enabled when security allows saving, assembling and extracting,
 * and when at least one page would remain after the cut.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Framework.DocumentView;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Views;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Framework.User;

namespace Mac.Common.User
{
    public class CutPagesFeature : Feature
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CutPagesFeature() : base("Document.CutPages", string.Empty, Resources.StrCutPages) { }

        /// <summary>
        /// controls the feature functionality
        /// </summary>
        protected override void FeatureHandler(object sender, EventArgs e)
        {
            IDocumentContext activeDocContext = Application.AApplicationMac.Core.ActiveDocumentContext;
            Common.Docks.Thumbnails.ThumbnailTab tab = Mirilix.Framework.Redline.Core.DockTabs["Thumbnails"] as Common.Docks.Thumbnails.ThumbnailTab;
            // This list covers the active page plus the selected thumbnails.
            List<int> pageIndices = tab.ViewModel.GetActivePageAndSelectedPageIndices();

            // The cut uses the shared document, while the enabled check reads the document
            // context.
            PlatformCommon.PageClipboardUtil.CutPages(PlatformCommon.AApplicationBase.Core.ActiveDocument, pageIndices, true);
        }

        /// <summary>
        /// Indicates if the feature is enabled
        /// </summary>
        public override bool Enabled
        {
            get
            {
                IDocumentContext activeDocContext = Application.AApplicationMac.Core.ActiveDocumentContext;

                // With no document open, the feature is disabled before any tab or flag is
                // touched.
                if (activeDocContext == null)
                    return false;

                Mirilix.PDF.Security.DocSecurityFlags activeDocSecurityFlags = Application.AApplicationMac.Core.ActiveAnnotationsStateProvider.DocSecurityFlags;

                int allPageCount = activeDocContext.Document.DocCatalog.Pages.Count;
                Common.Docks.Thumbnails.ThumbnailTab tab = Mirilix.Framework.Redline.Core.DockTabs["Thumbnails"] as Common.Docks.Thumbnails.ThumbnailTab;
                List<int> pageIndices = new List<int>();
                // With nothing selected, only the active page is counted.
                if (tab.ViewModel.SelectedThumbnailCount > 0)
                {
                    pageIndices = tab.ViewModel.SelectedThumbnailIndices();
                }
                // Adds the active page unless the selection already contains it, so it is never
                // counted twice.
                if (!pageIndices.Contains(activeDocContext.ActivePageIndex))
                {
                    pageIndices.Add(activeDocContext.ActivePageIndex);
                }

                // E.g. 5 pages with thumbnails {0, 1} selected and active page 3 gives 3 to cut,
                // leaving 2, so the feature is enabled. Selecting all 5 disables it. A one-page
                // document is always disabled.
                return (activeDocSecurityFlags.CanSaveAsRemote &&
                        activeDocSecurityFlags.CanAssembleDocument &&
                        activeDocSecurityFlags.CanExtract &&
                        allPageCount > 1 &&
                        allPageCount > pageIndices.Count);
            }
        }

    }
}
