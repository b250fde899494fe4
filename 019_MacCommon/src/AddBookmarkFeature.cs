/*
 * Places a new bookmark after the selected item at the same level. If the selection is the outline
 * root rather than an item, the bookmark goes after the last item at that level, or becomes the
 * first child when that level is empty.
 */
using Mac.Common;

using PlatformCommon;

using Mirilix.Framework.Views;
using static Mirilix.Framework.Redline;

using Mirilix.PDF;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Security;
using Mirilix.PDF.Outlines;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.Actions;

namespace Mac.Common
{
	public class AddBookmarkFeature : AAddBookmark
	{
		public AddBookmarkFeature ()
			: base ("AddBookmark", ResourcesMac.AddBookmark, Resources.StrAddBookmarkFeature)
		{
		}

		protected override OutlineItem AddBookmarkItem (string pLabel, AAction pAction)
		{
			Outline selectedOutline = this.BookmarksTab.SelectedOutLine;
			OutlineItem lastOutlineItem = selectedOutline as OutlineItem;

			// A non-item selection, such as the root, falls back to the last item at the selected
			// outline's level.
			if (lastOutlineItem == null)
				lastOutlineItem = BookmarkCreator.FetchLastItemAtOutlineLevel (selectedOutline);

			if (lastOutlineItem != null)
				return lastOutlineItem.AddSibling (pLabel, pAction);
			else
				return selectedOutline.AddChild (pLabel, pAction);
		}
	}
}
