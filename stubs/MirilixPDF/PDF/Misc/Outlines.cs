// Stand-in for the PDF engine: the document outline (bookmarks).
using System.Collections.Generic;
using Mirilix.PDF.Actions;

namespace Mirilix.PDF.Outlines
{
	/// <summary>An outline level: the root (the document's outline) or an item, which callers also take as an outline.</summary>
	public partial class Outline
	{
		public Outline () : this (string.Empty, null) { }
		protected Outline (string pTitle, AAction pAction) { Title = pTitle; Action = pAction; }

		public string Title { get; set; }
		public AAction Action { get; set; }
		public Outline Parent { get; protected set; }
		public List<OutlineItem> Children { get; } = new List<OutlineItem> ();
		public bool IsOpen { get; set; }

		public OutlineItem AddBookmarkItem (string pLabel, AAction pAction)
		{
			var item = new OutlineItem (pLabel, pAction) { Parent = this };
			Children.Add (item);
			return item;
		}

		public bool Delete (OutlineItem pItem) => Children.Remove (pItem);

		/// <summary>The children become the items given, in their order (undo and redo put a kept state back).</summary>
		internal void SetChildren (IEnumerable<OutlineItem> pItems)
		{
			var items = new List<OutlineItem> (pItems);
			Children.Clear ();
			foreach (var item in items) {
				item.Parent = this;
				Children.Add (item);
			}
		}
	}

	public partial class OutlineItem : Outline
	{
		public OutlineItem (string pTitle, AAction pAction) : base (pTitle, pAction) { }

		/// <summary>Takes this item (with its children) out of its parent.</summary>
		public bool Delete () => Parent != null && Parent.Delete (this);
	}
}
