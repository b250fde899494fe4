/*
 * Copies the active page plus the pages selected in the Thumbnails dock tab to the page clipboard.
 */
using Mirilix.Apple.Resources;
using static Mirilix.Framework.Redline;
using Mirilix.PDF.Framework.User;
using Mac.Common.Application;
using Mac.Common.Docks.Thumbnails;
using PlatformCommon;
using System;

namespace Mac.Common.User
{
    public class CopyPagesFeature : Feature
    {
        public CopyPagesFeature() : base("Document.CopyPages", string.Empty, Resources.StrCopyPages) { }

        protected override void FeatureHandler(object sender, System.EventArgs e)
        {
            var dockContext = AApplicationMac.Core.ActiveDocumentContext;
            var pageList = Core.DockTabs["Thumbnails"] as ThumbnailTab;
            // The indices come from the thumbnail tab's view model and combine the active page
            // with the current selection.
            var selectedPageList = pageList.ViewModel.GetActivePageAndSelectedPageIndices();
            PageClipboardUtil.CopyPages(AApplicationBase.Core.ActiveDocument, selectedPageList);
        }
        public override bool Enabled
        {
            get
            {
                var context = AApplicationMac.Core.ActiveDocumentContext;
                var security = AApplicationMac.Core.ActiveAnnotationsStateProvider.DocSecurityFlags;
                // Requires an open document context and security flags that permit both
                // save-as-remote and extraction.
                return context != null && security.CanSaveAsRemote && security.CanExtract;
            }
        }
    }
}
