/*
 * Base menu feature for headers and footers. Its Handler opens the dialog: PresentDialog reads the
 * active document, the active page and the pages selected in the Thumbnails tab. It then builds a
 * HeadersAndFootersViewModel from these, the platform header/footer manager, the dialog service
 * and the appearance utility, and runs the dialog modally. Subclasses change only the feature id,
 * icon, label and IsEditing. Enabled depends on the active document's edit permission.
 */
using System;
using AppKit;
using ObjCRuntime;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Util;
using Foundation;
using MacUIControls;
using Mirilix.PDF.Framework.User;
using System.Collections.Generic;
using PlatformCommon;
using Mirilix.Core.Application;
using PlatformCommon.HeaderFooter;
using Mirilix.PDF.HeaderFooter;
using Mac.Common.Application;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Views;
using Mirilix.MacCommon.Properties;
using PlatformCommon.Support.HeaderFooter;
using Mirilix.Core.Framework.DocumentView;
using Mac.Common.Docks.Thumbnails;

namespace Mac.Common
{
    public class HeadersAndFootersFeature : User.Feature
    {
        /// <summary>
        /// The default constructor uses the add id with the generic headers-and-footers icon and
        /// label.
        /// </summary>
        public HeadersAndFootersFeature()
            : this("Document.HeadersAndFootersAdd", ResourcesMac.HeadersAndFootersIcon, Resources.StrHeadersAndFooters)
        {
        }

        public HeadersAndFootersFeature(string pFeature, string pIcon, string pLabel)
            : base(pFeature, pIcon, pLabel)
        {
            // Every constructor routes the feature's action to PresentDialog, including the
            // constructors that subclasses call.
            Handler = PresentDialog;
        }

        /// <summary>
        /// In the base class, editing mode depends on whether the active document already has
        /// headers and footers that can be edited. The Add and Edit subclasses replace this with
        /// fixed values.
        /// </summary>
        public virtual bool IsEditing
        {
            get
            {
                var doc = AApplicationBase.Core.ActiveDocumentContext.Document;

                if (doc == null)
                {
                    return false;
                }

                return PageHeaderFooter.CanEnableEditHeadersAndFooters(doc);
            }
        }

        public override bool Enabled
        {
            get
            {
                var activeDocContext = Application.AApplicationMac.Core.ActiveDocumentContext;
                if (activeDocContext == null)
                {
                    return false;
                }

                var document = activeDocContext.Document;
                // Edit permission comes from the document's security flags alone; a null document
                // counts as not editable.
                if (document != null && document.DocSecurityFlags.CanEdit)
                {
                    return true;
                }

                return false;
            }
            set
            {
                base.Enabled = value;
            }
        }

        public HeadersAndFootersViewModel ViewModel
        {
            get;
            set;
        }

        /// <summary>
        /// The method returns quietly when no document is open. Otherwise it blocks in RunModal
        /// until the dialog closes. Each call replaces ViewModel, so the property holds the view
        /// model of the last dialog opened.
        /// </summary>
        public void PresentDialog(object sender, EventArgs e)
        {
            var activeDocContext = Application.AApplicationMac.Core.ActiveDocumentContext;
            if (activeDocContext == null)
            {
                return;
            }

            var document = activeDocContext.Document;
            if (document == null)
            {
                return;
            }

            int activePage = AApplicationBase.Core.ActiveDocumentContext.ActivePageIndex;
            var ThumbTab = Core.DockTabs["Thumbnails"] as ThumbnailTab;
            // The page list combines the active page with the pages selected in the Thumbnails
            // tab, and the view model gets this list.
            List<int> pages = ThumbTab.ViewModel.GetActivePageAndSelectedPageIndices();

            var manager = Application.AApplicationMac.Core.PlatformFactory.GetHeaderFooterManager() as HeaderFooterManager;

            // The callback lets the view model redraw the open document after it changes headers
            // or footers.
            ViewModel = new HeadersAndFootersViewModel(manager, Application.AApplicationMac.Core.HeaderFooterDialogService, document, activePage, pages, IsEditing, () => { UpdateView(); }, Application.AApplicationMac.Core.GetFactory().GetAppearanceUtility());

            var dialog = new Dialogs.HeadersFooters.HeadersAndFootersDialog(ViewModel);
            dialog.RunModal();
        }

        private void UpdateView()
        {
            Application.AApplicationMac.Core.RefreshDocumentDisplay();
        }
    }
}
