/*
 * Bookmark-properties feature: running it asks the dock's Bookmarks tab to show the properties of
 * its selected bookmark.
 */
using System;
using Mirilix.MacCommon.Properties;
using ValviDor.ViewModel.Core.Interfaces;
using Mirilix.Apple.Resources;
using Mac.Common.User;
using static Mirilix.Framework.Redline;
using Mac.Common.Application;

namespace Mac.Common
{
    public class EditBookmarkFeature : Feature
    {
        #region Instancing methods
        public EditBookmarkFeature()
            : base("EditBookmark", ResourcesMac.Properties, Resources.StrProperties, null)
        {
        }
        #endregion

        #region Overrides
        protected override void FeatureHandler(object sender, EventArgs e)
        {
            BookmarksTab?.ShowProperties();
        }

        /// <summary>
        /// Needs a selected bookmark and a document whose security flags allow assembly. With no
        /// active document, the flags fall back to SECURITY_FLAGS_NONE.
        /// </summary>
        public override bool Enabled => (BookmarksTab?.SelectedBookmark != null) && (AApplicationMac.Core?.ActiveDocument?.DocSecurityFlags ?? Mirilix.PDF.Security.DocSecurityFlags.SECURITY_FLAGS_NONE).CanAssembleDocument;
        #endregion

        #region Properties
        /// <summary>
        /// Null when the tab found under "Bookmarks" is not a BookmarksTab. In that case the
        /// handler does nothing and Enabled is false.
        /// </summary>
        protected BookmarksTab BookmarksTab => Mirilix.Framework.Redline.Core.DockTabs["Bookmarks"] as BookmarksTab;
        #endregion
    }
}
