// Stand-in for the PDF engine: the document outline (bookmarks).
using System.Collections.Generic;
using Mirilix.PDF.Actions;

namespace Mirilix.PDF.Outlines
{
	public partial class OutlineItem
	{
		public OutlineItem (string pTitle, AAction pAction) { Title = pTitle; Action = pAction; }

		public string Title { get; set; }
		public AAction Action { get; set; }
		public OutlineItem Parent { get; private set; }
		public List<OutlineItem> Children { get; } = new List<OutlineItem> ();
		public bool IsOpen { get; set; }

		public OutlineItem AddBookmarkItem (string pLabel, AAction pAction)
		{
			var item = new OutlineItem (pLabel, pAction) { Parent = this };
			Children.Add (item);
			return item;
		}

		public bool Delete (OutlineItem pItem) => Children.Remove (pItem);

		/// <summary>Takes this item (with its children) out of its parent.</summary>
		public bool Delete () => Parent != null && Parent.Delete (this);
	}

	/// <summary>The outline's root: its top-level items.</summary>
	public partial class Outline : OutlineItem
	{
		public Outline () : base (string.Empty, null) { }
	}
}
