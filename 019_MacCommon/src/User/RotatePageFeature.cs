/*
 * Shared base for page-rotation features. RotatePages gathers the selected thumbnail indices and
 * adds the active page. It rotates each of those pages inside one document transaction that
 * rebuilds at document scope. Enabled needs an active document that its security flags allow to be
 * assembled or edited.
 */
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework;
using Mac.Common.Application;
using Mac.Common.Docks.Thumbnails;
using System.Collections.Generic;
using Mirilix.Apple.Resources;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF;
using Mirilix.PDF.Framework.User;

namespace Mac.Common.User
{
    public abstract class RotatePageFeature : Feature
    {
        #region Constructor
        public RotatePageFeature(string pKey, string pImagePath, string pDisplayString)
            : base(pKey, pImagePath, pDisplayString)
        {
        }
        #endregion

        protected void RotatePages(int pDegrees)
        {
            var context = AApplicationMac.Core.ActiveDocumentContext;
            if (context == null) return;

            var thumbnailsTab = Redline.Core.DockTabs["Thumbnails"] as ThumbnailTab;
            var indices = new List<int>();
            // With nothing selected the list stays empty, so only the active page gets rotated.
            if (thumbnailsTab.ViewModel.SelectedThumbnailCount > 0)
                indices = thumbnailsTab.ViewModel.SelectedThumbnailIndices();
            // Stops the active page from being rotated twice. For example, selected {2, 5} with
            // active page 3 gives {2, 5, 3}, while active page 5 leaves {2, 5}.
            if (!indices.Contains(context.ActivePageIndex))
                indices.Add(context.ActivePageIndex);

            // Opens one transaction for all the rotations, labelled with the rotate-pages string.
            context.Document.TransactionStart(Resources.StrFeatureRotatePages, DocTransRebuildEnum.doc);
            for(int i = 0; i < indices.Count; ++i)
            {
                Page page = context.Document.DocCatalog.Pages[indices[i]];
                page.RotateBy(pDegrees);
            }
            // Closes the transaction after the last page has been rotated.
            context.Document.TransactionEnd();
        }

        public override bool Enabled
        {
            get
            {
                var context = AApplicationMac.Core.ActiveDocumentContext;
                return context != null && AApplicationMac.Core.ActiveAnnotationsStateProvider.DocSecurityFlags.CanAssembleOrEditDocument;
            }
        }
    }
}
