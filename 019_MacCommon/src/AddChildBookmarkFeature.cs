/*
 * Adds the new bookmark as a child of the selected bookmark, or as a child of the selected outline
 * root when no item is selected.
 */
using Mac.Common;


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
	public class AddChildBookmarkFeature : AAddBookmark
	{		
		public AddChildBookmarkFeature() : base("AddChildBookmark", ResourcesMac.AddBookmark, Resources.StrAddChildBookmark)
		{
		}

		protected override OutlineItem AddBookmarkItem(string pLabel, AAction pAction)
		{
			Outline selectedOutline = this.BookmarksTab.SelectedOutLine;
			OutlineItem lastOutlineItem = selectedOutline as OutlineItem;

			// Both branches add a child to the selection; the item branch calls AddChild through
			// the Outline base type.
			if (lastOutlineItem != null)
				return ((Outline)lastOutlineItem).AddChild(pLabel, pAction);
			else
				return selectedOutline.AddChild(pLabel, pAction);
		}
	}
}
