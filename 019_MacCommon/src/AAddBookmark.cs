/*
 * Adds a bookmark to the active document's outline and then puts the new item into edit mode in
 * the Bookmarks dock tab. The labelled overload checks outline permission, opens an
 * outline-rebuilding transaction, creates the outline root if it is missing, and lets the subclass
 * place the item. It then shows the tab, reloads it, selects the new item and starts editing.
 * TransactionEnd sits in a finally block, so the transaction closes even if placement or selection
 * throws.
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
using Mirilix.PDF.Actions;

using Foundation;

namespace Mac.Common
{
	public abstract class AAddBookmark : Feature
	{
		public AAddBookmark (string pKey, string pImage, string pName)
			: base (pKey, pImage, pName)
		{
		}
			
		/// <summary>
		/// Returns early when no document is open; the labelled overload repeats this check because
		/// it can also be called directly.
		/// </summary>
		protected override void FeatureHandler (object sender, EventArgs e)
		{
			IDocumentContext activeContext = AApplicationMac.Core.ActiveDocumentContext;

			if (activeContext == null)
				return;
			
			AddNewBookmark ();
		}

		public void AddNewBookmark ()
		{
			// The label comes from BookmarkCreator.GetBookmarkTitle, so menu and toolbar use share
			// one default title.
			AddNewBookmark (BookmarkCreator.GetBookmarkTitle ());
		}

		public void AddNewBookmark (string pLabel)
		{
			IDocumentContext activeContext = AApplicationMac.Core.ActiveDocumentContext;

			if (activeContext == null)
				return;
			
			Document document = activeContext.Document;

			// A refused permission check returns before any transaction is opened, so there is
			// nothing to close.
			if (!BookmarkCreator.CanChangeOutline (document, "Add Bookmark"))
				return;

			document.TransactionStart (Resources.StrAddBookmark, DocTransRebuildEnum.OUTLINE);

			try {
				// The root must exist before the subclass adds to it and before SelectNewItem
				// reloads the tab from it.
				if (document.DocCatalog.Outline == null)				
					document.DocCatalog.CreateOutline ();
				
				OutlineItem newItem = AddBookmarkItem (pLabel, BookmarkCreator.GetBookmarkAction (activeContext));
				var bookmarksTab = (Mirilix.Framework.Redline.Core.DockTabs ["Bookmarks"] as BookmarksTab);
				// The tab is shown before the reload and selection, so the new item is visible
				// when editing starts.
				bookmarksTab.ShowTab ();

				SelectNewItem (document.DocCatalog.Outline, newItem);
			} finally {
				document.TransactionEnd ();
			}
		}

		private void SelectNewItem (Outline pRoot, OutlineItem pNewOutline)
		{
			this.BookmarksTab.ReloadOutLine (pRoot);
			this.BookmarksTab.SelectItem (pNewOutline);
			// Runs one pass of the run loop in the default mode so the reload and selection are
			// processed before inline editing begins.
			NSRunLoop.Current.LimitDateForMode (NSRunLoopMode.Default);
			this.BookmarksTab.EditSelectedItem ();
		}

		/// <summary>
		/// Subclasses choose where the item goes and must return the item they created, because it
		/// is selected and edited next.
		/// </summary>
		protected abstract OutlineItem AddBookmarkItem (string pLabel, AAction pAction);

		public BookmarksTab BookmarksTab
		{
			get {return (Mirilix.Framework.Redline.Core.DockTabs ["Bookmarks"] as BookmarksTab);}
		}

		public override bool Enabled
		{
			get
			{
				IDocumentContext activeContext = AApplicationMac.Core.ActiveDocumentContext;

				return activeContext != null && activeContext.Document.DocSecurityFlags.CanAssembleDocument;
			}
		}
	}
}
