/*
 * Deletes the selected bookmark through the Bookmarks tab once the active document allows outline
 * changes. It is enabled only when a bookmark is selected and the security flags allow editing.
 */
using System;
using Mac.Common;
using Mac.Common.Application;
using Mac.Common.User;

using PlatformCommon;

using Mirilix.Framework.Views;
using static Mirilix.Framework.Redline;

using Mirilix.PDF;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Security;
using Mirilix.PDF.Outlines;
using Mirilix.MacCommon.Properties;

namespace Mac.Common
{
	public class DeleteBookmarkFeature : Feature
	{
		public DeleteBookmarkFeature () 
			: base ("DeleteBookmark", ResourcesMac.DeleteBookmark, Resources.StrDeleteBookmark)
		{
		}

		protected override void FeatureHandler (object sender, EventArgs e)
		{
			DeleteBookmark ();
		}

		public void DeleteBookmark ()
		{
			IDocumentContext activeContext = AApplicationMac.Core.ActiveDocumentContext;

			if (activeContext == null)
				return;
			
			Document document = activeContext.Document;

			// Only the permission check happens here; the tab performs the deletion, and no
			// transaction is opened in this method.
			if (BookmarkCreator.CanChangeOutline (document, "Delete Bookmark"))
				this.BookmarksTab.DeleteSelectedItem ();
		}

		public override bool Enabled
		{
			// The tab is looked up on each access, so this reflects whatever is currently selected
			// there.
			get {return this.BookmarksTab.SelectedBookmark != null && AApplicationMac.Core.ActiveAnnotationsStateProvider.DocSecurityFlags.CanEdit;}
		}

		protected BookmarksTab BookmarksTab
		{
			get {return (Mirilix.Framework.Redline.Core.DockTabs ["Bookmarks"] as BookmarksTab);}
		}
	}
}
