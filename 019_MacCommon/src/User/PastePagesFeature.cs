/*
 * Menu feature that inserts clipboard pages into the active document. The insertion index is the
 * thumbnail drag index or the active page. It is enabled when a document is open, security allows
 * assembling, and the clipboard can supply pages.
 */
using System;
using Mirilix.Core.Framework.DocumentView;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Views;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Framework.User;

namespace Mac.Common.User
{
    public class PastePagesFeature : Feature
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PastePagesFeature() : base("Document.PastePages", string.Empty, Resources.StrPastePages) { }

        /// <summary>
        /// controls the feature functionality
        /// </summary>
        protected override void FeatureHandler(object pSender, EventArgs pEvent)
        {
            Common.Docks.Thumbnails.ThumbnailTab tab = Mirilix.Framework.Redline.Core.DockTabs["Thumbnails"] as Common.Docks.Thumbnails.ThumbnailTab;
            Common.Docks.Thumbnails.ThumbnailTableView TableView = tab.TableView;
            IDocumentContext activeDocContext = Application.AApplicationMac.Core.ActiveDocumentContext;
            // Any DraggingIndex of -1 or more is used as is. Only values below -1 fall back to the
            // active page index; e.g. -2 with active page 3 pastes at 3.
            int pageIndex = TableView.DraggingIndex >= -1 ?
                TableView.DraggingIndex : activeDocContext.ActivePageIndex;

            PlatformCommon.PageClipboardUtil.PastePages(PlatformCommon.AApplicationBase.Core.ActiveDocument, pageIndex);
        }

        /// <summary>
        /// Indicates if the feature is enabled
        /// </summary>
        public override bool Enabled
        {
            get
            {
                IDocumentContext activeDocContext = Application.AApplicationMac.Core.ActiveDocumentContext;
                Mirilix.PDF.Security.DocSecurityFlags docSecurityFlags = Application.AApplicationMac.Core.ActiveAnnotationsStateProvider.DocSecurityFlags;

                // All three must hold. A null context short-circuits before the clipboard check.
                return activeDocContext != null && docSecurityFlags.CanAssembleDocument && PlatformCommon.PageClipboardUtil.CanPastePages();
            }
        }

    }
}
